using AvatarTower.ParticleSystem;
using Microsoft.Xna.Framework;

namespace AvatarTower.ParticleSystem
{
    ///<summary>This effect is called when the player is on a combo</summary>
    class SparkleEffect : ParticleEffect
    {
        private const int maxParticles = 1;

        /// <summary>
        /// The four systems are the red, green, blue and yellow sparkle systems; only the first is
        /// passed to the base, which tracks the effect's lifetime.
        /// </summary>
        public SparkleEffect(ParticleSystem partSystem1, ParticleSystem partSystem2, ParticleSystem partSystem3, ParticleSystem partSystem4, Vector3 position)
            : base(partSystem1, position, 500)
        {
            // One particle in each colour per call, so four particles in all; Player calls this
            // every frame while jumping in a combo.
            for (int i = 0; i < maxParticles; i++)
            {
                partSystem1.AddParticle(mPosition, Vector3.Zero);
                partSystem2.AddParticle(mPosition, Vector3.Zero);
                partSystem3.AddParticle(mPosition, Vector3.Zero);
                partSystem4.AddParticle(mPosition, Vector3.Zero);
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
