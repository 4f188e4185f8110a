using log4net.Core;


namespace WebApplicationManager
{
    using System;

    public class LimitedMemoryAppender : log4net.Appender.MemoryAppender
    {
        public event EventHandler<LogEventArgs> Updated;


        /// <summary>
        /// Number of log statements to be remembered
        /// </summary>
        int MaxMessages = 100;

        /// <summary>
        /// Replaces the default limit of 100.
        /// </summary>
        public LimitedMemoryAppender(int maxmessages)
        {
            MaxMessages = maxmessages;
        }

        /// <summary>
        /// This method is called where log message must
        /// be appended/logged by this appender.
        /// </summary>
        /// <param name="loggingEvent">The event were appended</param>
        protected override void Append(LoggingEvent loggingEvent)
        {
            // Locks the base class's own event list, so trimming and notifying share one critical
            // section with appending. Updated handlers run on the logging thread while the lock is
            // held.
            lock (m_eventsList)
            {
                base.Append(loggingEvent);

                // Trimming waits until the list exceeds 120% of MaxMessages and then cuts it back
                // to the newest MaxMessages. With 100, the 121st event trims the list to 100. A
                // limit of zero or less never trims.
                int tooMany = Convert.ToInt32(MaxMessages * 1.2);
                if (tooMany > 0 && m_eventsList.Count > tooMany)
                {
                    m_eventsList.RemoveRange(0, m_eventsList.Count - MaxMessages);
                }
                  // Brute force, just notify on each
                    if (this.Updated != null)
                        this.Updated(this, new LogEventArgs(loggingEvent));

            }
        }        
    }


    public class LogEventArgs : EventArgs
    {
        public LoggingEvent LogEvent;

        public LogEventArgs(LoggingEvent logEvent)
        {
            this.LogEvent = logEvent;
        }
    }
}
