/*
 * Unknown as 0 is the default value, followed by Hover and Lasso.
 */
namespace Valrotia.DataHubWebView
{
    public enum MouseMoveMode
    {
        Unknown,
        Hover,
        Lasso
    }
}
