/*
 * Lists resource keys for dialog window titles, mostly prefixed TITLE_. They cover help, isolated
 * storage, troubleshooting, trace filters, content history, the dialog queue, saving and renaming,
 * options, errors, confirmations and reminders, banners, permissions, waiting, tag dialogs and
 * compatibility.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class DialogTitles {
    public const string HelpAbout = @"TITLE_HelpAbout";
    /// <summary>
    /// This key starts with LABEL_ rather than TITLE_, so a search for TITLE_ keys will not find
    /// it.
    /// </summary>
    public const string ApplicationTitle = @"LABEL_ApplicationTitle";
    public const string DataHubProductName= @"TITLE_DataHubProductName";
    public const string IsolatedStorage = @"TITLE_IsolatedStorage";
    public const string Troubleshooting = @"TITLE_Troubleshooting";
    public const string TraceFilterConfiguration = @"TITLE_TraceFilterConfiguration";
    public const string ContentEventHistory = @"TITLE_ContentEventHistory";
    public const string DialogQueue = @"TITLE_DialogQueue";
    public const string SavePageAs = @"TITLE_SavePageAs";
    public const string RenamePage = @"TITLE_RenamePage";
    public const string Options = @"TITLE_Options";
    public const string UnhandledException = @"TITLE_UnhandledException";
    /// <summary>
    /// GeneralConfirmation maps to TITLE_Confirmation and GeneralReminder to TITLE_Reminder, so
    /// here the field names and key names differ.
    /// </summary>
    public const string GeneralConfirmation = @"TITLE_Confirmation";
    public const string GeneralReminder = @"TITLE_Reminder";
    public const string Banners = @"TITLE_Banners";
    public const string ConfigurationError = @"TITLE_ConfigurationError";
    public const string PermissionContextChanged = @"TITLE_PermissionContextChanged";
    public const string PermissionDenied = @"TITLE_PermissionDenied";
    public const string PleaseWait = @"TITLE_PleaseWait";
    /// <summary>
    /// The four tag titles share the TITLE_Tags_ segment, matching the CAPTION_Tags_ keys in
    /// DialogCaptions.
    /// </summary>
    public const string CommonTags = @"TITLE_Tags_CommonTags";
    public const string SelectTaggedElements = @"TITLE_Tags_SelectTaggedElements";
    public const string AddTags = @"TITLE_Tags_AddTags";
    public const string RemoveTags = @"TITLE_Tags_RemoveTags";
    public const string CompatibilityWarning = @"TITLE_CompatibilityWarning";
  }
}
