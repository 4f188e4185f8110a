/*
 * Adds a nested MessageExplorer class to the partial Explorer class, holding event filter switches
 * for each content type and the property name keys of message items.
 */
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView.Literals.Configuration.UI
{
    public static partial class Explorer
    {
        public static class MessageExplorer
        {
            /// <summary>
            /// All seven switches start true, so every content type is included until a switch is
            /// cleared.
            /// </summary>
            public static class ContentEventFilter
            {
                public static bool IncludePage = true;
                public static bool IncludeControl = true;
                public static bool IncludeImage = true;
                public static bool IncludeMedia = true;
                public static bool IncludeSymbol = true;
                public static bool IncludeScript = true;
                public static bool IncludeOther = true;
            }

            public static class MessageItemProperties
            {
                /// <summary>
                /// Each key string equals its own member name.
                /// </summary>
                public const string MessageType = "MessageType";
                public const string Subtype = "Subtype";
                public const string Message = "Message";
                public const string Folder = "Folder";
                public const string FileName = "FileName";
                public const string Sender = "Sender";
                public const string Timestamp = "Timestamp";
            }
        }
    }
}
