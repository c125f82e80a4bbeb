using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AvatarTower.Controller;
using AvatarTower.Gameplay;
using AvatarTower.GameplayStateManagement;
using AvatarTower.Audio;
using Environment = AvatarTower.Gameplay.Environment;

namespace AvatarTower {
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class AvatarTower : Game {
        public static GraphicsDeviceManager graphicsDevMgr;
        GamerServicesComponent mGamerServices;
        BloomComponent mBloom;
        Environment mEnvironment;
        ScreenManager mScreenManager;
        InputController mInputController;
        AudioManager mAudioManager;

        public static Gamer gamer;
        public static AvatarDescription avatarDesc;
        public static AvatarRenderer avatarRenderer;
        public static AvatarAnimation avatarAnimation;

        public static bool ShowControllerSelectScreen = false;

        private Queue<UserInput> mInputQueue = new Queue<UserInput>();

        public AvatarTower() {
            Content.RootDirectory = "Content";
            // WriteLog has an empty body, so every log call in this class currently does nothing.
            WriteLog("AvatarTower.AvatarTower", "Program started");

            #region initiate graphics
            graphicsDevMgr = new GraphicsDeviceManager(this);
            // 1280x720 is the layout the game-over screen's fixed banner position assumes.
            graphicsDevMgr.PreferredBackBufferWidth = 1280;
            graphicsDevMgr.PreferredBackBufferHeight = 720;
            graphicsDevMgr.IsFullScreen = false;

            #endregion

            #region GamerServices
            mGamerServices = new GamerServicesComponent(this);
            Components.Add(mGamerServices);

            // Signing in or out re-reads the avatar, so the title screen shows the avatar of the
            // current profile.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            #endregion

            Camera camera = new Camera(this);
            WriteLog("AvatarTower.AvatarTower", "Add Camera");
            Components.Add(camera);
            Services.AddService(typeof(ICamera), camera);

            // Audio content and settings load in the constructor, before Initialize runs, so sound
            // is ready when the first screens start.
            mAudioManager = new AudioManager(this);
            mAudioManager.LoadAllContent();
            mAudioManager.LoadAudioSettings();
            mAudioManager.MaxDistance = 1000.0f;
            WriteLog("AvatarTower.AvatarTower", "Add AudioManager");
            Components.Add(mAudioManager);
            Services.AddService(typeof(IAudioManagerService), mAudioManager);

            // The screen manager and the controller created later share one queue. The controller
            // fills it and the screen manager consumes it.
            mScreenManager = new ScreenManager(this, mInputQueue);
            Components.Add(mScreenManager);

            // The score store is attached and starts loading at startup, so the game-over screen
            // can query it later through Storage.Instance.
            Highscores2.IScoreStorage storage = Highscores2.Storage.Attach(this, false);
            storage.LoadComplete += new EventHandler(st_LoadComplete);
            storage.SaveComplete += new EventHandler(st_SaveComplete);
            storage.StartLoading();
        }


        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize() {
            //load and initialize all game services
            base.Initialize();

            WriteLog("AvatarTower.Initialize", "Initialize Controller");
            //initialize XBox Controller, or the keyboard when no gamepad is connected at start
            if (GamePad.GetState(PlayerIndex.One).IsConnected)
                mInputController = new XboxController(this, mInputQueue);
            else
                mInputController = new KeyboardMouseController(this, mInputQueue);
            // The controller is created after base.Initialize, so it is not a registered
            // component. Update has to call it explicitly.
            mInputController.Initialize();

            WriteLog("AvatarTower.Initialize", "Passing aspect ratio to camera");
            //hand over the aspectratio to the camera
            ICamera c = (ICamera)Services.GetService(typeof(ICamera));
            // The viewport exists only after base.Initialize. At 1280x720 the aspect ratio is
            // about 1.78.
            c.AspectRatio = (float)GraphicsDevice.Viewport.Width / GraphicsDevice.Viewport.Height;

            Components.Add(new VibrationManager(this));

            // The title screen is added last, once input, camera and vibration are set up.
            mScreenManager.AddScreen(new TitleScreen());
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent() {
            mEnvironment = new Environment(this);
            mEnvironment.LoadContent();
            mEnvironment.Init();

            mBloom = new BloomComponent(this);
            mBloom.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent() {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime) {
            // The background scene pauses while the Guide is open and during gameplay, when
            // screens draw their own content.
            if (!Guide.IsVisible && !mScreenManager.IsIngame) {
                mEnvironment.Update(gameTime);
            }
            base.Update(gameTime);

            //only update input controller and controller connected if guide is not visible
            if (Guide.IsVisible) {
                // While the Guide is visible, input polling and the disconnect check are skipped,
                // and gamer services are pumped directly.
                mGamerServices.Update(gameTime);
                return;
            }

            //check if any input is available and add it to the inputQueue
            mInputController.Update(gameTime);

            // The flag keeps a new select screen from being added every frame while the controller
            // stays disconnected.
            if (InputController.ControllerDisconnected && !ShowControllerSelectScreen) {
                ShowControllerSelectScreen = true;
                ControllerSelectScreen screen = new ControllerSelectScreen("Controller is not connected. Please press start to reactivate.");
                mScreenManager.AddScreen(screen);
            }
        }


        protected override void Draw(GameTime gameTime) {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // The background scene and bloom are drawn only outside gameplay, and before base.Draw
            // so the screens render on top.
            if (!mScreenManager.IsIngame) {
                mEnvironment.Draw(gameTime);
                mEnvironment.DrawPostProcess(gameTime);

                // Bloom takes the environment's post-scene render target as its input, so it must
                // run after DrawPostProcess.
                mBloom.SetRenderTarget(Environment.mPostSceneRenderTarget);
                mBloom.Draw(gameTime);
            }

            base.Draw(gameTime);
        }

        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e) {
            TitleScreen.retrieveAvatar();
        }
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e) {
            TitleScreen.retrieveAvatar();
        }

        void st_SaveComplete(object sender, EventArgs e) {
            // Any operation that is required after saving can go here 
        }

        void st_LoadComplete(object sender, EventArgs e) {
            // Any operation that is required after loading can go here 
        }

        public static void WriteLog(string path, string msg) {
        }
    }
}
