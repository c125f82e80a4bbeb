#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string mText;

        /// <summary>
        /// Fading for the menu selection
        /// </summary>
        Texture2D mFighterTexture;
        Texture2D mBackgroundTexture;
        Texture2D mBackgroundSelTexture;
        /// <summary>
        /// Runs from 0 (not selected) to 1 (fully selected).
        /// </summary>
        float mSelectionFade;

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get
            {
                return mText;
            }
            set
            {
                mText = value;
            }
        }

        public event EventHandler Selected;
        
        protected internal virtual void OnSelectEntry()
        {
            // With no handlers attached, selecting the entry does nothing.
            if (Selected != null)
                Selected(this, null);
        }


        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            mText = text;
        }


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // Clamped so the fade stays within 0 to 1 however long the frame is.
            if (isSelected)
                mSelectionFade = Math.Min(mSelectionFade + fadeSpeed, 1);
            else
                mSelectionFade = Math.Max(mSelectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in red.
            Color color = isSelected ? Color.Red : Color.White;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // The screen must already be attached to a ScreenManager that has a batch and a font.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // Center the text
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);


            // Draw text, centered on the middle of each line.
            spriteBatch.DrawString(font, mText, position + new Vector2(5, 5),
                                   new Color(0, 0, 0, 128), 0,
                                   origin, 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, mText, position, color, 0,
                                   origin, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Each entry is one font line high, whatever its text.
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
