/*
 * Two members, IgnoreHover as 0 and ResetIgnoreHover as 1.
 */
namespace Valrotia.DataHubWebView
{
    public enum DynamicElementAnimationType
    {
        IgnoreHover,
        ResetIgnoreHover
    }
}
