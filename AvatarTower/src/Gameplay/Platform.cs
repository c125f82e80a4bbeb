/*
 * Builds the tower's platforms. Each platform is a row of 20-unit blocks centred on its position,
 * drawn with a shared cartoon-shaded block model and per-theme textures. Create advances a static
 * level counter, picks the width, horizontal placement and theme, and then constructs the
 * platform. LoadStaticContent must run first, because the constructor and drawing depend on the
 * static model, camera, random generator and textures. To collapse a platform, countCollapse
 * drains a timer until a quarter of the base time remains and then starts shaking. Update keeps
 * draining it while shaking, and at zero the blocks fall.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarTower.Gameplay
{
    class Platform
    {
        public static int THEME_COUNT = 10;
        public static int THEME_PLATFORMS = 2;

        const int BLOCK_SIZE = 20;
        const int BLOCK_SIZE_HALF = 10;
        /// <summary>
        /// These are the width bounds for random widths in Create. They start at 5000 and are
        /// lowered to 75 and 225 for all later platforms once any platform below level 10 is
        /// constructed.
        /// </summary>
        static float PLATFORM_LEVEL_MIN_WIDTH = 5000f;
        static float PLATFORM_LEVEL_MAX_WIDTH = 5000f;
        static int COLLAPSE_TIME = 7000;

        /// <summary>
        /// Information about the platform
        /// The platform has a specific size
        /// </summary>
        int mLevel;
        Vector3 mPosition;
        float mWidth;
        float mWidthScale;
        bool mBottomPassed;

        float mCollapseTimer;
        bool mIsCollapsed = false;
        bool mIsShaking = false;

        static ICamera mCam;
        static Game mGame;
        static Model mBlock;
        static List<Texture2D> mTextureList;
        static Effect mCartoonEffect;
        static Random mRand;

        /// <summary>
        /// This level counter is shared by all platforms. Create increments it before use, so the
        /// first created platform gets level 2 unless GlobalLevel is set first.
        /// </summary>
        static int mGlobalLevel = 1;
        static int mCurrentTheme = 0;

        List<Block> mBlockList;

        public static int GlobalLevel
        {
            set { mGlobalLevel = value; }
        }

        public static int CurrentTheme
        {
            set { mCurrentTheme = value; }
        }

        public int Level
        {
            get { return mLevel; }
        }

        public Vector2 Position2D
        {
            get { return new Vector2(mPosition.X, mPosition.Y); }
            set
            {
                // Once the platform has collapsed, SetBlockPositions returns without laying out
                // blocks. The falling blocks are instead shifted by the vertical change, so they
                // keep their fall offsets; moving from Y 100 to 90 moves every block down by 10.
                if (mIsCollapsed)
                {
                    foreach (Block block in mBlockList)
                    {
                        block.Position2D -= new Vector2(0, mPosition.Y - value.Y);
                    }
                }

                mPosition = new Vector3(value.X, value.Y, 0);
                SetBlockPositions();
            }
        }

        public Vector3 Position
        {
            get { return mPosition; }
            set
            {
                if (mIsCollapsed)
                {
                    foreach (Block block in mBlockList)
                    {
                        block.Position2D -= new Vector2(0, mPosition.Y - value.Y);
                    }
                }

                mPosition = value;
                SetBlockPositions();
            }
        }

        public float Width
        {
            get { return mWidth; }
        }

        public bool BottomPassed
        {
            set { mBottomPassed = value; }
        }

        public bool IsCollapsed
        {
            get {return mIsCollapsed; }
        }

        /// <summary>
        /// Restores an uncollapsed, non-shaking state with the base 7000 timer, even on levels
        /// where the constructor doubled it. The next Position assignment lays the blocks out
        /// again.
        /// </summary>
        public void resetCollapseTime()
        {
            mCollapseTimer = COLLAPSE_TIME;
            mIsCollapsed = false;
            mIsShaking = false;
        }

        /// <summary>
        /// Constructs a new platform
        /// </summary>
        /// <param name="level">Height in global level height scale</param>
        /// <param name="pos">Position in world space units</param>
        /// <param name="width">Width in world space units</param>
        public Platform(int level, Vector2 pos, float width)
        {
            mLevel = level;
            mPosition = new Vector3(pos.X, pos.Y, 0);
            mWidth = width;


            BoundingSphere modelSphere = mBlock.Meshes[0].BoundingSphere;
            float modelWidth = modelSphere.Radius;
            mWidthScale = mWidth / modelWidth;

            mBlockList = new List<Block>(30);

            // The block count is the width divided by 20 and truncated; a width of 130 gives 6
            // blocks, and a width under 20 gives none.
            for (int i = 0; i < (int)(width / BLOCK_SIZE); i++)
            {
                mBlockList.Add(new Block(mCurrentTheme, Vector2.One));
            }

            SetBlockPositions();

            // Set the collaps time
            mCollapseTimer = COLLAPSE_TIME;
            // Levels that are multiples of 50 start with 14000. countCollapse still compares
            // against the base 7000, so these platforms start shaking only when 1750 remains.
            if (mLevel % 50 == 0)
                mCollapseTimer *= 2;

            // This changes the static width range for every later Create call, not just for this
            // platform.
            if (level < 10)
            {
                PLATFORM_LEVEL_MIN_WIDTH = 75;
                PLATFORM_LEVEL_MAX_WIDTH = 225;
            }
        }

        /// <summary>
        /// Loads all content which only needs to be loaded once
        /// </summary>
        public static void LoadStaticContent(Game game)
        {
            mGame = game;
            mCam = (ICamera)game.Services.GetService(typeof(ICamera));

            if (mRand == null)
            {
                mRand = new Random((int)DateTime.Now.Ticks);
            }

            if (mBlock == null)
            {
                mBlock = game.Content.Load<Model>("Models/block");
            }

            if (mTextureList == null)
            {
                mTextureList = new List<Texture2D>();

                // The loop runs THEME_COUNT + 1 times and loads three textures per theme. The
                // texture for theme t and index k therefore sits at t*3 + k, which is the lookup
                // DrawModel uses.
                for (int i = 0; i <= THEME_COUNT; i++)
                {
                    mTextureList.Add(game.Content.Load<Texture2D>("Models/theme" + i + "_0"));
                    mTextureList.Add(game.Content.Load<Texture2D>("Models/theme" + i + "_1"));
                    mTextureList.Add(game.Content.Load<Texture2D>("Models/theme" + i + "_2"));
                }
            }

            if (mCartoonEffect == null)
            {
                mCartoonEffect = game.Content.Load<Effect>("Effects/CartoonEffect");
                // The effect swap runs only with the first load of the effect, because
                // ChangeEffectUsedByModel expects the original BasicEffects on the mesh parts.
                ChangeEffectUsedByModel(mBlock, mCartoonEffect);
            }
        }

        private static void ChangeEffectUsedByModel(Model model, Effect replacementEffect)
        {
            Dictionary<Effect, Effect> effectMapping = new Dictionary<Effect, Effect>();
            foreach (ModelMesh mesh in model.Meshes)
            {
                // Every mesh effect is cast to BasicEffect, and parts that share an effect end up
                // sharing one clone through the mapping.
                foreach (BasicEffect oldEffect in mesh.Effects)
                {
                    if (!effectMapping.ContainsKey(oldEffect))
                    {
                        Effect newEffect = replacementEffect.Clone();
                        newEffect.Parameters["Texture"].SetValue(oldEffect.Texture);
                        newEffect.Parameters["TextureEnabled"].SetValue(true);
                        effectMapping.Add(oldEffect, newEffect);
                    }
                }

                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = effectMapping[meshPart.Effect];
                }
            }

        }

        public void Update(GameTime gameTime)
        {
            // The timer counts down here only while the platform is shaking; before that,
            // countCollapse does the counting.
            if (mIsShaking)
            {
                mCollapseTimer -= gameTime.ElapsedGameTime.Milliseconds;
            }

            if (mCollapseTimer <= 0)
            {
                // Nothing in Update clears the collapsed state; only resetCollapseTime does.
                mIsCollapsed = true;
            }

            if (mIsCollapsed)
            {
                foreach (Block block in mBlockList)
                {
                    // Each block falls by a random 4 to 7 units per update, since Random.Next
                    // excludes its upper bound.
                    block.Position2D -= new Vector2(0, mRand.Next(4,8));
                }
            }
        }

        public void DrawDepth(GameTime gameTime)
        {
            DrawModel(gameTime, "NormalDepth");
        }

        public void DrawToon(GameTime gameTime)
        {
            DrawModel(gameTime, "Lambert");
        }

        private void DrawModel(GameTime gameTime, string effectTechniqueName)
        {
            ModelMesh mesh = mBlock.Meshes[0];
            Effect effect = mesh.Effects[0];

            // Ambient colour precedence: red once the bottom has been passed, then cornflower blue
            // on every tenth level above 0, and mid grey otherwise.
            if (mBottomPassed)
            {
                effect.Parameters["AmbientLight"].SetValue(Color.Red.ToVector3());
            }
            else if ((mLevel % BLOCK_SIZE_HALF == 0) && (mLevel > 0))
            {
                effect.Parameters["AmbientLight"].SetValue(Color.CornflowerBlue.ToVector3());
            }
            else
            {
                effect.Parameters["AmbientLight"].SetValue(new Vector3(0.5f));
            }

            effect.CurrentTechnique = effect.Techniques[effectTechniqueName];
            effect.Parameters["View"].SetValue(mCam.View);
            effect.Parameters["Projection"].SetValue(mCam.Projection);

            float angle = 0.0f;

            foreach (Block block in mBlockList)
            {
                if (mIsShaking)
                {
                    // While shaking, each block gets its own random tilt about Z, from -0.14 to
                    // 0.13 radians, rolled again on every draw; otherwise the angle stays 0.
                    angle = mRand.Next(-14, 14) / 100.0f;
                }

                effect.Parameters["World"].SetValue(mCam.World * Matrix.CreateRotationZ(angle) * Matrix.CreateTranslation(block.Position));
                effect.Parameters["Texture"].SetValue(mTextureList[block.ThemeIndex * 3 + block.TextureIndex]);

                mesh.Draw();
            }
        }

        private void SetBlockPositions()
        {
            // Collapsed blocks keep their falling positions instead of snapping back into the row.
            if (mIsCollapsed)
                return;

            // Blocks are centred on mPosition.X, with the first block centre half a block in from
            // the left edge; a width of 100 puts block centres at X-40, -20, 0, 20 and 40.
            float posX = -mWidth / 2f + BLOCK_SIZE_HALF;

            for (int i = 0; i < (int)(mWidth / BLOCK_SIZE); i++)
            {
                mBlockList[i].Position2D = new Vector2(mPosition.X + posX + i * BLOCK_SIZE, mPosition.Y);
            }
        }

        public void countCollapse(GameTime gameTime)
        {
            // In trial mode, this never counts the timer down or starts shaking.
            if (Guide.IsTrialMode)
            {
                return;
            }

            // Once the platform is shaking, Update counts the timer down, so returning here keeps
            // the timer from being reduced twice per frame.
            if (mIsShaking)
                return;

            mCollapseTimer -= gameTime.ElapsedGameTime.Milliseconds;
            // With the base 7000 timer, shaking starts once 5250 ms have been counted, leaving
            // 1750.
            if ((mCollapseTimer / COLLAPSE_TIME) <= 0.25f)
            {
                mIsShaking = true;
            }
        }

        /// <summary>
        /// Creates a platform in a random width at a specified height
        /// Platforms are alwayse created above the viewport
        /// </summary>
        public static Platform Create(float posY)
        {
            float width = 0;
            float posX = 0;

            mGlobalLevel++;

            // Logic for level generation
            if ((mGlobalLevel % 50 == 0) && (mGlobalLevel > 0))
            {
                width = 300f;
                posX = 0;
            }
            else
            {
                width = mRand.Next((int)PLATFORM_LEVEL_MIN_WIDTH, (int)PLATFORM_LEVEL_MAX_WIDTH);
                // The width is rounded down to a multiple of the 20-unit block, so 137 becomes
                // 120. posX is then drawn so that the whole platform stays within ±BORDER_X.
                width = width - (width % BLOCK_SIZE);
                posX = mRand.Next((int)(-Environment.BORDER_X + (width / 2)), (int)(Environment.BORDER_X - (width / 2)));
            }

            // With the current values, the theme advances every 2 levels and wraps after 10, so
            // the themes cycle from 0 to 9.
            if ((mGlobalLevel % THEME_PLATFORMS) == 0)
            {
                mCurrentTheme = (mCurrentTheme + 1) % THEME_COUNT;
            }

            // The platform is placed 75 units above the requested height, and the constructor
            // picks up the theme as it stands after the advance above.
            return new Platform(mGlobalLevel, new Vector2(posX, posY + 75f), width);
        }
    }
}
