/*
 * Lists LABEL_ resource keys for labels: host name, message type and severity, zoom best fit,
 * explorer grouping and filter choices, about-box text, a file name and the results of script
 * checks.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class LabelText {
    public const string HostName= @"LABEL_HostName";
    /// <summary>
    /// Fields ending in Prefix hold keys with no trailing underscore, so a suffix X joins directly
    /// and gives LABEL_MessageTypeX.
    /// </summary>
    public const string MessageTypePrefix = @"LABEL_MessageType";
    public const string MessageSeverityPrefix = @"LABEL_MessageSeverity";
    public const string ZoomPercentComboBoxBestFit = @"LABEL_ZoomPercentComboBoxBestFit";
    public const string PageExplorerGroupingComboBoxPrefix = @"LABEL_PageExplorerGroupingComboBox";
    public const string ControlExplorerGroupingComboBoxPrefix = @"LABEL_ControlExplorerGroupingComboBox";
    public const string PropertyExplorerGroupingComboBoxPrefix = @"LABEL_PropertyExplorerGroupingComboBox";
    public const string MessageExplorerHistoryFilterPrefix = @"LABEL_MessageExplorerHistoryFilter";
    public const string MessageExplorerSendMessageTargetPrefix = @"LABEL_MessageExplorerSendMessageTarget";
    public const string About_Version = @"LABEL_About_Version";
    public const string About_VersionDate = @"LABEL_About_VersionDate";
    public const string About_CopyrightNotice = @"LABEL_About_CopyrightNotice";
    public const string About_PatentNotice = @"LABEL_About_PatentNotice";
    public const string About_Trademarks = @"LABEL_About_Trademarks";
    public const string About_AllOtherTrademarks = @"LABEL_About_AllOtherTrademarks";
    public const string About_ContainsSoftware = @"LABEL_About_ContainsSoftware";
    public const string About_ContainsSoftwareIncludingValrotia = @"LABEL_About_ContainsSoftwareIncludingValrotia";
    public const string About_Warning = @"LABEL_About_Warning";
    public const string About_LegalButtonText = @"LABEL_About_LegalButtonText";
    public const string Filename = @"LABEL_Filename";
    /// <summary>
    /// Script results come in three keys: syntax OK, compile error and execute error.
    /// </summary>
    public const string ScriptSyntaxOK = @"LABEL_ScriptSyntaxOK";
    public const string ScriptCompileError = @"LABEL_ScriptCompileError";
    public const string ScriptExecuteError = @"LABEL_ScriptExecuteError";
  }
}
