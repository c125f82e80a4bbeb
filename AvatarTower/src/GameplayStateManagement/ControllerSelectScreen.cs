using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// Popup shown over the game while the controller is disconnected.
    /// It stays until Start is pressed on the reconnected gamepad.
    /// </summary>
    class ControllerSelectScreen : GameScreen
    {
        #region Fields

        string mMessage;
        Texture2D mBackgroundTexture;
        /// <summary>
        /// Holds InputController.IsMenu as it was before this popup forced it to true. It is
        /// written back when Start is pressed.
        /// </summary>
        bool mPreviousIsMenuState;

        #endregion

        #region Events

        public event EventHandler Accepted;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ControllerSelectScreen(string message)
        {
            mMessage = message;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // The old value has to be saved before the overwrite below, or the game's input mode
            // could not be restored on exit.
            mPreviousIsMenuState = Controller.InputController.IsMenu;
            Controller.InputController.IsMenu = true;
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            mBackgroundTexture = content.Load<Texture2D>("gamestatemanagement/base");
        }


        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            // The shared input is cleared so nothing underneath reacts while the popup waits.
            // Start is read straight from the gamepad instead.
            input.Clear();

            GamePadState currentGamePadState = GamePad.GetState(Controller.InputController.PlayerIndex);
            // A disconnected pad reports all buttons released, so Start only counts once the pad
            // is back.
            if (currentGamePadState.IsConnected)
            {
                if (currentGamePadState.IsButtonDown(Buttons.Start))
                {
                    controllerReactivated();
                }
            }
        }

        private void controllerReactivated()
        {
            // The input mode and both disconnect flags are reset before ExitScreen. Otherwise the
            // game would still treat the controller as lost.
            Controller.InputController.IsMenu = mPreviousIsMenuState;
            Controller.InputController.ControllerDisconnected = false;
            AvatarTower.ShowControllerSelectScreen = false;
            ExitScreen();
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(mMessage);
            // Example: a 1280x720 viewport and 400x40 text give a text position of (440, 340).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            // Continuing the example: the rectangle is (408, 324) with size 464x72. That is 32
            // pixels of padding left and right, and 16 above and below.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(mBackgroundTexture, backgroundRectangle, color);

            // The text is drawn after the background in the same batch, so it lands on top. Both
            // fade with the same transition color.
            spriteBatch.DrawString(font, mMessage, textPosition, color);

            spriteBatch.End();
        }

		#endregion
	}
}
