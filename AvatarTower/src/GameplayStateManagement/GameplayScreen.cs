/*
 * Runs one game session: it builds a Manager when the screen loads, calls the Manager's Update and
 * Draw, and watches it for the trial limit and for game over. When either happens, it switches to
 * the purchase screen or opens a game over menu whose answers start a new game or go back to the
 * main menu. Cancel opens a quit question, and answering "no" resumes play. A static counter of
 * games started in trial mode persists across screen instances and decides when Try Again goes to
 * the purchase screen instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using AvatarTower.Controller;
using AvatarTower.Gameplay;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// The game itself: runs a Manager while it has the focus, and opens the pause, game over
    /// and purchase screens.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Games started in trial mode, by Start or Try Again.
        /// </summary>
        static int mRetries = 0;

        Manager mManager;

        #endregion

        #region Properties

        public static int Retries
        {
            get { return mRetries; }
        }

        #endregion

        #region Initialization

        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The Manager must have its content loaded before StartGame calls Init on it.
            mManager = new Manager(ScreenManager.Game, ScreenManager.InputQueue);
            mManager.LoadContent();
            StartGame();
        }

        public override void UnloadContent()
        {
            mManager.Dispose();
        }

        void StartGame()
        {
            // The first game of each screen counts too, so the counter is already 1 after the
            // first LoadContent in trial mode.
            if (Guide.IsTrialMode)
                mRetries++;

            mManager.Init();
            InputController.IsMenu = false;
        }

        #endregion

        #region Update and Input

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base call runs the transition first, so the fade keeps moving even on frames
            // where the game itself does not update.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // IsActive is false while another screen has the focus, so the Manager stops updating
            // while the quit question or the game over menu is in front.
            if (!IsActive || IsExiting)
                return;

            mManager.Update(gameTime);

            // In trial mode, the trial check comes before the game over check, so the purchase
            // screen wins when both hold.
            if (Guide.IsTrialMode && mManager.IsTrialDone)
            {
                LoadingScreen.Load(ScreenManager, false, new BuyScreen());
            }
            else if (mManager.IsGameOver)
            {
                string message = "Level: " + mManager.BestLevel + "\n" +
                                 "Best Combo: " + mManager.BestCombo + "\n" +
                                 "Stars: " + mManager.Stars + "\n" +
                                 "Score: " + mManager.Score;
                GameOverMenuScreen gameOverScreen = new GameOverMenuScreen(message, mManager.Score);
                gameOverScreen.Accepted += GameOverTryAgain;
                gameOverScreen.Cancelled += BackToMainMenu;
                ScreenManager.AddScreen(gameOverScreen);
            }
        }

        /// <summary>
        /// Cancel pauses the game with the question whether to quit.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuCancel())
            {
                MessageBoxScreen pauseScreen = new MessageBoxScreen("Are you sure you want to quit this game?");
                pauseScreen.Accepted += BackToMainMenu;
                pauseScreen.Cancelled += ResumeGame;
                ScreenManager.AddScreen(pauseScreen);
            }
        }

        void ResumeGame(object sender, EventArgs e)
        {
            InputController.IsMenu = false;
        }

        /// <summary>
        /// Try Again starts a new game, unless the trial's games are used up.
        /// </summary>
        void GameOverTryAgain(object sender, EventArgs e)
        {
            // The counter only grows, because it is static. After five trial games have started,
            // Try Again sends the player to the purchase screen.
            if (Guide.IsTrialMode && mRetries >= 5)
                LoadingScreen.Load(ScreenManager, false, new BuyScreen());
            else
                StartGame();
        }

        void BackToMainMenu(object sender, EventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, new MainMenuScreen());
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            mManager.Draw(gameTime);

            // TransitionAlpha is 255 when the screen is fully on. Halfway through a fade it is
            // about 128, so the back buffer is darkened by 127.
            if (TransitionAlpha < 255)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        #endregion
    }
}
