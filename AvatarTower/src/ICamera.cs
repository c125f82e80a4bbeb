/*
 * Camera contract giving world, view and projection matrices, a settable aspect ratio, a position
 * and a shake request.
 */
using Microsoft.Xna.Framework;

namespace AvatarTower
{
    public interface ICamera
    {
        Matrix World { get; }
        
        Matrix View { get; }

        Matrix Projection { get; }
        
        float AspectRatio { get; set; }
        
        Vector3 Position { get; }

        /// <summary>
        /// Takes a shake strength and how long it lasts.
        /// </summary>
        void Shake(float magnitude, float duration);
    }
}
