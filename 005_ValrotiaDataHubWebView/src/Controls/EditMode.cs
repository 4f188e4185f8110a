namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// How a gauge face takes a value from the mouse: not at all, by a click on the face, or by
    /// dragging the needle.
    /// </summary>
    public enum EditMode
    {
        Disabled,
        Click,
        Drag
    }
}
