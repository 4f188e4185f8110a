/*
 * Holds the keys for raising the isolated storage quota and for purging old log files. The purge
 * comes in a prompted form, a no-prompt form and an automatic form.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class IsolatedStorage
    {
        public const string IncreaseIsolatedStorageQuota = "COMMAND_IncreaseIsolatedStorageQuota";

        public const string PurgeOldLogFiles = "COMMAND_PurgeOldLogFiles";
        public const string PurgeOldLogFilesNoPrompt = "COMMAND_PurgeOldLogFilesNoPrompt";
        public const string AutoPurgeLogFiles = "COMMAND_AutoPurgeLogFiles";
    }
}
