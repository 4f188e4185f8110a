/*
 * File operations numbered 0 to 7, with None as the zero default.
 */
namespace Valrotia.DataHubWebView
{
    public enum FileOperation
    {
        None = 0,
        Open = 1,
        Save = 2,
        Delete = 3,
        Rename = 4,
        Move = 5,
        Copy = 6,
        PropertyChange = 7
    }
}
