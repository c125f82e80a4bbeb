using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// Moves from one set of screens to another: it waits until every other screen has faded
    /// off, then adds the new ones. A slow load shows "Loading..." meanwhile.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        bool mLoadingIsSlow;
        bool mOtherScreensAreGone;
        GameScreen[] mScreensToLoad;

        #endregion

        #region Initialization

        LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            mLoadingIsSlow = loadingIsSlow;
            mScreensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Makes every current screen exit and loads the given ones after them; null entries are
        /// skipped.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            screenManager.AddScreen(new LoadingScreen(loadingIsSlow, screensToLoad));
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (mOtherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in mScreensToLoad)
                {
                    if (screen != null)
                        ScreenManager.AddScreen(screen);
                }

                // Loading took a while; the next frame should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Only once this screen is the last one has everything else been drawn off: the load
            // starts on the next update, so "Loading..." is on screen while it runs.
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
                mOtherScreensAreGone = true;

            if (mLoadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                const string message = "Loading...";

                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = new Vector2(640, 360) - textSize / 2;

                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, new Color(255, 255, 255, TransitionAlpha));
                spriteBatch.End();
            }
        }

        #endregion
    }
}
