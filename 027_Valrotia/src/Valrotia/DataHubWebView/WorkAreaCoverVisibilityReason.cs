namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Reasons for covering the work area. Explicit values from 0 to 4 fix each number, and None is
    /// 0.
    /// </summary>
    public enum WorkAreaCoverVisibilityReason
    {
        None = 0,
        DraggingObject = 1,
        DrawingSurfaceOperation = 2,
        ProhibitUserInteraction = 3,
        ProhibitUserInteractionLightCover = 4
    }
}
