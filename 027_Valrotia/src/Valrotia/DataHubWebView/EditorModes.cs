/*
 * Five modes with implicit values from Initialization as 0 through Design as 4.
 */
namespace Valrotia.DataHubWebView
{
    public enum EditorModes
    {
        Initialization,
        Login,
        Run,
        Kiosk,
        Design
    }
}
