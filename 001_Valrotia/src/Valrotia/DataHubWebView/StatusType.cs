/*
 * Areas a status message concerns, such as connection, file IO or script.
 */
namespace Valrotia.DataHubWebView
{
    public enum StatusType
    {
        General = 0,
        ToolTip = 1,
        Connection = 2,
        FileIO = 3,
        ExternalComponent = 4,
        Script = 5
    }
}
