/*
 * Two animation commands: ignore hover, or reset that ignore.
 */
namespace Valrotia.DataHubWebView
{
    public enum DynamicElementAnimationType
    {
        IgnoreHover = 0,
        ResetIgnoreHover = 1
    }
}
