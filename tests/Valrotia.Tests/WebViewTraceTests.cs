using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Security.Policy;
using Valrotia.DataHubWebView.Diagnostics;
using Settings = Valrotia.DataHubWebView.Literals.Configuration.Diagnostics.Trace;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The WebView's trace log (006): messages kept in memory, written to log files in isolated
    /// storage, files rolled over and old ones purged.
    /// </summary>
    public class WebViewTraceTests
    {
        /// <summary>
        /// The store the Trace code opens: the user store of the assembly that holds it.
        /// </summary>
        static IsolatedStorageFile Store()
        {
            return IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null, typeof(Trace).Assembly.Evidence, typeof(Url));
        }

        /// <summary>
        /// All log files' text; empty while the writer holds a file open.
        /// </summary>
        static string LogText()
        {
            string text = "";
            using (IsolatedStorageFile store = Store())
            {
                foreach (string file in from folder in store.GetDirectoryNames("*") from name in store.GetFileNames(folder + "\\Logs\\*.log") select folder + "\\Logs\\" + name)
                {
                    try
                    {
                        using (StreamReader reader = new StreamReader(store.OpenFile(file, FileMode.Open, FileAccess.Read)))
                        {
                            text += reader.ReadToEnd();
                        }
                    }
                    catch (IOException)
                    {
                        return "";
                    }
                }
            }
            return text;
        }

        static bool Logged(string text)
        {
            return Trace.GetTraceLog().Any(m => m.Message.Contains(text));
        }

        [Fact]
        public void WritesMessagesToItsLogFileAndPurgesOldFiles()
        {
            Trace.Initialize("WebView trace test");
            Assert.True(Trace.TraceLoggingIsEnabled);
            string warning = "Disk check " + Guid.NewGuid();
            Trace.TraceWarning(warning, false);
            Assert.True(Wait.Until(() => LogText().Contains("Trace Warning: " + warning)));

            // A log file older than the rollover age is closed and a new one started; the closed
            // file is then purged, the current one never.
            TimeSpan rollover = Settings.CreateNewLogFileIfOlderThan, purge = Settings.DeleteLogFilesOlderThan;
            try
            {
                Settings.CreateNewLogFileIfOlderThan = TimeSpan.Zero;
                Assert.True(Wait.Until(() => Logged("Closing current log file")));
                Settings.CreateNewLogFileIfOlderThan = rollover;
                Settings.DeleteLogFilesOlderThan = TimeSpan.Zero;
                Assert.True(Wait.Until(() => { Trace.PurgeOldLogFiles(); return Logged("Log file deleted"); }));
                Trace.TraceError("After the purge", false);
                Assert.True(Wait.Until(() => LogText().Contains("After the purge")));
            }
            finally
            {
                Settings.CreateNewLogFileIfOlderThan = rollover;
                Settings.DeleteLogFilesOlderThan = purge;
            }
        }

        [Fact]
        public void WritesNewMessagesAfterTheListIsCleared()
        {
            Trace.Initialize("WebView trace test");
            string before = "Before clearing " + Guid.NewGuid();
            Trace.TraceWarning(before, false);
            Assert.True(Wait.Until(() => LogText().Contains(before)));
            Trace.ClearTraceLogListItems();
            string after = "After clearing " + Guid.NewGuid();
            Trace.TraceWarning(after, false);
            Assert.True(Wait.Until(() => LogText().Contains(after)));
        }

        [Fact]
        public void KeepsOnlyWarningsAndErrorsWhileLoggingIsSwitchedOff()
        {
            Trace.TraceLoggingIsEnabled = false;
            try
            {
                string id = Guid.NewGuid().ToString();
                Trace.TraceApplicationStatus("Status " + id, Trace.TraceMessageSeverity.Warning);
                Trace.TraceConnectionStatus("Connection " + id);
                Trace.TraceError("Error " + id);
                Trace.TraceWarning("", false);
                var kept = Trace.GetTraceLog().Where(m => m.Message.Contains(id)).ToList();
                Assert.Equal(new[] { Trace.TraceMessageType.ApplicationStatus, Trace.TraceMessageType.Trace }, kept.Select(m => m.Type).ToArray());
                Assert.EndsWith(".KeepsOnlyWarningsAndErrorsWhileLoggingIsSwitchedOff: Error " + id, kept[1].Message);
            }
            finally
            {
                Trace.TraceLoggingIsEnabled = true;
            }
        }
    }
}
