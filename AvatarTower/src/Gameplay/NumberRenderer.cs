/*
 * Draws a non-negative integer as a row of 3D digit models, one per decimal digit, using the view
 * and projection of the camera from the game services. LoadContent must run first: it fetches the
 * camera once for all instances and loads the models number0 to number9.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarTower.Gameplay
{
    class NumberRenderer
    {
        private List<Model> mNumbers = new List<Model>(10); 
        private static ICamera mCam = null;
        private int NUM_OFFSET = 10; // for big numbers

        public void LoadContent(Game game)
        {
            if (mCam == null)
            {
                mCam = (ICamera)game.Services.GetService(typeof(ICamera));
            }
            for (int i = 0; i < 10; i++)
            {
                mNumbers.Add(game.Content.Load<Model>("Models/number" + i));
            }
        }

        /// <summary>
        /// Digits are drawn from the last one leftward, each 10 units further along negative X.
        /// Example: 120 draws 0 at 0, 2 at -10 and 1 at -20, stopping once the remaining value is
        /// below 10.
        /// </summary>
        public void Render(int number, Vector3 pos)
        {
            int digitCount = 0;
            while (true)
            {
                int n = number % 10;
                Model m = mNumbers[n];
                ModelMesh mesh = m.Meshes[0];
                BasicEffect effect = (BasicEffect)mesh.Effects[0];
                effect.DiffuseColor = Color.White.ToVector3();
                effect.View = mCam.View;
                effect.Projection = mCam.Projection;
                effect.World = mCam.World * Matrix.CreateTranslation(pos + new Vector3(-digitCount, -5.0f, 11.0f));
                mesh.Draw();
                if (number < 10)
                {
                    break;
                }
                digitCount += NUM_OFFSET;
                number -= number % 10;
                number /= 10;
            }
        }
    }
}
