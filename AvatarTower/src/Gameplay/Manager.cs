/*
 * Runs one game session. It loads the player, environment, bloom effect, HUD and a global particle
 * system. Each frame it feeds queued input to the player, then updates and draws those parts in a
 * fixed order. LoadContent must run before Init, Update or Draw, because those use the objects it
 * creates. The game, camera and audio manager live in static fields so other classes can reach
 * them through the static getters; whichever Manager set them last wins. Update pauses while the
 * controller is disconnected or the game is over. Dispose removes the HUD component and the
 * particle service that LoadContent registered.
 */
using System;
using System.Collections.Generic;
using AvatarTower.Controller;
using Microsoft.Xna.Framework;
using AvatarTower.ParticleSystem;
using Microsoft.Xna.Framework.Graphics;
using AvatarTower.Audio;
using Microsoft.Xna.Framework.Media;

namespace AvatarTower.Gameplay
{
    class Manager : IDisposable
    {
        /// <summary>
        /// Level at which Update marks the trial as finished. It is compared against the static
        /// Environment.Level.
        /// </summary>
        private const int MAX_LEVELS_TRIAL = 150;

        private static Game mGame;
        private static ICamera mCam;
        private Queue<UserInput> mInputQueue;
        private Player mPlayer;
        private Environment mEnvironment;
        private HUD mHud;
        private GlobalParticleSystem globalPartSystem;
        private static IAudioManagerService mAudioManager;
        private BloomComponent mBloom;   // bloom post process effect
        private bool mTrialDone;
        
        public bool IsGameOver
        {
            get
            {
                if (mEnvironment == null)
                {
                    return false;
                }
                return (mEnvironment.IsGameOver);
            }
        }

        public bool IsTrialDone
        {
            get { return mTrialDone; }
        }

        public int BestCombo
        {
            get
            {
                return (mPlayer.BestCombo);
            }
        }

        public int BestLevel
        {
            get { return (mPlayer.BestLevel); }
        }

        public int Score
        {
            get { return (mPlayer.Score); }
        }

        public int Stars
        {
            // Integer division, so 60 star points count as 2 stars and 24 count as none.
            get { return (mPlayer.StarScore / 25); }
        }

        public Manager(Game game, Queue<UserInput> inputQueue)
        {
            AvatarTower.WriteLog("AvatarTower.MainGame.Manager.Manager", "Creating GameManager");
            mGame = game;
            mInputQueue = inputQueue;
            // The camera must already be registered as a service when the Manager is built,
            // otherwise GetCamera returns null.
            mCam = (ICamera)game.Services.GetService(typeof(ICamera));
        }

        public void LoadContent()
        {
            AvatarTower.WriteLog("AvatarTower.MainGame.Manager.LoadContent", "Load game relevant content / components");
            globalPartSystem = new GlobalParticleSystem(mGame);
            globalPartSystem.Init();

            AvatarTower.WriteLog("AvatarTower.MainGame.Manager.LoadContent", "Add GlobalParticleSystem");
            // Registered so that GetGlobalParticleSystem can find it through the services;
            // UnloadContent removes it again.
            mGame.Services.AddService(typeof(IGlobalParticleSystem), globalPartSystem);

            mPlayer = new Player(mGame);
            mPlayer.LoadContent();
            mEnvironment = new Environment(mGame, mPlayer);
            mEnvironment.LoadContent();
            mBloom = new BloomComponent(mGame);
            mBloom.LoadContent();
            mHud = new HUD(mGame, mPlayer);

            AvatarTower.WriteLog("AvatarTower.MainGame.Manager.LoadContent", "Add HUD");
            // The HUD joins the game's component list, so the game updates and draws it itself.
            // The other parts are driven directly by Update and Draw here.
            mGame.Components.Add(mHud);

            mAudioManager = (IAudioManagerService)mGame.Services.GetService(typeof(IAudioManagerService));
            if (mAudioManager != null)
            {
                mAudioManager.LoadAudioSettings();
            }

            // Switches the input controller out of menu mode for gameplay.
            InputController.IsMenu = false;
        }

        public void Init()
        {
            mEnvironment.Init();
        }

        public void Dispose()
        {
            AvatarTower.WriteLog("AvatarTower.MainGame.Manager.Dispose", "Dispose it!");
            // Unload...
            UnloadContent();
        }

        private void UnloadContent()
        {
            AvatarTower.WriteLog("AvatarTower.MainGame.Manager.UnloadContent", "Unload all content");
            mGame.Components.Remove(mHud);
            mGame.Services.RemoveService(typeof(IGlobalParticleSystem));
        }

        public void Update(GameTime gameTime)
        {
            // Do not update the manager when controller is disconnected!
            if (InputController.ControllerDisconnected == true)
            {
                return;
            }

            // Stop updating when game is over!
            if (mEnvironment.IsGameOver == true)
            {
                return;
            }

            // Input is handled before the player updates, so this frame's acceleration changes
            // take effect in the same frame.
            ProcessInput(gameTime);

            mPlayer.Update(gameTime);
            mEnvironment.Update(gameTime);
            globalPartSystem.Update(gameTime);

            // Check if the trial is done.
            if (Environment.Level >= MAX_LEVELS_TRIAL)
            {
                // The flag is only ever set here and is never cleared.
                mTrialDone = true;
            }
        }

        public void Draw(GameTime gameTime)
        {
            mEnvironment.Draw(gameTime);
            mEnvironment.DrawPostProcess(gameTime);

            // Bloom reads the environment's post-scene render target, so it must run after
            // DrawPostProcess has filled that target.
            mBloom.SetRenderTarget(Environment.mPostSceneRenderTarget);
            mBloom.Draw(gameTime);

            // Depth testing and opaque blending are set again after bloom. The player and
            // particles are then drawn with depth.
            DepthStencilState state = new DepthStencilState();
            state.DepthBufferEnable = true;
            mGame.GraphicsDevice.DepthStencilState = state;
            mGame.GraphicsDevice.BlendState = BlendState.Opaque;

            mPlayer.Draw(gameTime);
            globalPartSystem.Draw(gameTime);
        }

        public static Game GetGame()
        {
            return mGame;
        }

        public static IGlobalParticleSystem GetGlobalParticleSystem()
        {
            // Returns null after UnloadContent has removed the service.
            return (IGlobalParticleSystem)mGame.Services.GetService(typeof(IGlobalParticleSystem));
        }

        public static ICamera GetCamera()
        {
            return mCam;
        }

        public static IAudioManagerService GetAudioManagerService()
        {
            return mAudioManager;
        }

        private void ProcessInput(GameTime gameTime)
        {
            // Each input's effect is scaled by frame time. An input value of 1 at 60 frames per
            // second changes acceleration X by 1/60.
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Drains the whole queue each frame, so every event queued since the last update is
            // applied now.
            while (mInputQueue.Count > 0)
            {
                UserInput input = mInputQueue.Dequeue();

                switch (input.EventID)
                {
                    case InputEvent.UP:
                        {
                            mPlayer.Jump();
                            break;
                        }

                    case InputEvent.LEFT:
                        {
                            // Left subtracts from X and right adds to it. Several events in one
                            // frame add up, and any other event type is ignored.
                            mPlayer.Acceleration -= new Vector2(input.Value * deltaTime, 0);
                            break;
                        }

                    case InputEvent.RIGHT:
                        {
                            mPlayer.Acceleration += new Vector2(input.Value * deltaTime, 0);
                            break;
                        }
                }
            }
        }
    }
}
