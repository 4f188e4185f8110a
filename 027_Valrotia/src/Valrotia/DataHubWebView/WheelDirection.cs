/*
 * Two scroll directions, Up as 0 and Down as 1.
 */
namespace Valrotia.DataHubWebView
{
    public enum WheelDirection
    {
        Up,
        Down
    }
}
