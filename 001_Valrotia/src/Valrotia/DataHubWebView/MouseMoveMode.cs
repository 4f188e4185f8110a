/*
 * Mouse move modes: Unknown as the zero default, then Hover and Lasso.
 */
namespace Valrotia.DataHubWebView
{
    public enum MouseMoveMode
    {
        Unknown = 0,
        Hover = 1,
        Lasso = 2
    }
}
