/*
 * Holds the diagnostics and logging settings as static members of one class. The constants fix log
 * file naming, timestamp formats and timer intervals; they are compiled into callers, so changing
 * one means rebuilding those callers. The mutable static fields hold isolated storage thresholds,
 * archive and purge ages, listener switches and trace filter defaults, and can be reassigned at
 * run time. Fields tagged with OptionAttribute carry the category key "Diagnostics" and the
 * permission string "CanConfigureTraceSettings"; the untagged fields carry no such metadata.
 */
using System;

namespace Valrotia.DataHubWebView.Literals.Configuration.Diagnostics
{
    public static class Trace
    {
        /// <summary>
        /// An absolute size in bytes, 1024 * 1024 * 0.75 = 786432, whereas the next three
        /// thresholds are fractions that step down from 0.20 to 0.10 to 0.05.
        /// </summary>
        public static double IsolatedStorageFreeSpaceMinimumSpaceThreshold = 1024.0 * 1024.0 * 0.75; // .75 MB
        public static double IsolatedStorageFreeSpaceLowThreshold = .20; // 20%
        public static double IsolatedStorageFreeSpaceVeryLowThreshold = .10; // 10%
        public static double IsolatedStorageFreeSpaceCriticalThreshold = .05; // 5%
        public static bool AutoIncreaseIsolatedStorageQuota = true;
        /// <summary>
        /// 1024 * 1024 * 10 = 10485760 bytes, typed long.
        /// </summary>
        public static long IsolatedStorageQuotaIncreaseAmount = 1024 * 1024 * 10; // 10 MB
        /// <summary>
        /// Also feeds AutoPurgeOlderThanTinyDecrement below, so changing this value changes that
        /// span as well.
        /// </summary>
        public const int IsolatedStorageQuotaIncreaseRequiredUserNotificationFrequencyInMinutes = 30;

        public const string ApplicationNameForTraceLogs = "DataHub WebView";
        public const string LogFolder = "Logs";
        /// <summary>
        /// A custom DateTime pattern: four-digit year, month and day, a space, then 24-hour hours,
        /// minutes and seconds, with no colons, unlike the entry timestamp format below.
        /// </summary>
        public const string LogFilenameFormatString = "yyyyMMdd HHmmss";
        public const string LogEntryTimestampFormatString = "yyyy-MM-dd HH:mm:ss.fff";
        public const string LogFileSuffix = ".log";
        public const int LogWriterTimerIntervalInSeconds = 5;
        /// <summary>
        /// 3600 seconds is one hour, against five seconds for the writer timer.
        /// </summary>
        public const int LogArchiveTimerIntervalInSeconds = 3600;

        public static bool LogArchiveIsEnabled = true;
        /// <summary>
        /// The three-argument TimeSpan constructor takes hours, minutes and seconds, so this is
        /// five hours and the next line is one hour; the four-argument form used by
        /// DeleteLogFilesOlderThan takes days first, giving five days.
        /// </summary>
        public static TimeSpan LogArchiveItemsOlderThan = new TimeSpan(5, 0, 0);
        public static TimeSpan CreateNewLogFileIfOlderThan = new TimeSpan(1, 0, 0);
        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool AutoPurgeLogFilesInDesignMode = false;
        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool AutoPurgeLogFilesInRunMode = true;
        public static TimeSpan DeleteLogFilesOlderThan = new TimeSpan(5, 0, 0, 0);
        /// <summary>
        /// Four-argument TimeSpan values, days first: one day here, six hours next, then thirty
        /// minutes taken from the notification frequency constant.
        /// </summary>
        public static TimeSpan AutoPurgeOlderThanLargeDecrement = new TimeSpan(1, 0, 0, 0);
        public static TimeSpan AutoPurgeOlderThanSmallDecrement = new TimeSpan(0, 6, 0, 0);
        public static TimeSpan AutoPurgeOlderThanTinyDecrement = new TimeSpan(0, 0, IsolatedStorageQuotaIncreaseRequiredUserNotificationFrequencyInMinutes, 0);

        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool SaveToolTipsAsApplicationStatusMessages = false;

        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool ApplicationStatusListenerEnabled = true;
        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool ConnectionStatusListenerEnabled = true;
        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool VerboseListenerEnabled = false;
        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool InformationListenerEnabled = false;
        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool WarningListenerEnabled = true;
        [Option("Diagnostics", Permissions = "CanConfigureTraceSettings")]
        public static bool ErrorListenerEnabled = true;

        public static bool EmitEvenIfListenerDisabled = false;

        /// <summary>
        /// Of these filter defaults, only Administration, ConnectionStatus, Warning and Error start
        /// true.
        /// </summary>
        public static bool TraceFilterIncludeGeneral_Default = false;
        public static bool TraceFilterIncludeAdministration_Default = true;
        public static bool TraceFilterIncludeApplicationStatus_Default = false;
        public static bool TraceFilterIncludeConnectionStatus_Default = true;
        public static bool TraceFilterIncludeVerbose_Default = false;
        public static bool TraceFilterIncludeInformation_Default = false;
        public static bool TraceFilterIncludeWarning_Default = true;
        public static bool TraceFilterIncludeError_Default = true;
        public static bool TraceFilterIncludeContainsText_Default = false;
        public static string TraceFilterContainsText_Default = ".ExecuteCommand:";
    }
}
