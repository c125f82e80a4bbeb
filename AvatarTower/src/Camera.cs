/*
 * Holds a camera's world, view and projection matrices as a game component and adds a fading
 * random shake. The constructor builds the view from the position and the look-at point, and
 * builds the projection through the AspectRatio setter. Shake starts a shake. Each Update then
 * advances its timer and picks a new random offset whose size falls from the full magnitude toward
 * zero. While shaking, the View getter adds that offset to both the eye and the target. Once the
 * timer reaches the duration, Update ends the shake and rebuilds the plain view.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarTower
{
    /// <summary>
    /// A Camera class responsible for viewing the 3D world calculates the world- 
    /// view- and projection matrix.
    /// </summary>
    public class Camera : GameComponent, ICamera
    {
        /// <summary>
        /// Shared by every camera; NextFloat maps its [0, 1) output onto [-1, 1).
        /// </summary>
        private static readonly Random mRand = new Random();

        // Shake
        private bool mShaking;
        private float mShakeMagnitude;
        private float mShakeDuration;
        private float mShakeTimer;
        /// <summary>
        /// Added equally to eye and target, so a shake moves the view sideways without turning it.
        /// </summary>
        private Vector3 mShakeOffset;

        private Matrix mWorld;
        private Matrix mView;
        private Matrix mProjection;
        private Vector3 mPosition;               // position of the camera
        private Vector3 mLookAt;                 // look at the target
        private float mAspectRatio;

        public Matrix World
        {
            get { return mWorld; }
        }
        public Matrix Projection
        {
            get { return mProjection; }
        }
        public Matrix View
        {
            get
            {
                // While shaking, the view is rebuilt from the shake offset on each read;
                // Update restores the unshaken view when the shake ends.
                if (mShaking)
                {
                    Vector3 pos = mPosition;
                    Vector3 target = mLookAt;
                    pos += mShakeOffset;
                    target += mShakeOffset;
                    mView = Matrix.CreateLookAt(pos, target, Vector3.Up);
                }
                return mView;
            }
        }

        public Vector3 Position
        {
            get { return mPosition; }
        }

        public float AspectRatio
        {
            get
            {
                return mAspectRatio;
            }
            set
            {
                // Uses a 45 degree field of view, a 0.1 near plane and a 1000 far plane. Setting
                // the aspect ratio is the only path shown that rebuilds the projection.
                mProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), value, 0.1f, 1000f);
                mAspectRatio = value;
            }
        }

        /// <summary>
        /// Returns a new camera with a 16:9 aspect ratio, placed at (0, 0, 500)
        /// and looking at the origin.
        /// </summary>
        public Camera(Game game) : this(game, 16f / 9f, new Vector3(0,0,500), new Vector3(0,0,0)) 
        {;}

        public Camera(Game game, float aspectRatio, Vector3 position, Vector3 lookAt) : base(game)
        {
            AvatarTower.WriteLog("AvatarTower.Camera.Camera", "Initializing Camera");

            mWorld = Matrix.Identity;
            mView = Matrix.CreateLookAt(position, lookAt, Vector3.Up);
            mLookAt = lookAt;
            mPosition = position;
            AspectRatio = aspectRatio;
        }

        public override void Update(GameTime gameTime)
        {           
            if (mShaking)
            {
                // Elapsed game time in seconds drives the timer, so the shake length does not
                // depend on frame rate.
                mShakeTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (mShakeTimer >= mShakeDuration)
                {
                    mShaking = false;
                    // Clamping makes the ratio below exactly 1 on the last step, which gives a
                    // zero offset.
                    mShakeTimer = mShakeDuration;
                    mView = Matrix.CreateLookAt(mPosition, mLookAt, Vector3.Up);
                }
                float strength = mShakeTimer / mShakeDuration;

                // Falloff is quadratic. With magnitude 10 and duration 2, at one second the ratio
                // is 0.5 and the strength is 10 * (1 - 0.25) = 7.5. At two seconds it is 0.
                strength = mShakeMagnitude * (1.0f - strength * strength);

                // Each axis gets its own random value in [-1, 1) scaled by strength, so each
                // component stays within ±strength.
                mShakeOffset = new Vector3()
                {
                    X = (NextFloat()),
                    Y = (NextFloat()),
                    Z = (NextFloat())
                } * strength;
            }

            base.Update(gameTime);
        }

        public void Shake(float magnitude, float duration)
        {
            mShaking = true;
            mShakeMagnitude = magnitude;
            mShakeDuration = duration;
            // Calling this during a shake restarts it from zero with the new magnitude and
            // duration.
            mShakeTimer = 0f;
        }

        private float NextFloat()
        {
            return (float)mRand.NextDouble() * 2.0f - 1.0f;
        }

    }
}
