/*
 * Plain data holder for a HUD message: its text, an integer lifetime and a color, all set by the
 * constructor and changeable through properties; nothing here counts the lifetime down.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarTower.Gameplay
{
    public class HUDMessage
    {
        String mMessage;
        int mLifeTime;
        Color mColor;

        public String Message
        {
            get { return mMessage; }
            set { mMessage = value; }
        }

        public int LifeTime
        {
            get { return mLifeTime; }
            set { mLifeTime = value; }
        }

        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public HUDMessage(int lifeTime, String msg, Color color)
        {
            mLifeTime = lifeTime;
            mMessage = msg;            
            mColor = color;
        }
    }
}
