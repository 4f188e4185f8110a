/*
 * Message types numbered implicitly from 0, so Unknown is 8; its annotation sets Ignore to true.
 */
namespace Valrotia.DataHubWebView
{
    public enum MessageType
    {
        Administration,
        ApplicationStatus,
        ConnectionStatus,
        ContentEvent,
        FileIO,
        Trace,
        User,
        UserBroadcast,

        [EnumEnumeratorAnnotation(Ignore = true)]
        Unknown
    }
}
