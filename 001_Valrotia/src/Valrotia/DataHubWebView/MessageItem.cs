/*
 * Turns trace events and content-file change notifications into uniform message records with a
 * type, subtype, text and timestamp. MessageType and Timestamp have private setters, so the two
 * static factory methods are the only places that set them. Derived classes can set the other text
 * fields through protected setters. Read-only properties derive a category from MessageType and
 * split FullName at its last slash into Folder and FileName. VerboseMessage falls back to Message
 * when no verbose text was given.
 */
using System;
using static Valrotia.DataHubWebView.Diagnostics.Trace;

namespace Valrotia.DataHubWebView
{
    public class MessageItem : IMessageItem
    {
        private string m_VerboseMessage;

        #region Properties
        #region Static Properties
        /// <summary>
        /// Removed H:mm:ss.fff since the message time
        /// is still unknow and not accurrate at all.
        /// </summary>
        public static string TimestampFormatString { get; set; }

        /// <summary>
        /// Copies the message text and timestamp from the trace event, uses the severity's enum
        /// name as Subtype, and maps the trace type onto the matching MessageType.
        /// </summary>
        public static MessageItem CreateTraceMessageItem(TraceMessageEventArgs e)
        {
            MessageItem messageItem = new MessageItem();
            messageItem.Subtype = e.Severity.ToString();
            switch (e.Type)
            {
                case TraceMessageType.Administration:
                    messageItem.MessageType = MessageType.Administration;
                    break;
                case TraceMessageType.ApplicationStatus:
                    messageItem.MessageType = MessageType.ApplicationStatus;
                    break;
                case TraceMessageType.ConnectionStatus:
                    messageItem.MessageType = MessageType.ConnectionStatus;
                    break;
                case TraceMessageType.Trace:
                case TraceMessageType.General:
                // General, Trace and any trace type not listed here all become the Trace message
                // type, so an unexpected trace type never throws in this method.
                default:
                    messageItem.MessageType = MessageType.Trace;
                    break;
            }

            messageItem.Message = e.Message;
            messageItem.Timestamp = e.Timestamp;

            return messageItem;
        }

        /// <summary>
        /// Builds a ContentEvent item but never sets Timestamp, so it keeps the default DateTime
        /// value.
        /// </summary>
        public static MessageItem CreateContentEventMessageItem(ContentItemType contentItemType, string eventName, string fileName, ContentFileChangedType changedType)
        {
            MessageItem messageItem = new MessageItem();
            messageItem.MessageType = MessageType.ContentEvent;
            messageItem.Subtype = contentItemType.ToString();
            messageItem.FullName = fileName;

            // map ContentFileChangedType to a Message string
            var changedTypeVaue = changedType;
            // Reduces a combined flag value to a single flag, with Added taking priority over
            // Removed and Removed over ContentChanged. For example, Added|ContentChanged reports
            // Added, and a value with none of the three flags is kept as given.
            if ((changedType & ContentFileChangedType.Added) > 0) changedTypeVaue = ContentFileChangedType.Added;
            else if ((changedType & ContentFileChangedType.Removed) > 0) changedTypeVaue = ContentFileChangedType.Removed;
            else if ((changedType & ContentFileChangedType.ContentChanged) > 0) changedTypeVaue = ContentFileChangedType.ContentChanged;
            if (contentItemType != ContentItemType.Any)
            {
                // FileName is derived from FullName, so FullName must be set first. For
                // "pages/main.xml" marked Added, the message reads "Added 'main.xml'" and the
                // verbose text carries the whole path.
                messageItem.Message = string.Format("{0} '{1}'", changedTypeVaue.ToString(), messageItem.FileName);
                messageItem.VerboseMessage = string.Format("{0} {1}: '{2}'", contentItemType.ToString(), changedTypeVaue.ToString(), messageItem.FullName);
            }
            else
            {
                // With ContentItemType.Any only the event name is shown and no verbose text is
                // set, so VerboseMessage returns this same string.
                messageItem.Message = eventName;
            }

            return messageItem;
        }

        #endregion

        #region Instance Properties

        public MessageType MessageType { get; private set; }

        public DateTime Timestamp { get; private set; }

        public string Subtype { get; protected set; }        

        public string EventName { get; protected set; }

        public string Message { get; protected set; }

        /// <summary>
        /// The full name of the Content Item.
        /// </summary>
        public string FullName { get; protected set; }

        /// <summary>
        /// The name of the Sender.
        /// </summary>
        public string Sender { get; protected set; }

        /// <summary>
        /// Groups message types into Diagnostic, Content or User; a MessageType outside the listed
        /// values throws instead of getting a category.
        /// </summary>
        public MessageCategory MessageCategory
        {
            get
            {
                switch (MessageType)
                {
                    case MessageType.Administration:
                    case MessageType.ApplicationStatus:
                    case MessageType.ConnectionStatus:
                    case MessageType.FileIO:
                    case MessageType.Trace:
                    case MessageType.Unknown:
                        return MessageCategory.Diagnostic;
                    case MessageType.ContentEvent:
                        return MessageCategory.Content;
                    case MessageType.User:
                    case MessageType.UserBroadcast:
                        return MessageCategory.User;
                    default:
                        throw new Exception(string.Format("Unexpected MessageType '{0}'", MessageType.ToString()));
                }
            }
        }

        /// <summary>
        /// The verbose message, or the Message when none was set.
        /// </summary>
        public string VerboseMessage
        {
            get
            {
                // An empty verbose string counts as unset, just like null.
                if (!string.IsNullOrEmpty(m_VerboseMessage)) return m_VerboseMessage;
                return Message;
            }
            protected set { m_VerboseMessage = value; }
        }

        /// <summary>
        /// The Folder associated has the Content Item.
        /// </summary>
        public string Folder
        {
            get
            {
                if (string.IsNullOrEmpty(FullName)) return null;
                // if the full name does not have a "/" then it does not have a folder
                if (!FullName.Contains("/")) return null;
                // Takes everything before the last slash: "a/b/c.xml" gives "a/b", and "/c.xml"
                // gives an empty string rather than null.
                var folder = FullName.Substring(0, FullName.LastIndexOf("/"));
                return folder;
            }
        }

        /// <summary>
        /// The Name of the Content Item with extension not directory expression
        /// </summary>
        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(FullName)) return null;
                // if the full name does not have a "/" then it is the FileName
                if (!FullName.Contains("/")) return FullName;
                // Takes everything after the last slash: "a/b/c.xml" gives "c.xml", while a
                // trailing slash as in "a/b/" gives an empty string.
                var name = FullName.Substring(FullName.LastIndexOf("/") + 1);
                return name;
            }
            // Setting FileName replaces the whole FullName, dropping any folder part.
            private set { FullName = value; }
        }
        #endregion
        #endregion

    }
}
