using AvatarTower.ParticleSystem;
using Microsoft.Xna.Framework;

namespace AvatarTower.ParticleSystem
{
    ///<summary>This effect is called when the player is on a combo</summary>
    class SparkleEffect : ParticleEffect
    {
        private const int maxParticles = 1;

        /// <summary>
        /// Only the red system is passed to the base, which tracks the effect's lifetime.
        /// </summary>
        public SparkleEffect(ParticleSystem redPartSystem, ParticleSystem greenPartSystem, ParticleSystem bluePartSystem, ParticleSystem yellowPartSystem, Vector3 position)
            : base(redPartSystem, position, 500)
        {
            // One particle in each colour per call, so four particles in all; Player calls this
            // every frame while jumping in a combo.
            for (int i = 0; i < maxParticles; i++)
            {
                redPartSystem.AddParticle(mPosition, Vector3.Zero);
                greenPartSystem.AddParticle(mPosition, Vector3.Zero);
                bluePartSystem.AddParticle(mPosition, Vector3.Zero);
                yellowPartSystem.AddParticle(mPosition, Vector3.Zero);
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
