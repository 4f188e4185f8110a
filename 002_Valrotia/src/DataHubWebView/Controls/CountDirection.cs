/*
 * Counter step direction; None is zero, the default value.
 */
namespace Valrotia.DataHubWebView.Controls
{
    public enum CountDirection
    {
        None,
        Up,
        Down
    }
}
