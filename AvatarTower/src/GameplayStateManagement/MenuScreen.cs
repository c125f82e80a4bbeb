using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// A screen with a title and a list of entries: up and down move the selection, select picks
    /// the entry and cancel calls OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> mMenuEntries = new List<MenuEntry>();
        int mSelectedEntry = 0;
        string mMenuTitle;

        #endregion

        #region Properties

        public IList<MenuEntry> MenuEntries
        {
            get { return mMenuEntries; }
        }

        #endregion

        #region Initialization

        public MenuScreen(string menuTitle)
        {
            mMenuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            // The selection wraps around at both ends.
            if (input.IsMenuUp())
            {
                mSelectedEntry--;
                if (mSelectedEntry < 0)
                    mSelectedEntry = mMenuEntries.Count - 1;
            }

            if (input.IsMenuDown())
            {
                mSelectedEntry++;
                if (mSelectedEntry >= mMenuEntries.Count)
                    mSelectedEntry = 0;
            }

            if (input.IsMenuSelect() && mMenuEntries.Count > 0)
            {
                mMenuEntries[mSelectedEntry].OnSelectEntry();
            }
            else if (input.IsMenuCancel())
            {
                OnCancel();
            }
        }

        /// <summary>
        /// Cancelling a menu leaves it.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets OnCancel be attached to a menu entry's Selected event.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < mMenuEntries.Count; i++)
            {
                bool isSelected = IsActive && (i == mSelectedEntry);
                mMenuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the title centred at the top and the entries below it; during transitions they
        /// slide in from the left.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            float transitionOffset = (float)Math.Pow(1 - TransitionAlpha / 255f, 2);
            Vector2 position = new Vector2(540 - transitionOffset * 256, 300);

            spriteBatch.Begin();

            for (int i = 0; i < mMenuEntries.Count; i++)
            {
                MenuEntry menuEntry = mMenuEntries[i];
                bool isSelected = IsActive && (i == mSelectedEntry);
                menuEntry.Draw(this, position, isSelected, gameTime);
                position.Y += menuEntry.GetHeight(this) + 8;
            }

            Vector2 titlePosition = new Vector2(640, 170 - transitionOffset * 100);
            Vector2 titleOrigin = font.MeasureString(mMenuTitle) / 2;
            Color titleColor = new Color(255, 255, 255, TransitionAlpha);
            spriteBatch.DrawString(font, mMenuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, 1.25f, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion
    }
}
