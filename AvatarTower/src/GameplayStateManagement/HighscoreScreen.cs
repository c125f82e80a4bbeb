/*
 * Menu screen that lists stored highscores as a single block of text. LoadContent queries the
 * Storage singleton once and builds the string, so the list shows the scores as they were when the
 * screen loaded. Draw lets the base menu render first and then prints the string on top. Cancel
 * clears the screen manager's ShowOnlyCancel flag and leaves the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Highscores2;

namespace AvatarTower.GameplayStateManagement
{
    class HighscoreScreen : MenuScreen
    {
        private string mHighscoreText;
        /// <summary>
        /// Top-left corner of the score text in screen pixels.
        /// </summary>
        private Vector2 mPosition = new Vector2(398, 200);

        #region Constructor and Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighscoreScreen()
            : base("Highscore")
        {
            // Zero transition times make the screen appear and vanish at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0); 
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The arguments are passed as they stand; the loop formats whatever array comes back.
            Highscore[] highscores = Storage.Instance.QueryHighscores(null, null, null, null, 20);
            // Header line first, then one line per entry as score, gamertag and short date joined
            // by " - ", so the text always ends with a newline; an empty array leaves only the
            // header.
            mHighscoreText = "Score - Name - Date\n";
            for (int i = 0; i < highscores.Length; ++i)
            {
                Highscore hs = highscores[i];
                mHighscoreText += hs.Score.ToString() + " - ";
                mHighscoreText += hs.Gamertag + " - ";
                mHighscoreText += hs.Date.ToShortDateString();
                mHighscoreText += "\n";
            }
        }

        public override void UnloadContent()
        {
        }

        #endregion

        /// <summary>
        /// Leaves the screen when the user cancels.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // ShowOnlyCancel is reset before exiting so the manager no longer keeps that mode once
            // this screen is gone.
            if (input.IsMenuCancel())
            {
                ScreenManager.ShowOnlyCancel = false;
                ExitScreen();
            }

            // Input is cleared on every call, whether or not cancel fired.
            input.Clear();
        }
        

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #region Draw (is overridden)
        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The base menu draws first so the score text lands on top of it.
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // Drawn white with no rotation or origin offset at 0.75 scale, so line spacing shrinks
            // with the text.
            spriteBatch.DrawString(font, mHighscoreText, mPosition, Color.White, 0, Vector2.Zero,
                                   .75f, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion        
    }
}
