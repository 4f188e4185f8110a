/*
 * Transport used for data: Tcp, Http or WebSocket, numbered 0 to 2.
 */
namespace Valrotia.DataHubWebView
{
    public enum DataProtocols
    {
        Tcp = 0,
        Http = 1,
        WebSocket = 2
    }
}
