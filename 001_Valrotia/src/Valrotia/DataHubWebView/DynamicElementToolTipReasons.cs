/*
 * Reasons a dynamic element shows a tooltip. Several names match AdornmentStyle members but their
 * numbers differ, e.g. Locked is 4 here and 7 there, so casting the integer between them
 * mismatches.
 */
namespace Valrotia.DataHubWebView
{
    public enum DynamicElementToolTipReasons
    {
        None = 0,
        Unknown = 1,
        Hover = 2,
        Selected = 3,
        Locked = 4,
        IncludedInMultipleSelection = 5,
        IncludedInMultipleSelectionAndLocked = 6,
        IncludedInSelectedGroup = 7,
        ParameterBindingError = 8,
        ConfigurationError = 9,
        XamlError = 10,
        DynamicElementCapture = 11,
        CommandExecutionFailure = 12,
        PlatformSupportError = 13
    }
}
