using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AvatarTower.Controller
{
    /// <summary>
    /// Runs gamepad vibrations for a given time and turns them off afterwards.
    /// </summary>
    class VibrationManager : GameComponent
    {
        /// <summary>
        /// Seconds of vibration left, per player.
        /// </summary>
        static float[] mTimeLeft = new float[4];

        public VibrationManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Sets both motors of the player's gamepad (0 to 1) for the given seconds.
        /// </summary>
        public static void Vibrate(PlayerIndex playerIndex, float leftMotor, float rightMotor, float seconds)
        {
            GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
            mTimeLeft[(int)playerIndex] = seconds;
        }

        public static bool IsVibrating(PlayerIndex playerIndex)
        {
            return mTimeLeft[(int)playerIndex] > 0;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = 0; i < mTimeLeft.Length; i++)
            {
                if (mTimeLeft[i] > 0)
                {
                    mTimeLeft[i] -= elapsed;
                    if (mTimeLeft[i] <= 0)
                    {
                        mTimeLeft[i] = 0;
                        GamePad.SetVibration((PlayerIndex)i, 0, 0);
                    }
                }
            }

            base.Update(gameTime);
        }
    }
}
