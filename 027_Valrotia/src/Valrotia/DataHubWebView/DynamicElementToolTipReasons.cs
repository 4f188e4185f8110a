namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Explicit values from 0 to 13 keep each reason's number fixed even if the members are
    /// reordered. None is 0, Unknown is 1, and PlatformSupportError is 13.
    /// </summary>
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
