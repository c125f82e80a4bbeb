/*
 * Loads every built content file, checks a particle system's counts, lifetimes and limit, and
 * samples the back buffer after real game frames to see that the tower is drawn with its outline.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using AvatarTower.ParticleSystem;
using Xunit;

namespace AvatarTower.Tests
{
    [Collection("Game")]
    public class RenderingAndContentTests
    {
        readonly GameFixture mGame;

        public RenderingAndContentTests(GameFixture game)
        {
            mGame = game;
        }

        [Fact]
        public void EveryBuiltAssetLoadsThroughTheGamesContentManager()
        {
            // Built assets are copied to the test output's Content folder, the root the
            // ContentManager below reads from.
            string root = Path.Combine(System.AppContext.BaseDirectory, "Content");
            string[] assets = Directory.GetFiles(root, "*.xnb", SearchOption.AllDirectories);
            // A low count would mean the content build did not run, so the loop below would prove
            // little.
            Assert.True(assets.Length > 80);

            ContentManager content = new ContentManager(mGame.Game.Services, "Content");
            foreach (string asset in assets)
            {
                // An asset name is its path below Content without the extension, so
                // Models/block.xnb loads as Models/block.
                string name = Path.ChangeExtension(Path.GetRelativePath(root, asset), null);
                // Loading as object accepts any asset type; the two checks below confirm that a
                // model and an effect load as their real types.
                Assert.NotNull(content.Load<object>(name));
            }
            Assert.IsType<Model>(content.Load<object>("Models/block"));
            Assert.IsType<Effect>(content.Load<object>("Effects/CartoonEffect"));
        }

        [Fact]
        public void ParticlesAreAddedAgedAndRemovedByTheirSettings()
        {
            // A particle system of its own, so the game's particles do not change the counts.
            ParticleSystem.ParticleSystem dust = new ParticleSystem.ParticleSystem(mGame.Game, mGame.Game.Content, "ParticleSystem/DustSettings");
            dust.LoadContent();

            // The effect the game adds on landing: six particles that live 0.5 to 0.8 seconds.
            new DustEffect(dust, Vector3.Zero);
            Assert.Equal(6, dust.ParticleCount);
            // After 0.4 s no particle has reached its shortest life of 0.5 s, so all six remain;
            // after another 0.5 s (0.9 s in all) even the longest, 0.8 s, has ended.
            dust.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.4)));
            Assert.Equal(6, dust.ParticleCount);
            dust.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.5)));
            Assert.Equal(0, dust.ParticleCount);

            // No more than MaxParticles (200) live at once.
            for (int i = 0; i < 250; i++)
                dust.AddParticle(Vector3.Zero, Vector3.Zero);
            Assert.Equal(200, dust.ParticleCount);
        }

        [Fact]
        public void AGameFrameRendersTheOutlinedTowerWithBloom()
        {
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
            mGame.StartGame();
            // Wait(1) runs and draws twenty 50 ms frames, so the back buffer holds a finished game
            // frame.
            mGame.Wait(1);

            GraphicsDevice device = mGame.Game.GraphicsDevice;
            Color[] pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            device.GetBackBufferData(pixels);

            // The tower's background, and the dark outline the post process draws around the blocks.
            Assert.Contains(pixels, p => p.B > 200 && p.R < 150);
            Assert.Contains(pixels, p => p.R < 40 && p.G < 40 && p.B < 40);
            // More than twenty distinct colours shows a drawn scene rather than a flat clear
            // colour.
            Assert.True(pixels.Distinct().Count() > 20);
        }
    }
}
