using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// Popup message box
    /// </summary>
    class SimpleMessageBoxScreen : GameScreen
    {
        private string mMessage;
        /// <summary>
        /// Text of the Screen Box
        /// </summary>
        public string Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                mMessage = value;
            }
        }
        
        Texture2D mBackgroundTexture;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Message</param>
        public SimpleMessageBoxScreen(String message)
        {
            mMessage = message;

            // Popup, so the screens underneath stay drawn behind it.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Load graphics content for the screen
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            mBackgroundTexture = content.Load<Texture2D>("gamestatemanagement/msgBoxBack");
        }


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Select and cancel both raise Accepted; the box has no separate cancel outcome.
            if (input.IsMenuSelect() || input.IsMenuCancel())
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, null);

                ExitScreen();
            }
        }

        /// <summary>
        /// Draw the screen
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darkens the screens below to at most two thirds, following the transition.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(mMessage);
            Vector2 textPosition = (viewportSize - textSize) / 2;


            // The background padding is 32 pixels on each side horizontally and 16 vertically
            // around the centred text.
            Rectangle rect = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16, (int)textSize.X + 64, (int)textSize.Y + 32);

            
            // The background includes a border somewhat larger than the text itself.

            // Fade the popup alpha during transitions.

            spriteBatch.Begin();


            // Alpha is TransitionAlpha, so it follows the screen's fade in and fade out.
            spriteBatch.Draw(mBackgroundTexture, rect, new Color(255, 255, 255, TransitionAlpha));


            spriteBatch.DrawString(font, mMessage, textPosition, new Color (255, 255, 255, TransitionAlpha));

            spriteBatch.End();
        }

        /// <summary>
        /// Event raised when the user selects ok/cancel on the MessageBox.
        /// </summary>
        public event EventHandler Accepted;


    }
}
