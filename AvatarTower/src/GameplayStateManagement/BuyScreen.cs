/*
 * Shows the end-of-trial purchase offer as a menu screen that draws its message under the
 * inherited title and handles select and cancel itself. It replaces MenuScreen's input handling
 * entirely, so up, down and any menu entries have no effect here; both exits go through
 * LoadingScreen, which fades out every current screen first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using AvatarTower.Controller;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// The trial's purchase offer: select opens the marketplace for the controlling player,
    /// cancel goes back to the main menu.
    /// </summary>
    class BuyScreen : MenuScreen
    {
        const string mMessage = "The trial is over.\n\n" +
                                "Buy the full game to keep climbing,\n" +
                                "collect stars and clocks,\n" +
                                "and save your highscores!";

        Vector2 mPosition = new Vector2(398, 240);

        public BuyScreen()
            : base("Unlock Full Game")
        {
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect())
            {
                Guide.ShowMarketplace(InputController.PlayerIndex);
                // Once bought, the full game starts from the main menu.
                if (!Guide.IsTrialMode)
                    LoadingScreen.Load(ScreenManager, false, new MainMenuScreen());
            }
            else if (input.IsMenuCancel())
            {
                LoadingScreen.Load(ScreenManager, false, new MainMenuScreen());
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // MenuScreen.Draw begins and ends its own sprite batch for the title, so the message
            // needs a second pass.
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            // TransitionAlpha makes the message fade with the screen.
            spriteBatch.DrawString(ScreenManager.Font, mMessage, mPosition, new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();
        }
    }
}
