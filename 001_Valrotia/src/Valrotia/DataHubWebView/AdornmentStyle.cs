/*
 * Names the visual adornment for a page element, from none through hover and selection to several
 * error and binding markers.
 */
namespace Valrotia.DataHubWebView
{
    public enum AdornmentStyle
    {
        /// <summary>
        /// Explicit values keep each member's number stable if members are reordered.
        /// </summary>
        None = 0,
        Hide = 1,
        Hover = 2,
        Selected = 3,
        Flash = 4,
        SimpleBindingSource = 5,
        ChildOfGroup = 6,
        Locked = 7,
        ParameterBindingError = 8,
        ConfigurationError = 9,
        XamlError = 10,
        DynamicElementCapture = 11,
        DataBindingQualityBad = 12,
        ScriptError = 13,
        UriTargetNotFound = 14,
        PlatformSupportError = 15
    }
}
