/*
 * Z-order operations: to front or back, one step, or relative to another element.
 */
namespace Valrotia.DataHubWebView
{
    public enum ElementZOrder
    {
        BringToFront = 0,
        SendToBack = 1,
        BringForward = 2,
        SendBackward = 3,
        BringInFrontOf = 4,
        SendBehind = 5
    }
}
