using System;
using Microsoft.Xna.Framework;

namespace AvatarTower.Gameplay
{
    class Block
    {
        /// <summary>
        /// Shared across all blocks: seeded once by clock ticks, so blocks made close together do
        /// not get identical textures.
        /// </summary>
        private static readonly Random mRand = new Random((int)DateTime.Now.Ticks);

        private Vector3 mPosition;
        // each theme has more textures
        private int mTexIndex;
        private int mThemeIndex;

        // We are using 2D graphics on 3D texts that's why for setting the position x and y are relevant
        public Vector2 Position2D
        {
            get { return new Vector2(mPosition.X, mPosition.Y); }
            set { mPosition = new Vector3(value.X, value.Y, 0); }
        }

        public Vector3 Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        public int TextureIndex
        {
            get { return mTexIndex; }
        }

        public int ThemeIndex
        {
            get { return mThemeIndex; }
        }

        public Block(int themeIndex, Vector2 pos)
        {
            mPosition = new Vector3(pos.X, pos.Y, 0);
            mThemeIndex = themeIndex;
            // The upper bound is exclusive, so the texture index is 0, 1 or 2 within the block's
            // theme.
            mTexIndex = mRand.Next(0, 3);
        }

    }
}
