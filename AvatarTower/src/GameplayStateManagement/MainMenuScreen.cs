/*
 * Builds the main menu and wires each entry to a handler. Which entries appear depends on trial
 * mode. Draw adds a logo above the inherited menu drawing. Start either launches a game or shows
 * the purchase screen. Exit and cancel both open a confirmation box, and accepting it quits the
 * game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using AvatarTower.Audio;

namespace AvatarTower.GameplayStateManagement
{
    class MainMenuScreen : MenuScreen
    {
        private Texture2D mLogoTexture;

        public MainMenuScreen() : base("Main Menu")
        {
            MenuEntry playGameMenuEntry = new MenuEntry("Start");
            MenuEntry highscoreMenuEntry = new MenuEntry("Highscore");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry pelvabexMenuEntry = new MenuEntry("Bluefin Games");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");
            
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            highscoreMenuEntry.Selected += HighscoreMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            pelvabexMenuEntry.Selected += PELVABEXMenuEntrySelected;
            // Exit goes through the same confirmation as backing out of the menu.
            exitMenuEntry.Selected += OnCancel;

            MenuEntries.Add(playGameMenuEntry);
            // Insertion order sets the menu order: Start, Highscore, Credits, Exit in the full
            // game; Start, Credits, the PELVABEX entry, Exit in trial mode.
            if (Guide.IsTrialMode == false)
            {
                MenuEntries.Add(highscoreMenuEntry);
            }
            MenuEntries.Add(creditsMenuEntry);
            if (Guide.IsTrialMode == true)
            {
                MenuEntries.Add(pelvabexMenuEntry);
            }
            MenuEntries.Add(exitMenuEntry);
        }
       
        public override void LoadContent()
        {
            base.LoadContent();
            mLogoTexture = ScreenManager.Game.Content.Load<Texture2D>("gamestatemanagement/logo");
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // The logo sits centred above the menu.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            // The logo is centred on x = 640, so a 400-pixel-wide logo starts at x = 440.
            // TransitionAlpha fades it with the screen.
            spriteBatch.Draw(mLogoTexture, new Vector2(640 - mLogoTexture.Width / 2, 16), new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();
        }

        private void PlayGameMenuEntrySelected(object sender, EventArgs e)
        {
            // After five retries in trial mode, starting a game shows the purchase screen instead
            // of a new game.
            if (Guide.IsTrialMode && GameplayScreen.Retries >= 5)
            {
                LoadingScreen.Load(ScreenManager, false, new GameScreen[] { null, new BuyScreen() });
            }
            else
            {
                // Starts the gameplay song before the gameplay screen is loaded.
                IAudioManagerService audioManager = (IAudioManagerService)ScreenManager.Game.Services.GetService(typeof(IAudioManagerService));
                audioManager.PlaySong("DST-GameOn", true);
                LoadingScreen.Load(ScreenManager, true, new GameScreen[] { new GameplayScreen() });
            }
        }

        private void HighscoreMenuEntrySelected(object sender, EventArgs e)
        {
            // Both the highscore and credits screens set ShowOnlyCancel first; the PELVABEX screen
            // does not.
            ScreenManager.ShowOnlyCancel = true;
            ScreenManager.AddScreen(new HighscoreScreen());
        }

        private void CreditsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.ShowOnlyCancel = true;
            ScreenManager.AddScreen(new CreditsScreen());
        }

        private void PELVABEXMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new PELVABEXScreen());
        }

        protected override void OnCancel()
        {
            const string message = "Are you sure you want to exit Avatar Tower?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox);
        }

        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Only acceptance quits. The message box closes itself on either choice, so cancelling
            // returns to this menu.
            ScreenManager.Game.Exit();
        }
    }
}
