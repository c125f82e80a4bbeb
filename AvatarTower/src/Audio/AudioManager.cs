/*
 * Declares the audio service contract for music and sound effects, and the choices for cancelling
 * a volume fade. Music is handled as one current song that can be played, looped, paused, resumed,
 * stopped or faded toward a target volume over a duration. Sounds can play once with volume, pitch
 * and pan, loop, or be picked by category.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace AvatarTower.Audio
{
    /// <summary>
    /// Passed to CancelFade to choose among three fade states: source, target or current.
    /// </summary>
    public enum FadeCancelOptions
    {
        Source,
        Target,
        Current
    }

    public interface IAudioManagerService
    {
        string CurrentSong { get; }

        float MusicVolume { get; set; }

        float SoundVolume { get; set; }

        float MaxDistance { get; set; }

        bool IsSongPaused { get; }

        bool IsSongActive { get; }

        void PlaySong(string songName);

        void PlaySong(string songName, bool loop);

        void PauseSong();

        void ResumeSong();

        void StopSong();

        void StopLoopedSound();

        void FadeSong(float targetVolume, TimeSpan duration);

        void CancelFade(FadeCancelOptions option);


        void PlaySound(string soundName);

        void PlaySound(string soundName, float volume, float pitch, float pan);

        void PlayLoopedSound(string soundName, float volume);

        void PlayOneOfCategory(string categoryName);

        void PlayCategory(string categoryName, bool loop);

        void StopAllSounds();

        void LoadAudioSettings();
    }
}
