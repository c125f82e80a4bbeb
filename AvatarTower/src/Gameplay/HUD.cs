/*
 * Draws the heads-up display: an alarm dial that tracks the scroll timer, the score, a combo
 * thermometer with its fill bar, and a stack of fading text messages. Messages live in a static
 * list, so any code can post them through AddMessage without a HUD instance. Update ages every
 * message by a fixed step and removes the expired ones. Draw reads the player's score and combo
 * state and Environment's scroll timer each frame, and it does nothing until LoadContent has
 * created the sprite batch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower.Gameplay
{
    class HUD : DrawableGameComponent
    {
        /// <summary>
        /// Lifetime is counted in the units Update subtracts; at 50 per update, a message lasts 280
        /// updates.
        /// </summary>
        const int MESSAGE_LIFETIME = 14000;
        static List<HUDMessage> mMessages = new List<HUDMessage>();

        float mOffsetX;
        float mOffsetY;
        SpriteBatch mSpriteBatch;
        SpriteFont mFont;
        SpriteFont mComboFont;

        Texture2D mBlank;
        Texture2D mScore;
        Texture2D mThermo;
        Texture2D mThermoCombo;
        Texture2D mCombo;
        Texture2D mAlarm;
        Texture2D mAlarmRed;
        Texture2D mAlarmArrow;

        Player mPlayer;

        public HUD(Game game, Player player)
            : base(game)
        {
            AvatarTower.WriteLog("AvatarTower.HUD.HUD.HUD", "Creating Head-Up-Display");
            mPlayer = player;
        }

        protected override void LoadContent()
        {
            // Messages are anchored 512 pixels left of the screen centre and 32 pixels above the
            // bottom; a 1280x720 viewport gives an anchor of (128, 688).
            mOffsetX = (AvatarTower.graphicsDevMgr.GraphicsDevice.Viewport.Width / 2) - 512;
            mOffsetY = AvatarTower.graphicsDevMgr.GraphicsDevice.Viewport.Height - 32;

            mSpriteBatch = new SpriteBatch(Game.GraphicsDevice);

            mBlank = Game.Content.Load<Texture2D>("HUD/blank");
            mScore = Game.Content.Load<Texture2D>("HUD/score");
            mThermo = Game.Content.Load<Texture2D>("HUD/thermo");
            mThermoCombo = Game.Content.Load<Texture2D>("HUD/thermoCombo");
            mCombo = Game.Content.Load<Texture2D>("HUD/combo");
            mAlarm = Game.Content.Load<Texture2D>("HUD/alarm");
            mAlarmRed = Game.Content.Load<Texture2D>("HUD/alarmRed");
            mAlarmArrow = Game.Content.Load<Texture2D>("HUD/arrow");
            mFont = Game.Content.Load<SpriteFont>("HUD/font");
            mComboFont = Game.Content.Load<SpriteFont>("HUD/comboFont");
        }

        public static void AddMessage(string message)
        {
            AddMessage(message, HUDMessageStatus.INFORMATIONAL);
        }

        public static void AddMessage(string message, HUDMessageStatus status)
        {
            Color color = Color.White;

            // Any status other than IMPORTANT or INFORMATIONAL keeps the default white.
            switch (status)
            {
                case HUDMessageStatus.IMPORTANT:
                    color = Color.Red;
                    break;
                case HUDMessageStatus.INFORMATIONAL:
                    color = Color.White;
                    break;
            }

            HUDMessage hudMessage = new HUDMessage(MESSAGE_LIFETIME, message, color);
            mMessages.Add(hudMessage);
        }

        public static void ClearMessages()
        {
            mMessages.Clear();
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < mMessages.Count; i++)
            {
                // Aging happens per call, not per elapsed time: each Update subtracts 50 whatever
                // the frame length.
                mMessages[i].LifeTime -= 50;
                if (mMessages[i].LifeTime <= 0)
                {
                    mMessages.RemoveAt(i);
                    // Stepping the index back after RemoveAt keeps the message that slid into slot
                    // i from being skipped.
                    i--;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (mSpriteBatch == null)
                return;

            mSpriteBatch.Begin();

            float alarmAngle = -(Environment.mScrollTimer / Environment.MaxScrollTime) * MathHelper.Pi * 2;
            Texture2D alarmTexture = mAlarm;
            // The red alarm face is shown while the arrow has turned at most 0.3π, which is while
            // the timer ratio is at most 0.15.
            if (-alarmAngle <= MathHelper.Pi * 0.3f)
                alarmTexture = mAlarmRed;
            mSpriteBatch.Draw(alarmTexture, new Vector2(62, 80), Color.White);
            // The arrow texture is stretched into a 10x41 rectangle at (126, 144) and rotated
            // about its own point (5, 36), which acts as the pivot.
            mSpriteBatch.Draw(mAlarmArrow, new Rectangle(126, 144, 10, 41), null, Color.White, alarmAngle, new Vector2(5, 36), SpriteEffects.None, 0);
            

            mSpriteBatch.Draw(mScore, new Vector2(1090, 80), Color.White);

            if (!mPlayer.IsCombo)
            {
                mSpriteBatch.Draw(mThermo, new Vector2(1090, 238), Color.White);
            }
            else
            {
                mSpriteBatch.Draw(mThermoCombo, new Vector2(1090, 238), Color.White);
                string comboString = mPlayer.ComboLevel.ToString();
                // This is half the measured size, so subtracting its X centres the number
                // horizontally on x = 1154.
                Vector2 comboSize = mComboFont.MeasureString(comboString) / 2;

                mSpriteBatch.DrawString(mComboFont, comboString, new Vector2(1154 - comboSize.X, 514), Color.Red);
            }

            // The combo timer's share of its maximum is scaled to a bar of up to 245 pixels that
            // grows upward from y = 506; a ratio of 0.5 gives 122 pixels, drawn from y = 384.
            int comboHeight = (int)((mPlayer.ComboTimer / mPlayer.ComboMaxTime) * 245.0f);
            mSpriteBatch.Draw(mCombo, new Rectangle(1135, 506 - comboHeight, 38, comboHeight), Color.White);

            for (int i = 0; i < mMessages.Count; i++)
            {
                HUDMessage hudMessage = mMessages[i];

                // Alpha falls linearly with the remaining lifetime; a message at 7000 of 14000 is
                // drawn with alpha 127.
                Color color = new Color(hudMessage.Color.R, hudMessage.Color.G, hudMessage.Color.B, (byte)(((float)hudMessage.LifeTime / MESSAGE_LIFETIME) * 255.0f));
                // Message i is drawn 32*(i+2) pixels above the anchor, so earlier-added messages
                // sit lowest and later ones stack upward.
                mSpriteBatch.DrawString(mFont, hudMessage.Message, new Vector2(mOffsetX, mOffsetY - (32 * (i + 1) + 32)), color);
            }

            // Draws a 4-pixel reddish line across the full 1280-pixel width at y = 645.
            mSpriteBatch.Draw(mBlank, new Rectangle(0, 645, 1280, 4), new Color(255,64,64));

            // Half the measured score size centres the score on x = 1154, just as the combo number
            // is centred.
            Vector2 scoreSize = mFont.MeasureString(mPlayer.ScoreAsString) / 2;
            mSpriteBatch.DrawString(mFont, mPlayer.ScoreAsString, new Vector2(1154 - scoreSize.X, 130), Color.White);

            mSpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
