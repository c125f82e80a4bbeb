/*
 * Draws a collectible star as a spinning model. Shared content (model, texture, cartoon effect and
 * camera) is loaded once into static fields by LoadStaticContent. That call must come before any
 * Star is constructed, because the constructor reads the model's bounding sphere. The first effect
 * load replaces every mesh part's effect with a clone of the cartoon effect that keeps the
 * original texture. Update advances the spin angle. DrawDepth and DrawToon draw the same model
 * with the NormalDepth or Lambert technique.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
namespace AvatarTower.Gameplay
{
    /// <summary>
    /// Star is a star object for the Player
    /// to collect for increasing the overall score.
    /// </summary>
    class Star
    {
        private const int STAR_SIZE = 20;
        private const int STAR_SIZE_HALF = STAR_SIZE / 2;

        private Vector3 mPosition;
        private float mCollisionRadius;
        private float mRotAngle;
        private static ICamera mCam;
        private static Game mGame;
        private static Model mStar;
        private static Texture2D mStarTex;
        private static Effect mCartoonEffect;

		private static Random mRand;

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
            get
            {
                return mCollisionRadius;
            }
        }

        public Star(Vector2 pos)
        {
            mPosition = new Vector3(pos.X, pos.Y, 0);
            BoundingSphere sphere = mStar.Meshes[0].BoundingSphere;
            mCollisionRadius = sphere.Radius;
            // The collision radius is six times the first mesh's bounding sphere radius; a radius
            // of 2 gives 12.
            mCollisionRadius *= 6;
        }

        public static void LoadStaticContent(Game game)
        {
            mGame = game;
            mCam = (ICamera)game.Services.GetService(typeof(ICamera));
            // The null checks keep an existing Random, model and effect on repeated calls, but the
            // game and camera are reassigned every call.
            if (mRand == null)
            {
                mRand = new System.Random((int)DateTime.Now.Ticks);
            }

            if (mStar == null)
            {
                mStar = game.Content.Load<Model>("Models/star");
                mStarTex = game.Content.Load<Texture2D>("HUD/blank");
            }

            if (mCartoonEffect == null)
            {
                mCartoonEffect = game.Content.Load<Effect>("Effects/CartoonEffect");
                // Runs only on the first effect load, so the model's effects are swapped once.
                ChangeEffectUsedByModel(mStar, mCartoonEffect);
            }
        }

        public void Update(GameTime gameTime)
        {
            // Milliseconds is the 0 to 999 millisecond part of the elapsed time, so the star turns
            // about one radian per second of play.
            mRotAngle += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
        }

        private static void ChangeEffectUsedByModel(Model model, Effect replacementEffect)
        {
            // Maps each original effect to one clone, so mesh parts that share an effect also
            // share its replacement. The foreach casts each effect to BasicEffect, so the model
            // must load with BasicEffect instances.
            Dictionary<Effect, Effect> effectMap = new Dictionary<Effect, Effect>();
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect oldEffect in mesh.Effects)
                {
                    if (!effectMap.ContainsKey(oldEffect))
                    {
                        Effect newEffect = replacementEffect.Clone();
                        newEffect.Parameters["Texture"].SetValue(oldEffect.Texture);
                        newEffect.Parameters["TextureEnabled"].SetValue(true);
                        effectMap.Add(oldEffect, newEffect);
                    }
                }

                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Every effect of this mesh was added to the map above, so each part's lookup
                    // succeeds.
                    meshPart.Effect = effectMap[meshPart.Effect];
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
            // All stars share the first mesh and its first effect, so every parameter is set again
            // before each draw.
            ModelMesh mesh = mStar.Meshes[0];
            Effect meshEffect = mesh.Effects[0];

            meshEffect.Parameters["AmbientLight"].SetValue(Color.Yellow.ToVector3());

            meshEffect.CurrentTechnique = meshEffect.Techniques[effectTechniqueName];

            // Pass matrices from scene
            meshEffect.Parameters["View"].SetValue(mCam.View);
            meshEffect.Parameters["Projection"].SetValue(mCam.Projection);

            // Custom world matrix
            Matrix worldMatrix = mCam.World * Matrix.CreateScale(5f, 8f, 4f) *
                                    Matrix.CreateRotationY(mRotAngle) *
                                    Matrix.CreateTranslation(Position);
            meshEffect.Parameters["World"].SetValue(worldMatrix);

            // Replaces the texture copied in during the effect swap with the texture loaded in
            // LoadStaticContent.
            meshEffect.Parameters["Texture"].SetValue(mStarTex);

            mesh.Draw();
        }
    }
}
