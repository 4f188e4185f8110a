/*
 * Lists FORMATSTRING_ resource keys for format-string resources, covering an invalid TCP port,
 * message-box and trace-history titles, isolated storage, trace logging state and explorer
 * tooltips.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class FormatStrings {
    public const string InvalidTcpConnectionPort = @"FORMATSTRING_InvalidTcpConnectionPort";
    public const string MessageBoxTitleErrorMessage = @"FORMATSTRING_MessageBoxTitleErrorMessage";
    public const string DialogTitleTraceHistory = @"FORMATSTRING_DialogTitleTraceHistory";
    public const string IsolatedStorageIncreaseRequired = @"FORMATSTRING_IsolatedStorageIncreaseRequired";
    public const string TraceLoggingEnabledOrDisabled = @"FORMATSTRING_TraceLoggingEnabledOrDisabled";
    public const string TraceMessageWhileTraceLoggingDisabled = @"FORMATSTRING_TraceMessageWhileTraceLoggingDisabled";
    /// <summary>
    /// The three explorer tooltip keys are for the open-page button, the add-control button and the
    /// error indicator.
    /// </summary>
    public const string PageExplorerOpenPageButtonToolTip = @"FORMATSTRING_PageExplorerOpenPageButtonToolTip";
    public const string ControlExplorerAddControlButtonToolTip = @"FORMATSTRING_ControlExplorerAddControlButtonToolTip";
    public const string ExplorerErrorIndicatorToolTip = @"FORMATSTRING_ExplorerErrorIndicatorToolTip";
  }
}
