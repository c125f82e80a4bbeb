/*
 * Sparkle burst that emits all its particles in the constructor: five passes, each adding one
 * particle at five columns 65 units apart, from -130 to 130, at height y, into each of four colour
 * systems, for 100 particles in total. Only the red system and the centre point (0, y) go to the
 * base, and Update adds nothing of its own.
 */
using AvatarTower.ParticleSystem;
using Microsoft.Xna.Framework;

namespace AvatarTower.ParticleSystem
{
    /// <summary>
    /// Sparkle outburst along a horizontal line at the given height.
    /// </summary>
    class SparkleOutburstEffect : ParticleEffect
    {
        private const int maxParticles = 5;

        /// <summary>
        /// All four systems must be non-null; the base receives only the red one, with the same 500
        /// the other effects pass.
        /// </summary>
        public SparkleOutburstEffect(ParticleSystem redPartSystem, ParticleSystem greenPartSystem, ParticleSystem bluePartSystem, ParticleSystem yellowPartSystem, float y)
            : base(redPartSystem, new Vector3(0, y, 0), 500)
        {
            // The columns match FireOutburstEffect, so both bursts line up across the same width.
            for (int i = 0; i < maxParticles; i++)
            {
                redPartSystem.AddParticle(new Vector3(-130, y, 0),Vector3.Zero);
                redPartSystem.AddParticle(new Vector3(-65, y, 0), Vector3.Zero);
                redPartSystem.AddParticle(new Vector3(0, y, 0), Vector3.Zero);
                redPartSystem.AddParticle(new Vector3(65, y, 0), Vector3.Zero);
                redPartSystem.AddParticle(new Vector3(130, y, 0), Vector3.Zero);

                greenPartSystem.AddParticle(new Vector3(-130, y, 0), Vector3.Zero);
                greenPartSystem.AddParticle(new Vector3(-65, y, 0), Vector3.Zero);
                greenPartSystem.AddParticle(new Vector3(0, y, 0), Vector3.Zero);
                greenPartSystem.AddParticle(new Vector3(65, y, 0), Vector3.Zero);
                greenPartSystem.AddParticle(new Vector3(130, y, 0), Vector3.Zero);

                bluePartSystem.AddParticle(new Vector3(-130, y, 0), Vector3.Zero);
                bluePartSystem.AddParticle(new Vector3(-65, y, 0), Vector3.Zero);
                bluePartSystem.AddParticle(new Vector3(0, y, 0), Vector3.Zero);
                bluePartSystem.AddParticle(new Vector3(65, y, 0), Vector3.Zero);
                bluePartSystem.AddParticle(new Vector3(130, y, 0), Vector3.Zero);

                yellowPartSystem.AddParticle(new Vector3(-130, y, 0), Vector3.Zero);
                yellowPartSystem.AddParticle(new Vector3(-65, y, 0), Vector3.Zero);
                yellowPartSystem.AddParticle(new Vector3(0, y, 0), Vector3.Zero);
                yellowPartSystem.AddParticle(new Vector3(65, y, 0), Vector3.Zero);
                yellowPartSystem.AddParticle(new Vector3(130, y, 0), Vector3.Zero);
            }
        }

        /// <summary>
        /// No per-frame emission; after construction only the base update runs.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
