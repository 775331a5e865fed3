using System;
using log4net.Core;

namespace Ralsalio.BioToolbox.Model
{
    /// <summary> 
    /// Manage the arguments for the event linked to the logs.
    ///</summary>
    public class LogEventArgs : EventArgs
    {
        // The log's data
        private string mData;
        // Date and time
        private string mTimeStamp;
        // The level of logging (INFO, WARN, ERROR, DEBUG...)
        private string mLevel;

        /// <param name="loggingEvent">Use to created the args</param>
        public LogEventArgs(LoggingEvent loggingEvent)
        {
            // Every value is turned into a string at construction, so the args hold a fixed
            // snapshot. A null message object throws here.
            mData = loggingEvent.MessageObject.ToString();
            // Long time format of the current culture; the date part is dropped.
            mTimeStamp = loggingEvent.TimeStamp.ToLongTimeString();
            mLevel = loggingEvent.Level.ToString();
        }

        /// <summary>
        /// The log's data
        ///</summary>
        public string Data
        {
            get { return mData; }
        }

        /// <summary>
        /// The date and time
        ///</summary>
        public string TimeStamp
        {
            get { return mTimeStamp; }
        }

        /// <summary>
        /// The level of the log (INFO, WARN, ERROR, DEBUG...)
        ///</summary>
        public string Level
        {
            get { return mLevel; }
        }
    }
}
