using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using AvatarTower.GameplayStateManagement;
using Xunit;

namespace AvatarTower.Tests
{
    /// <summary>
    /// The game, driven frame by frame through its own Update and Draw with a chosen frame time.
    /// </summary>
    public class TestGame : global::AvatarTower.AvatarTower
    {
        TimeSpan mTotal;

        public void Step(TimeSpan elapsed)
        {
            mTotal += elapsed;
            Update(new GameTime(mTotal, elapsed));
        }

        public void Render()
        {
            if (BeginDraw())
            {
                Draw(new GameTime(mTotal, TimeSpan.FromMilliseconds(16)));
                EndDraw();
            }
        }
    }

    /// <summary>
    /// One game for all the tests that need it (the game is one window), with keys pressed as
    /// the keyboard would press them.
    /// </summary>
    public class GameFixture : IDisposable
    {
        static readonly List<Keys> mKeys = (List<Keys>)typeof(Keyboard)
            .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public TestGame Game { get; }
        public string StorageFolder { get; }
        internal GameScreen[] StartScreens { get; }

        public GameFixture()
        {
            StorageFolder = Path.Combine(Path.GetTempPath(), "AvatarTowerTests-" + Guid.NewGuid());
            StorageDevice.RootPath = StorageFolder;

            Game = new TestGame();
            Game.RunOneFrame();
            StartScreens = ScreenManager.GetScreens();
        }

        internal ScreenManager ScreenManager
        {
            get { return Game.Components.OfType<ScreenManager>().Single(); }
        }

        internal GameScreen TopScreen
        {
            get { return ScreenManager.GetScreens().Last(); }
        }

        public void Step(int count = 1, int milliseconds = 16)
        {
            for (int i = 0; i < count; i++)
            {
                Game.Step(TimeSpan.FromMilliseconds(milliseconds));
                Game.Render();
            }
        }

        /// <summary>
        /// Lets game time pass, for transitions and timers.
        /// </summary>
        public void Wait(double seconds)
        {
            Step((int)(seconds * 20), 50);
        }

        public void Press(Keys key)
        {
            mKeys.Add(key);
            Step(2);
            mKeys.Remove(key);
            Step(2);
        }

        public void Hold(Keys key, int frames)
        {
            mKeys.Add(key);
            Step(frames);
            mKeys.Remove(key);
        }

        /// <summary>
        /// Runs frames until the condition holds, at most the given game seconds.
        /// </summary>
        public bool StepUntil(Func<bool> condition, double seconds, int milliseconds = 50)
        {
            for (int i = 0; i < seconds * 1000 / milliseconds; i++)
            {
                if (condition())
                    return true;
                Step(1, milliseconds);
            }
            return condition();
        }

        internal void ToMainMenu()
        {
            LoadingScreen.Load(ScreenManager, false, new MainMenuScreen());
            Assert.True(StepUntil(() => TopScreen is MainMenuScreen && TopScreen.ScreenState == ScreenState.Active, 5));
        }

        /// <summary>
        /// From the main menu, Start begins a game (Start is the first entry).
        /// </summary>
        internal void StartGame()
        {
            ToMainMenu();
            Press(Keys.Enter);
            Assert.True(StepUntil(() => TopScreen is GameplayScreen && TopScreen.IsActive, 5));
        }

        /// <summary>
        /// A private field of the game's objects, for what the screen does not show.
        /// </summary>
        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
