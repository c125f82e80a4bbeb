using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using AvatarTower.Controller;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// Holds the stack of screens, updates and draws them, and hands the menu events of the
    /// shared input queue to the screen on top.
    /// </summary>
    class ScreenManager : DrawableGameComponent
    {
        #region Fields

        List<GameScreen> mScreens = new List<GameScreen>();
        List<GameScreen> mScreensToUpdate = new List<GameScreen>();
        Queue<UserInput> mInputQueue;
        InputState mInput = new InputState();

        SpriteBatch mSpriteBatch;
        SpriteFont mFont;
        Texture2D mBlankTexture;
        Texture2D mSelectTexture;
        Texture2D mBackTexture;

        bool mIsInitialized;
        bool mShowOnlyCancel;

        #endregion

        #region Properties

        public SpriteBatch SpriteBatch
        {
            get { return mSpriteBatch; }
        }

        /// <summary>
        /// The menu font, shared by all screens.
        /// </summary>
        public SpriteFont Font
        {
            get { return mFont; }
        }

        public Queue<UserInput> InputQueue
        {
            get { return mInputQueue; }
        }

        /// <summary>
        /// While set, the button legend shows only Back.
        /// </summary>
        public bool ShowOnlyCancel
        {
            get { return mShowOnlyCancel; }
            set { mShowOnlyCancel = value; }
        }

        /// <summary>
        /// True while a game is being played.
        /// </summary>
        public bool IsIngame
        {
            get { return mScreens.Exists(screen => screen is GameplayScreen); }
        }

        #endregion

        #region Initialization

        public ScreenManager(Game game, Queue<UserInput> inputQueue)
            : base(game)
        {
            mInputQueue = inputQueue;
        }

        public override void Initialize()
        {
            base.Initialize();
            mIsInitialized = true;
        }

        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            mFont = content.Load<SpriteFont>("gamestatemanagement/menufont");
            mBlankTexture = content.Load<Texture2D>("HUD/blank");
            mSelectTexture = content.Load<Texture2D>("gamestatemanagement/xboxControllerButtonA");
            mBackTexture = content.Load<Texture2D>("gamestatemanagement/xboxControllerButtonB");

            foreach (GameScreen screen in mScreens)
                screen.LoadContent();
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in mScreens)
                screen.UnloadContent();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            // Menu events go to the screens; movement stays queued for the game while one is
            // played.
            mInput.Clear();
            bool isIngame = IsIngame;
            int count = mInputQueue.Count;
            for (int i = 0; i < count; i++)
            {
                UserInput input = mInputQueue.Dequeue();
                if (input.EventID >= InputEvent.MENU_SELECT)
                    mInput.Add(input.EventID);
                else if (isIngame)
                    mInputQueue.Enqueue(input);
            }

            // Screens may add or remove screens while they update, so a copy is walked, from the
            // top down.
            mScreensToUpdate.Clear();
            mScreensToUpdate.AddRange(mScreens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (mScreensToUpdate.Count > 0)
            {
                GameScreen screen = mScreensToUpdate[mScreensToUpdate.Count - 1];
                mScreensToUpdate.RemoveAt(mScreensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen takes the input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(mInput);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in mScreens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }

            if (!IsIngame)
                DrawButtonLegend();
        }

        /// <summary>
        /// The buttons that work in the menus, at the bottom of the screen.
        /// </summary>
        void DrawButtonLegend()
        {
            Vector2 position = new Vector2(128, 640);
            mSpriteBatch.Begin();
            if (!mShowOnlyCancel)
            {
                mSpriteBatch.Draw(mSelectTexture, position, Color.White);
                mSpriteBatch.DrawString(mFont, "Select", position + new Vector2(64, 0), Color.White);
                position.X += 256;
            }
            mSpriteBatch.Draw(mBackTexture, position, Color.White);
            mSpriteBatch.DrawString(mFont, "Back", position + new Vector2(64, 0), Color.White);
            mSpriteBatch.End();
        }

        #endregion

        #region Public Methods

        public void AddScreen(GameScreen screen)
        {
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (mIsInitialized)
                screen.LoadContent();

            mScreens.Add(screen);
        }

        /// <summary>
        /// Removes a screen at once. ExitScreen fades it off first.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (mIsInitialized)
                screen.UnloadContent();

            mScreens.Remove(screen);
            mScreensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            return mScreens.ToArray();
        }

        /// <summary>
        /// Darkens everything drawn so far; alpha 0 leaves it, 255 makes it black.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            mSpriteBatch.Begin();
            mSpriteBatch.Draw(mBlankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, alpha));
            mSpriteBatch.End();
        }

        #endregion
    }
}
