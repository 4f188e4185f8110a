/*
 * Carries out one remote command on a worker thread: it reports a restart, reports installed
 * licenses, acquires licenses once or on a timer, or stages a program update and launches a
 * restart script. Run reads the thread argument, loads the RSA public key if its file exists,
 * dispatches on the command, and then terminates the thread unless the periodic timer was started.
 * The license paths ask a license server over HTTP for new keys, install them through native
 * functions run on the main thread, drop the keys they replace, and reload once. The update path
 * fetches a manifest, compares it with the installed files, backs up and downloads the changed
 * files into an updates folder, and writes a batch file that waits for this process to exit,
 * copies the files in and restarts. Log sends text to the host log and status and keeps the last
 * message, which is reported back to the update server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

using Valrotia;
using DataHubPlugin.Helpers;
using DataHubUpdater;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Plugin_AutoUpdate
{
    /// <summary>
    /// Run is the entry point, and Argument must hold an AutoUpdateThreadArgs; MainThread, the HTTP
    /// reader, the command and the config all come from that argument.
    /// </summary>
    public class AutoUpdateThread : ThreadClass
    {
        /// <summary>
        /// Stays null when the key file is missing; the default update command then skips
        /// GetUpdate, while status messages are still sent with a null key.
        /// </summary>
        RSA AsymmetricKey;
        /// <summary>
        /// Becomes true only once Run starts; before that Log still records LastMessage and status
        /// but writes nothing to the host log.
        /// </summary>
        bool IsRunning;
        public PluginClass MainThread;
        /// <summary>
        /// Holds the text of the latest Log call that records; GetUpdate and the GetLicenses
        /// failure path send it to the update server as a status message.
        /// </summary>
        public string LastMessage;
        /// <summary>
        /// Replaced by args.ClientId in Run; SendMessageToUpdateServer falls back to "unknown"
        /// again when the id it is given is empty.
        /// </summary>
        String ClientUid = "unknown";

        // The native license functions are called through the wrapper functions below, e.g., GetCurrentContext,
        // which run them on the mainline thread.
        private delegate IntPtr dh_GetCurrentContextDelegate();
        /// <summary>
        /// These delegates are static and every constructor call assigns them again, so all
        /// instances share the pointers loaded last.
        /// </summary>
        static dh_GetCurrentContextDelegate dh_GetCurrentContext;

        private delegate void dh_LicenseAddStringDelegate(IntPtr context, string fullLicenseString, int doReload);
        static dh_LicenseAddStringDelegate dh_LicenseAddString;

        private delegate void dh_LicenseRemoveSubStringDelegate(IntPtr context, string partialLicenseString, int doReload);
        static dh_LicenseRemoveSubStringDelegate dh_LicenseRemoveSubString;

        private delegate void dh_LicenseAddFileDelegate(IntPtr context, string fileName);
        static dh_LicenseAddFileDelegate dh_LicenseAddFile;

        private delegate void dh_LicenseReloadDelegate(IntPtr context);
        static dh_LicenseReloadDelegate dh_LicenseReload;

        /// <summary>
        /// Created only for PeriodicLicenseUpdate and null otherwise, which is why
        /// RefreshLicensesNow checks it before changing the schedule.
        /// </summary>
        private System.Threading.Timer m_LicenseRefreshTimer;
        /// <summary>
        /// 0 while idle and 1 while a refresh is in progress; RefreshLicensesNow_Interlocked swaps
        /// it atomically so that timer ticks cannot overlap.
        /// </summary>
        private int m_LicenseRefreshInterlock;
        /// <summary>
        /// Timer schedule: the first attempt comes 20 s after start, then one every 10 s until a
        /// refresh succeeds, then one every 6 h; a failure returns the period to 10 s.
        /// </summary>
        private TimeSpan m_LicenseUpdateFirstAttemptTimeSpan { get { return TimeSpan.FromSeconds(20); } }
        private TimeSpan m_LicenseUpdateQuickRetryTimeSpan { get { return TimeSpan.FromSeconds(10); } }
        private TimeSpan m_LicenseUpdateNormalTimeSpan = TimeSpan.FromHours(6);
        private bool m_LicenseRefreshFirstTime = true; // first loop of timer logs at Security level rather than Info

        private HttpReader m_HttpReader;
        private string m_Command;
        private AutoUpdateConfig m_Config;
        /// <summary>
        /// Only changes the prefix Log writes, "License update" when true and "Update" when false.
        /// </summary>
        private bool m_IsLicenseServerCommand;

        /// <summary>
        /// Resolves the native license entry points by name. Each wrapper below goes through
        /// MainThread, which is assigned only in Run, so none of the wrappers may be called before
        /// Run has started.
        /// </summary>
        public AutoUpdateThread()
        {
            dh_GetCurrentContext = FunctionLoader.LoadFunction<dh_GetCurrentContextDelegate>("dh_GetCurrentContext");
            dh_LicenseAddString = FunctionLoader.LoadFunction<dh_LicenseAddStringDelegate>("dh_LicenseAddString");
            dh_LicenseRemoveSubString = FunctionLoader.LoadFunction<dh_LicenseRemoveSubStringDelegate>("dh_LicenseRemoveSubString");
            dh_LicenseAddFile = FunctionLoader.LoadFunction<dh_LicenseAddFileDelegate>("dh_LicenseAddFile");
            dh_LicenseReload = FunctionLoader.LoadFunction<dh_LicenseReloadDelegate>("dh_LicenseReload");
        }

        /// <summary>
        /// The lambda writes context through its closure, so the value returned is right only if
        /// RunInMainlineSync blocks until the lambda has run; otherwise the zero start value would
        /// come back.
        /// </summary>
        private IntPtr GetCurrentContext()
        {
            IntPtr context = IntPtr.Zero;
            MainThread.RunInMainlineSync(() =>
            {
                context = dh_GetCurrentContext();
            });
            return context;
        }

        /// <summary>
        /// ServerAcquireLicenses passes doReload 0 here and to LicenseRemoveSubString, so that all
        /// changes go in first and one LicenseReload follows.
        /// </summary>
        private void LicenseAddString(IntPtr context, string fullLicenseString, int doReload)
        {
            MainThread.RunInMainlineSync(() =>
            {
                dh_LicenseAddString(context, fullLicenseString, doReload);
            });
        }

        private void LicenseRemoveSubString(IntPtr context, string partialLicenseString, int doReload)
        {
            MainThread.RunInMainlineSync(() =>
            {
                dh_LicenseRemoveSubString(context, partialLicenseString, doReload);
            });
        }

        private void LicenseReload(IntPtr context)
        {
            MainThread.RunInMainlineSync(() =>
            {
                dh_LicenseReload(context);
            });
        }

        private void LicenseAddFile(IntPtr context, string fileName)
        {
            MainThread.RunInMainlineSync(() =>
            {
                dh_LicenseAddFile(context, fileName);
            });
        }

        /// <summary>
        /// keepRunning starts false, so every command except PeriodicLicenseUpdate ends with
        /// SelfTerminate, even after an exception.
        /// </summary>
        public override void Run()
        {
            bool keepRunning = false;
            base.Run();
            try
            {
                // An Argument of any other type makes the cast throw; the catch below logs that
                // failure and the thread still terminates.
                AutoUpdateThreadArgs args = (AutoUpdateThreadArgs)Argument;
                IsRunning = true;
                ClientUid = args.ClientId;
                m_HttpReader = new HttpReader(args.ServerUrl);
                m_Command = args.Command;
                m_Config = args.Config;
                // MainThread must be set here before the key path below and before any native
                // wrapper, since all of them dereference it.
                MainThread = args.MainThread;
                // The update server's public key, from the file the settings name in the Secrets
                // folder of the configuration.
                string keyFile = Path.Combine(MainThread.m_ConfigDir, "Secrets", PluginClass.RewritePlaceholders(m_Config.LicensePublicKeyFile));
                // With no key file, AsymmetricKey stays null and the default branch skips the
                // update entirely.
                if (File.Exists(keyFile))
                {
                    AsymmetricKey = RSA.Create();
                    AsymmetricKey.FromXmlString(File.ReadAllText(keyFile));
                }
                // Each branch sets m_IsLicenseServerCommand first, so every later Log call in that
                // command uses the matching prefix.
                switch (m_Command)
                {
                    case "TellServer_Restart":
                        m_IsLicenseServerCommand = false;
                        Log(LogLevel.Security, "Remote restart requested");
                        SendMessageToUpdateServer("status", "Restarted", ClientUid);
                        break;
                    case @"GetLicenses":
                        m_IsLicenseServerCommand = false;
                        Log(LogLevel.Security, "License report requested");
                        // A null result means the license file could not be read or serialized;
                        // LastMessage then holds the logged error, and that error is sent in place
                        // of the report.
                        string data = LicensesToXml();
                        if (data != null)
                        {
                            SendMessageToUpdateServer("license", data, ClientUid);
                        }
                        else
                        {
                            SendMessageToUpdateServer("status", LastMessage, ClientUid);
                        }
                        break;
                    case @"AcquireLicensesNow":
                        m_IsLicenseServerCommand = true;
                        // A single refresh, started on another thread through RunInThread;
                        // keepRunning stays false, so SelfTerminate follows once the refresh has
                        // been handed off.
                        RefreshLicensesNow_Interlocked(null);
                        break;
                    case @"PeriodicLicenseUpdate":
                        m_IsLicenseServerCommand = true;
                        // The timer calls the interlocked entry with a null state, after 20 s and
                        // then every 10 s; keepRunning keeps the thread alive so that the timer
                        // stays in use.
                        m_LicenseRefreshTimer = new System.Threading.Timer(RefreshLicensesNow_Interlocked, null, m_LicenseUpdateFirstAttemptTimeSpan, m_LicenseUpdateQuickRetryTimeSpan);
                        keepRunning = true;
                        break;
                    default:
                        m_IsLicenseServerCommand = false;
                        Log(LogLevel.Security, "Remote update requested");
                        SetLabel("Update Program");
                        SetDescription("Updating from remote server: " + args.ServerUrl);
                        if (AsymmetricKey != null)
                        {
                            GetUpdate();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Catches failures in setup as well as in dispatch, and logs them with the inner
                // exception messages joined.
                Log(LogLevel.Error, "Could not update application: ", ExceptionMessage(ex));
            }
            if (!keepRunning)
            {
                SelfTerminate();
            }
        }

        public override void OnTerminate()
        {
            // Inform base
            base.OnTerminate();
        }

        /// <summary>
        /// Has the timer callback signature, so the timer can call it directly and Run can call it
        /// with null for a one-shot refresh.
        /// </summary>
        public void RefreshLicensesNow_Interlocked(object state)
        {
            // Exchange returns the old value, so only a caller that sees 0 starts a refresh; a
            // tick that arrives while a refresh runs is dropped, not queued.
            if (Interlocked.Exchange(ref m_LicenseRefreshInterlock, 1) == 0)
            {
                RunInThread(() =>
                {
                    try
                    {
                        RefreshLicensesNow();
                    }
                    catch (Exception ex)
                    {
                        Log(LogLevel.Error, "Error while refreshing licenses: ", ExceptionMessage(ex));
                    }
                    finally
                    {
                        // Reset in finally so that a refresh that throws does not block every
                        // later tick.
                        Interlocked.Exchange(ref m_LicenseRefreshInterlock, 0);
                    }
                });
            }
        }

        /// <summary>
        /// Remembers the last precondition error so that a repeated identical failure is logged
        /// once; it is cleared, with a recovery message, when the preconditions pass again.
        /// </summary>
        private string m_MostRecentLicenseUpdatePreconditionsErrorMessage;

        /// <summary>
        /// Checks the preconditions, runs one acquisition pass, logs the outcome and, when the
        /// timer exists, moves it to the normal or the quick-retry schedule.
        /// </summary>
        private void RefreshLicensesNow()
        {
            AutoUpdateMain.Current.SetConfigAccountIdentifiers(false);
            // Only the one-shot command passes m_Config; the periodic command passes null to
            // CreateAcquireLicensesUpdateArgs.
            var args = m_Command == "AcquireLicensesNow" 
                ? AutoUpdateMain.Current.CreateAcquireLicensesUpdateArgs(m_Command, m_Config) 
                : AutoUpdateMain.Current.CreateAcquireLicensesUpdateArgs(m_Command, null);
            string preconditionsErrorMessage;
            if (AreLicenseUpdatePreconditionsOkay(args, out preconditionsErrorMessage))
            {
                if (!string.IsNullOrEmpty(m_MostRecentLicenseUpdatePreconditionsErrorMessage))
                {
                    m_MostRecentLicenseUpdatePreconditionsErrorMessage = null;
                    DataHubLog(LogFacility.General, LogLevel.Security, "License server pre-conditions are now okay");
                }
                // The first pass logs at Security level and later passes at Info, so routine
                // checks stay quiet after startup.
                var loglevel = m_LicenseRefreshFirstTime ? LogLevel.Security : LogLevel.Info;
                DataHubLog(LogFacility.General, loglevel, "Reviewing licenses and, as necessary, contacting license server to renew");
                IDictionary<string, IList<object>> counts;
                if (ServerAcquireLicenses(args, out counts))
                {
                    IList<object> generatedLicenses;
                    // ServerAcquireLicenses always adds the "Generated" key, so the lookup finds a
                    // list, and n is the number of keys newly obtained.
                    counts.TryGetValue("Generated", out generatedLicenses);
                    int n = generatedLicenses.Count;
                    loglevel = n > 0 || m_LicenseRefreshFirstTime ? LogLevel.Security : LogLevel.Info;
                    // For n = 1 the format yields "1 new license acquired", since a null argument
                    // prints as empty; for n = 3 it yields "3 new licenses acquired".
                    DataHubLog(LogFacility.General, loglevel, n > 0 ? string.Format("{0} new license{1} acquired", n, n == 1 ? null : "s") : "Current licenses are valid (no need to renew)");
                    m_LicenseRefreshFirstTime = false;
                    if (m_LicenseRefreshTimer != null)
                    {
                        // After a success both the due time and the period become 6 h.
                        m_LicenseRefreshTimer.Change(m_LicenseUpdateNormalTimeSpan, m_LicenseUpdateNormalTimeSpan);
                    }
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Failed to acquire new licenses. ");
                    // Every category with at least one entry is listed, including Total and
                    // OkayAsIs, e.g. "Total=3, OkayAsIs=1, Generated=1, GenerateFailed=1"; the
                    // Remove below cuts the trailing ", ".
                    if (counts.Any(x => x.Value?.Count > 0))
                    {
                        counts.Where(x => x.Value?.Count > 0).ToList().ForEach(x => sb.Append($"{x.Key}={x.Value.Count}, "));
                        sb.Remove(sb.Length - 2, 2);
                    }
                    else
                    {
                        sb.Append("Unexpectedly, nothing was requested.");
                    }
                    DataHubLog(LogFacility.General, LogLevel.Warning, sb.ToString());
                    if (m_LicenseRefreshTimer != null)
                    {
                        // Any failure puts the timer back on the 10 s retry schedule.
                        m_LicenseRefreshTimer.Change(m_LicenseUpdateQuickRetryTimeSpan, m_LicenseUpdateQuickRetryTimeSpan);
                    }
                }
            }
            else
            {
                // preconditionsErrorMessage is not null here, because the check returns false only
                // after it sets a message; a warning is logged only when the message changes.
                if (!preconditionsErrorMessage.Equals(m_MostRecentLicenseUpdatePreconditionsErrorMessage))
                {
                    m_MostRecentLicenseUpdatePreconditionsErrorMessage = preconditionsErrorMessage;
                    DataHubLog(LogFacility.General, LogLevel.Warning, preconditionsErrorMessage);
                }
            }
        }

        /// <summary>
        /// Works in three phases: request a key from the server for each license type not already
        /// covered, add each new key locally, then remove the old keys of the same products locally
        /// and on the server. counts holds the objects behind each outcome, and the result is true
        /// only if no generate, add or replace step failed.
        /// </summary>
        private bool ServerAcquireLicenses(AutoUpdateThreadArgs args, out IDictionary<string, IList<object>> counts)
        {
            var licenseInfo = GetLicenseInfo();
            // Each installed key becomes a DataHubLicense built from its key string; its Product,
            // Policy, Count and ExpiryDate are what the requests are matched against below.
            List<DataHubLicense> existing =
                licenseInfo.Keys.Select(x => new DataHubLicense() { LicenseKey = x.key }).ToList();
            List<DataHubLicense> newLicenses = new List<DataHubLicense>();
            IntPtr context = GetCurrentContext();
            counts = new Dictionary<string, IList<object>>();
            counts.Add("Total", new List<object>());
            counts.Add("OkayAsIs", new List<object>());
            counts.Add("Generated", new List<object>());
            counts.Add("GenerateFailed", new List<object>());
            counts.Add("AddedToFile", new List<object>());
            counts.Add("AddToFileFailed", new List<object>());
            counts.Add("Replaced", new List<object>());
            counts.Add("ReplaceFailed", new List<object>());

            // In percent mode the threshold is the request length scaled and rounded, e.g. 30 days
            // × 0.2 gives 6; otherwise the fixed number of days is used.
            var threshold = AutoUpdateMain.Current.LICENSE_REQUEST_THRESHOLD_IS_PERCENT
                ? Convert.ToInt32(Math.Round(AutoUpdateMain.Current.LICENSE_REQUEST_DAYS * AutoUpdateMain.Current.LICENSE_REQUEST_THRESHOLD_DAYS_BEFORE_EXPIRY_PERCENT, 0))
                : AutoUpdateMain.Current.LICENSE_REQUEST_THRESHOLD_DAYS_BEFORE_EXPIRY_FIXED;
            // A license that expires on or before this moment counts as due for renewal.
            var dtExpiryDateThreshold = DateTime.UtcNow.AddDays(threshold);

            foreach (LicenseRequest licenseRequest in args.LicenseTypes)
            {
                try
                {
                    counts["Total"].Add(licenseRequest);
                    // The suffix is appended here and to the licensetype sent below, so that the
                    // local match and the server request name the same product.
                    string product = licenseRequest.LicenseType + licenseInfo.Suffix;
                    // A request is skipped only if one installed license matches its product,
                    // policy and count and expires after the threshold; a change in any of these
                    // asks for a new key.
                    if (existing.Where(x => x.Product == product)
                        .Where(x => x.Policy == licenseRequest.Policy)
                        .Where(x => x.Count == licenseRequest.Count)
                        .Where(x => x.ExpiryDate > dtExpiryDateThreshold)
                        .Any())
                    {
                        counts["OkayAsIs"].Add(licenseRequest);
                        continue;
                    }
                    var url = "/api/generate";
                    Dictionary<string, string> parms =
                        new Dictionary<string, string>()
                        {
                            { "days", string.Format("{0}", args.Days) },
                            { "usage", licenseRequest.Policy ?? "" },
                            { "licensetype", licenseRequest.LicenseType + licenseInfo.Suffix },
                            { "accountId", string.Format("{0}", args.AccountId) },
                            { "accountName", args.AccountName ??  "" },
                            { "machineId", string.Format("{0}", args.MachineId) },
                            { "machineName", args.MachineName ?? "" },
                            { "platform", args.Platform ?? "" }
                        };
                    // A null or empty response counts as a generate failure for this request
                    // alone.
                    byte[] buffer = m_HttpReader.ReadHttpDocument(url, parms);
                    if (buffer != null && buffer.Length > 0)
                    {
                        var result = JsonConvert.DeserializeObject(Encoding.UTF8.GetString(buffer)) as JObject;

                        // A response without a success token counts as a failure, and its message,
                        // possibly null, is logged.
                        bool success = result.SelectToken("success")?.Value<bool>() ?? false;
                        string message = result.SelectToken("message")?.Value<string>();

                        if (success)
                        {
                            string licenseKey = result.SelectToken("key").Value<string>();
                            DataHubLicense dhl = new DataHubLicense() { LicenseKey = licenseKey };
                            newLicenses.Add(dhl);
                            counts["Generated"].Add(dhl);
                        }
                        else
                        {
                            counts["GenerateFailed"].Add(licenseRequest);
                            Log(LogLevel.Warning, "Error while acquiring license: ", licenseRequest.LicenseType, ": ", message);
                        }
                    }
                    else
                    {
                        counts["GenerateFailed"].Add(licenseRequest);
                        Log(LogLevel.Warning, "Error while acquiring license: ", licenseRequest.LicenseType, ": ", "null license key");
                    }
                }
                catch (Exception ex)
                {
                    // An exception fails only the current request; the loop goes on to the next
                    // license type.
                    counts["GenerateFailed"].Add(licenseRequest);
                    Log(LogLevel.Error, "Error while acquiring license: ", licenseRequest.LicenseType, ": ", ExceptionMessage(ex));
                }
            }

            // Add new licenses to DataHub
            foreach (DataHubLicense dhl in newLicenses)
            {
                try
                {
                    // A failed add is logged and counted, and the remaining keys are still tried.
                    LicenseAddString(context, dhl.LicenseKey, 0);
                    counts["AddedToFile"].Add(dhl);
                }
                catch (Exception ex)
                {
                    counts["AddToFileFailed"].Add(dhl);
                    Log(LogLevel.Error, "Error adding license to license file: ", dhl.ToString(), ": ", ExceptionMessage(ex));
                }
            }

            // Remove superseded licenses from DataHub and from the license server
            var superseded = existing.Where(x => newLicenses.Any(y => y.Product == x.Product)).ToList();
            // Superseded keys are installed keys whose product matches a newly generated key, so
            // an old key is removed only when a new one for that product exists.
            foreach (DataHubLicense dhl in superseded)
            {
                try
                {
                    // The key is removed locally before the server is told, so a server error
                    // after this point counts ReplaceFailed with the local key already gone.
                    LicenseRemoveSubString(context, dhl.LicenseKey, 0);

                    Dictionary<string, string> parms =
                    new Dictionary<string, string>()
                    {
                        { "licenseKey", dhl.LicenseKey ?? "" },
                        { "accountId", string.Format("{0}", args.AccountId) },
                    };
                    var url = "/api/removekey";
                    // The response body is not checked; any call that does not throw counts as
                    // Replaced.
                    byte[] buffer = m_HttpReader.ReadHttpDocument(url, parms);
                    if (buffer != null && buffer.Length > 0)
                    {
                        var result = Encoding.UTF8.GetString(buffer);
                    }
                    counts["Replaced"].Add(dhl);
                }
                catch (Exception ex)
                {
                    counts["ReplaceFailed"].Add(dhl);
                    Log(LogLevel.Error, "Error while removing license: ", dhl.ToString(), ": ", ExceptionMessage(ex));
                }
            }

            // The one reload covers every add and remove made with doReload 0 above, and it is
            // skipped when nothing changed.
            if (newLicenses.Count > 0 || superseded.Count > 0)
            {
                LicenseReload(context);
            }

            // OkayAsIs and Total do not affect the result, so a pass where every license was
            // already valid returns true.
            return counts["GenerateFailed"].Count == 0
                && counts["AddToFileFailed"].Count == 0
                && counts["ReplaceFailed"].Count == 0;
        }

        /// <summary>
        /// Needs a server URL in every case; an Azure-managed app needs both an account id and a
        /// name, any other host only a name. It returns true when no message was set.
        /// </summary>
        private bool AreLicenseUpdatePreconditionsOkay(AutoUpdateThreadArgs args, out string errorMessage)
        {
            errorMessage = null;
            if (string.IsNullOrEmpty(args.ServerUrl))
            {
                errorMessage = "License server has not been configured";
            }
            else if (AzureDetector.IsAzureManagedApp)
            {
                if (args.AccountId == Guid.Empty || string.IsNullOrWhiteSpace(args.AccountName))
                {
                    errorMessage = $"License server requires account identifiers, which have not yet been acquired from Azure (will retry every {m_LicenseUpdateQuickRetryTimeSpan.TotalSeconds} seconds)";
                }
            }
            else if (string.IsNullOrWhiteSpace(args.AccountName))
            {
                errorMessage = "License server account name is not set";
            }
            return string.IsNullOrEmpty(errorMessage);
        }

        private string LicensesToXml()
        {
            String licfilename = Path.Combine(MainThread.m_ConfigDir, "licenses.lic");
            string data = null;
            try
            {
                // Reads licenses.lic from the config folder; a missing or unreadable file throws
                // into the outer catch, and null is returned with the error in LastMessage.
                string[] lines = File.ReadAllLines(licfilename);
                UsedLicense license;
                LicenseData licdata = new LicenseData();
                foreach (String line in lines)
                {
                    // Lines without enough colon-separated fields yield null and are left out of
                    // the report.
                    string key = StripLicenseKey(line);
                    if (key != null)
                    {
                        license = new UsedLicense();
                        license.Id = key;
                        licdata.Licenses.Add(license);
                    }
                }
                TextWriter writer = null;
                try
                {
                    // The report is the XML form of LicenseData, with one UsedLicense whose Id is
                    // the key for each usable line.
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseData));
                    writer = new StringWriter();
                    serializer.Serialize(writer, licdata);
                    data = writer.ToString();
                    writer.Close();
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not serialize licenses: ", ExceptionMessage(ex));
                }
                finally
                {
                    if (writer != null)
                    {
                        writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Error while serializing licenses: ", ExceptionMessage(ex));
            }
            return data;
        }

        /// <summary>
        /// Keeps fields 1 to 4 of a line that has more than five colon-separated fields and wraps
        /// them in colons; e.g. "a:b:c:d:e:f" becomes ":b:c:d:e:". Field 0 and fields from 5 on are
        /// dropped, and shorter lines give null.
        /// </summary>
        private string StripLicenseKey(String line)
        {
            String key = null;
            String[] fields = line.Split(':');
            if (fields.Length > 5)
            {
                String[] body = new String[4];
                Array.Copy(fields, 1, body, 0, 4);
                key = ":" + String.Join(":", body) + ":";
            }
            return key;
        }

        /// <summary>
        /// filestransferred ends as a count above zero when files were staged, 0 when nothing
        /// changed, and -1 on failure, and that value picks cleanup, restart or the up-to-date
        /// message.
        /// </summary>
        private void GetUpdate()
        {
            int filestransferred = 0;
            AutoUpdateThreadArgs args = (AutoUpdateThreadArgs)Argument;
            LastMessage = null;
            try
            {
                string basedir = AppDomain.CurrentDomain.BaseDirectory;
                string tmpdir = Path.Combine(basedir, "updates");
                // Each run gets its own backup folder under the program folder, named by local
                // time in yyyyMMdd_HHmmss form.
                string backupdir = Path.Combine(basedir, string.Format("backup\\{0}", DateTime.Now.ToString("yyyyMMdd_HHmmss")));
                if (!Directory.Exists(tmpdir))
                {
                    Directory.CreateDirectory(tmpdir);
                }

                Dictionary<String, String> parms =
                    new Dictionary<string, string>()
                    {
                        { "id", ClientUid ?? "" },
                    };
                // The manifest request carries the client id and uses the RSA key; the body is
                // decoded as UTF-8 and parsed as XML.
                byte[] buffer = m_HttpReader.ReadHttpDocument(AsymmetricKey, "/manifest", parms);
                string data = Encoding.UTF8.GetString(buffer);
                Manifest manifest = ParseManifest(data);
                // The count of entries that report a change decides whether anything is written.
                filestransferred = CheckManifestForChanges(manifest, basedir);

                if (filestransferred > 0)
                {
                    // Write access is checked before any download; if it fails, the -1 below makes
                    // the staging folders get removed.
                    if (!manifest.IsWritable(basedir, out string culprit))
                    {
                        Log(LogLevel.Error, "Could not obtain write permission for file: ", culprit);
                        filestransferred = -1;
                    }
                    else
                    {
                        filestransferred = CopyFilesToTemp(manifest, tmpdir, backupdir);
                    }
                }

                // On failure both the updates folder and this run's backup folder are deleted, so
                // partly downloaded files are never copied in by a later restart.
                if (filestransferred < 0)
                {
                    try
                    {
                        if (Directory.Exists(tmpdir))
                        {
                            Directory.Delete(tmpdir, true);
                        }
                        if (Directory.Exists(backupdir))
                        {
                            Directory.Delete(backupdir, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Passes false so that LastMessage keeps the earlier error, which is sent
                        // to the server at the end.
                        Log(false, LogLevel.Error, "Could not delete temporary directories following failed update: " + ExceptionMessage(ex));
                    }
                }
                else if (filestransferred > 0)
                {
                    try
                    {
                        // Process details for the service name supply what the restart script
                        // needs: its run folder, process id and how to relaunch it.
                        ProcessInfo procinfo = ProcessHelper.GetProcessInfo(PluginClassInstance.m_ServiceName);
                        string restartbatch = WriteRestartBatchFile(procinfo);
                        if (restartbatch != null)
                        {
                            Log(LogLevel.Security, "Update transferred ", filestransferred.ToString(), " files.  Attempting restart.");
                            // LastMessage here is the transfer message just logged, which tells
                            // the server a restart is coming.
                            SendMessageToUpdateServer("status", LastMessage, ClientUid);

                            // remove manifest entries that failed to update 
                            // this is to allow the client to attempt to update these files next time
                            manifest.PruneEntries(x => x.UpdateSucceeded == true);

                            // The pruned manifest is saved next to the backed-up files of this
                            // run.
                            string manifestpath = Path.Combine(backupdir, "manifest.xml");
                            TextWriter writer = null;
                            try
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(Manifest));
                                writer = new StreamWriter(manifestpath);
                                serializer.Serialize(writer, manifest);
                            }
                            catch (Exception ex)
                            {
                                Log(false, LogLevel.Error, "Could not write manifest : " + manifestpath + ": " + ExceptionMessage(ex));
                            }
                            finally
                            {
                                if (writer != null)
                                {
                                    writer.Close();
                                }
                            }

                            // The script waits for this process id to disappear before it copies,
                            // so the host must exit after the script starts, as the next command
                            // asks.
                            ProcessHelper.Start(restartbatch);
                            DataHubCommand("(exit 1)");             // issuing (exit 1) avoids the R9.27.6 connection-close problem with PluginTerminate
                            // Cleared because the status was already sent, so the send at the end
                            // is skipped.
                            LastMessage = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(LogLevel.Error, "Restart batch file: " + ExceptionMessage(ex));
                    }
                }
                else
                {
                    Log(LogLevel.Security, "Program is up to date");
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Get update: " + ExceptionMessage(ex));
            }
            // Reports any error recorded by Log during the update that was not cleared after a
            // restart.
            if (!string.IsNullOrEmpty(LastMessage))
            {
                SendMessageToUpdateServer("status", LastMessage, args.ClientId);
            }
        }

        /// <summary>
        /// Errors are logged and not thrown; that log records, so it overwrites LastMessage.
        /// </summary>
        private void SendMessageToUpdateServer(string type, string message, string uniqueId)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                uniqueId = "unknown";
            }
            try
            {
                Dictionary<string, string> parms =
                    new Dictionary<string, string>()
                    {
                        {"id", uniqueId ?? ""},
                        {"type", type ?? ""},
                        {"message", message ?? ""}
                    };
                m_HttpReader.ReadHttpDocument(AsymmetricKey, "/message", parms);
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Could not send message to UpdateThread: ", message, ": ", ExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Returns true if the /test request does not throw; the response itself is ignored.
        /// </summary>
        public bool CanAccessHttpServer()
        {
            bool ok = false;
            try
            {
                m_HttpReader.ReadHttpDocument(AsymmetricKey, "/test", null);
                ok = true;
            }
            catch (Exception)
            {
                Log(LogLevel.Error, "Could not contact update server at: ", m_HttpReader.BaseUrl);
            }
            return ok;
        }

        /// <summary>
        /// Encoding.UTF8.GetBytes emits no byte order mark, so the batch file starts straight with
        /// its text.
        /// </summary>
        void WriteUtf8(Stream stream, params String[] p)
        {
            foreach (String str in p)
            {
                byte[] buffer = Encoding.UTF8.GetBytes(str);
                stream.Write(buffer, 0, buffer.Length);
            }
        }

        /// <summary>
        /// Creates a batch file in the temp folder with a random name such as
        /// "datahub.abcd1234.bat", since ChangeExtension replaces the random extension. It returns
        /// its full path, or null if it could not be written.
        /// </summary>
        public string WriteRestartBatchFile(ProcessInfo procinfo)
        {
            String restartbatch = null;
            try
            {
                restartbatch = "datahub." + Path.GetRandomFileName();
                restartbatch = Path.ChangeExtension(restartbatch, "bat");
                restartbatch = Path.Combine(Path.GetTempPath(), restartbatch);
                FileStream fs = File.Create(restartbatch);
                WriteUtf8(fs, @"
echo off
rem Wait a small amount of time, copy the updates, delete the update files, then restart the DataHub
rem Ping -n 2 will wait about 1 second each.  DataHub exits within about 7 seconds.
");

                // When running as a service, the script first stops the service named in the
                // process info.
                if (procinfo.IsService)
                {
                    WriteUtf8(fs, String.Format("sc stop \"{0}\"\n", procinfo.DataHubName));
                }

                // The loop polls tasklist for this process id; once no task matches, tasklist
                // prints an INFO line, findstr finds it and the script goes on. Each ping -n 2
                // pauses about a second. It then copies the updates folder over the run folder and
                // removes it.
                WriteUtf8(fs, $@"
cd ""{procinfo.RunInDir}""

sc stop ""{PluginClassInstance.m_ServiceName}""

:LOOP
tasklist /fi ""pid eq {procinfo.MyProcess.Id}"" | findstr INFO > nul && GOTO :STOPPED
ping -n 2 127.0.0.1 > nul
GOTO :LOOP

:STOPPED

xcopy updates . /E /Q /C /R /Y /B
rmdir /S /Q updates

sc start ""{PluginClassInstance.m_ServiceName}""
");

                // The last step relaunches the process: the service again, or the program with its
                // original arguments from the run folder.
                if (procinfo.IsService)
                {
                    WriteUtf8(fs, String.Format("sc start \"{0}\"\n", PluginClassInstance.m_ServiceName));
                }
                else
                {
                    WriteUtf8(fs, String.Format("start .\\{0} {1}\n", procinfo.ProgramName, procinfo.Arguments));
                }
                fs.Close();
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "batch creation: " + ExceptionMessage(ex));
                // A null path tells GetUpdate to skip the restart; the recorded error is then sent
                // to the server.
                restartbatch = null;
            }
            return restartbatch;
        }

        /// <summary>
        /// Counts the entries that report a change, and logs any message an entry returns whether
        /// or not it changed.
        /// </summary>
        private int CheckManifestForChanges(Manifest manifest, string basedir)
        {
            int differencecount = 0;
            foreach (ManifestEntry e in manifest.ManifestEntries)
            {
                if (e.CheckForChange(basedir, out string msg))
                {
                    differencecount++;
                }
                if (msg != null)
                {
                    Log(LogLevel.Error, msg);
                }
            }
            return differencecount;
        }

        /// <summary>
        /// DTD processing is prohibited and no resolver is set, so a manifest with a DTD fails to
        /// parse; any failure is logged and null is returned.
        /// </summary>
        private Manifest ParseManifest(string data)
        {
            Manifest manifest = null;
            TextReader reader = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Manifest));
                reader = new StringReader(data);
                if (reader != null)
                {
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    manifest = (Manifest)serializer.Deserialize(XmlReader.Create(reader, settings));
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Could not parse manifest : " + ExceptionMessage(ex));
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return manifest;
        }

        /// <summary>
        /// Compares the staged file with its manifest entry and logs any error the comparison
        /// reports.
        /// </summary>
        private bool IsSameFile(string filename, ManifestEntry entry)
        {
            bool same = entry.IsSameFile(filename, out string err);
            if (err != null)
            {
                Log(LogLevel.Error, err);
            }
            return same;
        }

        /// <summary>
        /// Stages only entries that need an update, mirroring their relative paths under tmpdir,
        /// and returns the number staged. The first error stops the loop and returns -1.
        /// </summary>
        private int CopyFilesToTemp(Manifest manifest, string tmpdir, string backupdir)
        {
            int filestransferred = 0;
            string basedir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (ManifestEntry e in manifest.ManifestEntries)
            {
                if (e.NeedsUpdate)
                {
                    string filename = e.Name;

                    try
                    {
                        string srcfile = Path.Combine(tmpdir, filename);
                        string backupfile = Path.Combine(backupdir, filename);
                        string destfile = Path.Combine(basedir, filename);
                        string deletion = Path.Combine(tmpdir, "deletions");
                        string backupdirectory = Path.GetDirectoryName(backupfile);

                        // Rejects names that resolve outside any of the three folders, e.g.
                        // "..\\x.dll" resolves above the program folder and fails.
                        if (!IsInsideDirectory(srcfile, tmpdir)
                            || !IsInsideDirectory(backupfile, backupdir)
                            || !IsInsideDirectory(destfile, basedir))
                        {
                            throw new IOException("File name lies outside the program directory: " + filename);
                        }

                        Log(LogLevel.Security, "updating file: " + filename);

                        // copy current file to backup directory
                        try
                        {
                            if (!Directory.Exists(backupdirectory))
                            {
                                Directory.CreateDirectory(backupdirectory);
                            }
                            // A backup is made only when the target exists; a backup failure only
                            // warns and does not stop the update.
                            if (File.Exists(destfile))
                            {
                                File.Copy(destfile, backupfile, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log(LogLevel.Warning, "Could not create backup file: " + backupfile + ": " + ExceptionMessage(ex));
                        }

                        // A deletion downloads nothing; its name goes on its own line in a
                        // "deletions" file inside the updates folder.
                        if (e.IsDeletion)
                        {
                            File.AppendAllText(deletion, e.Name + "\n");
                        }
                        else
                        {
                            byte[] buffer = m_HttpReader.ReadUpdaterDocument(AsymmetricKey, ClientUid, filename);
                            // A file that was not written, or whose checksum differs from the
                            // manifest's, fails the update.
                            WriteFile(srcfile, buffer);
                            // A file that was not written cannot match its entry either, so a
                            // write failure also throws here.
                            if (!IsSameFile(srcfile, e))
                            {
                                throw new IOException("Checksum differs from the manifest: " + filename);
                            }
                        }

                        filestransferred++;
                        // Marks the entry as done; PruneEntries in GetUpdate keeps only the
                        // entries marked this way.
                        e.UpdateSucceeded = true;
                    }
                    catch (Exception ex)
                    {
                        Log(LogLevel.Error, "Error during ", e.IsDeletion ? "delete: " : "copy: ", ExceptionMessage(ex));
                        // Files staged earlier stay in tmpdir, but GetUpdate deletes the whole
                        // folder on -1.
                        filestransferred = -1;
                        break;
                    }
                }
            }
            return filestransferred;
        }

        /// <summary>
        /// The root gets exactly one trailing separator so that a sibling folder with the same
        /// prefix does not match, e.g. "C:\app2\x" does not lie inside "C:\app". The comparison
        /// ignores case.
        /// </summary>
        private static bool IsInsideDirectory(string path, string directory)
        {
            string fullPath = Path.GetFullPath(path);
            string root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads the whole file as UTF-8 text, and returns null on any error after logging it.
        /// </summary>
        private string ReadFile(string filename)
        {
            String data = null;
            FileStream stream = null;
            try
            {
                stream = File.OpenRead(filename);
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);
                data = Encoding.UTF8.GetString(buffer);
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "file read: " + ExceptionMessage(ex));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return data;
        }

        bool WriteFile(string filename, byte[] content)
        {
            bool ok = true;
            FileStream stream = null;
            // The parent folder is created outside the try, so a failure there throws to the
            // caller and does not return false.
            String parentdirectory = Directory.GetParent(filename).FullName;
            if (!Directory.Exists(parentdirectory))
            {
                Directory.CreateDirectory(parentdirectory);
            }
            try
            {
                // Null or empty content still creates, or truncates, the file with zero length.
                stream = File.Create(filename);
                if (content != null && content.Length > 0)
                {
                    stream.Write(content, 0, content.Length);
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "file write: " + ExceptionMessage(ex));
                ok = false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return ok;
        }

        /// <summary>
        /// Joins the messages of the whole inner-exception chain, e.g. an outer "A" around an inner
        /// "B" gives "A: B".
        /// </summary>
        private string ExceptionMessage(Exception ex)
        {
            String msg = ex.Message;
            while ((ex = ex.InnerException) != null)
            {
                msg += ": " + ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// Joins the parts with no separator, e.g. "Error: ", "x" gives "Error: x"; the host log
        /// gets the command prefix, the status view gets the bare text.
        /// </summary>
        private void Log(bool recordLastMessage, LogLevel level, params string[] args)
        {
            String msg = String.Join("", args);
            if (IsRunning)
            {
                DataHubLog(LogFacility.General, level, $"{(m_IsLicenseServerCommand ? "License update" : "Update")}: {msg}");
            }
            if (recordLastMessage)
            {
                this.LastMessage = msg;
            }
            // Status is shown only when MainThread is an AutoUpdateMain.
            if (MainThread is AutoUpdateMain)
            {
                ((AutoUpdateMain)MainThread).SetStatus(msg);
            }
        }

        /// <summary>
        /// This short form always records the text as LastMessage.
        /// </summary>
        private void Log(LogLevel level, params string[] args)
        {
            Log(true, level, args);
        }
    }
}
