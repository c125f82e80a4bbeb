/*
 * Turns the first player's keyboard state into input actions by calling helpers inherited from
 * InputController, which receives the shared input queue in the constructor. Each Update polls the
 * keyboard once per key: D, A and W add movement amounts, and Enter, Escape, Up, Down and Back add
 * menu actions. MenuKeyPressed is cleared before the menu keys are checked, and if it is still
 * false after those checks, ResetMenuCounter is called.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AvatarTower.Controller
{
    class KeyboardMouseController : InputController
    {
        int mViewportWidth = 1024;
        int mViewportHeight = 768;

        public KeyboardMouseController(Game game, Queue<UserInput> inputQueue)
            : base(game, inputQueue)
        {
            // The 1024x768 field defaults are replaced by the real viewport size, so the game's
            // graphics device must already exist when this controller is constructed.
            mViewportHeight = game.GraphicsDevice.Viewport.Height;
            mViewportWidth = game.GraphicsDevice.Viewport.Width;
        }

        public override void Initialize()
        {

        }

        /// <summary>
        /// Deintialize the Input Handler
        /// </summary>
        public override void Deinitialize()
        {

        }

        /// <summary>
        /// Update method for the input handler implementation
        /// </summary>
        /// <param name="gameTime">The current game time</param>
        public override void Update(GameTime gameTime)
        {
            // While this flag is set, Update reads no keys at all.
            if (mControllerDisconnected)
                return;

            // Keys are checked independently, so holding D and A together adds both a right and a
            // left amount in the same frame.
            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.D))
                AddRight(7.5f);

            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.A))
                AddLeft(7.5f);

            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.W))
                AddUp(2.5f);

            // Cleared before the menu keys are polled; the check at the end of Update relies on
            // this order.
            MenuKeyPressed = false;

            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.Enter))
            {
                AddMenuSelect();
            }

            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.Escape))
            {
                AddMenuCancel();
            }

            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.Up))
            {
                AddMenuUp();
            }

            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.Down))
            {
                AddMenuDown();
            }

            if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.Back))
            {
                AddMenuSubmit();
            }

            if (mPlayerIndexSelected)
            {
                // Space sets the disconnected flag only after a player index has been selected;
                // from the next Update on, the early return skips all input.
                if (Keyboard.GetState(PlayerIndex.One).IsKeyDown(Keys.Space))
                {
                    mControllerDisconnected = true;
                }
            }

            if (!MenuKeyPressed)
            {
                ResetMenuCounter();
            }
        }
    }
}
