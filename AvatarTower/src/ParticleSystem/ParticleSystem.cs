using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower.ParticleSystem
{
    /// <summary>
    /// How the particles of one system look and move; read from an XML file of the content.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;
        /// <summary>
        /// Particles alive at once at most; more are not added.
        /// </summary>
        public int MaxParticles;
        /// <summary>
        /// Seconds a particle lives, plus up to DurationRandomness more.
        /// </summary>
        public float Duration;
        public float DurationRandomness;
        /// <summary>
        /// Random offset of the start position, up to this far on each axis.
        /// </summary>
        public float PositionSpread;
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;
        public Vector3 Gravity;
        public float StartSize;
        public float EndSize;
        public Vector4 StartColor;
        public Vector4 EndColor;
        /// <summary>
        /// Additive or AlphaBlend.
        /// </summary>
        public string BlendState;
    }

    /// <summary>
    /// Particles that live, move and fade by their settings; each is drawn as a sprite facing
    /// the camera at its 3D position.
    /// </summary>
    class ParticleSystem
    {
        #region Fields

        struct Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public float Age;
            public float Lifetime;
        }

        static readonly Random mRandom = new Random();

        Game mGame;
        ContentManager mContent;
        string mSettingsName;
        ParticleSettings mSettings;
        Texture2D mTexture;
        BlendState mBlendState;
        SpriteBatch mSpriteBatch;
        List<Particle> mParticles = new List<Particle>();
        Matrix mView;
        Matrix mProjection;

        #endregion

        #region Properties

        public int ParticleCount
        {
            get { return mParticles.Count; }
        }

        #endregion

        #region Initialization

        public ParticleSystem(Game game, ContentManager content, string settingsName)
        {
            mGame = game;
            mContent = content;
            mSettingsName = settingsName;
        }

        public void LoadContent()
        {
            string path = Path.Combine(mContent.RootDirectory, mSettingsName + ".xml");
            using (Stream stream = TitleContainer.OpenStream(path))
            {
                mSettings = (ParticleSettings)new XmlSerializer(typeof(ParticleSettings)).Deserialize(stream);
            }

            mTexture = mContent.Load<Texture2D>(mSettings.TextureName);
            mBlendState = mSettings.BlendState == "Additive" ? BlendState.Additive : BlendState.AlphaBlend;
            mSpriteBatch = new SpriteBatch(mGame.GraphicsDevice);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Adds a particle at the position, spread and sped up by the settings on top of the
        /// given velocity.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (mParticles.Count >= mSettings.MaxParticles)
                return;

            Particle particle = new Particle();
            particle.Position = position + new Vector3(RandomBetween(-1, 1), RandomBetween(-1, 1), 0) * mSettings.PositionSpread;
            particle.Velocity = velocity + new Vector3(
                RandomBetween(mSettings.MinHorizontalVelocity, mSettings.MaxHorizontalVelocity) * (mRandom.Next(2) * 2 - 1),
                RandomBetween(mSettings.MinVerticalVelocity, mSettings.MaxVerticalVelocity), 0);
            particle.Lifetime = mSettings.Duration + RandomBetween(0, mSettings.DurationRandomness);
            mParticles.Add(particle);
        }

        static float RandomBetween(float min, float max)
        {
            return min + (float)mRandom.NextDouble() * (max - min);
        }

        /// <summary>
        /// Ages and moves the particles; those past their lifetime go.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            for (int i = mParticles.Count - 1; i >= 0; i--)
            {
                Particle particle = mParticles[i];
                particle.Age += elapsed;
                if (particle.Age >= particle.Lifetime)
                {
                    mParticles.RemoveAt(i);
                    continue;
                }
                particle.Velocity += mSettings.Gravity * elapsed;
                particle.Position += particle.Velocity * elapsed;
                mParticles[i] = particle;
            }
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            mView = view;
            mProjection = projection;
        }

        /// <summary>
        /// Draws each particle at the screen point of its position, sized and coloured by its age.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            Viewport viewport = mGame.GraphicsDevice.Viewport;
            Vector2 origin = new Vector2(mTexture.Width, mTexture.Height) / 2;

            mSpriteBatch.Begin(SpriteSortMode.Deferred, mBlendState);
            foreach (Particle particle in mParticles)
            {
                float age = particle.Age / particle.Lifetime;
                float size = MathHelper.Lerp(mSettings.StartSize, mSettings.EndSize, age);

                Vector3 center = viewport.Project(particle.Position, mProjection, mView, Matrix.Identity);
                Vector3 top = viewport.Project(particle.Position + Vector3.Up * size, mProjection, mView, Matrix.Identity);
                float scale = Math.Abs(center.Y - top.Y) / mTexture.Height;

                Color color = new Color(Vector4.Lerp(mSettings.StartColor, mSettings.EndColor, age));
                mSpriteBatch.Draw(mTexture, new Vector2(center.X, center.Y), null, color, 0,
                                  origin, scale, SpriteEffects.None, 0);
            }
            mSpriteBatch.End();
        }

        #endregion
    }
}
