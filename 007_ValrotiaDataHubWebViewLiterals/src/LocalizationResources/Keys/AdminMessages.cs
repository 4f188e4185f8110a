/*
 * Holds the resource key for the message reporting that status messages were archived.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class AdminMessages {
    public const string StatusMessagesArchived = @"ADMIN_StatusMessagesArchived";
  }
}
