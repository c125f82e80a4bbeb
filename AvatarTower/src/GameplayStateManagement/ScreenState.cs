using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using AvatarTower.Audio;
using AvatarTower.Controller;

namespace AvatarTower.GameplayStateManagement
{
    #region ScreenState enum

    /// <summary>
    /// Current status of the screen.  Each screen starts its
    /// life in the TransitionOn mode, and then makes its way
    /// through the Active state before reaching TransitionOff.
    /// After that it should no longer be added to the manager,
    /// and hence will never go into the Hidden state.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }

    #endregion
}
