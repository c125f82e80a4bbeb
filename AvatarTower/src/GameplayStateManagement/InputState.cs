using System.Collections.Generic;
using AvatarTower.Controller;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// The menu events of one update, taken out of the shared input queue by the ScreenManager.
    /// </summary>
    class InputState
    {
        List<InputEvent> mEvents = new List<InputEvent>();

        public void Add(InputEvent evt)
        {
            mEvents.Add(evt);
        }

        /// <summary>
        /// Forgets this update's events, so no screen below reacts to them.
        /// </summary>
        public void Clear()
        {
            mEvents.Clear();
        }

        public bool IsMenuSelect()
        {
            return mEvents.Contains(InputEvent.MENU_SELECT);
        }

        public bool IsMenuCancel()
        {
            return mEvents.Contains(InputEvent.MENU_CANCEL);
        }

        public bool IsMenuSubmit()
        {
            return mEvents.Contains(InputEvent.MENU_SUBMIT);
        }

        public bool IsMenuUp()
        {
            return mEvents.Contains(InputEvent.MENU_UP);
        }

        public bool IsMenuDown()
        {
            return mEvents.Contains(InputEvent.MENU_DOWN);
        }
    }
}
