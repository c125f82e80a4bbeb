using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarTower.GameplayStateManagement {
    /// <summary>
    /// The game over menu comes up over the top of the game,
    /// records the score and gives the player options to try again or exit.
    /// </summary>
    class GameOverMenuScreen : GameScreen {
        #region event handler

        public event EventHandler Accepted;
        public event EventHandler Cancelled;

        #endregion

        #region Fields

        string mMessage;
        int score;

        Texture2D mGameOverTexture;
        Texture2D mBackgroundTexture, mOKTexture, mCancelTexture;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameOverMenuScreen(string message, int score) {
            mMessage = message;
            this.score = score;

            // Trial mode never reads or writes the score store, and the message stays as passed
            // in.
            if (!Guide.IsTrialMode) {
                // The query fetches at most 20 stored scores, the same cap as the list-length
                // check below.
                Highscores2.Highscore[] highscores = Highscores2.Storage.Instance.QueryHighscores(null, null, null, null, 20);
                bool beatsAnyScore = false;
                bool newHighscore = true;
                // beatsAnyScore becomes true once the score beats any stored entry, and
                // newHighscore stays true only if it beats every one. With an empty store
                // newHighscore stays true, so the very first score counts as a new highscore.
                foreach (Highscores2.Highscore h in highscores) {
                        if (score > h.Score) {
                            beatsAnyScore = true;
                        } else {
                            newHighscore = false;
                        }
                }
                if (newHighscore) {
                    mMessage = "NEW HIGHSCORE!\n\n" + message;
                }

                // A score is saved if it beats some entry or the list still has room. With fewer
                // than 20 stored, even the lowest score gets in.
                if (beatsAnyScore || highscores.Length < 20) {
                    string playerTagName = "Local";
                    if (AvatarTower.gamer != null)
                        playerTagName = AvatarTower.gamer.Gamertag;
                    Highscores2.Highscore newScore = new Highscores2.Highscore(DateTime.Now, playerTagName, "AvatarTower", score, 0, "note");
                    // The entry is only queued here, and StartSaving writes it out. Without that
                    // call nothing reaches storage.
                    Highscores2.Storage.Instance.AddHighscore(newScore, false);
                    Highscores2.Storage.Instance.StartSaving();
                }
            }

            // As a popup it draws over the game screen beneath instead of replacing it.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // This sets a static flag, so it stays set after the screen closes unless other code
            // clears it.
            Controller.InputController.IsMenu = true;
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent() {
            ContentManager content = ScreenManager.Game.Content;
            mBackgroundTexture = content.Load<Texture2D>("gamestatemanagement/base");
            mGameOverTexture = content.Load<Texture2D>("gamestatemanagement/gameOver");

            mOKTexture = content.Load<Texture2D>("gamestatemanagement/xboxControllerButtonX");
            mCancelTexture = content.Load<Texture2D>("gamestatemanagement/xboxControllerButtonB");
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input) {
            // Cancel and submit are exclusive here, so cancel takes precedence if both are
            // reported in the same frame.
            if (input.IsMenuCancel()) {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, null);
                ExitScreen();
            } else if (input.IsMenuSubmit()) {
                if (Accepted != null)
                    Accepted(this, null);
                ExitScreen();
            }
            // Clearing input stops the same button press from also reaching screens below the
            // popup.
            input.Clear();

            return;
        }


        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime) {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Center the message text in the viewport.
            Vector2 textSize = font.MeasureString(mMessage);
            // For example, on a 1280x720 viewport a 400x100 text block is placed at (440, 310).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // Center the message box in the viewport.
            Rectangle messageBoxRect = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16, (int)textSize.X + 64, (int)textSize.Y + 32);
            // The texture tint carries TransitionAlpha, so every element fades in and out with the
            // screen transition.
            Color messageBoxColor = new Color(255, 255, 255, TransitionAlpha);
   

            spriteBatch.Begin();

            // The game-over banner uses fixed coordinates, so it centres only on a 1280-wide back
            // buffer.
            spriteBatch.Draw(mGameOverTexture, new Rectangle(384, 80, 512, 128), messageBoxColor);

            spriteBatch.Draw(mBackgroundTexture, messageBoxRect, messageBoxColor);

            spriteBatch.DrawString(font, mMessage, textPosition, messageBoxColor);
            // The button prompts sit directly under the message box, with offsets measured from
            // its left edge.
            spriteBatch.Draw(mOKTexture, new Vector2(messageBoxRect.X, messageBoxRect.Y + messageBoxRect.Height), messageBoxColor);
            spriteBatch.DrawString(font, "Try Again", new Vector2(messageBoxRect.X + 64, messageBoxRect.Y + messageBoxRect.Height), messageBoxColor);
            spriteBatch.Draw(mCancelTexture, new Vector2(messageBoxRect.X + (256 + 32), messageBoxRect.Y + messageBoxRect.Height), messageBoxColor);
            spriteBatch.DrawString(font, "Exit", new Vector2(messageBoxRect.X + (256 + 32 + 64), messageBoxRect.Y + messageBoxRect.Height), messageBoxColor);

            spriteBatch.End();
        }


        #endregion
    }
}
