/*
 * Cursor modes of the drawing surface, such as dragging controls or pages, zooming and picking
 * parameters.
 */
namespace Valrotia.DataHubWebView
{
    public enum DrawingSurfaceCursor
    {
        None = 0,
        CustomObject = 1,
        DraggingControl = 2,
        DraggingPage = 3,
        DraggingControlGroup = 4,
        ZoomFocalPoint = 5,
        ParameterPicker = 6
    }
}
