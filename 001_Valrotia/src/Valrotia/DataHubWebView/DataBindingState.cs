/*
 * Binding states; None is zero, so an unset state reads as None.
 */
namespace Valrotia.DataHubWebView
{
    public enum DataBindingState
    {
        None = 0,
        Good = 1,
        Bad = 2,
        Unauthorized = 3
    }
}
