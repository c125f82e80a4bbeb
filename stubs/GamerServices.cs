// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, the marketplace and the
// console's avatar system), which MonoGame does not have. Nobody signs in here, the marketplace
// leaves the game in trial mode, and avatars are drawn as a plain placeholder box.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Game component that the gamer services need. It keeps the game, so that avatars can find
    /// the graphics device.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        internal static Game mGame;

        public GamerServicesComponent(Game game)
            : base(game)
        {
            mGame = game;
        }
    }

    /// <summary>
    /// The system guide and the marketplace.
    /// </summary>
    public static class Guide
    {
        private static bool mSimulateTrialMode = true;

        /// <summary>
        /// The guide is never shown over the game.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The game is unpaid, so it runs as a trial unless a test switches it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return mSimulateTrialMode; }
        }

        public static bool SimulateTrialMode
        {
            get { return mSimulateTrialMode; }
            set { mSimulateTrialMode = value; }
        }

        /// <summary>
        /// There is no marketplace to buy from: the offer is declined and the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    /// <summary>
    /// A gamer profile.
    /// </summary>
    public class Gamer
    {
        private static SignedInGamerCollection mSignedInGamers =
            new SignedInGamerCollection(new List<SignedInGamer>());

        public string Gamertag { get; protected set; }

        /// <summary>
        /// The profiles signed in on this machine: none.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return mSignedInGamers; }
        }
    }

    /// <summary>
    /// A profile signed in on a controller.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; private set; }

        public AvatarDescription Avatar { get; private set; }

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        public SignedInGamerCollection(IList<SignedInGamer> gamers)
            : base(gamers)
        {
        }

        /// <summary>
        /// The gamer signed in on the given controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// The look of an avatar. The console's avatar editor is not here: a description is only the
    /// colour of the placeholder box.
    /// </summary>
    public class AvatarDescription
    {
        private static readonly Random mRandom = new Random();

        public Color BodyColor { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            AvatarDescription description = new AvatarDescription();
            description.BodyColor = new Color(mRandom.Next(64, 256), mRandom.Next(64, 256), mRandom.Next(64, 256));
            return description;
        }
    }

    public enum AvatarAnimationPreset
    {
        Stand0,
        Celebrate
    }

    /// <summary>
    /// A face for the avatar. The placeholder has no face, so an expression holds nothing.
    /// </summary>
    public struct AvatarExpression
    {
    }

    /// <summary>
    /// What an avatar renderer needs from an animation.
    /// </summary>
    public interface IAvatarAnimation
    {
        ReadOnlyCollection<Matrix> BoneTransforms { get; }

        AvatarExpression Expression { get; }
    }

    /// <summary>
    /// A preset animation. The console's preset poses are not available, so the avatar keeps its
    /// rest pose (every bone at identity).
    /// </summary>
    public class AvatarAnimation : IAvatarAnimation
    {
        private ReadOnlyCollection<Matrix> mBoneTransforms;

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            mBoneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return mBoneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
        }
    }

    /// <summary>
    /// Draws an avatar. The console's avatar renderer is not here: the avatar is a box in its
    /// description's colour, about as tall as an avatar, standing at the World matrix and moved
    /// by the root bone (bone 0) of the animation.
    /// </summary>
    public class AvatarRenderer
    {
        public const int BoneCount = 71;

        private static BasicEffect mEffect;
        private static VertexBuffer mBox;

        private AvatarDescription mDescription;

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public AvatarRenderer(AvatarDescription description)
        {
            mDescription = description;
            World = View = Projection = Matrix.Identity;
        }

        public void Draw(IAvatarAnimation animation)
        {
            Draw(animation.BoneTransforms, animation.Expression);
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            GraphicsDevice device = GamerServicesComponent.mGame.GraphicsDevice;
            if (mEffect == null || mEffect.GraphicsDevice != device)
            {
                mEffect = new BasicEffect(device);
                mEffect.EnableDefaultLighting();
                mBox = CreateBox(device);
            }

            mEffect.World = bones[0] * World;
            mEffect.View = View;
            mEffect.Projection = Projection;
            mEffect.DiffuseColor = mDescription.BodyColor.ToVector3();

            device.SetVertexBuffer(mBox);
            foreach (EffectPass pass in mEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawPrimitives(PrimitiveType.TriangleList, 0, 12);
            }
        }

        /// <summary>
        /// A box 0.6 wide, 1.8 high and 0.4 deep with its feet at the origin.
        /// </summary>
        private static VertexBuffer CreateBox(GraphicsDevice device)
        {
            Vector3 min = new Vector3(-0.3f, 0f, -0.2f);
            Vector3 max = new Vector3(0.3f, 1.8f, 0.2f);
            List<VertexPositionNormalTexture> vertices = new List<VertexPositionNormalTexture>();
            Vector3[] normals = { Vector3.Right, Vector3.Left, Vector3.Up, Vector3.Down, Vector3.Backward, Vector3.Forward };
            foreach (Vector3 normal in normals)
            {
                // Two axes across the face, chosen so that the corners wind clockwise seen from outside.
                Vector3 side1 = new Vector3(normal.Y, normal.Z, normal.X);
                Vector3 side2 = Vector3.Cross(normal, side1);
                Vector3[] corners = {
                    normal - side1 - side2, normal - side1 + side2, normal + side1 + side2,
                    normal - side1 - side2, normal + side1 + side2, normal + side1 - side2 };
                foreach (Vector3 corner in corners)
                {
                    // Corner from -1..1 cube space into the box.
                    Vector3 position = min + (corner + Vector3.One) / 2f * (max - min);
                    vertices.Add(new VertexPositionNormalTexture(position, normal, Vector2.Zero));
                }
            }
            VertexBuffer buffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), vertices.Count, BufferUsage.WriteOnly);
            buffer.SetData(vertices.ToArray());
            return buffer;
        }
    }
}
