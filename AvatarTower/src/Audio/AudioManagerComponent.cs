/*
 * Keeps every sound effect and song found in the content folders in dictionaries keyed by asset
 * name, and plays them on request through SoundEffectInstance objects and the MediaPlayer.
 * LoadAllContent and LoadAudioSettings must run before anything is played, because the play
 * methods look names up directly in the dictionaries. Each started sound goes into mActiveSounds,
 * which the stop and query methods read and Update prunes once sounds have stopped. FadeSong only
 * records a fade; Update moves the music volume along it each frame, and both go through the
 * MusicVolume setter, which clamps the value and pushes it to the MediaPlayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace AvatarTower.Audio
{
    /// <summary>
    /// Plays the sounds of Content/Audio/Sounds and the songs of Content/Audio/Music by name. A
    /// category is every sound whose name is the category followed by a number.
    /// </summary>
    public class AudioManager : GameComponent, IAudioManagerService
    {
        #region Fields

        const string SoundFolder = "Audio/Sounds";
        const string MusicFolder = "Audio/Music";
        const string SettingsFile = "Audio/AudioSettings.xml";

        static readonly Random mRandom = new Random();

        /// <summary>
        /// Filled by LoadAllContent; the same name loaded twice keeps only the last asset.
        /// </summary>
        Dictionary<string, SoundEffect> mSounds = new Dictionary<string, SoundEffect>();
        Dictionary<string, Song> mSongs = new Dictionary<string, Song>();
        /// <summary>
        /// Every sound started and not yet known to be over, with its name.
        /// </summary>
        List<KeyValuePair<string, SoundEffectInstance>> mActiveSounds = new List<KeyValuePair<string, SoundEffectInstance>>();

        /// <summary>
        /// Set by PlaySong and cleared only by StopSong, so it still holds the name after a
        /// non-repeating song ends on its own.
        /// </summary>
        string mCurrentSong;
        float mMusicVolume = 1;
        float mSoundVolume = 1;
        float mMaxDistance;

        bool mFading;
        float mFadeSource;
        float mFadeTarget;
        TimeSpan mFadeDuration;
        TimeSpan mFadeElapsed;

        #endregion

        #region Properties

        public string CurrentSong
        {
            get { return mCurrentSong; }
        }

        public float MusicVolume
        {
            get { return mMusicVolume; }
            set
            {
                // Goes through the clamp, so 1.5 becomes 1 and -0.2 becomes 0 before the
                // MediaPlayer sees it.
                mMusicVolume = MathHelper.Clamp(value, 0, 1);
                MediaPlayer.Volume = mMusicVolume;
            }
        }

        public float SoundVolume
        {
            get { return mSoundVolume; }
            set { mSoundVolume = MathHelper.Clamp(value, 0, 1); }
        }

        public float MaxDistance
        {
            get { return mMaxDistance; }
            set { mMaxDistance = value; }
        }

        public bool IsSongPaused
        {
            get { return mCurrentSong != null && MediaPlayer.State == MediaState.Paused; }
        }

        public bool IsSongActive
        {
            // A song that finished without repeating leaves mCurrentSong set, but the MediaPlayer
            // state is then Stopped, so this returns false.
            get { return mCurrentSong != null && MediaPlayer.State != MediaState.Stopped; }
        }

        #endregion

        #region Initialization

        public AudioManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Loads every sound and song that the content holds.
        /// </summary>
        public void LoadAllContent()
        {
            // Both loops use the file names found on disk as asset keys. Each load passes through
            // the indexer, so a repeated name replaces the earlier entry instead of throwing.
            foreach (string name in ContentNames(SoundFolder))
                mSounds[name] = Game.Content.Load<SoundEffect>(SoundFolder + "/" + name);
            foreach (string name in ContentNames(MusicFolder))
                mSongs[name] = Game.Content.Load<Song>(MusicFolder + "/" + name);
        }

        /// <summary>
        /// The asset names in a content folder.
        /// </summary>
        IEnumerable<string> ContentNames(string folder)
        {
            // Looks only at the top level of the folder, so files in subfolders are not loaded.
            // The iterator is lazy: a missing folder throws only when the caller's foreach starts.
            string path = Path.Combine(AppContext.BaseDirectory, Game.Content.RootDirectory, folder);
            foreach (string file in Directory.GetFiles(path, "*.xnb"))
                yield return Path.GetFileNameWithoutExtension(file);
        }

        /// <summary>
        /// Reads the music and sound volumes from the settings file of the content.
        /// </summary>
        public void LoadAudioSettings()
        {
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(Game.Content.RootDirectory, SettingsFile)))
            {
                XElement settings = XDocument.Load(stream).Root;
                // Invariant culture parses "0.5" the same on every locale. A missing element makes
                // .Value throw. Both values go through the property setters, so they are clamped,
                // and the music value reaches the MediaPlayer at once.
                MusicVolume = float.Parse(settings.Element("MusicVolume").Value, CultureInfo.InvariantCulture);
                SoundVolume = float.Parse(settings.Element("SoundVolume").Value, CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Sounds

        public void PlaySound(string soundName)
        {
            // Pitch 0 and pan 0 leave the sound at its own pitch and centred.
            PlaySound(soundName, 1, 0, 0);
        }

        public void PlaySound(string soundName, float volume, float pitch, float pan)
        {
            SoundEffectInstance instance = StartSound(soundName, volume);
            instance.Pitch = pitch;
            instance.Pan = pan;
        }

        public void PlayLoopedSound(string soundName, float volume)
        {
            SoundEffectInstance instance = StartSound(soundName, volume);
            instance.IsLooped = true;
        }

        /// <summary>
        /// Any name not loaded makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        SoundEffectInstance StartSound(string soundName, float volume)
        {
            SoundEffectInstance instance = mSounds[soundName].CreateInstance();
            // The caller's volume is scaled by the sound volume, then clamped: 0.8 × 0.5 gives
            // 0.4, and 2 × 1 is cut to 1.
            instance.Volume = MathHelper.Clamp(volume * mSoundVolume, 0, 1);
            instance.Play();
            mActiveSounds.Add(new KeyValuePair<string, SoundEffectInstance>(soundName, instance));
            return instance;
        }

        /// <summary>
        /// Stopped instances stay in the list until the next Update removes them.
        /// </summary>
        public void StopLoopedSound()
        {
            foreach (KeyValuePair<string, SoundEffectInstance> sound in mActiveSounds)
            {
                if (sound.Value.IsLooped)
                    sound.Value.Stop();
            }
        }

        public void PlayOneOfCategory(string categoryName)
        {
            PlayCategory(categoryName, false);
        }

        /// <summary>
        /// Plays one sound of the category, chosen at random; looped ones go on until
        /// StopLoopedSound.
        /// </summary>
        public void PlayCategory(string categoryName, bool loop)
        {
            List<string> category = new List<string>();
            foreach (string name in mSounds.Keys)
            {
                // Cuts the category name off the front; a name shorter than the category leaves an
                // empty string. With category "Hit", "Hit12" leaves "12" and is kept, "Hitter"
                // leaves "ter" and fails the parse, and "Hi" leaves "" and is rejected.
                string number = name.Substring(Math.Min(categoryName.Length, name.Length));
                if (name.StartsWith(categoryName) && number.Length > 0 && int.TryParse(number, out _))
                    category.Add(name);
            }

            // With no matching sound, Next(0) returns 0 and indexing the empty list throws
            // ArgumentOutOfRangeException.
            string soundName = category[mRandom.Next(category.Count)];
            if (loop)
                PlayLoopedSound(soundName, 1);
            else
                PlaySound(soundName);
        }

        public void StopAllSounds()
        {
            foreach (KeyValuePair<string, SoundEffectInstance> sound in mActiveSounds)
                sound.Value.Stop();
            mActiveSounds.Clear();
        }

        /// <summary>
        /// True while a sound of that name plays.
        /// </summary>
        public bool IsSoundActive(string soundName)
        {
            // Checks the state as well, because finished sounds stay in the list until the next
            // Update prunes them.
            return mActiveSounds.Exists(sound => sound.Key == soundName && sound.Value.State != SoundState.Stopped);
        }

        #endregion

        #region Songs

        public void PlaySong(string songName)
        {
            PlaySong(songName, false);
        }

        public void PlaySong(string songName, bool loop)
        {
            // The loop flag and the volume are set before Play, so the song starts with both in
            // effect. An unknown name throws before anything starts.
            mCurrentSong = songName;
            MediaPlayer.IsRepeating = loop;
            MediaPlayer.Volume = mMusicVolume;
            MediaPlayer.Play(mSongs[songName]);
        }

        public void PauseSong()
        {
            MediaPlayer.Pause();
        }

        public void ResumeSong()
        {
            MediaPlayer.Resume();
        }

        public void StopSong()
        {
            MediaPlayer.Stop();
            mCurrentSong = null;
        }

        /// <summary>
        /// Fades the music volume from where it is to the target over the duration.
        /// </summary>
        public void FadeSong(float targetVolume, TimeSpan duration)
        {
            // The fade starts from the present music volume. With source 1, target 0 and a
            // duration of 2 s, Update sets the volume to 0.75 after 0.5 s.
            mFadeSource = mMusicVolume;
            mFadeTarget = targetVolume;
            mFadeDuration = duration;
            mFadeElapsed = TimeSpan.Zero;
            mFading = true;
        }

        /// <summary>
        /// Stops a fade, leaving the music at the source, the target or the current volume.
        /// </summary>
        public void CancelFade(FadeCancelOptions option)
        {
            if (!mFading)
                return;

            // Any other option keeps whatever volume the last Update set.
            if (option == FadeCancelOptions.Source)
                MusicVolume = mFadeSource;
            else if (option == FadeCancelOptions.Target)
                MusicVolume = mFadeTarget;
            mFading = false;
        }

        #endregion

        public override void Update(GameTime gameTime)
        {
            if (mFading)
            {
                mFadeElapsed += gameTime.ElapsedGameTime;
                // A zero or negative duration gives 1 on the first Update, so the volume jumps
                // straight to the target. Min stops an overshooting frame from going past the
                // target.
                float amount = mFadeDuration > TimeSpan.Zero
                    ? (float)Math.Min(1, mFadeElapsed.TotalSeconds / mFadeDuration.TotalSeconds) : 1;
                MusicVolume = MathHelper.Lerp(mFadeSource, mFadeTarget, amount);
                if (amount >= 1)
                    mFading = false;
            }

            // Runs every frame, so the active list holds only sounds still playing or paused.
            mActiveSounds.RemoveAll(sound => sound.Value.State == SoundState.Stopped);

            base.Update(gameTime);
        }
    }
}
