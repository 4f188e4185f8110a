/*
 * Lists TEXT_ resource keys for dialog body text: the dialog queue threshold, save-as, unhandled
 * exceptions and whether a page has unsaved changes.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class DialogText {
    public const string DialogQueueThresholdReached = @"TEXT_DialogQueueThresholdReached";
    public const string SavePageAs = @"TEXT_SavePageAs";
    /// <summary>
    /// Four unhandled-exception keys distinguish an error that was logged, one not logged, one that
    /// is unrecoverable and one raised during initialization.
    /// </summary>
    public const string UnhandledException_Logged = @"TEXT_UnhandledException_Logged";
    public const string UnhandledException_NotLogged = @"TEXT_UnhandledException_NotLogged";
    public const string UnhandledException_Unrecoverable = @"TEXT_UnhandledException_Unrecoverable";
    public const string UnhandledException_DuringInitialization = @"TEXT_UnhandledException_DuringInitialization";
    /// <summary>
    /// PageIsDirty and PageIsNotDirty cover both states of a page's unsaved changes.
    /// </summary>
    public const string PageIsDirty = @"TEXT_PageIsDirty";
    public const string PageIsNotDirty = @"TEXT_PageIsNotDirty";
  }
}
