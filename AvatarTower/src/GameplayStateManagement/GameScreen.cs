using System;
using Microsoft.Xna.Framework;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// A layer of the game: a menu, the game itself or a popup. Screens fade on when they are
    /// added and off before they are removed.
    /// </summary>
    abstract class GameScreen
    {
        #region Fields

        bool mIsPopup;
        TimeSpan mTransitionOnTime = TimeSpan.Zero;
        TimeSpan mTransitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// 1 is fully off, 0 is fully on.
        /// </summary>
        float mTransitionPosition = 1;
        ScreenState mScreenState = ScreenState.TransitionOn;
        bool mIsExiting;
        bool mOtherScreenHasFocus;
        ScreenManager mScreenManager;

        #endregion

        #region Properties

        /// <summary>
        /// A popup leaves the screens beneath it drawn and updated.
        /// </summary>
        public bool IsPopup
        {
            get { return mIsPopup; }
            protected set { mIsPopup = value; }
        }

        public TimeSpan TransitionOnTime
        {
            get { return mTransitionOnTime; }
            protected set { mTransitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return mTransitionOffTime; }
            protected set { mTransitionOffTime = value; }
        }

        /// <summary>
        /// The alpha of a byte colour channel: 255 when the screen is fully on, 0 when it is
        /// fully off. It is an int, so new Color(r, g, b, TransitionAlpha) picks one constructor.
        /// </summary>
        public int TransitionAlpha
        {
            get { return (int)(255 - mTransitionPosition * 255); }
        }

        public ScreenState ScreenState
        {
            get { return mScreenState; }
        }

        public bool IsExiting
        {
            get { return mIsExiting; }
            protected internal set { mIsExiting = value; }
        }

        /// <summary>
        /// True while the screen is on and takes input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !mOtherScreenHasFocus &&
                       (mScreenState == ScreenState.TransitionOn || mScreenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager
        {
            get { return mScreenManager; }
            internal set { mScreenManager = value; }
        }

        #endregion

        #region Initialization

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs the transitions. Unlike HandleInput, it is called whether or not the screen has
        /// the focus.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            mOtherScreenHasFocus = otherScreenHasFocus;

            if (mIsExiting)
            {
                mScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, mTransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                mScreenState = UpdateTransition(gameTime, mTransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                mScreenState = UpdateTransition(gameTime, mTransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition on; true while it still runs.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = 1;
            if (time > TimeSpan.Zero)
                delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            mTransitionPosition = MathHelper.Clamp(mTransitionPosition + delta * direction, 0, 1);
            return mTransitionPosition > 0 && mTransitionPosition < 1;
        }

        /// <summary>
        /// Called only for the screen that has the focus.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        #endregion

        /// <summary>
        /// Fades the screen off, then removes it.
        /// </summary>
        public void ExitScreen()
        {
            if (mTransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                mIsExiting = true;
        }
    }
}
