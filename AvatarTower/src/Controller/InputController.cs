/*
 * Turns device polling into UserInput events on a queue handed in by the caller. A subclass polls
 * its device in Update and calls the Add methods. Movement events are queued on every call, while
 * menu events go through the repeat throttle in Enqueue and also play a sound. The subclass is
 * expected to clear MenuKeyPressed before polling and to call ResetMenuCounter when no menu Add
 * ran, so a released key queues again as soon as it is pressed. Menu mode, player index and
 * disconnection are static and shared by every instance.
 */
using System.Collections.Generic;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AvatarTower.Audio;

namespace AvatarTower.Controller
{
    public abstract class InputController
    {
        private Queue<UserInput> mInputQueue;
        private int mLastMenuEvent = -1;
        /// <summary>
        /// Counts calls for the menu event being held; an event is queued only while this is 0, and
        /// it wraps back to 0 at 30.
        /// </summary>
        private int mCountMenuEvents = 0;

        protected bool mMenuKeyPressed = false;
        /// <summary>
        /// These static fields are shared by all controllers and are set from outside through the
        /// static properties.
        /// </summary>
        protected static bool mPlayerIndexSelected = false;
        protected static bool mControllerDisconnected = false;
        protected static PlayerIndex mPlayerIndex = PlayerIndex.One;
        protected Game mGame;
        protected static bool mIsMenu = true;

        public abstract void Update(GameTime gameTime);
        public abstract void Initialize();
        public abstract void Deinitialize();

        public static bool IsMenu
        {
            get { return mIsMenu; }
            set { mIsMenu = value; }
        }

        public bool MenuKeyPressed
        {
            get { return mMenuKeyPressed; }
            set { mMenuKeyPressed = value; }
        }

        public static PlayerIndex PlayerIndex
        {
            get { return mPlayerIndex; }
            set { mPlayerIndex = value; }
        }

        public static bool PlayerIndexSelected
        {
            set { mPlayerIndexSelected = value; }
        }

        public static bool ControllerDisconnected
        {
            get { return mControllerDisconnected; }
            set { mControllerDisconnected = value; }
        }

        public InputController(Game game, Queue<UserInput> inputQueue)
        {
            mGame = game;
            mInputQueue = inputQueue;
        }

        public void AddUp()
        {
            AddUp(0);
        }

        public void AddUp(float value)
        {
            Enqueue(InputEvent.UP, value);
        }

        public void AddLeft()
        {
            AddLeft(0);
        }

        public void AddLeft(float value)
        {
            Enqueue(InputEvent.LEFT, value);
        }

        public void AddRight()
        {
            AddRight(0);
        }

        public void AddRight(float value)
        {
            Enqueue(InputEvent.RIGHT, value);
        }

        public void AddMenuSelect()
        {
            // Marks that a menu Add ran in this update, so the subclass skips ResetMenuCounter and
            // the throttle keeps counting.
            MenuKeyPressed = true;
            Enqueue(InputEvent.MENU_SELECT, 0);
        }

        public void AddMenuCancel()
        {
            MenuKeyPressed = true;
            Enqueue(InputEvent.MENU_CANCEL, 0);
        }

        public void AddMenuUp()
        {
            MenuKeyPressed = true;
            Enqueue(InputEvent.MENU_UP, 0);
        }

        public void AddMenuDown()
        {
            MenuKeyPressed = true;
            Enqueue(InputEvent.MENU_DOWN, 0);
        }

        public void AddMenuSubmit()
        {
            MenuKeyPressed = true;
            Enqueue(InputEvent.MENU_SUBMIT, 0);
        }

        public void ResetMenuCounter()
        {
            mCountMenuEvents = 0;
        }

        private void Enqueue(InputEvent evt, float val)
        {
            // Events ordered before MENU_SELECT in InputEvent skip throttling and sound and are
            // queued on every call.
            if (evt < InputEvent.MENU_SELECT)
            {
                mInputQueue.Enqueue(new UserInput(evt, val));
                return;
            }

            // A different menu event restarts the count, so switching buttons queues at once; two
            // menu events sent in the same update reset each other, so both queue on every update.
            if (mLastMenuEvent != (int)evt)
            {
                mCountMenuEvents = 0;
            }
            
            if (mCountMenuEvents == 0)
            {
                mLastMenuEvent = (int)evt;
                mInputQueue.Enqueue(new UserInput(evt, val));
                // The audio service is looked up from the game's services each time a menu event
                // is queued.
                IAudioManagerService audioManager = (IAudioManagerService)mGame.Services.GetService(typeof(IAudioManagerService));
                if (evt == InputEvent.MENU_SELECT)
                    audioManager.PlaySound("menu_select");
                else if (evt == InputEvent.MENU_SUBMIT)
                    audioManager.PlaySound("menu_select");
                else if (evt == InputEvent.MENU_CANCEL)
                    audioManager.PlaySound("menu_cancel");
                else
                    audioManager.PlaySound("menu_move");
            }

            // Counting and wrapping at 30 gives the repeat: with MENU_DOWN held and one call per
            // update, it is queued on updates 1, 31 and 61, because the count runs from 1 to 29,
            // reaches 30 on update 30 and resets to 0.
            if (mLastMenuEvent == (int)evt)
            {
                mCountMenuEvents++;
                if (mCountMenuEvents >= 30)
                {
                    mCountMenuEvents = 0;
                }
            }
        }
    }
}
