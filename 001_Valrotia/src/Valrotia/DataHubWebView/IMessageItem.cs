/*
 * Read-only view of one message: category, type, short and verbose text, the file concerned,
 * sender and time; only getters, so consumers cannot change it.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public interface IMessageItem
    {
        MessageCategory MessageCategory { get; }
        MessageType MessageType { get; }

        String Subtype { get; }
        String EventName { get; }
        String Message { get; }
        String VerboseMessage { get; }

        String Folder { get; }
        String FileName { get; }
        String FullName { get; }

        String Sender { get; }

        DateTime Timestamp { get; }
    }
}
