/*
 * Turns startup parameters into settings and then loads branding and the login page for a partial
 * UserControl class. ProcessStartupParameters splits a comma-separated URL query string and the
 * command-line arguments into key=value pairs and stores them in InitParams. It applies each known
 * key to the DataHubConnectionController singleton, the view model or InitParamSettings, and
 * traces the warnings and errors it collects at the end. Branding then runs as a chain of
 * callbacks: ReadBrandingData requests branding XAML, its callback requests a branded login page,
 * and that callback hands the result to ApplyBrandingAndLoginPage, with missing or invalid steps
 * falling back to defaults so the chain goes on. m_ServerDependentInitializationState moves from
 * StartupParameters_Loading to StartupParameters_Loaded and then to Branding_Loaded, while
 * LoadMiscellaneousStuff sets up language resources unless the connection settings ended in Error.
 */
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using DataHubWebViewApplicationInfrastructure;
using GardeBex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection,
        IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions,
        IApplicationDiagnostics, IApplicationData, global::DataHubWebView.IWebViewMain
    {
        #region StartupParameters

        /// <summary>
        /// Process startup parameters obtained by url query string and/or command line arguments.
        /// </summary>
        /// <param name="isFirstTime">Set to true only the first time this method is called on app startup.</param>
        /// <param name="urlArgumentString">Url query string from browser.</param>
        private void ProcessStartupParameters(bool isFirstTime,
            string urlArgumentString = null)
        {
            // CompareExchange sets the lock to 1 only if it was 0 and returns the old value, so a
            // call made while another is still running returns at once, without waiting and
            // without processing anything.
            if (Interlocked.CompareExchange(ref m_ProcessStartupParametersLock, 1, 0) == 0)
            {
                try
                {
                    // Work is done on the first call, or on a later call only while the
                    // server-dependent initialization is in the StartupParameters_Loading state;
                    // in every other case the method only takes and releases the lock.
                    if (isFirstTime || m_ServerDependentInitializationState ==
                        ServerDependentInitializationState.StartupParameters_Loading)
                    {
                        // InitParams is rebuilt from scratch on each pass, so keys from an earlier
                        // pass that are absent now are dropped rather than kept.
                        if (InitParams == null)
                        {
                            InitParams = new Dictionary<string, string>();
                        } else {
                            InitParams.Clear();
                        }

                        string errMsg = null;
                        // process all startup parameters
                        if (urlArgumentString == null)
                        {
                            // A null query string is treated as empty so Split below does not
                            // throw; only command-line arguments are then used.
                            urlArgumentString = string.Empty;
                        }
                        // Parameters in the query string are separated by commas and empty pieces
                        // are dropped, e.g. "page=Main,,embedded=1" gives "page=Main" and
                        // "embedded=1"; a value that needs a comma must therefore arrive encoded.
                        string[] urlArgs = urlArgumentString.Split(new string[] { "," },
                            StringSplitOptions.RemoveEmptyEntries);
                        // Skip(1) drops the first element, which GetCommandLineArgs fills with the
                        // program itself, leaving only the real arguments.
                        string[] cmdArgs = Environment.GetCommandLineArgs().Skip(1).ToArray();
                        // On later passes, command-line arguments listed as process-only-once are
                        // removed, while URL arguments are always kept.
                        if (!isFirstTime)
                        {
                            List<string> recheckedCmdArgs = new List<string>();
                            foreach (string arg in cmdArgs)
                            {
                                string[] args = arg.Split(new char[] { '=' }, 2);
                                if (args.Length != 0)
                                {
                                    // The key is normalized by removing underscores and
                                    // lowercasing before the lookup, so "Tcp_Port=80" and
                                    // "tcpport=80" both match an entry "tcpport".
                                    string key = args[0].Replace("_", null).ToLower();
                                    if (!m_CommandLineArgumentsToProcessOnlyOnce.Contains(key))
                                    {
                                        recheckedCmdArgs.Add(arg);
                                    }
                                }
                            }
                            cmdArgs = recheckedCmdArgs.ToArray();
                        }

                        // URL arguments come first and command-line arguments after them, so when
                        // both give the same lowercased key the command-line value overwrites the
                        // URL value below.
                        string[] allArgs = urlArgs.Concat(cmdArgs).ToArray();
                        foreach (var arg in allArgs)
                        {
                            // Splitting at the first '=' only keeps any further '=' in the value,
                            // e.g. "pagedata=a=b" gives key "pagedata" and value "a=b".
                            string[] args = arg.Split(new char[] { '=' }, 2);
                            if (args.Length != 0)
                            {
                                args[0] = args[0].ToLower();
                            }
                            // An argument without '=' gets an empty value; values are URL-decoded
                            // as UTF-8, so "page=Main%20View" yields "Main View" and a plus sign
                            // becomes a space.
                            string value = args.Length > 1 ?
                                    HttpUtility.UrlDecode(args[1], System.Text.Encoding.UTF8) : string.Empty;
                            // A repeated key keeps only its last value; keys that differ only in
                            // underscores, such as "use_ssl" and "usessl", stay separate entries
                            // and are both applied.
                            if (InitParams.ContainsKey(args[0]))
                            {
                                InitParams[args[0]] = value;
                            }
                            else
                            {
                                InitParams.Add(args[0], value);
                            }
                        }
                        // An empty parameter set counts as an error only when the connection
                        // settings were read successfully.
                        if (InitParams.Count == 0 && DataHubConnectionController.Instance.ConnectionSettingsResult ==
                            DataHubConnectionController.ConnectionResult.OK)
                        {
                            errMsg = ResourceManagerHelper.GetResourceTextString("EX_InvalidOrEmptyInitParams");
                            m_StartupParameterErrors.Add(errMsg);
                        }

                        DataHubConnectionController ctrl = DataHubConnectionController.Instance;
                        // The current reset treatment is saved here so that it can be put back
                        // once all keys have been applied.
                        DataHubConnectionController.ResetConnectionTreatmentType savedResetConnectionTreatment =
                            DataHubConnectionController.Instance.ResetConnectionTreatment;
                        // Stop connections from being disconnected and automatically restarted during this loop.
                        DataHubConnectionController.Instance.ResetConnectionTreatment = DataHubConnectionController.ResetConnectionTreatmentType.Ignore;
                        // Each key gets its own try/catch, so an exception while applying one
                        // parameter is recorded in m_StartupParameterErrors and the remaining keys
                        // are still processed.
                        foreach (string key1 in InitParams.Keys)
                        {
                            try
                            {
                                // The lowercased, trimmed key drives the switches, but the value
                                // is read with the original dictionary key key1.
                                string key = key1.ToLower().Trim();

                                string value = InitParams[key1].Trim();

                                // comma handling
                                int i = 0;
                                // Values were already URL-decoded above, so only "%2C" text that
                                // survived that step turns into commas here, e.g. "%252C" decodes
                                // to "%2C" and then becomes ",".
                                value = Regex.Replace(value, "%2C", ",");
                                value = Regex.Replace(value, "%2c", ",");

                                // The first switch handles only the underscore spellings: it
                                // records a deprecation warning and strips the underscores so the
                                // second switch still applies the value, e.g. "use_ssl" warns and
                                // then sets IsSsl through "usessl"; the underscore-free spellings
                                // pass through without a warning.
                                switch (key)
                                {
                                    // Deprecated startups
                                    case "use_ssl":
                                    case "use_https":
                                    case "tcp_port":
                                    case "web_port":
                                    case "data_protocol":
                                    case "disable_heartbeat_timer":
                                    case "full_login":
                                    case "organization_login":
                                    case "page_data":
                                    case "start_in_run_mode":
                                    case "disable_design_mode":
                                    case "use_kiosk_view":
                                    case "use_full_screen_mode":
                                    case "hide_initialization_elements":
                                    case "run_silently":
                                    case "hide_loading_page_message":
                                    case "force_noninteractive_dialogs":
                                    case "freeze_screen_while_loading_page":
                                    case "show_exit_confirmation":
                                    case "enable_browser_scripts":
                                    case "branding_folder":
                                    case "enable_banners":
                                    case "top_banner":
                                    case "bottom_banner":
                                    case "left_banner":
                                    case "right_banner":
                                    case "disable_page_information_button":
                                    case "make_data_points_read_only":
                                    case "show_hidden_controls":
                                    case "mapping_credential":
                                        {
                                            //Deprecated Start Up Parameter
                                            errMsg = string.Format(ResourceManagerHelper.GetResourceTextString("EX_DeprecatedStartupParameter"), key, value);
                                            m_StartupParameterWarnings.Add(errMsg);
                                        }
                                        key = key.Replace("_", null);
                                        break;
                                }

                                // Keys not recognized here end in the default case as warnings
                                // rather than errors, so an unknown parameter does not stop
                                // startup.
                                switch (key)
                                {
                                    case "embedded":
                                        // Only "yes", "true" or "1" in any letter case turn
                                        // embedded mode on; anything else, including an empty
                                        // value, turns it off, and when it is on the hosting
                                        // window can no longer be resized.
                                        ViewModel.IsEmbedded = (new[] { "yes", "true", "1" }).Contains(value.ToLower());
                                        if (ViewModel.IsEmbedded)
                                        {
                                            (Window.GetWindow(this) as MainWindow).ResizeMode = ResizeMode.NoResize;
                                        }
                                        break;
                                    case "organization":
                                        ctrl.Organization = value;
                                        break;
                                    case "username":
                                        ctrl.Username = value;
                                        break;
                                    case "password":
                                        ctrl.Password = value;
                                        break;
                                    case "fulllogin":
                                            // Flags of this form are true only for the text "true"
                                            // ignoring case; "yes", "1" and an empty value all
                                            // give false, unlike embedded, usehttps and usessl,
                                            // which also accept "yes" and "1".
                                            InitParamSettings.ShowFullLogin = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                                ? true : false;
                                        break;
                                    case "organizationlogin":
                                            InitParamSettings.ShowOrganizationLogin = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                                ? true : false;
                                        break;
                                    case "host":
                                        ctrl.Host = value;
                                        break;
                                    case "webport":
                                        // A value that is not an integer leaves WebPort unchanged
                                        // and adds no warning; tcpport below behaves the same way.
                                        if (int.TryParse(value, out i))
                                        {
                                            ctrl.WebPort = i;
                                        };
                                        break;
                                    case "usehttps":
                                        ctrl.IsWebHttps = (new[] { "yes", "true", "1" }).Contains(value.ToLower());
                                        break;
                                    case "tcpport":
                                        if (int.TryParse(value, out i))
                                        {
                                            ctrl.Port = i;
                                        };
                                        break;
                                    case "usessl":
                                        ctrl.IsSsl = (new[] { "yes", "true", "1" }).Contains(value.ToLower());
                                        break;
                                    case "dataprotocol":
                                        DataProtocols dataProtocol;
                                        // Parsing ignores case, and an unparsable value leaves
                                        // both the default protocol and IsWebSocket unchanged.
                                        if (Enum.TryParse<DataProtocols>(value, true, out dataProtocol))
                                        {
                                            // The data connection makes its connector (Tcp: the hub's data port) by this default.
                                            DataHubConnection.DefaultDataProtocol = dataProtocol;
                                            ctrl.IsWebSocket = (dataProtocol == DataProtocols.WebSocket);
                                        }
                                        break;
                                    case "domains":
                                        // Domains are separated by semicolons with empty entries
                                        // dropped, e.g. "a;;b;" gives "a" and "b".
                                        InitParamSettings.DefaultDomains = value.Split(';').Where(x => !string.IsNullOrEmpty(x));
                                        break;
                                    case "disableheartbeattimer":
                                        // The flag is inverted: "true" disables the heartbeat
                                        // timer, and any other value, including an empty one,
                                        // enables it.
                                        DataHubConnectionController.Instance.EnableHeartbeatTimer = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? false : true;
                                        break;
                                    case "page":
                                        InitParamSettings.DefaultPageName = value;
                                        break;
                                    case "pagedata":
                                        InitParamSettings.PageData = value;
                                        break;
                                    case "startinrunmode":
                                        InitParamSettings.StartInRunMode = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "disabledesignmode":
                                        InitParamSettings.DisableDesignMode = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "usekioskview":
                                        InitParamSettings.UseKioskView = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "usefullscreenmode":
                                        InitParamSettings.UseFullScreenMode = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "hideinitializationelements":
                                        InitParamSettings.HideInitializationElements = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "runsilently":
                                        InitParamSettings.RunSilentlyInRunMode = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "hideloadingpagemessage":
                                        InitParamSettings.HideLoadingPageMessageInRunMode = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "forcenoninteractivedialogs":
                                        InitParamSettings.ForceNonInteractiveDialogsInRunMode = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "freezescreenwhileloadingpage":
                                        InitParamSettings.FreezeScreenWhileLoadingPageInRunMode = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "enablebrowserscripts":
                                        InitParamSettings.EnableBrowserScripts = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "brandingfolder":
                                        // BrandingFolder is later sent with the branding request
                                        // in ReadBrandingData and named in its warning when that
                                        // folder holds no branding.
                                        InitParamSettings.BrandingFolder = value;
                                        break;
                                    // Banner: disable banner control bar
                                    case "enablebanners":
                                        InitParamSettings.EnableBannerFeatures = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    // Banner: default top banner page name
                                    case "topbanner":
                                        InitParamSettings.DefaultTopBannerPageName = value;
                                        break;
                                    // Banner: default bottom banner page name
                                    case "bottombanner":
                                        InitParamSettings.DefaultBottomBannerPageName = value;
                                        break;
                                    // Banner: default left banner page name
                                    case "leftbanner":
                                        InitParamSettings.DefaultLeftBannerPageName = value;
                                        break;
                                    // Banner: default right banner page name
                                    case "rightbanner":
                                        InitParamSettings.DefaultRightBannerPageName = value;
                                        break;
                                    case "disablepageinformationbutton":
                                        InitParamSettings.DisablePageInformationButton = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "makedatapointsreadonly":
                                        InitParamSettings.MakeDataPointsReadOnly = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "showhiddencontrols":
                                        InitParamSettings.ShowHiddenControlsInControlExplorer = (string.Compare(value, "true", StringComparison.CurrentCultureIgnoreCase) == 0)
                                            ? true : false;
                                        break;
                                    case "mappingcredential":
                                        InitParamSettings.MappingCredential = value;
                                        break;
                                    // This key is accepted and ignored, so it sets nothing and
                                    // raises no unexpected-parameter warning; its underscore
                                    // spelling still gets the deprecation warning.
                                    case "showexitconfirmation":
                                        break;
                                    default:
                                        // The warning text carries both the key and the value as
                                        // they were given.
                                        errMsg = string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedStartupParameter"), key, value);
                                        m_StartupParameterWarnings.Add(errMsg);
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                // Only the exception type name and its message are kept, e.g.
                                // "FormatException: ..." with no stack trace.
                                errMsg = string.Format("{0}: {1}", e.GetType().Name, e.Message);
                                m_StartupParameterErrors.Add(errMsg);
                            }

                        }
                        // The saved reset treatment is restored only after every key has been
                        // applied.
                        DataHubConnectionController.Instance.ResetConnectionTreatment = savedResetConnectionTreatment;
                        // Messages are traced as no-dialog warnings first, then warnings, then
                        // errors; none of these lists is cleared in this method, so each pass also
                        // traces whatever they already held.
                        foreach (string warnMsg in m_StartupParameterWarningsNoDialog)
                        {
                            Trace.TraceWarning(warnMsg, true);
                        }
                        foreach (string warnMsg in m_StartupParameterWarnings)
                        {
                            Trace.TraceWarning(warnMsg, true);
                        }
                        foreach (string errorMsg in m_StartupParameterErrors)
                        {
                            Trace.TraceError(errorMsg, true);
                        }
                        // The state only advances from Loading to Loaded; a first call made in any
                        // other state leaves it unchanged.
                        if (m_ServerDependentInitializationState ==
                            ServerDependentInitializationState.StartupParameters_Loading)
                        {
                            m_ServerDependentInitializationState =
                                ServerDependentInitializationState.StartupParameters_Loaded;
                        }
                    }
                } finally
                {
                    // Releasing the lock in finally means an exception cannot leave it at 1, which
                    // would make every later call return without doing anything.
                    Interlocked.Exchange(ref m_ProcessStartupParametersLock, 0);
                }
            }
        }

        #endregion StartupParameters


        #region Branding

        /// <summary>
        /// Read Branding data only if a connection is to be established in this run of the application.
        /// </summary>
        void ReadBrandingData()
        {
            // Both are reset before any request so that no stale branding is visible while the
            // callback chain runs.
            ViewModel.BrandingData = null;
            m_BrandingDataAndLoginPageLoaded = false;
            // A request is sent only when the connection settings are OK; otherwise the callback
            // is invoked directly with NotFound so the chain still goes on to the default branding
            // and login page.
            if (DataHubConnectionController.Instance.ConnectionSettingsResult ==
                DataHubConnectionController.ConnectionResult.OK)
            {
                // The organization is taken straight from InitParams, not from the controller, and
                // is null when that parameter was not given.
                string organization = InitParams.ContainsKey("organization") ?
                    InitParams["organization"] : null;
                // string.Format writes the null values as empty text and inserts values without
                // encoding, e.g. organization "North" and folder "Blue" give
                // "organization=North&area=&project=&folder=Blue".
                string args = string.Format("organization={0}&area={1}&project={2}&folder={3}",
                    organization, null, null, InitParamSettings.BrandingFolder);
                DataHubConnectionController.ReadXMLFromURL("WebView/GetBrandingData.dhreq",
                    args, ReadBrandingData_Callback, null, true);
            }
            else
            {
                ReadBrandingData_Callback(this, null, HttpStatusCode.NotFound, null);
            }
        }

        /// <summary>
        /// Finishes the first step of the branding chain and always goes on to ReadBrandedLoginPage
        /// with a non-null Branding, whatever the request returned.
        /// </summary>
        void ReadBrandingData_Callback(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // A NotFound status or an empty body means there is no branding; the trace differs
            // only in whether a branding folder had been asked for.
            if (statusCode == HttpStatusCode.NotFound || string.IsNullOrEmpty(result))
            {
                if (string.IsNullOrEmpty(InitParamSettings.BrandingFolder))
                {
                    Trace.TraceInformation("There is no branding information.", true);
                }
                else
                {
                    Trace.TraceWarning(string.Format("The Branding folder '{0}' was specified, but it does not contain the necessary branding information.",
                        InitParamSettings.BrandingFolder), true);
                }
            }
            else
            {
                try
                {
                    // The response is expected as a base folder path on the first line followed by
                    // the branding XAML, e.g. "Branding/Blue\n<Branding .../>"; splitting into at
                    // most two parts lets the XAML keep its own line breaks, and a body without a
                    // newline makes resultArray[1] throw, which the catch turns into a warning.
                    string[] resultArray = result.Split(new char[] { '\n' }, 2);
                    string baseUriPath = resultArray[0];
                    string xaml = resultArray[1];
                    // The XAML is parsed from its UTF-8 bytes, and a parse error is caught below
                    // and reported as a warning.
                    object brandingXaml = System.Windows.Markup.XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(xaml)));
                    if (brandingXaml is Branding)
                    {
                        Trace.TraceInformation("Branding information successfully loaded.", true);
                        ViewModel.BrandingData = brandingXaml as Branding;

                        // SourceFolder comes from the first line of the response and is the base
                        // against which the login page and image paths are resolved later.
                        ViewModel.BrandingData.SourceFolder = baseUriPath;
                    }
                    else
                    {
                        Trace.TraceWarning("Branding information is not valid. Xaml is not of type Branding.", true);
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceWarning(string.Format("Unable to load branding information. Exception: {0}",
                        e.ToString()), true);
                }
            }

            // A default Branding replaces a missing or invalid one, so later steps and bindings
            // always have an object to work with.
            if (ViewModel.BrandingData == null)
            {
                ViewModel.BrandingData = new Branding();
            }

            ReadBrandedLoginPage(ViewModel.BrandingData);
        }

        void ReadBrandedLoginPage(Branding branding)
        {
            m_BrandingDataAndLoginPageLoaded = false;
            // The login page is looked for as LoginPage.xaml inside the branding's SourceFolder;
            // with no folder, the callback runs directly with NotFound and the default login page
            // is used.
            if (!string.IsNullOrEmpty(branding?.SourceFolder))
            {
                DataHubConnectionController.ReadXMLFromURL(Path.Combine(branding.SourceFolder, "LoginPage.xaml"), null,
                    ReadBrandedLoginPage_Callback, null, true);
            }
            else
            {
                ReadBrandedLoginPage_Callback(this, null, HttpStatusCode.NotFound, null);
            }
        }

        /// <summary>
        /// Parses the branded login page and passes it on, or passes null when it is absent or
        /// unusable, so ApplyBrandingAndLoginPage picks the default page.
        /// </summary>
        void ReadBrandedLoginPage_Callback(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            object brandedLoginPage = null;
            // Only NotFound counts as no page; any other status goes to parsing, and a null body
            // there throws in GetBytes and ends as a warning with no branded page.
            if (statusCode == HttpStatusCode.NotFound)
            {
                Trace.TraceInformation("There is no branded LoginPage (or no BrandingData).", true);
            }
            else
            {
                try
                {
                    brandedLoginPage = System.Windows.Markup.XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(result)));
                    // A result that is not a FrameworkElement is still passed on below, but the
                    // as-cast turns it into null, so the default page is used.
                    if (!(brandedLoginPage is FrameworkElement))
                    {
                        Trace.TraceWarning("Unable to use branded LoginPage because it is not a valid FrameworkElement.", true);
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceWarning(string.Format("Unable to load branded LoginPage Xaml. Exception: {0}",
                        e.ToString()), true);
                }
            }
            ApplyBrandingAndLoginPage(brandedLoginPage as FrameworkElement);
            // The state reaches Branding_Loaded only after ApplyBrandingAndLoginPage returns; if
            // that throws because the default login page is broken, the state stays where it was.
            m_ServerDependentInitializationState = ServerDependentInitializationState.Branding_Loaded;
        }
        /// <summary>
        /// Load BrandingData and instantiate LoginPage either from 
        /// branded LoginPage or default LoginPage from App.xaml.
        /// </summary>
        /// <param name="loginPage">May be null.</param>
        void ApplyBrandingAndLoginPage(FrameworkElement loginPage)
        {
            // The connect tab gets the branding data before the login page is chosen, so the page
            // placed in it later can bind to that data, except where a DataContext is set
            // directly, as for the DataHubConnection element below.
            ConnectTab.DataContext = ViewModel.BrandingData;
            DataHubConnection dataHubConnection = null;
            bool hasBranding = false;

            if (loginPage != null)
            {
                // A branded page is used only if the search finds a DataHubConnection element in
                // it, and hasBranding records that it did.
                dataHubConnection = loginPage.FindVisualChild<FrameworkElement>(typeof(DataHubConnection), null) as DataHubConnection;
                hasBranding = (dataHubConnection != null);

                if (dataHubConnection == null)
                {
                    Trace.TraceWarning("Unable to use branded LoginPage because it does not include a DataHubConnection element.", true);
                }
                else
                {
                    Trace.TraceInformation("Branded LoginPage includes a DataHubConnection element.", true);
                }
            }

            if (dataHubConnection == null)
            {
                // The default page is a ContentControl styled with the DefaultLoginPage resource,
                // and ApplyTemplate builds its template first so that the search below can find
                // the DataHubConnection element inside it.
                loginPage = new ContentControl();
                loginPage.Style = Application.Current.Resources["DefaultLoginPage"] as Style;
                loginPage.ApplyTemplate();
                dataHubConnection = loginPage.FindVisualChild<FrameworkElement>(typeof(DataHubConnection), null) as DataHubConnection;
                if (dataHubConnection == null)
                {
                    // A default page without that element cannot be replaced by anything else, so
                    // this exception leaves the method before any login page is attached or the
                    // loaded flag is set.
                    throw new Exception("Unable to load default LoginPage: DataHubConnection element is missing.");
                }
            }

            // The connection element binds to the controller singleton rather than to the branding
            // data of the tab.
            dataHubConnection.DataContext = DataHubConnectionController.Instance;
            // Invoking an empty delegate at DataBind priority on the element's dispatcher waits
            // until work queued earlier at that priority or higher has run, so the bindings
            // created by the DataContext change are in place before the element is attached to the
            // controller.
            dataHubConnection.Dispatcher.Invoke(new Action(delegate { }),
                DispatcherPriority.DataBind); // Enable binding during this process.

            // The page is stored before SetBrandingDataDynamicProperties runs because that method
            // searches this field for images to fix.
            m_BrandedLoginPage = loginPage;

            SetBrandingDataDynamicProperties();
            SetApplicationTitle();
            // The controller receives the connection element of whichever page was chosen, branded
            // or default.
            DataHubConnectionController.Instance.AttachDataHubConnection(dataHubConnection);
            try
            {
                Trace.TraceInformation(string.Format("Replacing ConnectTab.Content with {0} login page.",
                    (hasBranding) ? "branded" : "default"), true);
                // A failure to show the page is only traced; the flag below is still set to true,
                // so the page counts as loaded even if the tab kept its old content.
                ConnectTab.Content = m_BrandedLoginPage;
                ConnectTab.UpdateLayout();
                Trace.TraceInformation("ConnectTab.Content successfully replaced.", true);
            }
            catch (Exception e)
            {
                Trace.TraceWarning(string.Format("Unable to replace ConnectTab.Content: {0}",
                    e.Message), true);
            }
            m_BrandingDataAndLoginPageLoaded = true;
        }

        void SetBrandingDataDynamicProperties()
        {
            // After ReadBrandingData_Callback the branding data is never null, so this check only
            // matters if the method is reached by another path.
            if (ViewModel.BrandingData != null)
            {
                // Apply localized strings.
                ViewModel.BrandingData.Strings = Application.Current.Resources["localizedStrings"] as Valrotia.DataHubWebView.Resources.TextStrings;
                // The notices and the version come from resources and assembly data, not from the
                // branding XAML, so they are the same for every branding.
                ViewModel.BrandingData.SetCopyrightNotice(ResourceManagerHelper.GetResourceTextString("LABEL_About_CopyrightNotice"));
                ViewModel.BrandingData.SetPatentNotice(ResourceManagerHelper.GetResourceTextString("LABEL_About_PatentNotice"));
                ViewModel.BrandingData.SetVersion(AssemblyHelper.GetFormattedVersionAndBuildDate(true));

                // SourceFolder is non-empty only if branding was successfully loaded by ReadBrandingData_Callback().
                if (!string.IsNullOrEmpty(ViewModel.BrandingData.SourceFolder))
                {
                    // Each Image in the stored login page gets its source rebuilt against the
                    // branding, which covers relative paths written in branded XAML.
                    if (m_BrandedLoginPage != null && m_BrandedLoginPage is FrameworkElement)
                    {
                        var brandingImages = (m_BrandedLoginPage as FrameworkElement).FindAllVisualChildren<FrameworkElement>(typeof(Image), null, true);
                        foreach (var brandingImage in brandingImages)
                        {
                            AdjustBrandingImageSource(ViewModel.BrandingData, brandingImage as Image);
                        }
                    }

                    ViewModel.BrandingData.SetImageUrls();
                }

                // The logo hyperlink properties are set for both loaded and default branding.
                SetLogoHyperlinkButtonProperties();
            }
        }

        /// <summary>
        /// <para>DataHubHelper.AsyncLoadImage() fails if image properties are not absolute.</para>
        /// <para>Note: images will not load into controls if Source is set to a Uri (even though it works
        /// for ImageSource) from Xaml defined in external files.  Any Uri relatives must have the Scheme,
        /// Host & Port added on, so the Images will only work for the Scheme, Host & Port they were fetched 
        /// from.</para>
        /// </summary>
        void AdjustBrandingImageSource(Branding branding, Image image, string imageSource = null)
        {
            // Nothing happens if either argument is null or no source is found; whatever
            // CreateDynamicURL returns must be an absolute URL, because new Uri on a relative
            // string throws UriFormatException.
            if (branding != null && image != null)
            {
                Uri bitmapImageUri = null;
                // If not specified, look for branding image uri at Image.Source and then Image.Tag.
                if (string.IsNullOrEmpty(imageSource))
                {
                    // Source is used only when it is a BitmapImage with a relative UriSource;
                    // otherwise, including when UriSource is absolute, a string Tag is used
                    // instead, and with neither, the image is left as it is.
                    var bitmapImage = image.Source as BitmapImage;
                    if (bitmapImage != null && !bitmapImage.UriSource.IsAbsoluteUri)
                    {
                        // bitmapImage.UriSource is relative to .exe in Xaml, but we don't run the .exe from same folder as the .dhreqs.
                        bitmapImageUri = new Uri(DataHubConnectionController.CreateDynamicURL(
                            branding.GetRootRelativeImageSource(bitmapImage.UriSource.OriginalString)));
                    }
                    else if (image.Tag is string)
                    {
                        bitmapImageUri = new Uri(DataHubConnectionController.CreateDynamicURL(
                            branding.GetRootRelativeImageSource(image.Tag as string)));
                    }
                }
                else
                {
                    // imageSource only needs to be a filename in Branding Folder 
                    bitmapImageUri = new Uri(DataHubConnectionController.CreateDynamicURL(
                            branding.GetRootRelativeImageSource(imageSource)));
                }

                if (bitmapImageUri != null)
                {
                    // The image is loaded asynchronously into its Source property from the
                    // absolute address built above.
                    DataHubHelper.AsyncLoadImage(image, "Source", bitmapImageUri, false);
                }
            }
        }

        #endregion Branding


        /// <summary>
        /// Sets up language support unless the connection settings ended in Error, so both OK and
        /// any other result go ahead.
        /// </summary>
        internal void LoadMiscellaneousStuff()
        {
            if (DataHubConnectionController.Instance.ConnectionSettingsResult !=
                DataHubConnectionController.ConnectionResult.Error)
            {
                DetermineIsAppRunningCloudConfiguration();
                DetermineIsAppRunningFileManager();

                // Pre-load "en-US" to simplify launching Web View in simulation mode
                DemandLoadDefaultLanguageSupportFiles();

                // The four handlers are attached before ReadLanguageSupportFiles is called, so
                // events raised while those files are read are handled.
                ResourceManagerHelper.MissingResource += ResourceManagerHelper_MissingResource;
                ResourceManagerHelper.ResourceFileError += ResourceManagerHelper_ResourceFileError;
                ResourceManagerHelper.LanguageContentChanged += ResourceManagerHelper_LanguageContentChanged;
                ResourceManagerHelper.UICultureChanged += ResourceManagerHelper_UICultureChanged;
                ReadLanguageSupportFiles();
            }
        }
    }
}
