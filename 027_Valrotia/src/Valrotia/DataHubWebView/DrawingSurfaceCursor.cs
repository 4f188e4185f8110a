namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Cursor states for the drawing surface. None is zero, so it is the default.
    /// </summary>
    public enum DrawingSurfaceCursor
    {
        None,
        CustomObject,
        DraggingControl,
        DraggingPage,
        DraggingControlGroup,
        ZoomFocalPoint,
        ParameterPicker
    }
}
