/*
 * Collects trace messages in memory, filters them by the configured listeners, and periodically
 * writes them to a log file in isolated storage. The public Trace* methods build a
 * TraceMessageEventArgs and hand it to TraceMessage, which appends it to traceLogList and raises
 * TraceMessageAdded. Initialize checks free space, creates the log file, and starts a 5-second
 * writer timer and an hourly archive timer. The writer starts a new file when the current one is
 * old enough, then flushes unwritten items; the archiver drops written items older than a
 * threshold. Free-space checks set the very-low and critical flags, which thin out or stop
 * writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Literals;
using Configuration = Valrotia.DataHubWebView.Literals.Configuration;

namespace Valrotia.DataHubWebView.Diagnostics
{
    public static partial class Trace
    {
        #region Events

        /// <summary>
        /// Raised for every message that reaches AddTraceMessageToLog, whether or not file logging
        /// is on; the sender is null.
        /// </summary>
        public static event EventHandler<TraceMessageEventArgs> TraceMessageAdded;

        /// <summary>
        /// Raised by CheckIsolatedStorageFreeSpace when a quota increase is needed but was either
        /// refused or not requested.
        /// </summary>
        public static event IsolatedStorageQuotaIncreaseEventHandler IsolatedStorageQuotaIncreaseRequiredChanged;

        public static event IsolatedStorageQuotaIncreaseEventHandler IsolatedStorageQuotaWasIncreased;

        /// <summary>
        /// Raised instead of queuing when traceLogList is null.
        /// </summary>
        public static event EventHandler<TraceMessageEventArgs> UnloggableTraceMessage;

        #endregion

        /// <summary>
        /// Serializes adds to traceLogList with the archive step that replaces the list, so no add
        /// lands in a list that is being discarded.
        /// </summary>
        private static readonly object m_TraceLogListLock = new object();

        #region Constructors

        /// <summary>
        /// logEnabled starts false and only CreateLogFile or CheckIsolatedStorageFreeSpace with
        /// autoEnable set it true. Until one of them succeeds, messages queue in memory but are not
        /// written.
        /// </summary>
        static Trace()
        {
            lastItemWritten = -1;
            countItemsArchived = 0;
            logFilename = null;
            logFileCreateDate = DateTime.Now;
            logEnabled = false;
            logEnabledAtUserRequest = true;
            logWriterTimer = null;
            logArchiveTimer = null;
            traceLogInitialized = false;
            quotaIncreaseRequired = false;
            freespaceVeryLow = false;
            freespaceCriticallyLow = false;
            autoPurgeLogFiles = false;
            m_FlushTraceLogLock = 0;
            m_ArchiveTraceLogLock = 0;

            traceLogList = new List<TraceMessageEventArgs>();
        }

        #endregion

        #region Public methods

        public static void Initialize(string versionInfo)
        {
            // Runs only once. Later calls are ignored, even if the first call found space
            // critically low and created no file.
            if (!traceLogInitialized)
            {
                // Refreshes the free-space flags without a quota prompt and without enabling
                // logging.
                CheckIsolatedStorageFreeSpace(false, false);

                if (freespaceCriticallyLow)
                {
                    // At critical space no file is created here, so logFilename stays null; the
                    // purge only tries to free room.
                    PurgeOldLogFiles(true);
                }
                else
                {
                    logFilename = CreateLogFile();
                }

                // The writer first fires after 5 seconds and then every 5 seconds; the archiver
                // fires hourly. The writer's rollover check can create a file later even if none
                // was made here.
                logWriterTimer = new Timer(TraceLogWriter_Tick, null, 5000, 5000);
                logArchiveTimer = new Timer(TraceLogArchive_Tick, null, 3600000, 3600000);

                if (versionInfo != null)
                {
                    // The version line is queued like any other message and written by a later
                    // flush once logging is enabled.
                    TraceMessage(new TraceMessageEventArgs(versionInfo, TraceMessageType.Administration, TraceMessageSeverity.Information));
                }

                traceLogInitialized = true;
            }
        }


        /// <summary>
        /// The getter needs both the storage-driven logEnabled and the user's choice, while the
        /// setter only changes the user's choice.
        /// </summary>
        public static bool TraceLoggingIsEnabled
        {
            get
            {
                return logEnabled && logEnabledAtUserRequest;
            }
            set
            {
                logEnabledAtUserRequest = value;
            }
        }


        public static bool IsolatedStorageQuotaIncreaseRequired
        {
            get
            {
                return quotaIncreaseRequired;
            }
        }


        public static bool IsolatedStorageFreespaceCriticallyLow
        {
            get
            {
                return freespaceCriticallyLow;
            }
        }


        public static void TraceVerbose(string message, bool addCallerInfo = true)
        {
            if (Configuration.Diagnostics.Trace.VerboseListenerEnabled ||
                Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled)
            {
                if (freespaceVeryLow && !Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled)
                {
                    // Don’t spam Trace log with Verbose messages when freespace is very low.
                    // Some relevant statements can still be traced at call site via EmitEvenIfListenerDisabled.
                    return;
                }

                // Prefixes the calling type and method, for example "Loader.Start: message".
                // AddCallerInfo counts frames, so it expects this method to be called directly by
                // the code being traced.
                string traceMsg = (addCallerInfo ? AddCallerInfo(message) : message);

                TraceMessage(new TraceMessageEventArgs(traceMsg, TraceMessageType.Trace, TraceMessageSeverity.Verbose));
            }
        }


        public static void TraceInformation(string message, bool addCallerInfo = true)
        {
            if (Configuration.Diagnostics.Trace.InformationListenerEnabled ||
                Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled)
            {
                if (freespaceVeryLow && !Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled)
                {
                    // Don’t spam Trace log with Information messages when freespace is very low.
                    // Some relevant statements can still be traced at call site via EmitEvenIfListenerDisabled.
                    return;
                }

                string traceMsg = (addCallerInfo ? AddCallerInfo(message) : message);

                TraceMessage(new TraceMessageEventArgs(traceMsg, TraceMessageType.Trace, TraceMessageSeverity.Information));
            }
        }


        /// <summary>
        /// Unlike Verbose and Information, warnings are not suppressed here when free space is very
        /// low.
        /// </summary>
        public static void TraceWarning(string message, bool addCallerInfo = true)
        {
            if (Configuration.Diagnostics.Trace.WarningListenerEnabled ||
                Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled)
            {
                string traceMsg = (addCallerInfo ? AddCallerInfo(message) : message);

                TraceMessage(new TraceMessageEventArgs(traceMsg, TraceMessageType.Trace, TraceMessageSeverity.Warning));
            }
        }


        /// <summary>
        /// Errors are also not suppressed here by low free space; the flush still writes Warning
        /// and above when space is very low.
        /// </summary>
        public static void TraceError(string message, bool addCallerInfo = true)
        {
            if (Configuration.Diagnostics.Trace.ErrorListenerEnabled ||
                Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled)
            {
                string traceMsg = (addCallerInfo ? AddCallerInfo(message) : message);

                TraceMessage(new TraceMessageEventArgs(traceMsg, TraceMessageType.Trace, TraceMessageSeverity.Error));
            }
        }


        public static void TraceApplicationStatus(string message)
        {
            TraceApplicationStatus(message, TraceMessageSeverity.Information);
        }


        /// <summary>
        /// A message is traced only when its severity's own listener is enabled, and also either
        /// the application-status listener or emit-anyway is on. Here emit-anyway does not override
        /// a disabled severity listener, unlike in the other Trace methods.
        /// </summary>
        public static void TraceApplicationStatus(string message, TraceMessageSeverity severity)
        {
            bool listenEnabled = false;

            switch (severity)
            {
                case TraceMessageSeverity.Verbose:
                    if (Configuration.Diagnostics.Trace.VerboseListenerEnabled)
                    {
                        listenEnabled = true;
                    }
                    break;

                case TraceMessageSeverity.Information:
                    if (Configuration.Diagnostics.Trace.InformationListenerEnabled)
                    {
                        listenEnabled = true;
                    }
                    break;

                case TraceMessageSeverity.Warning:
                    if (Configuration.Diagnostics.Trace.WarningListenerEnabled)
                    {
                        listenEnabled = true;
                    }
                    break;

                case TraceMessageSeverity.Error:
                    if (Configuration.Diagnostics.Trace.ErrorListenerEnabled)
                    {
                        listenEnabled = true;
                    }
                    break;
            }

            if (Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled ||
                Configuration.Diagnostics.Trace.ApplicationStatusListenerEnabled)
            {
                if (listenEnabled)
                {
                    TraceMessage(new TraceMessageEventArgs(message, TraceMessageType.ApplicationStatus, severity));
                }
            }
        }


        public static void TraceConnectionStatus(string message)
        {
            TraceConnectionStatus(message, TraceMessageSeverity.Information);
        }


        /// <summary>
        /// Severity is not checked against its listener here; only the connection-status listener
        /// or emit-anyway decides whether the message is traced.
        /// </summary>
        public static void TraceConnectionStatus(string message, TraceMessageSeverity severity)
        {
            if (Configuration.Diagnostics.Trace.ConnectionStatusListenerEnabled ||
                Configuration.Diagnostics.Trace.EmitEvenIfListenerDisabled)
            {
                TraceMessage(new TraceMessageEventArgs(message, TraceMessageType.ConnectionStatus, severity));
            }
        }

        #endregion

        #region Private methods (helper methods)

        /// <summary>
        /// Frame 0 is this method, frame 1 the public Trace* method, and frame 2 its caller. If
        /// frame 2's method name contains the IApplicationDiagnostics type name, frame 3 is used
        /// instead. Any exception leaves mb null, and the message is then returned unchanged.
        /// </summary>
        private static string AddCallerInfo(string message)
        {
            MethodBase mb = null;

            try
            {
                StackTrace st = new StackTrace();
                mb = st.GetFrame(2).GetMethod();

                if (mb.Name.Contains(typeof(IApplicationDiagnostics).Name))
                {
                    mb = st.GetFrame(3).GetMethod();
                }
            }
            catch
            {
                // Fall-through
            }

            if (mb == null)
            {
                return message;
            }
            else
            {
                return string.Format("{0}.{1}: {2}", mb.DeclaringType.Name, mb.Name, message);
            }
        }


        /// <summary>
        /// Frame 2 is the caller of whichever method called CallerIs. A null type or an empty name
        /// matches anything. The name test is a substring match, so "Load" matches "LoadAll".
        /// </summary>
        public static bool CallerIs(Type callerType, string callerMethodName)
        {
            MethodBase mb = null;

            try
            {
                StackTrace st = new StackTrace();
                mb = st.GetFrame(2).GetMethod();
            }
            catch {}

            if (mb != null)
            {
                if (((callerType == null) || (callerType == mb.DeclaringType)) &&
                   (string.IsNullOrEmpty(callerMethodName) || mb.Name.Contains(callerMethodName)))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Parses and determines what to do with the message being traced (e.g., write to
        /// trace log, raise TraceMessageAdded event, etc.)
        /// </summary>
        private static void TraceMessage(TraceMessageEventArgs e)
        {
            // Null or empty messages are dropped. When logging is off, only warnings and errors
            // are still queued. Lower severities are discarded without raising TraceMessageAdded.
            if (!string.IsNullOrEmpty(e.Message))
            {
                if (TraceLoggingIsEnabled)
                {
                    AddTraceMessageToLog(e);
                }
                else if ((e.Severity == TraceMessageSeverity.Warning) || (e.Severity == TraceMessageSeverity.Error))
                {
                    AddTraceMessageToLog(e);
                }
            }
        }


        /// <summary>
        /// Queues the message and then raises TraceMessageAdded. The event fires even when the list
        /// was null and UnloggableTraceMessage was raised instead.
        /// </summary>
        private static void AddTraceMessageToLog(TraceMessageEventArgs e)
        {
            // Add the trace message to the end of the log list
            if (traceLogList != null)
            {
                // The list grows without bound between archive runs; adds are synchronized with
                // the archive swap that replaces it.
                lock (m_TraceLogListLock)
                {
                    traceLogList.Add(e);
                }
            }
            else
            {
                if (UnloggableTraceMessage != null)
                {
                    UnloggableTraceMessage(null, e);
                }
            }

            // Raise the TraceMessageAdded event
            if (TraceMessageAdded != null)
            {
                // Handlers run on whichever thread traced the message, which includes the timer
                // threads during rollover and archiving.
                TraceMessageAdded(null, e);
            }
        }

        #endregion

        #region Private methods (trace-log-specific methods)

        // Called by logWriterTimer
        private static void TraceLogWriter_Tick(Object state)
        {
            // Rollover runs before the flush, so pending items go to the new file. lastItemWritten
            // is not reset, so items already written are not repeated in the new file.
            CheckIfTimeToStartNewLogFile();

            FlushTraceLogListItems();
        }


        // Called by logArchiveTimer
        private static void TraceLogArchive_Tick(Object state)
        {
            // The age threshold is read from configuration on each tick, so a changed setting
            // takes effect on the next hourly run.
            ArchiveTraceLogListItems(Configuration.Diagnostics.Trace.LogArchiveItemsOlderThan);
        }


        // Creates a new log file in Isolated Storage, based on the current date-time
        private static string CreateLogFile()
        {
            // The name comes from the local time to the second, as yyyyMMdd HHmmss plus .log. Two
            // calls within the same second share a name, and the second call appends to the first
            // file.
            return CreateLogFile(string.Concat(DateTime.Now.ToString("yyyyMMdd HHmmss"), ".log"));
        }


        // Creates a new log file in Isolated Storage
        private static string CreateLogFile(string filename)
        {
            // Without isolated storage, logging is turned off and null is returned, and callers
            // store that null as logFilename.
            if (!IsolatedStorageFile.IsEnabled)
            {
                logEnabled = false;
                return null;
            }

            // Refreshes the free-space flags; their values do not stop file creation here.
            CheckIsolatedStorageFreeSpace(false, false);

            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

            try
            {
                string rootDir = GetRootFolder();
                string logDir = GetLogFolder();
                string isoFilename;

                try
                {
                    // Both directory levels are requested on every call. An
                    // IsolatedStorageException here is rewrapped as
                    // IsolatedStorageAccessDeniedException, with the storage root added for the
                    // user-facing message.
                    isoStore.CreateDirectory(rootDir);
                    isoStore.CreateDirectory(logDir);
                }
                catch (IsolatedStorageException ex)
                {
                    string msgRoot = GetIsolatedStorageRootForErrorReporting();

                    throw new IsolatedStorageAccessDeniedException(
                        string.Format("Unable to create trace log file in Isolated Storage: {0}\n\nSilverlight-based applications use Isolated Storage for a variety of purposes. This application uses Isolated Storage to maintain your preferences and to support trace logging, which assists troubleshooting.\n\nThis application requires the current Windows user to have full access to the Isolated Storage repository, the root of which is typically:\n• {1}",
                                      ex.Message,
                                      msgRoot), ex);
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                isoFilename = CombinePath(logDir, filename);

                // An existing file with the same name is appended to rather than replaced.
                FileMode createMode = (isoStore.FileExists(isoFilename) ? FileMode.Append : FileMode.CreateNew);
                using (IsolatedStorageFileStream isoFile = isoStore.OpenFile(isoFilename, createMode, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(isoFile))
                    {
                        // The header reads "Start Trace: *** [timestamp]" and marks each time the
                        // file is opened for a new run of logging.
                        string initialLine = string.Format("{0}: {1} [{2}]",
                                                           "Start Trace",
                                                           "***",
                                                           DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

                        sw.WriteLine(initialLine);

                        sw.Flush();
                    }

                    isoFile.Close();
                }

                // The rollover clock is reset and logging is enabled only after the header is
                // written. Any failure disables logging and rethrows to the caller.
                logFileCreateDate = DateTime.Now;

                logEnabled = true;

                return isoFilename;
            }
            catch (Exception ex)
            {
                logEnabled = false;

                throw ex;
            }
            finally
            {
                if (isoStore != null)
                {
                    isoStore.Dispose();
                }
            }
        }


        /// <summary>
        /// Uses the calling assembly's product name. It falls back to the preset name when the
        /// first attribute is not an AssemblyProductAttribute or reading it throws, for example
        /// indexing an empty attribute array.
        /// </summary>
        private static string GetRootFolder()
        {
            string rootDir = "DataHub WebView";

            try
            {
                object[] attributes = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                AssemblyProductAttribute apAttr = attributes[0] as AssemblyProductAttribute;
                if (apAttr != null)
                {
                    rootDir = apAttr.Product;
                }
            }
            catch
            {
                // Fall-through; will use the backup root folder name already assigned
            }

            return rootDir;
        }


        private static string GetLogFolder()
        {
            return CombinePath(GetRootFolder(), "Logs");
        }


        /// <summary>
        /// Used only inside the access-denied message text.
        /// </summary>
        private static string GetIsolatedStorageRootForErrorReporting()
        {
            return "%userprofile%\\AppData\\LocalLow\\Microsoft\\Silverlight\\is";
        }


        /// <summary>
        /// Only one flush runs at a time; a tick that finds the flag set skips instead of waiting.
        /// On low quota with auto-purge on, old files are purged first, and at critical space
        /// logging is turned off. Any exception is discarded and leaves lastItemWritten unchanged,
        /// so the same items are tried again next tick.
        /// </summary>
        private static void FlushTraceLogListItems()
        {
            if (Interlocked.CompareExchange(ref m_FlushTraceLogLock, 1, 0) == 0)
            {
                try
                {
                    if (!logEnabled)
                    {
                        return;
                    }

                    // With Count 10 and lastItemWritten 9, every item is already written and the
                    // pass ends.
                    if ((traceLogList.Count - 1) <= lastItemWritten)
                    {
                        return;
                    }

                    CheckIsolatedStorageFreeSpace(false, false);

                    if (quotaIncreaseRequired && autoPurgeLogFiles)
                    {
                        PurgeOldLogFiles(true);
                    }

                    if (freespaceCriticallyLow)
                    {
                        logEnabled = false;
                        return;
                    }

                    using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
                    {
                        if (!isoStore.FileExists(logFilename))
                        {
                            // If the active file does not exist, this throws and the outer catch
                            // ends the pass without writing anything.
                            throw new Exception(ResourceManagerHelper.GetResourceTextString("EX_TraceNotInitalized"));
                        }

                        using (IsolatedStorageFileStream isoFile = isoStore.OpenFile(logFilename, FileMode.Append, FileAccess.Write))
                        {
                            using (StreamWriter sw = new StreamWriter(isoFile))
                            {
                                if (freespaceVeryLow)
                                {
                                    // WriteLine on the object writes its ToString, so this notice
                                    // uses the normal line format. The notice is not added to
                                    // traceLogList.
                                    sw.WriteLine(new TraceMessageEventArgs("Freespace has become very low while in the process of flushing the log. Only Warnings and Errors will be written.",
                                                                           TraceMessageType.Administration, TraceMessageSeverity.Warning));
                                }

                                // Writes from lastItemWritten+1 up to the count taken now, so
                                // items added during the loop wait for the next tick. For example,
                                // lastItemWritten 4 with Count 8 writes items 5, 6 and 7 and sets
                                // lastItemWritten to 7.
                                int startIndex = lastItemWritten + 1;
                                int counter = traceLogList.Count - 1;
                                for (int i = startIndex; i <= counter; i++)
                                {
                                    TraceMessageEventArgs traceMessageArgs = traceLogList[i];

                                    // Warnings and errors are always written. Lower severities are
                                    // skipped while space is very low, yet still count as written.
                                    if (((int)traceMessageArgs.Severity) >= ((int)TraceMessageSeverity.Warning))
                                    {
                                        sw.WriteLine(traceMessageArgs.ToString());
                                    }
                                    else
                                    {
                                        if (freespaceVeryLow)
                                        {
                                            continue;
                                        }

                                        sw.WriteLine(traceMessageArgs.ToString());
                                    }
                                }

                                sw.Flush();

                                lastItemWritten = counter;
                            }

                            isoFile.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    Interlocked.Exchange(ref m_FlushTraceLogLock, 0);
                }
            }
        }


        /// <summary>
        /// This also resets lastItemWritten, so later items are written starting from index 0.
        /// </summary>
        public static void ClearTraceLogListItems()
        {
            // Empties only the in-memory list; files already written are untouched.
            traceLogList.Clear();
            lastItemWritten = -1;
        }


        /// <summary>
        /// Removes already-written items older than olderThan from the front of traceLogList. It
        /// stops at the first item within the written range that is younger than the cutoff. The
        /// pass is skipped when archiving is disabled in configuration or logging is off.
        /// </summary>
        private static void ArchiveTraceLogListItems(TimeSpan olderThan)
        {
            if (Interlocked.CompareExchange(ref m_ArchiveTraceLogLock, 1, 0) == 0)
            {
                try
                {
                    if (!Configuration.Diagnostics.Trace.LogArchiveIsEnabled)
                    {
                        return;
                    }

                    if (!logEnabled)
                    {
                        return;
                    }

                    int archiveIndex = 0;
                    int counter = lastItemWritten;
                    int i = 0;
                    // For example, with lastItemWritten 99 and items 0 to 29 older than the
                    // cutoff, the scan stops at 30. Thirty items are then dropped and
                    // lastItemWritten becomes 69.
                    while (i < counter)
                    {
                        TraceMessageEventArgs traceMessageArgs = traceLogList[i];
                        if ((DateTime.Now - traceMessageArgs.Timestamp) < olderThan)
                        {
                            archiveIndex = i;
                            break;
                        }

                        i++;
                    }

                    if (archiveIndex > 0)
                    {
                        // Polls every 10 ms until any running flush ends, then holds the flush
                        // flag. This keeps the writer from indexing the list while it is replaced
                        // and lastItemWritten is shifted.
                        while (Interlocked.CompareExchange(ref m_FlushTraceLogLock, 1, 0) != 0)
                        {
                            Thread.Sleep(10);
                        }

                        try
                        {
                            lock (m_TraceLogListLock)
                            {
                                // Builds a new list instead of removing in place. The lock makes
                                // each concurrent add land either before the copy, so it is kept,
                                // or in the new list.
                                traceLogList = traceLogList.Skip(archiveIndex).ToList();
                                lastItemWritten -= archiveIndex;
                            }
                        }
                        finally
                        {
                            Interlocked.Exchange(ref m_FlushTraceLogLock, 0);
                        }
                        // A running total across all archive passes, reported in the
                        // administration message.
                        countItemsArchived += archiveIndex;

                        TraceMessage(new TraceMessageEventArgs(string.Format(ResourceManagerHelper.GetResourceTextString("ADMIN_StatusMessagesArchived"),
                                                               archiveIndex, countItemsArchived),
                                                               TraceMessageType.Administration, TraceMessageSeverity.Information));
                    }
                }
                catch (Exception ex)
                {
                    TraceError(string.Format("Unable to archive trace log. {0}: {1}",
                               ex.GetType().Name, ex.Message));
                }
                finally
                {
                    Interlocked.Exchange(ref m_ArchiveTraceLogLock, 0);
                }
            }
        }


        /// <summary>
        /// Compares the current time with logFileCreateDate, which only a successful CreateLogFile
        /// resets. A failed creation keeps the previous logFilename and date, so the next tick
        /// tries again.
        /// </summary>
        private static void CheckIfTimeToStartNewLogFile()
        {
            DateTime now = DateTime.Now;

            if ((now.Subtract(logFileCreateDate) >= Configuration.Diagnostics.Trace.CreateNewLogFileIfOlderThan))
            {
                TraceMessage(new TraceMessageEventArgs("Closing current log file and creating a new one...",
                                                       TraceMessageType.Administration,
                                                       TraceMessageSeverity.Information));

                try
                {
                    logFilename = CreateLogFile();
                }
                catch (Exception ex)
                {
                    TraceError(string.Format("Unable to create new trace log file. {0}: {1}",
                               ex.GetType().Name, ex.Message));
                }
            }
        }


        /// <summary>
        /// Returns free space as a fraction of the quota, not a percentage; 2 MB free of 10 MB
        /// gives 0.2. On an exception it traces the error, disables logging and returns 0.
        /// </summary>
        private static double CalculatePercentFree()
        {
            double percentOfIsoStorageAvailable = 0;

            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    long freespace = isoStore.AvailableFreeSpace;
                    long quota = isoStore.Quota;

                    percentOfIsoStorageAvailable = (double)freespace / quota;
                }
            }
            catch (IsolatedStorageException ex)
            {
                logEnabled = false;
                TraceError(ex.Message);
            }
            catch (Exception ex)
            {
                logEnabled = false;
                TraceError(ex.Message);
            }

            return percentOfIsoStorageAvailable;
        }


        /// <summary>
        /// Recomputes the quota-required, very-low and critical flags from free bytes and the free
        /// fraction of the quota. With autoIncrease, it asks for a quota raise of a configured
        /// amount. With autoEnable, it turns logging back on and creates the log file if there is
        /// none. It raises QuotaWasIncreased on a granted increase, and
        /// QuotaIncreaseRequiredChanged when an increase was needed but not obtained.
        /// </summary>
        public static void CheckIsolatedStorageFreeSpace(bool autoIncrease, bool autoEnable)
        {
            if (!IsolatedStorageFile.IsEnabled)
            {
                logEnabled = false;
                return;
            }

            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    long freespace = isoStore.AvailableFreeSpace;
                    long used = isoStore.UsedSize;
                    long quota = isoStore.Quota;
                    bool userCancelledQuotaUpdate = false;

                    double percentOfIsoStorageAvailable = (double)freespace / quota;

                    // An increase is needed when free bytes fall below the byte minimum or the
                    // free fraction falls below the low threshold.
                    quotaIncreaseRequired = ((freespace < Configuration.Diagnostics.Trace.IsolatedStorageFreeSpaceMinimumSpaceThreshold) ||
                                            (percentOfIsoStorageAvailable < Configuration.Diagnostics.Trace.IsolatedStorageFreeSpaceLowThreshold));

                    // Below the byte minimum, very-low is forced true whatever the fraction;
                    // critical depends only on the fraction.
                    if (freespace >= Configuration.Diagnostics.Trace.IsolatedStorageFreeSpaceMinimumSpaceThreshold)
                    {
                        freespaceVeryLow = (percentOfIsoStorageAvailable < Configuration.Diagnostics.Trace.IsolatedStorageFreeSpaceVeryLowThreshold);
                    }
                    else
                    {
                        freespaceVeryLow = true;
                    }

                    freespaceCriticallyLow = (percentOfIsoStorageAvailable < Configuration.Diagnostics.Trace.IsolatedStorageFreeSpaceCriticalThreshold);

                    if (quotaIncreaseRequired)
                    {
                        if (autoIncrease)
                        {
                            // Show the dialog requesting more storage space from the user
                            if (!isoStore.IncreaseQuotaTo(quota + Configuration.Diagnostics.Trace.IsolatedStorageQuotaIncreaseAmount))
                            {
                                // A refused increase disables logging even if it was on before.
                                logEnabled = false;
                                userCancelledQuotaUpdate = true;
                            }
                            else
                            {
                                quotaIncreaseRequired = false;

                                if (autoEnable)
                                {
                                    // No log file exists yet, so Initialize creates one. If
                                    // Initialize already ran, the log file is created directly.
                                    if (string.IsNullOrEmpty(logFilename))
                                    {
                                        if (traceLogInitialized)
                                        {
                                            logFilename = CreateLogFile();
                                        }
                                        else
                                        {
                                            Initialize(null);
                                        }
                                    }
                                    else
                                    {
                                        // A log file already exists, so only the enabled flag is
                                        // restored.
                                        logEnabled = true;
                                    }
                                }

                                if (IsolatedStorageQuotaWasIncreased != null)
                                {
                                    IsolatedStorageQuotaWasIncreased();
                                }
                            }
                        }
                        else
                        {
                            // Without autoIncrease, a needed increase is treated like a refused
                            // one, which raises the change event below.
                            userCancelledQuotaUpdate = true;
                        }
                    }
                    else
                    {
                        if (autoEnable)
                        {
                            logEnabled = true;
                        }
                    }

                    if (userCancelledQuotaUpdate)
                    {
                        if (IsolatedStorageQuotaIncreaseRequiredChanged != null)
                        {
                            IsolatedStorageQuotaIncreaseRequiredChanged();
                        }
                    }
                }
            }
            catch (IsolatedStorageException ex)
            {
                logEnabled = false;
                TraceError(ex.Message);
            }
            catch (Exception ex)
            {
                logEnabled = false;
                TraceError(ex.Message);
            }
        }


        /// <summary>
        /// Without the flag, this deletes files older than the configured age once. With the flag,
        /// it keeps deleting while the free fraction is below the low threshold and shrinks the age
        /// cutoff each round. The cutoff shrinks by the large, then the small, then the tiny
        /// decrement. A step is used only while the cutoff exceeds twice that step, so the cutoff
        /// stays positive. When no step fits, the loop stops and disables logging if space is still
        /// critical.
        /// </summary>
        public static void PurgeOldLogFiles(bool purgeUntilSuffientSpaceAvailable = false)
        {
            if (purgeUntilSuffientSpaceAvailable)
            {
                TimeSpan olderThan = Configuration.Diagnostics.Trace.DeleteLogFilesOlderThan;

                double percentFree = CalculatePercentFree();

                // With a cutoff of 20 and a large step of 7, 20 > 14 gives 13. Then 13 is not
                // above 14, so the small step is tried next round.
                while (percentFree < Configuration.Diagnostics.Trace.IsolatedStorageFreeSpaceLowThreshold)
                {
                    // DeleteLogFiles never deletes the active log file, so its space is not
                    // reclaimed by this loop.
                    DeleteLogFiles("Logs", olderThan);

                    percentFree = CalculatePercentFree();

                    if (olderThan > (Configuration.Diagnostics.Trace.AutoPurgeOlderThanLargeDecrement + Configuration.Diagnostics.Trace.AutoPurgeOlderThanLargeDecrement))
                    {
                        olderThan = olderThan.Subtract(Configuration.Diagnostics.Trace.AutoPurgeOlderThanLargeDecrement);
                    }
                    else if (olderThan > (Configuration.Diagnostics.Trace.AutoPurgeOlderThanSmallDecrement + Configuration.Diagnostics.Trace.AutoPurgeOlderThanSmallDecrement))
                    {
                        olderThan = olderThan.Subtract(Configuration.Diagnostics.Trace.AutoPurgeOlderThanSmallDecrement);
                    }
                    else if (olderThan > (Configuration.Diagnostics.Trace.AutoPurgeOlderThanTinyDecrement + Configuration.Diagnostics.Trace.AutoPurgeOlderThanTinyDecrement))
                    {
                        olderThan = olderThan.Subtract(Configuration.Diagnostics.Trace.AutoPurgeOlderThanTinyDecrement);
                    }
                    else
                    {
                        if (percentFree < Configuration.Diagnostics.Trace.IsolatedStorageFreeSpaceCriticalThreshold)
                        {
                            TraceWarning("Unable to free sufficient space with auto-purge. Logging is now disabled.");

                            logEnabled = false;
                        }

                        break;
                    }
                }
            }
            else
            {
                DeleteLogFiles("Logs", Configuration.Diagnostics.Trace.DeleteLogFilesOlderThan);
            }
        }
        #endregion
    }
}
