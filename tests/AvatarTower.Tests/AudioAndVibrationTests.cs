/*
 * Checks sounds, music fades and controller vibration on the one game shared by the tests, driving
 * time with GameFixture.Step, so Step(10, 50) is ten 50 ms frames, half a second of game time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AvatarTower.Audio;
using AvatarTower.Controller;
using Xunit;

namespace AvatarTower.Tests
{
    /// <summary>
    /// The tests in the "Game" collection share one game, so each test clears the sounds or screens
    /// it relies on before checking them.
    /// </summary>
    [Collection("Game")]
    public class AudioAndVibrationTests
    {
        readonly GameFixture mGame;
        readonly AudioManager mAudio;

        public AudioAndVibrationTests(GameFixture game)
        {
            mGame = game;
            mAudio = (AudioManager)game.Game.Services.GetService(typeof(IAudioManagerService));
        }

        [Fact]
        public void MenuKeysPlayTheirSounds()
        {
            mGame.ToMainMenu();
            // Cleared once the menu is up, so any sound active afterwards comes from the key
            // alone.
            mAudio.StopAllSounds();

            // The sound starts in the frame that reads the key.
            mGame.Hold(Keys.Down, 1);
            Assert.True(mAudio.IsSoundActive("menu_move"));
            Assert.False(mAudio.IsSoundActive("menu_select"));
        }

        [Fact]
        public void SongFadeReachesItsTargetAndCancelKeepsTheChosenVolume()
        {
            mAudio.PlaySong("DST-GameOn", true);
            mAudio.MusicVolume = 1;
            // Fading from 1 to 0.2 over a second: after 0.5 s the volume is near the midpoint 0.6,
            // and after 1.5 s the fade is over and stays at 0.2.
            mAudio.FadeSong(0.2f, TimeSpan.FromSeconds(1));
            mGame.Step(10, 50);
            Assert.InRange(mAudio.MusicVolume, 0.55f, 0.65f);
            mGame.Step(20, 50);
            Assert.Equal(0.2f, mAudio.MusicVolume, 3);

            mAudio.FadeSong(1, TimeSpan.FromSeconds(1));
            mGame.Step(10, 50);
            // Halfway through a fade back up, Source ends the fade at its starting volume 0.2,
            // while Target, below, jumps to the end value 1.
            mAudio.CancelFade(FadeCancelOptions.Source);
            Assert.Equal(0.2f, mAudio.MusicVolume, 3);

            mAudio.FadeSong(1, TimeSpan.FromSeconds(1));
            mGame.Step(10, 50);
            mAudio.CancelFade(FadeCancelOptions.Target);
            Assert.Equal(1f, mAudio.MusicVolume, 3);

            // Halfway from 1 to 0 the volume is 0.5; Current freezes it there, and ten more frames
            // leave it unchanged.
            mAudio.FadeSong(0, TimeSpan.FromSeconds(1));
            mGame.Step(10, 50);
            float current = mAudio.MusicVolume;
            mAudio.CancelFade(FadeCancelOptions.Current);
            mGame.Step(10, 50);
            Assert.Equal(0.5f, current, 2);
            Assert.Equal(current, mAudio.MusicVolume);
            mAudio.StopSong();
        }

        [Fact]
        public void ACategoryPlaysOnlyItsOwnSounds()
        {
            mAudio.StopAllSounds();
            // Thirty plays from the jump category must leave at least one jump sound active and
            // none from other categories.
            for (int i = 0; i < 30; i++)
                mAudio.PlayOneOfCategory("jump");

            Assert.True(mAudio.IsSoundActive("jump0") || mAudio.IsSoundActive("jump1") ||
                        mAudio.IsSoundActive("jump2") || mAudio.IsSoundActive("jump3"));
            foreach (string other in new[] { "combo0", "star", "menu_select", "fall0" })
                Assert.False(mAudio.IsSoundActive(other));
            mAudio.StopAllSounds();
        }

        [Fact]
        public void AVibrationStopsAfterItsTime()
        {
            // A 0.4 s vibration is still on after six 50 ms frames (0.3 s) and off after three
            // more (0.45 s).
            VibrationManager.Vibrate(PlayerIndex.One, 0.25f, 0.25f, 0.4f);
            mGame.Step(6, 50);
            Assert.True(VibrationManager.IsVibrating(PlayerIndex.One));
            mGame.Step(3, 50);
            Assert.False(VibrationManager.IsVibrating(PlayerIndex.One));
        }
    }
}
