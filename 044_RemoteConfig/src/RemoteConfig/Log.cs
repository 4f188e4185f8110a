/*
 * Holds observable records for script output and event-log entries, plus a log4net memory appender
 * that keeps a bounded history. ScriptLogMessage and EventLogMessage raise PropertyChanged only
 * when a value really changes, so bound views are not refreshed for nothing. LimitedMemoryAppender
 * folds an immediately repeated message into one entry and drops old events in batches. It raises
 * Updated after every append while it still holds the list lock.
 */
using System;
using System.ComponentModel;
using log4net.Appender;
using log4net.Core;
using RemoteConfig.Extras;

namespace RemoteConfig
{
    public class ScriptLogMessage : INotifyPropertyChanged
    {
        private double _timestamp;
        public double Timestamp
        {
            get { return _timestamp; }
            set
            {
                if (_timestamp == value) return;
                _timestamp = value;
                OnPropertyChanged("Timestamp");
            }
        }
        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                // An ordinal comparison counts any character difference, case included, as a
                // change; two nulls count as equal.
                if (String.Equals(_message, value, StringComparison.Ordinal)) return;
                _message = value;
                OnPropertyChanged("Message");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The properties are assigned through their setters, but no handler can be attached yet
        /// while the object is being constructed.
        /// </summary>
        public ScriptLogMessage(double timestamp, string message)
        {
            Timestamp = timestamp;
            Message = message;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }

    public class EventLogMessage : INotifyPropertyChanged
    {
        private string _timestamp;
        public string Timestamp 
        {
            get { return _timestamp; }
            set
            {
                if (String.Equals(_timestamp, value, StringComparison.Ordinal)) return;
                _timestamp = value;
                OnPropertyChanged("Timestamp");
            }
        }
        private TraceFacility _facility;
        public TraceFacility Facility
        {
            get { return _facility; }
            set
            {
                if (_facility == value) return;
                _facility = value;
                OnPropertyChanged("Facility");
            }
        }
        private TraceSeverity _severity;
        public TraceSeverity Severity
        {
            get { return _severity; }
            set
            {
                if (_severity == value) return;
                _severity = value;
                OnPropertyChanged("Severity");
            }
        }
        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                if (String.Equals(_message, value, StringComparison.Ordinal)) return;
                _message = value;
                OnPropertyChanged("Message");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public EventLogMessage(string timestamp, int facility, int severity, string message)
        {
            // A bracketed timestamp such as "[12:00:01]" loses its first and last characters and
            // becomes "12:00:01". Only the leading bracket is checked, and a null timestamp throws
            // here.
            if (timestamp.StartsWith("["))
                timestamp = timestamp.Substring(1, timestamp.Length - 2);

            // The integers are cast with no range check, so a number outside the enum's declared
            // members is stored unchanged.
            Facility = (TraceFacility)facility;
            Severity = (TraceSeverity)severity;
            Timestamp = timestamp;
            Message = message;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }

    public class LimitedMemoryAppender : MemoryAppender
    {
        public event EventHandler<LogEventArgs> Updated;
        /// <summary>
        /// The number of events kept after a trim; the constructor argument replaces the initial
        /// 100.
        /// </summary>
        private int MaxMessages = 100;
        public LimitedMemoryAppender(int maxmessages) : base()
        {
            this.MaxMessages = maxmessages;
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            // The lock makes the repeat check, the append and the trim one step for any other code
            // that locks the same list.
            lock (m_eventsList)
            {
                if (m_eventsList.Count > 0)
                {
                    LoggingEvent item = m_eventsList[m_eventsList.Count - 1] as LoggingEvent;
                    // a repeat of the last message replaces it
                    if (item != null)
                    {
                        // Only the newest entry is compared, by its rendered text, so two messages
                        // that alternate are never collapsed.
                        if (item.RenderedMessage == loggingEvent.RenderedMessage)
                            m_eventsList.RemoveAt(m_eventsList.Count - 1);
                    }
                }
                base.Append(loggingEvent);

                // With MaxMessages at 100 the limit is 120: the 121st event trims the list back to
                // the newest 100, so a trim happens once every 21 appends rather than on each one.
                // A zero or negative MaxMessages gives a limit of zero or less, which turns
                // trimming off.
                int arbIteration = Convert.ToInt32(MaxMessages * 1.2);
                if (arbIteration > 0 && m_eventsList.Count > arbIteration)
                    m_eventsList.RemoveRange(0, m_eventsList.Count - MaxMessages);

                // Subscribers run on the thread that logged the event and while the list lock is
                // still held.
                if ( Updated != null)
                    Updated(this, new LogEventArgs(loggingEvent));
            }
        }
    }

    public class LogEventArgs : EventArgs
    {
        /// <summary>
        /// The event that was just appended.
        /// </summary>
        public LoggingEvent LogEvent;

        public LogEventArgs(LoggingEvent logEvent)
            : base()
        {
            LogEvent = logEvent;
        }
    }
}
