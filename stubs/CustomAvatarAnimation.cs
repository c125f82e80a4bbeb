// Stand-in for the CustomAvatarAnimation library (key-frame animation for XNA avatars), which is
// not on NuGet. The animation data is loaded from XML content and played by time.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// The transform of one bone from a point in time on.
    /// </summary>
    public class Keyframe
    {
        public int Bone { get; set; }
        public TimeSpan Time { get; set; }
        public Matrix Transform { get; set; }
    }

    /// <summary>
    /// The face of the avatar from a point in time on.
    /// </summary>
    public class ExpressionKeyframe
    {
        public TimeSpan Time { get; set; }
        public AvatarExpression Expression { get; set; }
    }

    /// <summary>
    /// An animation as the content pipeline stores it. Key frames are sorted by time.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        public string Name { get; set; }
        public TimeSpan Length { get; set; }
        public List<Keyframe> Keyframes { get; set; }
        public List<ExpressionKeyframe> ExpressionKeyframes { get; set; }
    }

    /// <summary>
    /// Plays an animation: each bone takes the transform of its last key frame at or before the
    /// current position, and bones without one stay at identity.
    /// </summary>
    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        private string mName;
        private TimeSpan mLength;
        private TimeSpan mCurrentPosition;
        private List<Keyframe> mKeyframes;
        private List<ExpressionKeyframe> mExpressionKeyframes;
        private Matrix[] mBoneTransforms = new Matrix[AvatarRenderer.BoneCount];
        private AvatarExpression mExpression;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes,
            List<ExpressionKeyframe> expressionKeyframes)
        {
            mName = name;
            mLength = length;
            mKeyframes = keyframes;
            mExpressionKeyframes = expressionKeyframes;
            CurrentPosition = TimeSpan.Zero;
        }

        public string Name
        {
            get { return mName; }
        }

        public TimeSpan Length
        {
            get { return mLength; }
        }

        /// <summary>
        /// Setting the position poses the bones for it.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return mCurrentPosition; }
            set
            {
                mCurrentPosition = value;
                for (int i = 0; i < mBoneTransforms.Length; i++)
                    mBoneTransforms[i] = Matrix.Identity;
                foreach (Keyframe keyframe in mKeyframes)
                {
                    if (keyframe.Time > value)
                        break;
                    mBoneTransforms[keyframe.Bone] = keyframe.Transform;
                }
                mExpression = new AvatarExpression();
                foreach (ExpressionKeyframe keyframe in mExpressionKeyframes)
                {
                    if (keyframe.Time > value)
                        break;
                    mExpression = keyframe.Expression;
                }
            }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return new ReadOnlyCollection<Matrix>(mBoneTransforms); }
        }

        public AvatarExpression Expression
        {
            get { return mExpression; }
        }

        /// <summary>
        /// Moves the position on. At the end a looping animation starts over, any other stops on
        /// its last frame.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = mCurrentPosition + elapsedAnimationTime;
            if (position >= mLength)
            {
                position = loop ? TimeSpan.FromTicks(position.Ticks % mLength.Ticks) : mLength;
            }
            CurrentPosition = position;
        }
    }
}
