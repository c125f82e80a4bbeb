/*
 * Declares the shared contracts for highscore storage and networking: event argument classes with
 * matching delegate types, a storage interface, a packet handler delegate, a name-based
 * marshalling interface and a session-type enum. They carry no behaviour of their own; each
 * delegate passes a sender plus its typed arguments object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace Highscores2
{
    public delegate void MessageEventHandler(object sender, MessageEventArgs e);
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// Message holds a Kind value, and None is that enum's default, so a newly constructed args
        /// object reports None until Message is set.
        /// </summary>
        public Kind Message;

        public enum Kind
        {
            None,
            NotSignedIn,
            OnlineNotAllowed,
            NetworkError
        }
    }

    public delegate void HighscoreEventHandler(object sender, HighscoreEventArgs e);
    /// <summary>
    /// Loading and saving are started through StartLoading and StartSaving and paired with the
    /// LoadComplete and SaveComplete events, while IsWorking and HasLoaded expose state between
    /// those points.
    /// </summary>
    public interface IScoreStorage : IDisposable
    {
        GamerServicesComponent GamerServices
        {
            get; set;
        }

        void AddGameType(string type);
        void SetDevice(StorageDevice dev);
        void StartLoading();
        void StartSaving();

        void AddHighscore(Highscore data, bool fromNet);

        void KeepSomeHighscores(Storage.HighscoreFilter toKeep);

        string[] Gametypes { get; }

        void ClearLoaded();

        /// <summary>
        /// The nullable statistic and score parameters accept null, so a caller can omit either
        /// value.
        /// </summary>
        Highscore[] QueryHighscores(string gamertag, string gametype,
                    int? statistic, int? score, int nMax);

        IEnumerable<Highscore> QueryHighscores(Storage.HighscoreFilter filter);

        bool IsWorking
        {
            get;
        }
        bool HasLoaded
        {
            get;
        }


        event EventHandler HighscoresChanged;
        event HighscoreEventHandler NewHighscoreFound;
        event EventHandler LoadComplete;
        event EventHandler SaveComplete;
        event EventHandler StorageDeviceNeeded;
    }

    public delegate void PacketFunc(LocalNetworkGamer player,
                         PacketReader reader, NetworkGamer sender, byte type);

    public interface Marshal
    {
        /// <summary>
        /// Each overload takes a field name plus the value by ref, so one implementation may both
        /// read into and write from the caller's variable.
        /// </summary>
        void Marshal(string name, ref string txt);
        void Marshal(string name, ref int val);
        void Marshal(string name, ref DateTime date);
    }

    public class GamerEventArgs : EventArgs
    {
        public Gamer Gamer;
        public bool Joined;
    }
    public delegate void GamerEventHandler(object sender, GamerEventArgs e);

    /// <summary>
    /// None is explicitly 0, so a default SessionType is None; the remaining members follow as 1, 2
    /// and 3.
    /// </summary>
    public enum SessionType
    {
        None = 0,
        HighscoresOnly,
        GameOnly,
        HighscoresAndGame
    }

    public class SessionEstablishedEventArgs : EventArgs
    {
        public NetworkSession Session;
    }
    public delegate void SessionEstablishedHandler(object sender, SessionEstablishedEventArgs e);
}
