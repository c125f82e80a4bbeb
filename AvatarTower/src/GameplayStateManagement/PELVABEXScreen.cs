/*
 * Promotional screen for PELVABEX: four screenshots, a logo and two text blocks, each block with a
 * drop shadow. LoadContent fetches the five textures from the game's content manager, and Draw
 * lays them out at fixed pixel positions over the base menu. Either menu select or cancel exits,
 * and transitions are instant.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarTower.GameplayStateManagement
{
    class PELVABEXScreen : MenuScreen
    {

        /// <summary>
        /// All five textures stay null until LoadContent runs, so Draw relies on LoadContent having
        /// been called first.
        /// </summary>
        Texture2D mPELVABEXLogoTexture;
        Texture2D mPELVABEX1Texture;
        Texture2D mPELVABEX2Texture;
        Texture2D mPELVABEX3Texture;
        Texture2D mPELVABEX4Texture;

        /// <summary>
        /// Short purchase pitch drawn under the logo area.
        /// </summary>
        string mMarketing2Text = "Buy it now on XBox Live Indie Games\nfor only 80 MS Points!";
        
        /// <summary>
        /// Feature list drawn toward the lower right, one line per feature.
        /// </summary>
        string mMarketing3Text = "- Battle with 5 weapons\n" +
                                 "- More extras: use 7 Powerups\n" +
                                 "- Combat 24 different variants of enemies\n" +
                                 "- Experience 7 different levels\n" + 
                                 "- Compete against 7 bosses";

        /// <summary>
        /// Anchors for the two text blocks; each shadow is drawn 3 pixels right and down from them.
        /// </summary>
        Vector2 mPosition2 = new Vector2(398, 340);
        Vector2 mPosition3 = new Vector2(710, 520);

        #region ctor + initialization

        public PELVABEXScreen()
            : base("PELVABEX")
        {
            // Zero transition times make the screen appear and disappear immediately.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Screenshots and logo are loaded through the shared game content manager from the
            // same folder.
            mPELVABEX1Texture = ScreenManager.Game.Content.Load<Texture2D>("gamestatemanagement/pelvabex1");
            mPELVABEX2Texture = ScreenManager.Game.Content.Load<Texture2D>("gamestatemanagement/pelvabex2");
            mPELVABEX3Texture = ScreenManager.Game.Content.Load<Texture2D>("gamestatemanagement/pelvabex3");
            mPELVABEX4Texture = ScreenManager.Game.Content.Load<Texture2D>("gamestatemanagement/pelvabex4");

            mPELVABEXLogoTexture = ScreenManager.Game.Content.Load<Texture2D>("gamestatemanagement/pelvabexLogo");

        }

        public override void UnloadContent()
        {
        }

        #endregion

        public override void HandleInput(InputState input)
        {
            // Select and cancel both close the screen; input is not cleared here, so this frame's
            // input is left as it was.
            if (input.IsMenuCancel() || input.IsMenuSelect())
                ExitScreen();
        }

        #region Update and Draw

        public override void Update(GameTime gameTime,
                                    bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // The base menu draws first, then everything below is layered on top in call order.
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // The four screenshots sit in a grid: columns at x 100 and 700, rows at y 50 and 400.
            spriteBatch.Draw(mPELVABEX1Texture, new Vector2(100, 50), Color.White);
            spriteBatch.Draw(mPELVABEX2Texture, new Vector2(700, 50), Color.White);

            spriteBatch.Draw(mPELVABEX3Texture, new Vector2(100, 400), Color.White);
            spriteBatch.Draw(mPELVABEX4Texture, new Vector2(700, 400), Color.White);

            // The logo is drawn after the screenshots, so it covers them wherever they overlap.
            spriteBatch.Draw(mPELVABEXLogoTexture, new Vector2(385, 55), Color.White);

            // Shadow pass: a black copy at mPosition2 + (3, 3), that is (401, 343), drawn before
            // the white text at (398, 340); both use 0.75 scale so they match in size.
            spriteBatch.DrawString(font, mMarketing2Text, mPosition2 + new Vector2(3, 3), Color.Black, 0, Vector2.Zero,
                                   .75f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, mMarketing2Text, mPosition2, Color.White, 0, Vector2.Zero,
                                   .75f, SpriteEffects.None, 0);
            

            // Same shadow trick for the feature list: black at (713, 523), then white at (710,
            // 520).
            spriteBatch.DrawString(font, mMarketing3Text, mPosition3 + new Vector2(3, 3), Color.Black, 0, Vector2.Zero,
                                   .75f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, mMarketing3Text, mPosition3, Color.White, 0, Vector2.Zero,
                                   .75f, SpriteEffects.None, 0);            

            spriteBatch.End();
        }
        #endregion
    }
}
