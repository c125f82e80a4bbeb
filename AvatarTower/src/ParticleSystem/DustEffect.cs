using AvatarTower.ParticleSystem;
using Microsoft.Xna.Framework;

namespace AvatarTower.ParticleSystem
{
    /// <summary>
    /// This effect is called when the player lands or bounces off a wall.
    /// </summary>
    class DustEffect : ParticleEffect
    {
        /// <summary>
        /// Particles are all spawned once in the constructor, at the given position with zero
        /// velocity; any motion comes from the dust system's settings.
        /// </summary>
        private const int maxParticles = 6;

        public DustEffect(ParticleSystem partSystem, Vector3 position)
            : base(partSystem, position, 500)
        {
            // Six particles per landing or wall bounce.
            for (int i = 0; i < maxParticles; i++)
            {
                mPartSystem.AddParticle(mPosition, Vector3.Zero);
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
