/*
 * Pairs an input event with a float value; the one-argument constructor leaves the value at 0.
 */
namespace AvatarTower.Controller
{
    /// <summary>
    /// Simple input event.
    /// </summary>
    public struct UserInput
    {
        private InputEvent mEventID;
        private float mValue;

        internal InputEvent EventID
        {
            get { return mEventID; }
            set { mEventID = value; }
        }
        internal float Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public UserInput(InputEvent evt)
        {
            mEventID = evt;
            mValue = 0;
        }
        public UserInput(InputEvent evt, float val)
        {
            mEventID = evt;
            mValue = val;
        }


    }
}
