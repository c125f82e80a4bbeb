/*
 * Tests a score store through its interface. Each test builds a fresh store on the shared game,
 * adds scores, and checks saving and loading, duplicate handling, and query filtering, ordering
 * and capping. Tests that save or load first point the static StorageDevice.RootPath at their own
 * subfolder so their files stay apart. The "Game" collection keeps these tests from running in
 * parallel on that shared state.
 */
using System;
using System.IO;
using System.Linq;
using Highscores2;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace AvatarTower.Tests
{
    [Collection("Game")]
    public class ScoreStoreTests
    {
        readonly GameFixture mGame;

        public ScoreStoreTests(GameFixture game)
        {
            mGame = game;
        }

        /// <summary>
        /// A new store of the game's kind, on a storage folder of its own.
        /// </summary>
        IScoreStorage NewStore()
        {
            // Attach hands back a Storage that is also in the game's components. Removing it keeps
            // each test's store out of the shared game's component list.
            IScoreStorage store = Storage.Attach(mGame.Game, false);
            mGame.Game.Components.Remove((Storage)store);
            return store;
        }

        static Highscore Score(string gamertag, string gametype, int score, int statistic = 0)
        {
            // The minute is score % 60, so two calls with the same arguments build equal scores,
            // which the Assert.Equal comparisons rely on.
            return new Highscore(new DateTime(2026, 12, 1, 10, score % 60, 0), gamertag, gametype, score, statistic, "note");
        }

        [Fact]
        public void SavedScoresLoadBackEqualInScoreOrder()
        {
            StorageDevice.RootPath = Path.Combine(mGame.StorageFolder, "roundtrip");
            IScoreStorage store = NewStore();
            bool saved = false;
            store.SaveComplete += (sender, e) => saved = true;
            store.AddHighscore(Score("Ann", "AvatarTower", 30), false);
            store.AddHighscore(Score("Bob", "AvatarTower", 120), false);
            store.StartSaving();
            // SaveComplete must already have fired when StartSaving returns, so saving here
            // finishes within the call.
            Assert.True(saved);

            IScoreStorage loaded = NewStore();
            Assert.False(loaded.HasLoaded);
            loaded.StartLoading();
            Assert.True(loaded.HasLoaded);
            Assert.False(loaded.IsWorking);
            // The expected order is highest score first, Bob's 120 before Ann's 30, not the order
            // the scores were added.
            Assert.Equal(new[] { Score("Bob", "AvatarTower", 120), Score("Ann", "AvatarTower", 30) },
                         loaded.QueryHighscores(null, null, null, null, 10));
        }

        [Fact]
        public void AScoreAlreadyHeldIsNotAddedTwice()
        {
            StorageDevice.RootPath = Path.Combine(mGame.StorageFolder, "twice");
            IScoreStorage store = NewStore();
            int found = 0, changed = 0;
            store.NewHighscoreFound += (sender, e) => found++;
            store.HighscoresChanged += (sender, e) => changed++;

            store.AddHighscore(Score("Ann", "AvatarTower", 30), false);
            store.AddHighscore(Score("Ann", "AvatarTower", 30), true);
            Assert.Single(store.QueryHighscores(null, null, null, null, 10));
            Assert.Equal(1, found);
            // Only one entry is kept and NewHighscoreFound fires once, but HighscoresChanged is
            // still raised for both calls.
            Assert.Equal(2, changed);
        }

        [Fact]
        public void QueriesMatchEveryGivenCriterionHighestFirstUpToTheCap()
        {
            // No RootPath is set because this test never saves or loads.
            IScoreStorage store = NewStore();
            store.AddHighscore(Score("Ann", "AvatarTower", 30, 1), false);
            store.AddHighscore(Score("Ann", "Other", 50, 2), false);
            store.AddHighscore(Score("Bob", "AvatarTower", 70, 1), false);
            store.AddHighscore(Score("Ann", "AvatarTower", 90, 2), false);

            Assert.Equal(new[] { 90, 50, 30 }, store.QueryHighscores("Ann", null, null, null, 10).Select(h => h.Score));
            Assert.Equal(new[] { 90, 70, 30 }, store.QueryHighscores(null, "AvatarTower", null, null, 10).Select(h => h.Score));
            Assert.Equal(new[] { 70, 30 }, store.QueryHighscores(null, null, 1, null, 10).Select(h => h.Score));
            Assert.Equal(new[] { 50 }, store.QueryHighscores(null, null, null, 50, 10).Select(h => h.Score));
            // Only Ann's AvatarTower score with statistic 2 passes all three criteria, so 90 is
            // left.
            Assert.Equal(new[] { 90 }, store.QueryHighscores("Ann", "AvatarTower", 2, null, 10).Select(h => h.Score));
            // The cap of 2 keeps the top two of all four scores.
            Assert.Equal(new[] { 90, 70 }, store.QueryHighscores(null, null, null, null, 2).Select(h => h.Score));

            // Only Ann's entries are kept, which drops Bob's 70.
            store.KeepSomeHighscores(h => h.Gamertag == "Ann");
            Assert.Equal(new[] { 90, 50, 30 }, store.QueryHighscores(h => true).Select(h => h.Score));
        }
    }
}
