/*
 * Deletes old log files from the assembly's isolated store and joins path segments with
 * backslashes. DeleteLogFiles lists the .log files in the log folder and skips the file currently
 * being written. It reports each deletion through the normal trace pipeline. Isolated storage
 * errors become warning traces and any other exception becomes an error trace.
 */
using System;
using System.IO.IsolatedStorage;
using System.Text;

namespace Valrotia.DataHubWebView.Diagnostics
{
    public static partial class Trace
    {
        #region private
        /// <summary>
        /// Joins the parts with a single backslash and trims whitespace from each part, so ("Root
        /// ", "Logs") gives "Root\Logs".
        /// </summary>
        private static string CombinePath(params string[] pathParts)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string p in pathParts)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\\");
                }

                sb.Append(p.Trim());
            }

            return sb.ToString();
        }


        private static void DeleteLogFiles(string directory, TimeSpan olderThan)
        {
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    try
                    {
                        string logDir = GetLogFolder();
                        // Builds a pattern of the form "<root>\Logs\*.log". GetFileNames returns
                        // bare names, so each one is recombined with logDir before use.
                        string filter = string.Format("{0}\\*{1}", logDir, ".log");

                        foreach (string file in isoStore.GetFileNames(filter))
                        {
                            string isoFilename = CombinePath(logDir, file);

                            // Deletes only files last written more than olderThan ago that are not
                            // the active logFilename, which CreateLogFile builds with the same
                            // CombinePath form.
                            if ((DateTimeOffset.Now.Subtract(isoStore.GetLastWriteTime(isoFilename)) > olderThan) && (isoFilename != logFilename))
                            {
                                isoStore.DeleteFile(isoFilename);

                                TraceMessage(new TraceMessageEventArgs(string.Format("Log file deleted: {0}", isoFilename),
                                                                       TraceMessageType.Administration, TraceMessageSeverity.Information));
                            }
                        }
                    }
                    catch (IsolatedStorageException ex)
                    {
                        TraceWarning(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceError(string.Format("{0}: {1}",
                           ex.GetType().Name, ex.Message));
            }
        }
        #endregion
    }
}
