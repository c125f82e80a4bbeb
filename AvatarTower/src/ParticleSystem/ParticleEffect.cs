/*
 * Base for timed particle effects that hold a particle system, a position and a lifetime in
 * milliseconds, expiring once IsDead sees the lifetime at zero or below.
 */
using Microsoft.Xna.Framework;

namespace AvatarTower.ParticleSystem
{
    abstract class ParticleEffect
    {
        protected ParticleSystem mPartSystem;
        protected Vector3 mPosition;
        protected float mMaxLifeTime;
        protected float mLifeTime;

        public ParticleEffect(ParticleSystem partSystem, Vector3 position, float lifeTime)
        {
            mPartSystem = partSystem;
            mPosition = position;
            mMaxLifeTime = mLifeTime = lifeTime;
        }
        /// <summary>
        /// Overrides must call this method, or the effect never ages or expires.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            mLifeTime -= gameTime.ElapsedGameTime.Milliseconds;
        }
        public virtual void Draw(GameTime gameTime)
        {
        }
        public bool IsDead()
        {
            return mLifeTime <= 0;
        }
    }
}
