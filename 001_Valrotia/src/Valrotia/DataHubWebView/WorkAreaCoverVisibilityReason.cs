/*
 * Reasons the work area cover is shown; None, zero, means no reason applies.
 */
namespace Valrotia.DataHubWebView
{
    public enum WorkAreaCoverVisibilityReason
    {
        None = 0,
        DraggingObject = 1,
        DrawingSurfaceOperation = 2,
        ProhibitUserInteraction = 3,
        ProhibitUserInteractionLightCover = 4
    }
}
