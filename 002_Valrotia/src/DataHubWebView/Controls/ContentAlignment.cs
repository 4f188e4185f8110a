namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Members run row by row, so the value is row * 3 + column, e.g. MiddleRight = 1 * 3 + 2 = 5.
    /// </summary>
    public enum ContentAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,

        MiddleLeft,
        MiddleCenter,
        MiddleRight,

        BottomLeft,
        BottomCenter,
        BottomRight,

        // The names the controls (004) use for the middle and centre positions.
        Left = MiddleLeft, Right = MiddleRight, Top = TopCenter, Center = MiddleCenter, Bottom = BottomCenter
    };
}
