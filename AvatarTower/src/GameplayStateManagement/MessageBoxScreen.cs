using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string mMessage;
        Texture2D mBackgroundTexture;
        Texture2D mOKTexture;
        Texture2D mCancelTexture;

        #endregion

        #region Events

        public event EventHandler Accepted;
        public event EventHandler Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructors a new message box screen for the given message.
        /// </summary>
        public MessageBoxScreen(string message)
        {
            mMessage = message;

            // As a popup, the screens beneath stay drawn; Draw darkens them.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // Puts input back into menu mode for as long as the box is shown.
            Controller.InputController.IsMenu = true;
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            
            mBackgroundTexture = content.Load<Texture2D>("gamestatemanagement/base");
            mOKTexture = content.Load<Texture2D>("gamestatemanagement/xboxControllerButtonA");
            mCancelTexture = content.Load<Texture2D>("gamestatemanagement/xboxControllerButtonB");
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Handles input for the message box, which has just two options:
        /// yes or no:
        /// 
        /// Pressing A fires the Accepted event.
        /// Pressing B fires the Cancelled event.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect())
            {
                // The handler runs before ExitScreen, so an Accept that exits the game never
                // reaches the transition off.
                if (Accepted != null)
                    Accepted(this, null);

                ExitScreen();
            }
            else if (input.IsMenuCancel())
            {
                if (Cancelled != null)
                    Cancelled(this, null);

                ExitScreen();
            }
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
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
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            // Worked example: 200×30 text gives a 264×62 box, 32 px wider and 16 px taller on each
            // side.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // One colour is shared by the box, text and buttons so all of them fade together.
            Color textColor = new Color(255, 255, 255, TransitionAlpha);

            // Fade the popup alpha during transitions.
            spriteBatch.Begin();
            // draw additional texture
            spriteBatch.Draw(mBackgroundTexture, backgroundRectangle, textColor);
            spriteBatch.DrawString(font, mMessage, textPosition, textColor);            
            // Button icons and captions sit just below the box, at fixed x offsets 0, 64, 256 and
            // 320 from its left edge, not scaled to the box width.
            spriteBatch.Draw(mOKTexture, new Vector2(backgroundRectangle.X, backgroundRectangle.Y + backgroundRectangle.Height), textColor);
            spriteBatch.DrawString(font, "Yes", 
                new Vector2(backgroundRectangle.X + 64, backgroundRectangle.Y + backgroundRectangle.Height), textColor);
            spriteBatch.Draw(mCancelTexture, new Vector2(backgroundRectangle.X + 256, backgroundRectangle.Y + backgroundRectangle.Height), textColor);
            spriteBatch.DrawString(font, "No", new Vector2(backgroundRectangle.X + 320, backgroundRectangle.Y + backgroundRectangle.Height), textColor);
            spriteBatch.End();
        }


        #endregion
    }
}
