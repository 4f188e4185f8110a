/*
 * Holds the keys for zooming to best fit, in, out, to 100, to a given percent, to maximum and to
 * minimum, and for toggling zoom on the selected control.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Zoom
    {
        public const string ZoomBestFit = "COMMAND_ZoomBestFit";
        public const string ZoomIn = "COMMAND_ZoomIn";
        public const string ZoomOut = "COMMAND_ZoomOut";
        public const string Zoom100 = "COMMAND_Zoom100";
        public const string ZoomPercent = "COMMAND_ZoomPercent";
        public const string ZoomMax = "COMMAND_ZoomMax";
        public const string ZoomMin = "COMMAND_ZoomMin";
        public const string ToggleZoomOnSelectedControl = "COMMAND_ToggleZoomOnSelectedControl";
        /// <summary>
        /// The focal point keys toggle, set, set here and clear the focal point.
        /// SetZoomFocalPoint's value is the leading part of SetZoomFocalPointHere's, so only an
        /// exact comparison separates them.
        /// </summary>
        public const string ToggleZoomFocalPoint = "COMMAND_ToggleZoomFocalPoint";
        public const string SetZoomFocalPoint = "COMMAND_SetZoomFocalPoint";
        public const string SetZoomFocalPointHere = "COMMAND_SetZoomFocalPointHere";
        public const string ClearZoomFocalPoint = "COMMAND_ClearZoomFocalPoint";
    }
}
