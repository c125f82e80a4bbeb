using System;
using System.IO;

namespace Highscores2
{
    /// <summary>
    /// One score of one gamer in one game type, with the moment it was made.
    /// </summary>
    public class Highscore
    {
        #region Fields

        DateTime mDate;
        string mGamertag;
        string mGametype;
        int mScore;
        int mStatistic;
        string mNote;

        #endregion

        #region Initialization

        public Highscore(DateTime date, string gamertag, string gametype, int score, int statistic, string note)
        {
            mDate = date;
            mGamertag = gamertag;
            mGametype = gametype;
            mScore = score;
            mStatistic = statistic;
            mNote = note;
        }

        /// <summary>
        /// An empty score, to be filled by Marshal from a reader.
        /// </summary>
        internal Highscore()
        {
        }

        #endregion

        #region Properties

        public DateTime Date
        {
            get { return mDate; }
        }

        public string Gamertag
        {
            get { return mGamertag; }
        }

        public string Gametype
        {
            get { return mGametype; }
        }

        public int Score
        {
            get { return mScore; }
        }

        public int Statistic
        {
            get { return mStatistic; }
        }

        public string Note
        {
            get { return mNote; }
        }

        #endregion

        /// <summary>
        /// Writes every field to the marshal, or reads every field back from it.
        /// </summary>
        public void Marshal(Marshal m)
        {
            m.Marshal("date", ref mDate);
            m.Marshal("gamertag", ref mGamertag);
            m.Marshal("gametype", ref mGametype);
            m.Marshal("score", ref mScore);
            m.Marshal("statistic", ref mStatistic);
            m.Marshal("note", ref mNote);
        }

        public override bool Equals(object obj)
        {
            Highscore other = obj as Highscore;
            return other != null && mDate == other.mDate && mGamertag == other.mGamertag &&
                mGametype == other.mGametype && mScore == other.mScore &&
                mStatistic == other.mStatistic && mNote == other.mNote;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(mDate, mGamertag, mGametype, mScore, mStatistic, mNote);
        }
    }

    public class HighscoreEventArgs : EventArgs
    {
        public Highscore Highscore;

        public HighscoreEventArgs(Highscore highscore)
        {
            Highscore = highscore;
        }
    }

    /// <summary>
    /// Writes each marshalled value to a stream, in order.
    /// </summary>
    public class MarshalWriter : Marshal
    {
        BinaryWriter mWriter;

        public MarshalWriter(BinaryWriter writer)
        {
            mWriter = writer;
        }

        public void Marshal(string name, ref string txt)
        {
            mWriter.Write(txt ?? "");
        }

        public void Marshal(string name, ref int val)
        {
            mWriter.Write(val);
        }

        public void Marshal(string name, ref DateTime date)
        {
            mWriter.Write(date.ToBinary());
        }
    }

    /// <summary>
    /// Reads each marshalled value back from a stream, in the order it was written.
    /// </summary>
    public class MarshalReader : Marshal
    {
        BinaryReader mReader;

        public MarshalReader(BinaryReader reader)
        {
            mReader = reader;
        }

        public void Marshal(string name, ref string txt)
        {
            txt = mReader.ReadString();
        }

        public void Marshal(string name, ref int val)
        {
            val = mReader.ReadInt32();
        }

        public void Marshal(string name, ref DateTime date)
        {
            date = DateTime.FromBinary(mReader.ReadInt64());
        }
    }
}
