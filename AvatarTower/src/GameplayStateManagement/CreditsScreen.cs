/*
 * Credits menu screen that draws a fixed multi-line credits text over whatever the MenuScreen base
 * draws, and closes itself when the cancel input arrives.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using AvatarTower.GameplayStateManagement;

namespace AvatarTower.GameplayStateManagement
{
    class CreditsScreen : MenuScreen
    {
        /// <summary>
        /// The text holds its own line breaks, which DrawString honours, so layout changes are made
        /// in this string.
        /// </summary>
        string mCreditsText = "For all the sounds, music and graphics that\nare used in this game I would like to thank:\n\n- DST Audio\n- www.cgtextures.com\n- sfxr\n- www.enchantededge.com for Higscores component\n";
        /// <summary>
        /// Top-left corner of the text in screen pixels; the text is not centred.
        /// </summary>
        Vector2 mPosition = new Vector2(398, 200);

        public CreditsScreen() : base("Credits") 
        {
            // Zero transition times make the screen appear and leave without fading.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Empty override, so the base UnloadContent is not called.
        /// </summary>
        public override void UnloadContent()
        {
        }

        /// <summary>
        /// Handle player input
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // ShowOnlyCancel is reset before exiting, and the input is cleared on every call,
            // whether or not cancel was pressed.
            if(input.IsMenuCancel())
            {
                ScreenManager.ShowOnlyCancel = false;
                this.ExitScreen();
            }
            input.Clear();
        }

        /// <summary>
        /// Updates all components in the current instance of the class.
        /// </summary>
        /// <param name="gameTime">Gets a snapshot of the timing values for the current frame.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // The base draw comes first, so the credits text lands on top of it.
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // Drawn in white at 0.75 scale with no rotation, with the origin at the top-left.
            spriteBatch.DrawString(
                font, 
                mCreditsText, 
                mPosition, 
                Color.White, 
                0f, 
                Vector2.Zero, 
                0.75f,
                SpriteEffects.None, 
                0f);

            spriteBatch.End();
        }
    }
}
