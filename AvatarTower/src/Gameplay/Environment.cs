/*
 * Runs the playfield of a vertical jumping game. It keeps a rolling list of platforms, moves the
 * player and every object down as the view scrolls, and decides landing, pickups, level progress
 * and game over. LoadContent loads assets and then calls Init, which resets state and seeds the
 * platform stack; Update advances one step. Draw renders a normal-depth pass and a scene pass, and
 * DrawPostProcess must follow it because it reads the scene target Draw leaves bound. Without a
 * player the same code scrolls at a fixed, faster speed and advances background themes by itself.
 * Level, theme, scroll timer and combo state are static and shared by every instance.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using AvatarTower.Controller;

using GamePadThumbSticks = Microsoft.Xna.Framework.Input.GamePadThumbSticks;
using GamePadDPad = Microsoft.Xna.Framework.Input.GamePadDPad;
using GamePadButtons = Microsoft.Xna.Framework.Input.GamePadButtons;
using AvatarTower.ParticleSystem;

#endregion

namespace AvatarTower.Gameplay
{
    class Environment
    {
        /// <summary>
        /// Base downward shift per Update call while scrolling. Update multiplies it by
        /// LevelScrollSpeed, by the backlog factor or by 8.
        /// </summary>
        private const float SCROLL_SPEED = .2f;
        /// <summary>
        /// Y of the first platform and of the spot where Init lands the player.
        /// </summary>
        private const float SCREEN_CENTER = -170.0f;
        /// <summary>
        /// Half width of the playable column: the player's X is held within ±150 minus its
        /// collision radius. Update also uses it as the Y below which a new top platform is
        /// spawned.
        /// </summary>
        public const float BORDER_X = 150.0f;
        private const float BORDER_BOTTOM = -140.0f;
        /// <summary>
        /// A player below this Y ends the game; while a player exists, a platform scrolled below it
        /// is marked BottomPassed.
        /// </summary>
        private const float ABYSS_BORDER = -180.0f;
        private const float BORDER_SCROLL_FACTOR = 3.5f;
        private const float BACKGROUND_SCROLL_FACTOR = 0.5f;
        /// <summary>
        /// The first pass of any platform whose level is a multiple of 50 resets the scroll timer
        /// and backlog.
        /// </summary>
        private const int SECURE_PLATFORM_LEVEL = 50;

        #region Points
        /// <summary>
        /// Milliseconds a combo message stays on screen; it spins while more than 500 of them
        /// remain.
        /// </summary>
        private const float MAX_COMBO_MESSAGE = 1000.0f;
        /// <summary>
        /// Speed factor per backlog step: velocity is multiplied by backlog × 3 whenever the
        /// backlog is above 0.
        /// </summary>
        private const float SCROLL_BACKLOG_SPEED = 3.0f;
        #endregion

        private Game mGame;
        private Player mPlayer;
        private bool mScroll;
        /// <summary>
        /// Highest platform level the player has passed. It is static, so the Level property and
        /// every instance see one value.
        /// </summary>
        private static int mLevel = 0;
        private float mBorderOffset = 0;
        private float mBackgroundOffset = 0;
        private List<Platform> mPlatforms;
        private SpriteBatch mSpriteBatch;
        private Texture2D mLeftWood, mRightWood, mLeftBorder, mRightBorder;
        private Texture2D[] mComboMessages;
        /// <summary>
        /// Counts down in milliseconds in Update; when it reaches 0 the index is set to -1 and the
        /// message disappears.
        /// </summary>
        private static float mComboMessageTimer = 0.0f;
        private static int mComboMessageIndex;

        /// <summary>
        /// Shared by all instances. It decides item spacing, item X and which combo sound plays.
        /// </summary>
        private static Random mRandom = new Random((int)DateTime.Now.Ticks);

        /// <summary>
        /// Milliseconds left before the backlog grows. It is refilled to MaxScrollTime when
        /// scrolling starts, on a secure platform, on a clock pickup and after each expiry.
        /// </summary>
        public static float mScrollTimer = 0.0f;
        public static float MaxScrollTime = 30000.0f;

        /// <summary>
        /// Extra scroll multiplier, applied only when it is positive and a player exists; Init sets
        /// it to 0.
        /// </summary>
        public static float LevelScrollSpeed = 0;

        /// <summary>
        /// Theme index. It wraps by Platform.THEME_COUNT and getThemeColor turns it into the scene
        /// clear color.
        /// </summary>
        public static int BackgroundLevel = 0;

        private static bool mResetCollapseTime = false;

        /// <summary>
        /// Only raises a flag; the next Update consumes it and clears it.
        /// </summary>
        public static void resetCollapseTime()
        {
            mResetCollapseTime = true; 
        }

        /// <summary>
        /// Number of scroll-timer expiries since the last reset; each one speeds up scrolling.
        /// </summary>
        private int mScrollBacklog;

        // KEEP JUMPING ve
        private Texture2D mKeepJumpingTex;
        /// <summary>
        /// -128 means the banner is idle. An expiry sets it to 768, and Update moves it back up to
        /// -128.
        /// </summary>
        private float mKeepJumpingY = -128.0f;

        // Star catcher ve 
        private Star mStar;
        /// <summary>
        /// New platforms left before the star is moved above the top platform.
        /// </summary>
        private int mLevelsToStar;

        // Clock catcher ve
        private Clock mClock;
        private int mLevelsToClock;

        #region Postprocess
        private static RenderTarget2D mSceneRenderTarget;  
        private static RenderTarget2D mNormalDepthRenderTarget;
        private static Effect mPostprocessEffect;
        public static RenderTarget2D mPostSceneRenderTarget;
        NonPhotoRealisticSettings Settings
        {
            get { return NonPhotoRealisticSettings.PresetSettings[0]; }
        }
        #endregion


        #region Particle System
        private IGlobalParticleSystem mPartService;
        #endregion

        /// <summary>
        /// The background tower without a player: it scrolls by itself and never ends.
        /// </summary>
        public Environment(Game game) : this(game, null)
        {
        }

        /// <summary>
        /// Only stores references. LoadContent must run before Update or Draw, since it creates the
        /// sprite batch, textures and render targets and then calls Init.
        /// </summary>
        public Environment(Game game, Player player)
        {
            mGame = game;
            mPlayer = player;
            mPlatforms = new List<Platform>(20);
            mNumberRenderer = new NumberRenderer();
        }

        private bool mGameOver;

        public bool IsGameOver
        {
            get
            {
                return mGameOver;
            }
        }

        public static int Level
        {
            get
            {
                return mLevel;
            }
            set
            {
                mLevel = value;
            }
        }

        private NumberRenderer mNumberRenderer;

        /// <summary>
        /// Puts per-instance and static state back to a starting point. That includes the platform
        /// theme period: 100 with a player, 5 without.
        /// </summary>
        public void Init()
        {
            mGameOver = false;
            if (mPlayer != null)
            {
                mPlayer.Init();
                mPlayer.Land(SCREEN_CENTER, 0);
                Platform.THEME_PLATFORMS = 100; // disable themes and always display theme 0 
            }
            else
            {
                Platform.THEME_PLATFORMS = 5; // enable themes, change every 5 levels
            }
            mScroll = false;
            mScrollTimer = MaxScrollTime;
            mScrollBacklog = 0;
            mBackgroundOffset = 0;
            mBorderOffset = 0;
            mLevel = 0;
            Platform.GlobalLevel = 0;
            Platform.CurrentTheme = 0;
            BackgroundLevel = 0;
            mPlatforms.Clear();
            // The post-increment gives this platform level 0 and leaves mLevel at 1.
            mPlatforms.Add(new Platform(mLevel++, new Vector2(0, SCREEN_CENTER), 300.0f));
            for (int i = 0; i < 5; i++)
            {
                // Each Create call starts from the Y of the current top platform, so the list runs
                // from bottom to top. Later code relies on this: the last item is the highest and
                // the first is the lowest.
                mPlatforms.Add(Platform.Create(mPlatforms[mPlatforms.Count - 1].Position.Y));
            }

            mComboMessageIndex = -1;
            mKeepJumpingY = -128.0f;

            mStar = new Star(new Vector2(0, -280.0f));
            // Next(8, 15) yields 8 to 14, so the first star arrives after 8 to 14 new platforms;
            // later gaps are 10 to 15.
            mLevelsToStar = mRandom.Next(8, 15);

            mClock = new Clock(new Vector2(0, -280.0f));
            // The first clock comes after 30 to 39 new platforms, and each later one after the
            // same range.
            mLevelsToClock = mRandom.Next(30,40);

            LevelScrollSpeed = 0;
        }


        public void LoadContent()
        {
            mSpriteBatch = new SpriteBatch(mGame.GraphicsDevice);
            mLeftWood = mGame.Content.Load<Texture2D>("Gameplay/woodLeft");
            mRightWood = mGame.Content.Load<Texture2D>("Gameplay/woodRight");
            mLeftBorder = mGame.Content.Load<Texture2D>("Gameplay/leftBorder");
            mRightBorder = mGame.Content.Load<Texture2D>("Gameplay/rightBorder");

            mKeepJumpingTex = mGame.Content.Load<Texture2D>("Gameplay/keepJumping");

            mComboMessages = new Texture2D[8];
            for (int i = 0; i < 8; i++)
            {
                mComboMessages[i] = mGame.Content.Load<Texture2D>("Gameplay/message" + i);
            }

            Star.LoadStaticContent(mGame);
            Clock.LoadStaticContent(mGame);
            Platform.LoadStaticContent(mGame);
            mNumberRenderer.LoadContent(mGame);

            #region Particle System Services
            // The service must already be registered in Game.Services, because level-ups and timer
            // expiries call it.
            mPartService = (IGlobalParticleSystem)mGame.Services.GetService(typeof(IGlobalParticleSystem));
            #endregion



            #region Postprocess
            mPostprocessEffect = mGame.Content.Load<Effect>("Effects/PostprocessEffect");
            PresentationParameters pp = mGame.GraphicsDevice.PresentationParameters;
            // Create a render buffer.
            mSceneRenderTarget = new RenderTarget2D(mGame.GraphicsDevice,
                                           pp.BackBufferWidth, pp.BackBufferHeight,
                                                 false, pp.BackBufferFormat,
                                               pp.DepthStencilFormat);
            mNormalDepthRenderTarget = new RenderTarget2D(mGame.GraphicsDevice,
                                           pp.BackBufferWidth, pp.BackBufferHeight,
                                                 false, pp.BackBufferFormat,
                                                 pp.DepthStencilFormat);
            mPostSceneRenderTarget = new RenderTarget2D(mGame.GraphicsDevice,
                                           pp.BackBufferWidth, pp.BackBufferHeight,
                                                 false, pp.BackBufferFormat,
                                                 pp.DepthStencilFormat);
            #endregion
            Init();
        }

        /// <summary>
        /// Nothing runs after game over. Otherwise the order is: player handling, scrolling,
        /// platform spawn and removal, the game-over test, combo timer, platform and item updates,
        /// and the collapse-time reset.
        /// </summary>
        public void Update(GameTime gameTime)
        {

            if (mGameOver)
            {
                return;
            }
            #region Update Player & Borders
            if (mPlayer != null)
            {
                UpdatePlayer(gameTime);
            }
            float velocity;


            #region Scroll Update
            // Scrolling runs all the time without a player. With a player it starts only once
            // UpdatePlayer has pushed past the Y 140 line.
            if(mScroll || mPlayer == null)
            {
                velocity = SCROLL_SPEED;

                if (LevelScrollSpeed > 0 && mPlayer != null)
                {
                    velocity *= LevelScrollSpeed;
                }

                // Example with backlog 2 and no level speed: 0.2 × 2 × 3 = 1.2 per Update. A
                // backlog of 0 leaves the base 0.2.
                if (mScrollBacklog > 0)
                {
                    velocity *= mScrollBacklog * SCROLL_BACKLOG_SPEED;
                }

                // Without a player the backlog stays 0 and LevelScrollSpeed is skipped, so the
                // speed is 0.2 × 8 = 1.6 per Update.
                if (mPlayer == null)
                {
                    velocity *= 8;
                }
                else
                {
                    // The player moves down with the world, so it must keep climbing to stay above
                    // the abyss line.
                    mPlayer.Position -= new Vector3(0, velocity, 0);
                }
            
                for (int i = 0; i < mPlatforms.Count; i++)
                    {
                        Platform p = mPlatforms[i];
                        p.Position2D -= new Vector2(0, velocity);

                        if (p.Position2D.Y < ABYSS_BORDER
                            && mPlayer != null // in scroll mode, don't count passed platform
                            )
                        {
                            p.BottomPassed = true;
                        }

                    }
                    mStar.Position2D -= new Vector2(0, velocity);
                    mClock.Position2D -= new Vector2(0, velocity);
                    // These offsets only drive the repeating border art; they don't affect
                    // gameplay.
                    mBackgroundOffset += velocity * BACKGROUND_SCROLL_FACTOR;
                    mBorderOffset += velocity * BORDER_SCROLL_FACTOR;
            }
            
            #endregion

            // The last platform is the top one. While it is at or below 150, one platform is added
            // per Update, so the stack refills one per frame.
            float highest = mPlatforms[mPlatforms.Count - 1].Position.Y;
            if (highest <= BORDER_X)
            {
                mPlatforms.Add(Platform.Create(highest));

                #region Star Control
                mLevelsToStar--;
                if (mLevelsToStar == 0)
                {
                    mLevelsToStar = mRandom.Next(10, 16);
                    int x = mRandom.Next(-140, 140);
                    // The star goes 112 units above the previous top platform, at a random X from
                    // -140 to 139.
                    mStar.Position2D = new Vector2(x, highest + 75.0f + 37.0f);
                }
                #endregion

                #region Clock Control
                mLevelsToClock--;
                if (mLevelsToClock == 0)
                {
                    mLevelsToClock = mRandom.Next(30, 40);
                    int x = mRandom.Next(-140, 140);
                    mClock.Position2D = new Vector2(x, highest + 75.0f + 37.0f);
                }
                #endregion

                // Without a player no level is ever passed, so the theme follows the newly spawned
                // top platform's level instead: every 5th level when THEME_PLATFORMS is 5.
                if (mPlayer == null)
                {
                    if (mPlatforms[mPlatforms.Count - 1].Level % Platform.THEME_PLATFORMS == 0)
                    {
                        BackgroundLevel = (BackgroundLevel + 1) % Platform.THEME_COUNT;
                    }
                }


            }
            // Index 0 is the lowest platform. Only one platform that has dropped to -220 or below
            // is removed per Update.
            if (mPlatforms[0].Position.Y <= -220.0f)
            {
                mPlatforms.RemoveAt(0);
            }


            // Border tiles repeat every 192 pixels, so wrapping at 192 keeps the drawn pattern
            // continuous. Any overshoot is dropped by setting the offset to 0.
            if (mBackgroundOffset > 272) mBackgroundOffset = 0;
            if (mBorderOffset > 192) mBorderOffset = 0;
            #endregion
            #region GameOver

            if (mPlayer != null)
            {
                CheckGameOver();
            }

            #endregion

            #region Update Combo messages
            // Elapsed time is taken as whole milliseconds of the frame, so the 1000 ms display
            // runs for about 60 frames at 60 fps.
            if (mComboMessageTimer > 0)
            {
                mComboMessageTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (mComboMessageTimer <= 0)
                {
                    mComboMessageIndex = -1;

                }
            }

            #endregion

            #region Update Platforms
            for (int i = 0; i < mPlatforms.Count; i++)
            {
                mPlatforms[i].Update(gameTime);
            }
            #endregion

            mStar.Update(gameTime);
            mClock.Update(gameTime);

            #region Reset Collapse Time
            // The flag is static, so one request resets every platform of whichever instance
            // updates next.
            if (mResetCollapseTime)
            {
                // hack to have fair time when switching post-process effects on WP7
                for (int i = 0; i < mPlatforms.Count; i++)
                {
                    mPlatforms[i].resetCollapseTime(); 

                }
                mResetCollapseTime = false; 
            }
            #endregion

        }

        /// <summary>
        /// Steps run in order: wall bounce, landing and level progress, item pickup, fall, pinning
        /// at Y 140, the scroll timer and banner motion. playerPos is read once, so the landing and
        /// pickup tests use the position from before this call's bounce.
        /// </summary>
        private void UpdatePlayer(GameTime gameTime)
        {
            Vector3 playerPos = mPlayer.Position;

            // check borders
            #region Border Check
            if (playerPos.X + mPlayer.CollisionRadius > BORDER_X)
            {
                // Example with a radius of 10: any X above 140 bounces back to 140.
                mPlayer.BounceOffWall(BORDER_X - mPlayer.CollisionRadius);
            }
            if (playerPos.X - mPlayer.CollisionRadius < -BORDER_X)
            {
                mPlayer.BounceOffWall(-BORDER_X + mPlayer.CollisionRadius);
            }
            #endregion

            #region Platform - Player Intersection Test
            bool fall = true;
            for (int i = 0; i < mPlatforms.Count; i++)
            {
                Platform p = mPlatforms[i];
                // Collapsed platforms neither count for level progress nor catch the player.
                if (p.IsCollapsed)
                {
                    continue;
                }

                #region Level Up Check
                // Any platform below the player counts as passed, even one never landed on. The
                // loop stops at the first platform landed on, so later list entries are not
                // checked this call.
                if (mPlayer.Position.Y > p.Position2D.Y)
                {
                    // level up!
                    if (p.Level % SECURE_PLATFORM_LEVEL == 0 && p.Level > mLevel)
                    {
                        mPartService.AddSparkleOutburstEffect(p.Position2D.Y);
                        mScrollTimer = MaxScrollTime;
                        mScrollBacklog = 0;
                        Manager.GetAudioManagerService().PlaySound("secure0");

                    }

                    if (p.Level > mLevel)
                    {
                        mLevel = p.Level;
                        // With a player Init sets THEME_PLATFORMS to 100, so the theme steps at
                        // levels 100, 200 and so on.
                        if (p.Level % Platform.THEME_PLATFORMS == 0)
                        {
                            BackgroundLevel = (BackgroundLevel + 1) % Platform.THEME_COUNT;
                        }
                    }                   

                    
                }
                #endregion

                // check X
                if (playerPos.X > p.Position.X - p.Width / 2.0f &&
                    playerPos.X < p.Position.X + p.Width / 2.0f)
                {
                    float dist = Math.Abs(playerPos.Y - p.Position.Y);
                    // check Y
                    if (dist <= mPlayer.Velocity.Y)
                    {
                        fall = false;
                        // snap on platform
						if (dist > 0)
						{
							mPlayer.Land(p.Position.Y, p.Level);
						}
                        // Called on every Update the player stands here, so a platform's collapse
                        // timing depends on how long it is occupied.
                        p.countCollapse(gameTime);
                        break;
                    }
                }

          
	        }
            #endregion

            #region Check Collect

            // In trial mode the star and clock can't be collected, and Draw doesn't draw them
            // either.
            if (!Guide.IsTrialMode)
            {
                #region Star Check

                // The hit box is a square twice CollisionRadius wide around the item, tested
                // against a point 25 units above the player's position.
                if (playerPos.X > mStar.Position.X - mStar.CollisionRadius &&
                    playerPos.X < mStar.Position.X + mStar.CollisionRadius &&
                    playerPos.Y + 25.0f > mStar.Position.Y - mStar.CollisionRadius &&
                    playerPos.Y + 25.0f < mStar.Position.Y + mStar.CollisionRadius)
                {
                    Manager.GetAudioManagerService().PlaySound("star");
                    mPlayer.addStarScore(25);
                    // Parks the star at y -280, below the abyss line, until the next spawn moves
                    // it.
                    mStar.Position2D = new Vector2(0, -280);
                }
                #endregion

                #region Clock Check

                if (playerPos.X > mClock.Position.X - mClock.CollisionRadius &&
                    playerPos.X < mClock.Position.X + mClock.CollisionRadius &&
                    playerPos.Y + 25.0f > mClock.Position.Y - mClock.CollisionRadius &&
                    playerPos.Y + 25.0f < mClock.Position.Y + mClock.CollisionRadius)
                {
                    Manager.GetAudioManagerService().PlaySound("star");
                    // A clock gives the same relief as a secure platform: a full timer and no
                    // backlog.
                    mScrollTimer = MaxScrollTime;
                    mScrollBacklog = 0;
                    mClock.Position2D = new Vector2(0, -280);
                }

                #endregion
            }

            #endregion


            #region Player Falling
            // The player falls only when no platform caught it and no jump is in progress.
            if (fall && !mPlayer.IsJumping)
            {
                mPlayer.Fall();
            }
            #endregion

            #region Scroll

            // Above Y 140 the excess is taken off the player and every object, pinning the player
            // at 140. Example: a player at 146 shifts everything down by 6, adding 3 to the
            // background offset and 21 to the border offset.
            if (mPlayer.Position.Y > 140.0f)
            {
                // The timer is refilled only on the first crossing; after that mScroll stays true
                // until Init.
                if (!mScroll)

                {
                    mScrollTimer = MaxScrollTime;
                }
                mScroll = true;
                float dif = mPlayer.Position.Y - 140.0f;
                mPlayer.Position -= new Vector3(0, dif, 0);
                for (int i = 0; i < mPlatforms.Count; i++)
                {
                    Platform p = mPlatforms[i];
                    p.Position2D -= new Vector2(0, dif);
                }

                mStar.Position2D -= new Vector2(0, dif);
                mClock.Position2D -= new Vector2(0, dif);

                mBackgroundOffset += dif * BACKGROUND_SCROLL_FACTOR;
                mBorderOffset += dif * BORDER_SCROLL_FACTOR;
            }

            if (mScroll)
            {
                // After 30000 ms without a reset the backlog grows by one, which speeds up the
                // continuous scroll in Update.
                mScrollTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (mScrollTimer <= 0)
                {
                    mScrollBacklog++;
                    mScrollTimer = MaxScrollTime;
                    Manager.GetAudioManagerService().PlaySound("alarm");
                    mPartService.AddFireOutburstEffect();
                    mKeepJumpingY = 768;

                }
            }

            if (mKeepJumpingY > -128)
            {
                // The banner moves 300 pixels per second, so going from 768 to -128 takes about 3
                // seconds.
                mKeepJumpingY -= gameTime.ElapsedGameTime.Milliseconds / 1000.0f * 300;
            }

        }


        #endregion

        private void CheckGameOver()
        {
            // Camera shake, vibration and sound fire once, because Update returns early after
            // mGameOver is set.
            if (mPlayer.Position.Y < ABYSS_BORDER)
            {
                Manager.GetCamera().Shake(10.0f, 0.4f);
                VibrationManager.Vibrate(InputController.PlayerIndex, 0.25f, 0.25f, 0.4f);
                Manager.GetAudioManagerService().PlaySound("fall0");
                mGameOver = true;
            }
        }

        /// <summary>
        /// Leaves mSceneRenderTarget bound. DrawPostProcess has to run next to send it through the
        /// effect and draw the borders and messages.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            #region 0PostProcess PreRender

            // Draw normals and depth to the special render target.
            DepthStencilState depthStencilState = new DepthStencilState();
            depthStencilState.DepthBufferEnable = true;
            mGame.GraphicsDevice.DepthStencilState = depthStencilState;
            mGame.GraphicsDevice.BlendState = BlendState.Opaque;

            // Pass one writes normals and depth for the platforms, star and clock into a separate
            // target that the edge-detect effect reads later.
            mGame.GraphicsDevice.SetRenderTarget(mNormalDepthRenderTarget);

            // Clear the render target to black, so that the
            // non-model areas will not be affected by the edge detection.
            mGame.GraphicsDevice.Clear(Color.Black);

            // Draw the model.
            DrawPlatforms(gameTime, true);

            // drawing of star and clock must be before setting render target game over happens
            if (!Guide.IsTrialMode)
            {
                mStar.DrawDepth(gameTime);
                mClock.DrawDepth(gameTime);

            }

            mGame.GraphicsDevice.SetRenderTarget(mSceneRenderTarget);
            // Pass two starts here; clearing with the theme color gives the scene its background.
            mGame.GraphicsDevice.Clear(getThemeColor());
            #endregion

            #region 1Backgroud Wood Elements & Keep Jumping
            mSpriteBatch.Begin();
            mSpriteBatch.Draw(mKeepJumpingTex, new Rectangle(384, (int)mKeepJumpingY, 512, 128), Color.White); // -128 <= keepJumpingY <= 768

            mSpriteBatch.End();
            // SpriteBatch changes the device's depth and blend states, so they are set again
            // before the 3D platforms are drawn.
            mGame.GraphicsDevice.DepthStencilState = depthStencilState;
            mGame.GraphicsDevice.BlendState = BlendState.Opaque;
            #endregion

            #region Platforms & Star & Clock
            DrawPlatforms(gameTime, false);
            if (!Guide.IsTrialMode)
            {
                mStar.DrawToon(gameTime);
                mClock.DrawToon(gameTime);
            }
            #endregion
        }

        /// <summary>
        /// depth picks the depth pass or the toon pass. Level labels are drawn in both passes.
        /// </summary>
        private void DrawPlatforms(GameTime gameTime, bool depth)
        {
            for (int i = 0; i < mPlatforms.Count; i++ )
            {
                Platform p = mPlatforms[i];

                if (depth)
                {
                    p.DrawDepth(gameTime);
                }
                else
                {
                    p.DrawToon(gameTime);
                }
                if (!p.IsCollapsed)
                {
                    int level = p.Level;
                    // Labels show on levels 10, 20, 30 and so on, never on 0, and only while the
                    // platform has not collapsed.
                    if (level % 10 == 0 && level > 0)
                    {
                        mNumberRenderer.Render(p.Level, p.Position);                        
                    }
                }

            }

        }

        /// <summary>
        /// Copies the scene through the post-process effect into mPostSceneRenderTarget, then draws
        /// the wood edges, scrolling borders and any combo message on top without the effect.
        /// </summary>
        public void DrawPostProcess(GameTime gameTime)
        {
            # region 2PostProcess
            // downsample scene rendering
            mGame.GraphicsDevice.SetRenderTarget(mPostSceneRenderTarget);
            ApplyPostprocess();
            #endregion
            #region Borders & Messages
            mSpriteBatch.Begin();
            mSpriteBatch.Draw(mLeftWood, new Vector2(0, 0), Color.White);
            mSpriteBatch.Draw(mRightWood, new Vector2(1280 - mRightWood.Width, 0), Color.White);

            // With i from -1 to 4, tiles sit at offset -192 through offset +768, so a gap-free
            // strip covers the view while the offset runs from 0 to 192.
            for (int i = -1; i < 5; i++)
            {
                mSpriteBatch.Draw(mLeftBorder, new Vector2(64, mBorderOffset + i * 192), Color.White);
                mSpriteBatch.Draw(mRightBorder, new Vector2(1280 - mRightWood.Width - mRightBorder.Width, mBorderOffset + i * 192), Color.White);
            }

            // combo messages
            if (mComboMessageIndex >= 0)
            {
                float rot = 0;
                // The spin covers the first 500 ms. At a timer of 1000 the angle is 2 × 2 × 2π =
                // 8π, and at 500 it is 4π, so the message turns twice and stops upright.
                if (mComboMessageTimer > MAX_COMBO_MESSAGE - 500)
                {
                    rot += (float)(2.0f * (mComboMessageTimer / 500.0f) * Math.PI * 2.0f);
                }
                // The origin (256, 64) is the centre of the 512×128 rectangle, so the message
                // spins about its centre at (640, 244).
                mSpriteBatch.Draw(mComboMessages[mComboMessageIndex], new Rectangle(640, 244, 512, 128), null, Color.White,
                                   rot, new Vector2(256, 64), SpriteEffects.None, 0.0f);
            }
            mSpriteBatch.End();
            #endregion

           

        }

        /// <summary>
        /// Always uses preset 0. Edge parameters are set only when edge detection is on. Technique
        /// choice: edge with color sketch gives EdgeDetectColorSketch, edge with mono sketch gives
        /// EdgeDetectMonoSketch, edge alone gives EdgeDetect, and without edge it is ColorSketch or
        /// MonoSketch.
        /// </summary>
        private void ApplyPostprocess()
        {
            // Set effect parameters.
            EffectParameterCollection parameters = mPostprocessEffect.Parameters;

            string techniqueName;
            // pokud je edge dectect zapnuty, tak se bude kreslit edgeDetect technika
            if (Settings.EnableEdgeDetect)
            {
                Vector2 screenResolution = new Vector2(mSceneRenderTarget.Width, mSceneRenderTarget.Height);
                parameters["EdgeWidth"].SetValue(Settings.EdgeWidth);
                parameters["EdgeIntensity"].SetValue(Settings.EdgeIntensity);
                parameters["ScreenResolution"].SetValue(screenResolution);
                parameters["NormalDepthTexture"].SetValue(mNormalDepthRenderTarget);

                
                // Choose between normal or edge detect rendering.
                if (Settings.EnableSketch)
                {
                    if (Settings.SketchInColor)
                    {
                        techniqueName = "EdgeDetectColorSketch";
                    }
                    else
                    {
                        techniqueName = "EdgeDetectMonoSketch";
                    }
                }
                else
                {
                    techniqueName = "EdgeDetect";
                }
                

            }
            else
            {
                 // jinak se vykresli sketch effect techniky
                // pokud je zapnuty Colorsketch, pak se bude kreslit ColotSketch
                if (Settings.SketchInColor)
                {
                    techniqueName = "ColorSketch";
                }
                // jinak MonoSktech technika
                else
                {
                    techniqueName = "MonoSketch";
                }
                
                
            }
            
            mPostprocessEffect.CurrentTechnique = mPostprocessEffect.Techniques[techniqueName];

            // Draw the sprite.
            mSpriteBatch.Begin(SpriteSortMode.Deferred,
                              BlendState.Opaque,
                              null,
                              null,
                              null,
                              mPostprocessEffect);
            mSpriteBatch.Draw(mSceneRenderTarget, Vector2.Zero, Color.White);
            mSpriteBatch.End();




        }

        /// <summary>
        /// comboIndex must be between 0 and 7, since only 8 message textures are loaded. One of the
        /// sounds combo0 to combo2 plays at random.
        /// </summary>
        public static void AddComboMessage(int comboIndex)
        {
            mComboMessageIndex = comboIndex;
            mComboMessageTimer = MAX_COMBO_MESSAGE;
            int r = mRandom.Next(3);
            Manager.GetAudioManagerService().PlaySound("combo" + r);
        }

        /// <summary>
        /// Indexes 0 to 10 each have their own color; any other value falls back to the color of 0.
        /// </summary>
        private Color getThemeColor()
        {
            switch (BackgroundLevel)
            {
                case 0:
                    {
                        return Color.CornflowerBlue;
                    }
                case 1:
                    {
                        return Color.MediumPurple;
                    }
                case 2:
                    {
                        return Color.SeaGreen;
                    }
                case 3:
                    {
                        return Color.SaddleBrown;
                    }
                case 4:
                    {
                        return Color.DarkRed;
                    }
                case 5:
                    {
                        return Color.MidnightBlue;
                    }
                case 6:
                    {
                        return Color.Brown;
                    }
                case 7:
                    {
                        return Color.Indigo;
                    }
                case 8:
                    {
                        return Color.Blue;
                    }
                case 9:
                    {
                        return Color.DarkGoldenrod;
                    }
                case 10:
                    {
                        return Color.MediumSeaGreen;
                    }
                default:
                    return Color.CornflowerBlue;
            }


        }
    }

}
