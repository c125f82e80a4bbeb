/*
 * Reads an Xbox gamepad for the current player each update and feeds the Add methods of the base
 * class. Update first checks the pad connection, and once the pad is flagged as disconnected it
 * does nothing more, since nothing here clears that flag. Otherwise it polls either menu buttons
 * or gameplay buttons, depending on the static menu mode.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AvatarTower.Gameplay;

namespace AvatarTower.Controller
{
    class XboxController : InputController
    {
        public XboxController(Game game, Queue<UserInput> inputQueue):base(game, inputQueue)
        {            
        }

        public override void Initialize()
        {
        }

        public override void Deinitialize()
        {
        }

        public override void Update(GameTime gameTime)
        {
            // The connection is checked only after a player index has been chosen; before that,
            // the default player one is polled without this check.
            if (mPlayerIndexSelected)
            {
                GamePadState state = GamePad.GetState(mPlayerIndex);
                if (!state.IsConnected)
                    mControllerDisconnected = true;
            }

            if (mControllerDisconnected)
                return;

            if (mIsMenu)
                UpdateMenu(gameTime);
            else
                UpdateGame(gameTime);
        }

        public void UpdateMenu(GameTime gameTime)
        {
            MenuKeyPressed = false;

            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.A))
                AddMenuSelect();
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.B))
                AddMenuCancel();
            // The stick and the D-pad both map to up and down; holding both sends the same event
            // twice per update, so the count reaches 30 after 15 updates and the repeat runs twice
            // as fast.
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.LeftThumbstickUp))
                AddMenuUp();
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.LeftThumbstickDown))
                AddMenuDown();
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.DPadUp))
                AddMenuUp();
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.DPadDown))
                AddMenuDown();
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.X))
                AddMenuSubmit();

            // No menu button was seen in this update, so the counter is reset and the next press
            // queues straight away.
            if (!MenuKeyPressed)
                ResetMenuCounter();
        }

        public void UpdateGame(GameTime gameTime)
        {
            // The stick is checked before the D-pad, so each direction is queued at most once per
            // update, but left and right can both be queued.
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.LeftThumbstickRight))
                AddRight(4f);
            else if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.DPadRight))
                AddRight(4f);

            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.LeftThumbstickLeft))
                AddLeft(4f);
            else if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.DPadLeft))
                AddLeft(4f);

            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.A))
                AddUp(2.5f);

            // This is cleared after the movement Adds, which leave it untouched, so only Start
            // decides whether the counter is reset.
            MenuKeyPressed = false;
            //pause
            if (GamePad.GetState(mPlayerIndex).IsButtonDown(Buttons.Start))
                AddMenuCancel();

            if (!MenuKeyPressed)
                ResetMenuCounter();
        }
    }
}
