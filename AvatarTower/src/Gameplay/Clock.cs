/*
 * Places a spinning clock model in the world and draws it with a shared cartoon shader.
 * LoadStaticContent must run before any Clock is constructed, because the constructor reads its
 * collision radius from the statically loaded model, and drawing uses the static camera and
 * texture. Update advances the rotation angle from elapsed time. DrawDepth and DrawToon render the
 * same mesh through DrawModel, using the "NormalDepth" or "Lambert" technique.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower.Gameplay
{
    class Clock
    {
        const int CLOCK_SIZE = 20;
        const int CLOCK_SIZE_HALF = 10;

        Vector3 mPosition;
        float mCollisionRadius;
        float mRotAngle = 0.0f;

        static ICamera mCam;
        static Game mGame;
        static Model mClock;
        static Texture2D mClockTex;
        static Effect mCartoonEffect;
        static Random mRand;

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

        public float CollisionRadius
        {
            get { return mCollisionRadius; }
        }

        /// <summary>
        /// Constructs a new clock
        /// </summary>
        public Clock(Vector2 pos)
        {
            mPosition = new Vector3(pos.X, pos.Y, 0);

            // The collision radius is the first mesh's bounding-sphere radius doubled; for
            // example, a model radius of 10 gives 20.
            BoundingSphere modelSphere = mClock.Meshes[0].BoundingSphere;
            mCollisionRadius = modelSphere.Radius;
            mCollisionRadius *= 2;
        }

        public static void LoadStaticContent(Game game)
        {
            mGame = game;
            mCam = (ICamera)game.Services.GetService(typeof(ICamera));

            if (mRand == null)
            {
                mRand = new Random((int)DateTime.Now.Ticks);
            }

            // The null checks make repeated calls reuse already loaded content, but mGame and mCam
            // are reassigned on every call.
            if (mClock == null)
            {
                mClock = game.Content.Load<Model>("Models/clock");
                mClockTex = game.Content.Load<Texture2D>("HUD/blank");
            }

            if (mCartoonEffect == null)
            {
                mCartoonEffect = game.Content.Load<Effect>("Effects/CartoonEffect");
                // The effect swap runs only together with the first load of the effect, because
                // ChangeEffectUsedByModel expects each mesh part to still hold its original
                // BasicEffect.
                ChangeEffectUsedByModel(mClock, mCartoonEffect);
            }
        }

        public void Update(GameTime gameTime)
        {
            // Milliseconds is only the millisecond component of the elapsed time (0 to 999), so
            // the angle grows by about one radian per second; a 16 ms frame adds 0.016.
            mRotAngle += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
        }

        private static void ChangeEffectUsedByModel(Model model, Effect replacementEffect)
        {
            // Maps each original effect to its clone, so mesh parts that shared an effect end up
            // sharing one clone. The foreach casts every mesh effect to BasicEffect, so a model
            // with another effect type throws InvalidCastException.
            Dictionary<Effect, Effect> effectMapping = new Dictionary<Effect, Effect>();
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect oldEffect in mesh.Effects)
                {
                    if (!effectMapping.ContainsKey(oldEffect))
                    {
                        Effect newEffect = replacementEffect.Clone();
                        // The clone takes over the original effect's texture and has texturing
                        // switched on.
                        newEffect.Parameters["Texture"].SetValue(oldEffect.Texture);
                        newEffect.Parameters["TextureEnabled"].SetValue(true);
                        effectMapping.Add(oldEffect, newEffect);
                    }
                }

                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = effectMapping[meshPart.Effect];
                }
            }
        }

        public void DrawDepth(GameTime gameTime)
        {
            DrawModel("NormalDepth");
        }

        public void DrawToon(GameTime gameTime)
        {
            DrawModel("Lambert");
        }

        private void DrawModel(string effectTechniqueName)
        {
            // Only the first mesh and its first effect are set up and drawn. Parameters persist on
            // this shared effect, so each clock draws with the values set just before its own
            // draw.
            ModelMesh mesh = mClock.Meshes[0];
            Effect effect = mesh.Effects[0];

            effect.Parameters["AmbientLight"].SetValue(Color.Red.ToVector3());

            effect.CurrentTechnique = effect.Techniques[effectTechniqueName];
            effect.Parameters["View"].SetValue(mCam.View);
            effect.Parameters["Projection"].SetValue(mCam.Projection);
            // The transforms apply in order: camera world, then non-uniform scale, then a spin
            // about Y by mRotAngle, then a move to Position.
            effect.Parameters["World"].SetValue(mCam.World * Matrix.CreateScale(0.7f, 1.25f, 1.5f) * Matrix.CreateRotationY(mRotAngle) * Matrix.CreateTranslation(Position));
            // On every draw, this replaces the model's own texture with the blank HUD texture.
            effect.Parameters["Texture"].SetValue(mClockTex);

            mesh.Draw();
        }
    }
}
