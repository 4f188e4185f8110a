namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Where CustomSlider puts its tick axes: before the track, after it, or nowhere.
    /// </summary>
    public enum AxisPlacement
    {
        Before,
        After,
        None
    }

    /// <summary>
    /// The direction an HVProgress bar fills: across, up, or both ways at once.
    /// </summary>
    public enum ProgressOrientation
    {
        Horizontal,
        Vertical,
        Radial
    }

    /// <summary>
    /// Where an HVProgress indicator sits in its track: from the start (Normal), from the end
    /// (Reverse), centred, or from one corner.
    /// </summary>
    public enum Position
    {
        Normal,
        Reverse,
        Center,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// The direction of an HVProgress fill gradient.
    /// </summary>
    public enum GradientDirection
    {
        None,
        Horizontal,
        Vertical,
        Diagonal
    }
}
