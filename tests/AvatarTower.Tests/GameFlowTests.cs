/*
 * Plays through the game's screens with simulated keys on the shared game: title, main menu,
 * credits, the exit and pause boxes, a jump onto a platform, game over, the high score list and
 * the trial's purchase offer. Each test brings the game to a known screen itself, through
 * LoadingScreen or GameFixture.ToMainMenu and StartGame, and sets Guide.SimulateTrialMode, because
 * earlier tests leave their screens, static flags and trial setting behind. Press holds a key for
 * two frames and releases it for two, so each press counts once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using AvatarTower.Controller;
using AvatarTower.Gameplay;
using AvatarTower.GameplayStateManagement;
using Xunit;
using Environment = AvatarTower.Gameplay.Environment;

namespace AvatarTower.Tests
{
    /// <summary>
    /// The game's screens, driven by keys as a player would.
    /// </summary>
    [Collection("Game")]
    public class GameFlowTests
    {
        readonly GameFixture mGame;

        public GameFlowTests(GameFixture game)
        {
            mGame = game;
        }

        [Fact]
        public void StartsWithTheTitleScreenAndAnAvatar()
        {
            // StartScreens was captured by the fixture after the game's first frame, before any
            // test changed the screens.
            Assert.IsType<TitleScreen>(Assert.Single(mGame.StartScreens));
            Assert.NotNull(global::AvatarTower.AvatarTower.avatarRenderer);
        }

        [Fact]
        public void TitleEnterOpensTheTrialMainMenu()
        {
            // In trial mode the main menu has four entries; the full game's menu differs, as the
            // high score test shows.
            Guide.SimulateTrialMode = true;
            LoadingScreen.Load(mGame.ScreenManager, false, new TitleScreen());
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is TitleScreen && mGame.TopScreen.IsActive, 5));

            mGame.Press(Keys.Enter);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen, 5));

            MainMenuScreen menu = (MainMenuScreen)mGame.TopScreen;
            Assert.Equal(new[] { "Start", "Credits", "Bluefin Games", "Exit" }, menu.MenuEntries.Select(e => e.Text));
        }

        [Fact]
        public void CreditsAndBluefinGamesOpenFromTheTrialMenuAndEscapeCloses()
        {
            Guide.SimulateTrialMode = true;
            mGame.ToMainMenu();

            // Credits, the second entry, shows only Back in the legend.
            mGame.Press(Keys.Down);
            mGame.Press(Keys.Enter);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is CreditsScreen, 2));
            // ShowOnlyCancel is set while Credits is open and cleared again when it closes.
            Assert.True(mGame.ScreenManager.ShowOnlyCancel);
            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen && mGame.TopScreen.IsActive, 2));
            Assert.False(mGame.ScreenManager.ShowOnlyCancel);

            // Bluefin Games is the next entry.
            mGame.Press(Keys.Down);
            mGame.Press(Keys.Enter);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is PELVABEXScreen, 2));
            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen && mGame.TopScreen.IsActive, 2));
        }

        [Fact]
        public void ExitAsksFirstAndNoKeepsTheMainMenu()
        {
            mGame.ToMainMenu();
            GameScreen menu = mGame.TopScreen;

            // Up from Start wraps round to Exit, the last entry.
            mGame.Press(Keys.Up);
            mGame.Press(Keys.Enter);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MessageBoxScreen, 2));

            // Escape answers No in the box.
            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen == menu && menu.IsActive, 2));
        }

        [Fact]
        public void SpaceAfterTheTitleShowsTheLostControllerPopupThatTakesTheKeys()
        {
            // Loads the title first, because the popup appears only when Space is pressed after
            // leaving the title.
            LoadingScreen.Load(mGame.ScreenManager, false, new TitleScreen());
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is TitleScreen && mGame.TopScreen.IsActive, 5));
            mGame.Press(Keys.Enter);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen && mGame.TopScreen.IsActive, 5));
            GameScreen menu = mGame.TopScreen;

            try
            {
                mGame.Press(Keys.Space);
                Assert.True(mGame.StepUntil(() => mGame.TopScreen is ControllerSelectScreen, 2));
                GameScreen popup = mGame.TopScreen;

                // Enter would pick Start in the menu below; it stays where it is.
                mGame.Press(Keys.Enter);
                mGame.Wait(1);
                // Exactly the menu and the popup remain, in that order: Enter neither closed the
                // popup nor reached the menu.
                Assert.Equal(new[] { menu, popup }, mGame.ScreenManager.GetScreens());
            }
            finally
            {
                // Resets the static flags and removes the popup even if an assertion fails, or
                // later tests would find their keys taken by the popup.
                InputController.ControllerDisconnected = false;
                global::AvatarTower.AvatarTower.ShowControllerSelectScreen = false;
                foreach (GameScreen screen in mGame.ScreenManager.GetScreens().OfType<ControllerSelectScreen>())
                    mGame.ScreenManager.RemoveScreen(screen);
            }
        }

        [Fact]
        public void StartThenJumpClimbsAPlatform()
        {
            Guide.SimulateTrialMode = false;
            mGame.StartGame();
            Assert.True(mGame.ScreenManager.IsIngame);

            // The player stands on the ground below the first platform, then jumps onto it.
            object manager = GameFixture.Field(mGame.TopScreen, "mManager");
            Player player = (Player)GameFixture.Field(manager, "mPlayer");
            // Index 1 is the first platform above the ground the player starts on.
            Platform first = ((List<Platform>)GameFixture.Field(GameFixture.Field(manager, "mEnvironment"), "mPlatforms"))[1];
            // Puts the player directly under the platform, keeping its height and its depth at 0.
            player.Position = new Vector3(first.Position.X, player.Position.Y, 0);

            // Three frames of W start the jump; sixty more frames, about a second, let the player
            // land on the platform, which scores 10.
            mGame.Hold(Keys.W, 3);
            mGame.Step(60);
            Assert.Equal(first.Position.Y, player.Position.Y);
            Assert.Equal(10, player.Score);
        }

        [Fact]
        public void EscapePausesAndYesQuitsToTheMainMenu()
        {
            Guide.SimulateTrialMode = false;
            mGame.StartGame();

            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MessageBoxScreen, 2));
            // InputController.IsMenu follows the pause box, true while it is open and false after
            // the game resumes.
            Assert.True(InputController.IsMenu);

            // No resumes the game.
            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is GameplayScreen && mGame.TopScreen.IsActive, 2));
            Assert.False(InputController.IsMenu);

            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MessageBoxScreen, 2));
            // Enter answers Yes, which leaves the game for the main menu.
            mGame.Press(Keys.Enter);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen, 5));
            Assert.False(mGame.ScreenManager.IsIngame);
        }

        /// <summary>
        /// Standing still, the full game's ground platform collapses and the player falls.
        /// </summary>
        void PlayUntilGameOver()
        {
            Guide.SimulateTrialMode = false;
            mGame.StartGame();
            // Allows up to 30 s of game time in 100 ms frames, at most 300 frames, for the
            // collapse and the fall.
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is GameOverMenuScreen, 30, 100));
        }

        [Fact]
        public void GameOverTryAgainStartsANewGame()
        {
            PlayUntilGameOver();

            // On the game over menu, Back chooses to try again.
            mGame.Press(Keys.Back);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is GameplayScreen && mGame.TopScreen.IsActive, 2));
            // Ten more frames check that the new game does not fall straight back to game over,
            // and that the level restarts at 1.
            mGame.Step(10);
            Assert.IsType<GameplayScreen>(mGame.TopScreen);
            Assert.Equal(1, Environment.Level);
        }

        [Fact]
        public void GameOverExitReturnsToTheMainMenu()
        {
            PlayUntilGameOver();

            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen, 5));
        }

        [Fact]
        public void FullGameStoresTheScoreAndTheHighscoreScreenListsIt()
        {
            PlayUntilGameOver();
            // Reads the newest stored local score directly from the score store, so the screen's
            // text can be matched against it.
            Highscores2.Highscore stored = Highscores2.Storage.Instance.QueryHighscores("Local", "AvatarTower", null, null, 20).First();

            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen, 5));
            // In the full game the second entry opens the high scores.
            mGame.Press(Keys.Down);
            mGame.Press(Keys.Enter);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is HighscoreScreen, 2));

            string text = (string)GameFixture.Field(mGame.TopScreen, "mHighscoreText");
            Assert.Contains(stored.Score + " - Local - ", text);
            // The fixture pointed StorageDevice.RootPath at a fresh temporary folder, so any file
            // found here was written by this test run.
            Assert.True(Directory.GetFiles(mGame.StorageFolder, "*", SearchOption.AllDirectories).Length > 0);
            mGame.Press(Keys.Escape);
        }

        [Fact]
        public void TheSixthTrialGameShowsThePurchaseScreen()
        {
            // GameplayScreen.Retries is static and keeps counting across tests, so the loop starts
            // only as many trial games as are still needed to reach 5.
            Guide.SimulateTrialMode = true;
            while (GameplayScreen.Retries < 5)
                mGame.StartGame();

            mGame.ToMainMenu();
            mGame.Press(Keys.Enter);
            // With five trial games played, starting another opens the purchase offer instead of a
            // game.
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is BuyScreen, 5));

            // The marketplace leaves the game in trial, so the offer stays.
            mGame.Press(Keys.Enter);
            mGame.Wait(1);
            Assert.IsType<BuyScreen>(mGame.TopScreen);

            // Escape turns the offer down and returns to the main menu.
            mGame.Press(Keys.Escape);
            Assert.True(mGame.StepUntil(() => mGame.TopScreen is MainMenuScreen, 5));
        }
    }
}
