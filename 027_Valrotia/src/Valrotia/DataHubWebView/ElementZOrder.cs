namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Ways to change an element's stacking order. None is zero, so it is the default.
    /// </summary>
    public enum ElementZOrder
    {
        None,
        BringToFront,
        SendToBack,
        BringForward,
        SendBackward,
        BringInFrontOf,
        SendBehind
    }
}
