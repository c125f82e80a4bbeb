using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using AvatarTower.ParticleSystem;

namespace AvatarTower.ParticleSystem
{
    public interface IGlobalParticleSystem
    {
        /// <summary>
        /// Falling dust.
        /// </summary>
        void AddDustEffect(Vector3 position);

        /// <summary>
        /// Sparkling and twinkling around the player.
        /// </summary>
        void AddSparkleEffect(Vector3 position);

        /// <summary>
        /// Unlike the position-based effects above, this one takes only a height. The fire outburst
        /// below takes no position at all.
        /// </summary>
        void AddSparkleOutburstEffect(float y);

        void AddFireOutburstEffect();
    }
}
