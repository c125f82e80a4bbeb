/*
 * Names the input actions: UP, LEFT and RIGHT for gameplay, and the MENU_ values for menu
 * navigation.
 */
using AvatarTower.GameplayStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower.Controller
{
    public enum InputEvent
    {
        /// <summary>
        /// UP is fixed at zero, so the members run 0 through 7 in declaration order.
        /// </summary>
        UP = 0,
        LEFT,
        RIGHT,
        MENU_SELECT,
        MENU_UP,
        MENU_DOWN,
        MENU_CANCEL,
        MENU_SUBMIT
    };
}
