/*
 * Two levels a HUD message can carry: informational or important.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower.Gameplay
{
    public enum HUDMessageStatus
    {
        INFORMATIONAL,
        IMPORTANT
    }
}
