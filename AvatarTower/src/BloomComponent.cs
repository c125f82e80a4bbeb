using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarTower
{
    /// <summary>
    /// Draws a finished scene to the back buffer with a glow: the bright parts are extracted,
    /// blurred at half size and added back onto the scene.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        #region Fields

        const int SampleCount = 9;
        const float BloomThreshold = 0.6f;
        const float BlurAmount = 2f;
        const float BloomIntensity = 1.0f;
        const float BaseIntensity = 1.0f;

        SpriteBatch mSpriteBatch;
        Effect mBloomEffect;
        RenderTarget2D mSceneRenderTarget;
        RenderTarget2D mRenderTarget1;
        RenderTarget2D mRenderTarget2;

        #endregion

        public BloomComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Loads the effect and makes the half-size targets of the blur.
        /// </summary>
        public new void LoadContent()
        {
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            mBloomEffect = Game.Content.Load<Effect>("Effects/BloomEffect");

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth / 2;
            int height = pp.BackBufferHeight / 2;
            mRenderTarget1 = new RenderTarget2D(GraphicsDevice, width, height, false, pp.BackBufferFormat, DepthFormat.None);
            mRenderTarget2 = new RenderTarget2D(GraphicsDevice, width, height, false, pp.BackBufferFormat, DepthFormat.None);
        }

        /// <summary>
        /// The scene that the next Draw shows.
        /// </summary>
        public void SetRenderTarget(RenderTarget2D sceneRenderTarget)
        {
            mSceneRenderTarget = sceneRenderTarget;
        }

        public override void Draw(GameTime gameTime)
        {
            EffectParameterCollection parameters = mBloomEffect.Parameters;

            // The bright parts, at half size.
            parameters["BloomThreshold"].SetValue(BloomThreshold);
            DrawQuad(mSceneRenderTarget, mRenderTarget1, "BloomExtract");

            // Blurred across, then down.
            SetBlurParameters(1f / mRenderTarget1.Width, 0);
            DrawQuad(mRenderTarget1, mRenderTarget2, "GaussianBlur");
            SetBlurParameters(0, 1f / mRenderTarget1.Height);
            DrawQuad(mRenderTarget2, mRenderTarget1, "GaussianBlur");

            // The glow added onto the scene, in the back buffer.
            parameters["BloomIntensity"].SetValue(BloomIntensity);
            parameters["BaseIntensity"].SetValue(BaseIntensity);
            parameters["BaseTexture"].SetValue(mSceneRenderTarget);
            DrawQuad(mRenderTarget1, null, "BloomCombine");
        }

        /// <summary>
        /// Draws a texture over the whole target with one technique of the bloom effect.
        /// </summary>
        void DrawQuad(Texture2D texture, RenderTarget2D renderTarget, string techniqueName)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);
            Viewport viewport = GraphicsDevice.Viewport;

            mBloomEffect.CurrentTechnique = mBloomEffect.Techniques[techniqueName];
            mSpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp, null, null, mBloomEffect);
            mSpriteBatch.Draw(texture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.White);
            mSpriteBatch.End();
        }

        /// <summary>
        /// Gaussian weights, and offsets one texel apart in the given direction.
        /// </summary>
        void SetBlurParameters(float dx, float dy)
        {
            float[] weights = new float[SampleCount];
            Vector2[] offsets = new Vector2[SampleCount];
            float total = 0;

            for (int i = 0; i < SampleCount; i++)
            {
                int step = i - SampleCount / 2;
                weights[i] = (float)Math.Exp(-(step * step) / (2 * BlurAmount * BlurAmount));
                offsets[i] = new Vector2(dx, dy) * step;
                total += weights[i];
            }
            for (int i = 0; i < SampleCount; i++)
                weights[i] /= total;

            mBloomEffect.Parameters["SampleWeights"].SetValue(weights);
            mBloomEffect.Parameters["SampleOffsets"].SetValue(offsets);
        }
    }
}
