using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Highscores2
{
    /// <summary>
    /// The score store: holds the scores in memory and keeps them in one file on a storage
    /// device. One store is attached to the game and reached through Storage.Instance.
    /// </summary>
    public class Storage : GameComponent, IScoreStorage
    {
        public delegate bool HighscoreFilter(Highscore highscore);

        #region Fields

        const string ContainerName = "Highscores";
        const string FileName = "highscores.dat";

        static Storage mInstance;

        List<Highscore> mHighscores = new List<Highscore>();
        List<string> mGametypes = new List<string>();
        StorageDevice mDevice;
        GamerServicesComponent mGamerServices;
        bool mIsWorking;
        bool mHasLoaded;

        #endregion

        #region Events

        public event EventHandler HighscoresChanged;
        public event HighscoreEventHandler NewHighscoreFound;
        public event EventHandler LoadComplete;
        public event EventHandler SaveComplete;
        public event EventHandler StorageDeviceNeeded;

        #endregion

        #region Initialization

        Storage(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Creates the store, adds it to the game's components and makes it the Instance. The
        /// store exchanges no scores over the network, so useNetwork has no effect.
        /// </summary>
        public static IScoreStorage Attach(Game game, bool useNetwork)
        {
            mInstance = new Storage(game);
            game.Components.Add(mInstance);
            return mInstance;
        }

        #endregion

        #region Properties

        public static Storage Instance
        {
            get { return mInstance; }
        }

        public GamerServicesComponent GamerServices
        {
            get { return mGamerServices; }
            set { mGamerServices = value; }
        }

        public string[] Gametypes
        {
            get { return mGametypes.ToArray(); }
        }

        public bool IsWorking
        {
            get { return mIsWorking; }
        }

        public bool HasLoaded
        {
            get { return mHasLoaded; }
        }

        #endregion

        #region Scores

        public void AddGameType(string type)
        {
            if (!mGametypes.Contains(type))
                mGametypes.Add(type);
        }

        /// <summary>
        /// Adds a score. NewHighscoreFound tells of a score the store did not hold yet.
        /// </summary>
        public void AddHighscore(Highscore data, bool fromNet)
        {
            if (!mHighscores.Contains(data))
            {
                mHighscores.Add(data);
                if (NewHighscoreFound != null)
                    NewHighscoreFound(this, new HighscoreEventArgs(data));
            }
            if (HighscoresChanged != null)
                HighscoresChanged(this, EventArgs.Empty);
        }

        public void KeepSomeHighscores(HighscoreFilter toKeep)
        {
            mHighscores.RemoveAll(h => !toKeep(h));
        }

        public void ClearLoaded()
        {
            mHighscores.Clear();
            mHasLoaded = false;
        }

        /// <summary>
        /// The scores that match every non-null criterion, highest first, at most nMax.
        /// </summary>
        public Highscore[] QueryHighscores(string gamertag, string gametype, int? statistic, int? score, int nMax)
        {
            return QueryHighscores(h => (gamertag == null || h.Gamertag == gamertag) &&
                                        (gametype == null || h.Gametype == gametype) &&
                                        (statistic == null || h.Statistic == statistic) &&
                                        (score == null || h.Score == score))
                .Take(nMax).ToArray();
        }

        /// <summary>
        /// The scores the filter accepts, highest first.
        /// </summary>
        public IEnumerable<Highscore> QueryHighscores(HighscoreFilter filter)
        {
            return mHighscores.Where(h => filter(h)).OrderByDescending(h => h.Score);
        }

        #endregion

        #region Loading and Saving

        public void SetDevice(StorageDevice dev)
        {
            mDevice = dev;
        }

        /// <summary>
        /// Reads all scores from the device and adds them to the ones held.
        /// </summary>
        public void StartLoading()
        {
            mIsWorking = true;
            using (StorageContainer container = OpenContainer())
            {
                if (container.FileExists(FileName))
                {
                    using (BinaryReader reader = new BinaryReader(container.OpenFile(FileName, FileMode.Open)))
                    {
                        MarshalReader marshal = new MarshalReader(reader);
                        int count = reader.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            Highscore highscore = new Highscore();
                            highscore.Marshal(marshal);
                            if (!mHighscores.Contains(highscore))
                                mHighscores.Add(highscore);
                        }
                    }
                }
            }
            mIsWorking = false;
            mHasLoaded = true;
            if (LoadComplete != null)
                LoadComplete(this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes all scores held to the device.
        /// </summary>
        public void StartSaving()
        {
            mIsWorking = true;
            using (StorageContainer container = OpenContainer())
            using (BinaryWriter writer = new BinaryWriter(container.CreateFile(FileName)))
            {
                MarshalWriter marshal = new MarshalWriter(writer);
                writer.Write(mHighscores.Count);
                foreach (Highscore highscore in mHighscores)
                    highscore.Marshal(marshal);
            }
            mIsWorking = false;
            if (SaveComplete != null)
                SaveComplete(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the store's container. Without a device the game is asked for one, and if it
        /// sets none the player picks one, as on the console.
        /// </summary>
        StorageContainer OpenContainer()
        {
            if (mDevice == null && StorageDeviceNeeded != null)
                StorageDeviceNeeded(this, EventArgs.Empty);
            if (mDevice == null)
                mDevice = StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(null, null));
            return mDevice.EndOpenContainer(mDevice.BeginOpenContainer(ContainerName, null, null));
        }

        #endregion
    }
}
