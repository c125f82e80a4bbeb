/*
 * Fire burst effect that does all its work in its constructor: it emits particles into the given
 * system along a row at height -180, in five columns 65 units apart from -130 to 130, while the
 * base gets the origin and 500.
 */
using AvatarTower.ParticleSystem;
using Microsoft.Xna.Framework;

namespace AvatarTower.ParticleSystem
{
    class FireOutburstEffect : ParticleEffect
    {
        /// <summary>
        /// Each pass adds five particles, so the burst totals 25.
        /// </summary>
        private const int maxParticles = 5;

        public FireOutburstEffect(ParticleSystem partSystem)
            : base(partSystem, new Vector3(0, 0, 0), 500)
        {
            for (int i = 0; i < maxParticles; i++)
            {
                partSystem.AddParticle(new Vector3(-130, -180, 0), Vector3.Zero);
                partSystem.AddParticle(new Vector3(-65, -180, 0), Vector3.Zero);
                partSystem.AddParticle(new Vector3(0, -180, 0), Vector3.Zero);
                partSystem.AddParticle(new Vector3(65, -180, 0), Vector3.Zero);
                partSystem.AddParticle(new Vector3(130, -180, 0), Vector3.Zero);
            }
        }

        /// <summary>
        /// Nothing beyond the base update; the burst is never refilled.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
