namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Which point of a pushpin (or of a page element on the map) sits on its location.
    /// </summary>
    public enum PushpinPositionOrigin
    {
        Center,
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    /// <summary>
    /// The map's imagery: aerial, aerial with labels, or roads.
    /// </summary>
    public enum MapMode
    {
        Aerial,
        AerialWithLabels,
        Road
    }

    /// <summary>
    /// When the map moves its view to show all its pushpins: never, on every change of the pins,
    /// or once when run mode starts.
    /// </summary>
    public enum PushpinCenteringBehavior
    {
        Never,
        Always,
        WhenRunModeStarts
    }
}
