namespace Valrotia.DataHubWebView
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Device.Location;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Security.Cryptography;
    using System.Web;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Xml.Serialization;
    using System.IO.IsolatedStorage;
    using Valrotia.DataHubWebView.Controls;
    using Valrotia.DataHubWebView.Diagnostics;
    using Valrotia.DataHubWebView.Literals;
    using Valrotia.DataHubWebView.Resources;
    using SecureFileValidation;
    using global::DataHubWebView;
    using Scripting.SSharp.Runtime;

    /// <summary>
    /// Interaction logic for DataHubWebViewMain.xaml
    /// </summary>
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, 
                                                        IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, 
                                                        IApplicationData, global::DataHubWebView.IWebViewMain 
    {
        #region Methods

        #region Connection Event Handlers

        private void Connection_ControlAssemblyListLoaded(object sender, FileListEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_ControlAssemblyListLoaded(sender, e)));
                return;
            }

            // We should not proceed if we are still waiting for the permission manager to complete
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // If the list is empty, we have a serious problem, and the user should be so warned!
            if (e.Files.Length == 0)
            {
                var menuChecking = "Unable to load Controls";
                var menuBlock = "The list of Control Assemblies to load is empty. You will not be able to use the program because controls will not work. Contact your administrator.";

                Trace.TraceError(menuBlock, true);
                ShowMessageBoxAsync_OverrideRunSilently(menuChecking, menuBlock, null, DialogIconType.Error, DialogButtons.OK, null, false, null);
            }

            // Issue a read request for each Control assembly
            foreach (string spurl in e.Files)
            {
                // In production, our general connection controller knows exactly how to create a complete URL
                Uri assemblyUri = new Uri(DataHubConnectionController.CreateDynamicURL(spurl), UriKind.Absolute);

                // Issue a request to read the file - might get a cached response
                AsyncReadQueue.AsyncHttpRequest(assemblyUri, null, assemblyUri, ReadAssemblyFromURLCompleted, waitUntilClear: false, expectStream: true);
            }

            AsyncReadQueue.SynchronizationPoint(null, LoadControlAssembliesInProgress);
        }

        /// <summary>
        /// This method is invoked when the read requests for the Control assemblies have been processed. It sets up
        /// a further synchronization point after which the Control assemblies are validated and cached.
        /// </summary>
        /// <param name="sender">The object that initiated the method.</param>
        /// <param name="e">The arguments associated with the method.</param>
        private void LoadControlAssembliesInProgress(object sender, AsyncReadRequestEventArgs e)
        {
            // We have to use a nested read to ensure the asynchronous read upon load will end before we continue with anything else in this method
            AsyncReadQueue.SynchronizationPoint(null, LoadControlAssembliesCompleted);
        }

        private void LoadControlAssembliesCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            // At this point, all the Controls DLLs have been cached. we need to validate them now that they are in the local cache.
            ValidateControlAssemblies();
            // We can cache all the Control assembly types here because We are no longer in an asynchronous method payload.
            AssemblyHelper.CacheAssembliesAndAllTypes();
            OpenInitialPageAfterPageListAndControlListFirstLoaded();
        }

        private void Connection_ScriptListLoaded(object sender, FileListEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_ScriptListLoaded(sender, e)));
                return;
            }

            // We should not proceed if we are still waiting for the permission manager to complete
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // We will create an empty Collection here, which will hold the strings associated with the necessary services yet to be loaded
            if (m_ScriptFilesToBeLoaded == null)
            {
                m_ScriptFilesToBeLoaded = new Collection<string>();
            }
            else
            {
                m_ScriptFilesToBeLoaded.Clear();
            }

            // We will also create an empty List here, which will hold the Script Expressions that are built
            if (m_ApplicationLevelScriptExpressions == null)
            {
                m_ApplicationLevelScriptExpressions = new List<ScriptExpression>();
            }
            else
            {
                // Ensure anything associated with these script expression instances is released
                m_ApplicationLevelScriptExpressions.ToList().ForEach(x => x.Dispose());

                // Then empty the list
                m_ApplicationLevelScriptExpressions.Clear();
            }

            // Issue a read request for each Script file
            foreach (string spurl in e.Files)
            {
                AsyncReadQueue.AsyncHttpRequest(new Uri(DataHubConnectionController.CreateDynamicURL(spurl), UriKind.Absolute), null, spurl, ReadScriptFileCompleted, waitUntilClear: false, expectStream: true);

                m_ScriptFilesToBeLoaded.Add(spurl);
            }
        }

        private void ReadScriptFileCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            // We should not proceed if we are still waiting for the permission manager to complete
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // The UserState is assigned the spurl as the read request is issued, so it can be returned upon completion.
            string spurl = (string)e.UserState;

            if (m_ScriptFilesToBeLoaded.Contains(spurl))
            {
                Trace.TraceInformation(string.Format("Receiving Script file ({0}).", spurl), true);
                m_ScriptFilesToBeLoaded.Remove(spurl);
            }
            else
            {
                Trace.TraceWarning(string.Format("Unexpected Script file ({0}).", spurl), true);
            }

            // Note: From the Silverlight documentation: "You should only evaluate the Error property of WebResponse on the result code of the WebException."
            // That is, you cannot use either file equality to determine if the file processing succeeded, nor can you use the Length property of the file, which
            // may preempt the WebException object.
            if (e.Error == null)
            {
                try
                {
                    string script = new StreamReader(e.Result).ReadToEnd();

                    if (string.IsNullOrWhiteSpace(script))
                    {
                        SayWarning(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailedEmpty_" + ContentItemType.Script.ToString()), spurl));
                    }
                    else
                    {
                        // Create the ScriptExpression instance, which will return all the contained functions as Lambda expressions -- setting the 'isapp' parameter to false,
                        // indicating this is NOT an application-level script.
                        ScriptExpression se = ScriptHelper.CreateScript(this, spurl, script, false);

                        // Assign to the ClientData property the name of the Script function
                        // Strip off the Silverlight and Scripts part
                        if (spurl.StartsWith("/Silverlight/Scripts"))
                        {
                            spurl = spurl.Substring("/Silverlight/Scripts".Length);
                        }

                        // Strip off any leading slash
                        if (spurl.StartsWith("/"))
                        {
                            spurl = spurl.Substring(1);
                        }

                        se.ClientData = spurl;

                        // Find any matching Script file with the same name
                        m_ApplicationLevelScriptExpressions
                            .Where(o => o.ClientData.Equals(se.ClientData, StringComparison.InvariantCultureIgnoreCase))
                            .ToList()
                            .ForEach(o =>
                            {
                                // Remove and dispose the existing one
                                m_ApplicationLevelScriptExpressions.Remove(o);
                                o.Dispose();
                            });

                        // Store what we have created
                        m_ApplicationLevelScriptExpressions.Add(se);
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.GetType().ToString() + ": " + ex.Message + "\n" + ex.StackTrace, true);
                    SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Script.ToString()), spurl));
                }
            }
            else
            {
                SayWarning(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LoadingContentFailed_" + ContentItemType.Script.ToString()), spurl));
            }

            // When we have received everything, we can run the ApplicationLevel Scripts.
            if (m_ScriptFilesToBeLoaded.Count == 0)
            {
                RegisterApplicationLevelScripts();
            }
        }

        /// <summary>
        /// This method is invoked when the Script files have all been Loaded. It runs each
        /// <see cref="ScriptExpression"/> instance once to parse out the intrinsic functions so they can be
        /// called from the Script explorer drop-down, then fires the application events.
        /// </summary>
        private void RegisterApplicationLevelScripts()
        {
            foreach (ScriptExpression se in m_ApplicationLevelScriptExpressions)
            {
                // When enumerating the list, the ClientData field will always be initialized with the spurl 
                string spurl = (string)se.ClientData;

                // Check if there are any errors -- this error can only be from building this ScriptExpression instance and running it. However, it will
                // not encapsulate any errors in calling the individual intrinsic functions nor in the ones they call that trigger errors. They are each
                // trapped within their calling method.
                if (se.CompileException != null)
                {
                    var scriptMessage = string.Format("Unable to create ScriptExpression from script file '{0}' -- compile error:\n{1}", spurl, se.CompileException.Message);
                    Diagnostics.Trace.TraceError(scriptMessage, true);
                    ScriptHelper.Debug(se, ScriptMessageType.CompileError, scriptMessage);
                }
                else
                {
                    ScriptHelper.RunScript(se);

                    if (se.CompileException != null)
                    {
                        var scriptMessage = string.Format("Unable to create ScriptExpression from script file '{0}' -- run-time error:\n{1}", spurl, se.CompileException.Message);
                        Diagnostics.Trace.TraceError(scriptMessage, true);
                        ScriptHelper.Debug(se, ScriptMessageType.RunTimeError, scriptMessage);
                    }
                }
            }

            // Bind the Script expressions onto the tree view
            this.ScriptExplorerScriptExpressions.ItemsSource = m_ApplicationLevelScriptExpressions.OrderBy(se => se.ClientData);

            // Fire the Startup event for the instantiated classes
            RaiseApplicationStartupEvent();

            // Also fire the UserChanged event for the instantiated clases, with the connected user or empty string
            if (!m_ApplicationUserChangedEventAlreadyFired)
            {
                m_ApplicationUserChangedEventAlreadyFired = true;
                ScriptHelper.FireApplicationEvent(this, "Application_UserChanged", DataHubConnectionController.Instance.FullUsername);
            }
        }

        private void ReadAssemblyFromURLCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            // We should not proceed if we are still waiting for the permission manager to complete
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // Note: From the Silverlight documentation: "You should only evaluate the Error property of WebResponse on the result code of the WebException."
            // That is, you cannot use either file equality to determine if the file processing succeeded, nor can you use the Length property of the file, which
            // may preempt the WebException object.
            if (e.Error == null)
            {
                // We will save the file to our local cache here - using the method provided -- we need its bytes.
                // We saw intermiittent problems with the Length property of e.Result.Length != the length in the HTTP request
                // Making a copy here, though, seems to fix the Length problem
                MemoryStream ms = new MemoryStream();
                e.Result.CopyTo(ms);
                byte[] assemblyBytes = ms.ToArray();

                if (assemblyBytes.Length != 0)
                {
                    try
                    {
                        SaveControlAssembly(e.UserState as Uri, assemblyBytes);
                    }
                    catch (Exception)
                    {
                        Trace.TraceWarning(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ControlAssemblyLoadFailed"), e.UserState), true);
                    }
                }
            }
            else
            {
                string errorMessage = e.Error.Message;
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ControlAssemblyReadFailed"), e.UserState, errorMessage), StatusType.FileIO);
            }
        }

        private string AssemblyCacheFolder
        {
            get
            {
                // It is necessary to store them someplace we know about
                string companyName = "Lormelin";
                string host = DataHubConnectionController.Instance.Host;
                int port = DataHubConnectionController.Instance.WebPort;
                string cacheLocation = Environment.ExpandEnvironmentVariables(string.Format(@"%AppData%\{0}\Cache\{1}_{2}\ControlAssemblies", companyName, host, port));
                return cacheLocation;
            }
        }

        /// <summary>
        /// Saves the specified assembly to the assembly cache on this machine. If it cannot be cached, a warning trace is emitted.
        /// </summary>
        /// <param name="uri">The source of the assembly.</param>
        /// <param name="content">The bytes of the assembly.</param>
        private void SaveControlAssembly(Uri uri, byte[] content)
        {
            string assemblyCache = AssemblyCacheFolder;

            // Now save to that folder
            string targetFilename = Path.Combine(assemblyCache, Path.GetFileName(uri.LocalPath));

            try
            {
                // The folder may not exist yet
                if (!Directory.Exists(assemblyCache))
                {
                    Directory.CreateDirectory(assemblyCache);
                }

                File.WriteAllBytes(targetFilename, content);
            }
            catch (Exception)
            {
                TraceWarning("Could not cache assembly: " + targetFilename);
            }
        }

        private void ValidateControlAssemblies()
        {
            string assemblyCache = AssemblyCacheFolder;
            string[] filenames = Directory.GetFiles(assemblyCache, "*.dll");
            string persistedSettingsFilename = Path.Combine(assemblyCache, "settings.xml");

            // Import the persisted settings read from a special directory in the user's profile to a configuration class
            SecureFileProcessor settings = ReadConfigFile<SecureFileProcessor>(persistedSettingsFilename);

            // If we did not get an import properly, just create default settings
            // -- so each DLL will be queued for validation
            if (settings == null)
            {
                settings = new SecureFileProcessor();
            }

            // Create a validator working on these settings
            SecureFileValidator validator = new SecureFileValidator(settings);

            // Supply each file to the validator and let it accumulate the files it needs to validate
            foreach (string filename in filenames)
            {
                settings.Add(filename);
            }

            // When running in the debugger, the developer may choose to skip validation
            bool proceedWithValidation = true;

            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Check the files first, so the developer can decide whether to continue validation if any are unacceptable
                validator.Validate(false, true, null);

                if (validator.AreAnyFilesUnacceptable())
                {
                    // While in debug mode, we cannot achieve a 'silent' mode, so warn the developer who is debugging this code.

                    // let us user decide 
                    string messageBoxText = "File validation reports at least one DLL is rejected, unauthorized or unknown. You are running in the debugger and can choose to ignore this condition.\n\nDo you want to ignore file validation?";
                    string caption = string.Format("Secure File Validation");

                    if (MessageBox.Show(messageBoxText, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        proceedWithValidation = false;
                    }
                }
            }

            if (proceedWithValidation)
            {
                MainWindow parent = Window.GetWindow(this) as MainWindow;
                validator.Validate(true, false, parent);
            }

            // At this point, the file validator has succeeded or may not have had to do anything, so persist the settings before allowing this control to run.
            WriteConfigFile(settings, persistedSettingsFilename);

            // Just before leaving, the DLLs may consist of new or updated content, so add to the loaded assemblies that don't already exist
            // -- update the filenames to any new files after validation (which are added to the list of files)
            filenames = Directory.GetFiles(assemblyCache, "*.dll");

            // Now we can create the assemblies in the cache (and they have been invalidated if not passing)        
            foreach (string filename in filenames)
            {
                try
                {
                    Assembly asm = Assembly.Load(File.ReadAllBytes(filename));

                    // Only add the assembly if it is not already in the list
                    if (!AssemblyHelper.GetControlAssemblies().Contains(asm))
                    {
                        AssemblyHelper.GetControlAssemblies().Add(asm);
                    }
                }
                catch (Exception ex)
                {
                    TraceInformation("Could not validate control assembly: " + filename + ": " + ex.Message);
                }
            }

            m_ControlAssembliesHaveBeenValidated = true;
        }

        /// <summary>
        /// Attempts to read the specified configuration file if it exists.
        /// </summary>
        /// <typeparam name="SettingsType">The required configuration data.</typeparam>
        /// <param name="filename">The file to read the data from.</param>
        /// <returns>The object instance read, or the default of the object instance if not found or not readable.</returns>
        public SettingsType ReadConfigFile<SettingsType>(string filename)
        {
            TextReader reader = null;
            SettingsType retVal = default(SettingsType); // Create a 'null' instance of the type

            if (File.Exists(filename))
            {
                try
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(SettingsType));
                    reader = new StreamReader(filename);

                    if (reader != null)
                    {
                        retVal = (SettingsType)(deserializer.Deserialize(reader));

                        if (retVal == null)
                        {
                            throw new InvalidDataException("Invalid content in configuration file: " + filename);
                        }
                    }
                    else
                    {
                        throw new FileNotFoundException("Could not read configuration file: " + filename);
                    }
                }
                catch (Exception ex)
                {
                    TraceError("Could not read configuration: " + typeof(SettingsType).Name + ": " + filename + ": " + ex.Message);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
            else
            {
                TraceInformation("Could not read configuration: " + typeof(SettingsType).Name + ": " + filename + ": " + "File does not exist");
            }

            return retVal;
        }

        /// <summary>
        /// Writes the specified configuration file, defaulting to attribute overrides of null.
        /// </summary>
        /// <typeparam name="SettingsType">The configuration data class.</typeparam>
        /// <param name="settings">The configuration settings to write.</param>
        /// <param name="filename">The fully qualified path to write to.</param>
        /// <returns>True if the write succeeds.</returns>
        public bool WriteConfigFile<SettingsType>(SettingsType settings, string filename)
        {
            string reason;
            return WriteConfigFile(settings, filename, out reason);
        }

        /// <summary>
        /// Writes the configuration file in XML specified by the object instance, without attribute overrides.
        /// </summary>
        /// <typeparam name="SettingsType">The expected object type to be serialized.</typeparam>
        /// <param name="settings">The object instance to serialize.</param>
        /// <param name="filename">The full path to the storage for the settings parameter.</param>
        /// <param name="reason">Receives the error message if the write fails.</param>
        /// <returns>True if the configuration file was sucessfully written.</returns>
        public bool WriteConfigFile<SettingsType>(SettingsType settings, string filename, out string reason) 
        {
            return WriteConfigFile(settings, filename, null, out reason);
        }

        /// <summary>
        /// Writes the configuration file in XML specified by the object instance, including any specified attribute overrides.
        /// </summary>
        /// <typeparam name="SettingsType">The expected object type to be serialized.</typeparam>
        /// <param name="settings">The object instance to serialize.</param>
        /// <param name="filename">The full path to the storage for the settings parameter.</param>
        /// <param name="attributeOverrides">If the object has attributes to be hidden or overridden, this class defines them.</param>
        /// <param name="reason">Receives the error message if the write fails.</param>
        /// <returns>True if the configuration file was sucessfully written.</returns>
        public bool WriteConfigFile<SettingsType>(SettingsType settings, string filename, XmlAttributeOverrides attributeOverrides, out string reason)
        {
            TextWriter writer = null;
            bool retVal = false;
            reason = null;

            try
            {
                // Magically create a serializer using the attribute overrides
                if (attributeOverrides == null)
                {
                    attributeOverrides = new XmlAttributeOverrides();
                }

                XmlSerializer serializer = new XmlSerializer(typeof(SettingsType), attributeOverrides);
                writer = new StreamWriter(filename);
                serializer.Serialize(writer, settings);
                retVal = true;
            }
            catch (Exception ex)
            {
                reason = ex.Message;
                TraceError("Could not write configuration: " + typeof(SettingsType).Name + ": " + filename + ": " + ex.Message);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }

            return retVal;
        }

        private void Connection_LanguageSupportListLoaded(object sender, FileListEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_LanguageSupportListLoaded(sender, e)));
                return;
            }

            // We should not proceed if we are still waiting for the permission manager to complete
            if (PermissionManagement.AwaitingInitialPermissions())
            {
                return;
            }

            // Issue a read request for each Language Support file
            foreach (string lsurl in e.Files)
            {
                // In production, our general connection controller knows exactly how to create a complete URL
                Uri fileUri = new Uri(DataHubConnectionController.CreateDynamicURL(lsurl), UriKind.Absolute);

                // Issue a request to read the file - might get a cached response
                AsyncReadQueue.AsyncHttpRequest(fileUri, fileUri, ReadLanguageSupportFileFromURLCompleted);
            }
        }

        private void ReadLanguageSupportFileFromURLCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            // The UserState is assigned the same Uri passed in above
            Uri uri = e.UserState as Uri;

            // Note: From the Silverlight documentation: "You should only evaluate the Error property of WebResponse on the result code of the WebException."
            // That is, you cannot use either file equality to determine if the file processing succeeded, nor can you use the Length property of the file, which
            // may preempt the WebException object.
            if (e.Error == null)
            {
                if (uri != null)
                {
                    ResourceManagerHelper.ProcessLanguageSupportFile(uri, e.Result);
                }
            }
            else
            {
                string errorMessage = e.Error.Message;
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_LanguageSupportFileReadFailed"), uri, errorMessage), StatusType.FileIO);
            }
        }

        private void Connection_ConnectionSucceeded(object sender, DataHubConnectionEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_ConnectionSucceeded(sender, e)));
                return;
            }

            ScriptHelper.SetDynamicVariable("WV.IsConnected", true, true);
            ScriptHelper.SetDynamicVariable("WV.IsCloudConfiguration", DataHubConnectionController.Instance.IsAppRunningCloudConfiguration, true);

            // This message may have not changed
            Diagnostics.Trace.TraceConnectionStatus(e.Message, Diagnostics.Trace.TraceMessageSeverity.Information);

            // Change the connection indicator in the grid upper-right corner
            RefreshConnectionStatusIndicator();

            // Only check the session integrity once the initial login is complete
            if (ViewModel.InitialLoginIsComplete)
            {
                DataHubConnectionController.Instance.CheckHttpSessionIntegrity(true);
            }

            ShowConnectionFailedAdornments(false, null);
        }

        private void Connection_ConnectionFailed(object sender, DataHubConnectionEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_ConnectionFailed(sender, e)));
                return;
            }

            var isFalseObj = ScriptHelper.GetDynamicVariable("WV.IsConnected");

            // Show the ConnectionFailure Adorner/Notification if:
            // the failure has not already been reflected, or;
            // WV.IsConnected is not a bool (so it has been set to null in a script), or;
            // WV.IsConnected is true, or the connection controller still reports being connected.
            if (!m_UseTest_ConnectionFailureAlreadyReflected || !(isFalseObj is bool) || (bool)isFalseObj || DataHubConnectionController.Instance.IsConnected)
            {
                ScriptHelper.SetDynamicVariable("WV.IsConnected", false, true);

                // This message may have not changed
                Diagnostics.Trace.TraceConnectionStatus(e.Message, Diagnostics.Trace.TraceMessageSeverity.Error);

                // Change the connection indicator in the grid upper-right corner
                RefreshConnectionStatusIndicator();

                ShowConnectionFailedAdornments(true, e.Message);
            }
        }

        private void Connection_ConnectionIntegrityConfirmed(object sender, StatusEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_ConnectionIntegrityConfirmed(sender, e)));
                return;
            }

            ScriptHelper.SetDynamicVariable("WV.IsConnected", true, true);

            // If we are called by this event, the connection has been re-established. No need to display to the user here, nor to preempt
            // the Connection_ConnectionSucceeded method.

            // Change the connection indicator in the grid upper-right corner
            RefreshConnectionStatusIndicator();
            ShowConnectionFailedAdornments(false, null);
        }

        private void ShowConnectionFailedAdornments(bool show, string errorMessage = null)
        {
            if (show)
            {
                // Only show it once
                if (!m_ConnectionFailedAdornmentsVisible)
                {
                    // Render a hatch error on top of the page
                    this.DrawingSurface.ConnectionFailureNotificationCanvas.Background = AnimationHelper.CreateHatchBrush((Color)Application.Current.Resources["ThemeErrorFillColor"], Colors.Transparent);

                    // Also show a dialog box if the option is turned on
                    if (Literals.DataHub.DataPoint.Options.ShowWaitDialogOnConnectionFailure)
                    {
                        string caption = string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ConnectionFailed"), ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"), errorMessage);
                        ShowWaitDialog(GetApplicationTitle(), caption);
                    }

                    m_ConnectionFailedAdornmentsVisible = true;
                }
            }
            else if (m_ConnectionFailedAdornmentsVisible)
            {
                // Remove the hatch from the page
                this.DrawingSurface.ConnectionFailureNotificationCanvas.Background = new SolidColorBrush(Colors.Transparent);

                // Also close the wait dialog if it's open (since we don't know exactly that it initiated, we have to test for its existince)
                CloseWaitDialog();

                m_ConnectionFailedAdornmentsVisible = false;
            }
        }

        private void Connection_ConnectionDataError(object sender, DataHubDataErrorEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_ConnectionDataError(sender, e)));
                return;
            }

            // Also assume that if the DataHub returns one of these two types, that it has retained session control over the client,
            // so issue a request to close it.
            // Error - response code: 27 response message: INVALID_SESSION_COOKIE
            // Error - response code: 23 response message: TIMED_OUT 
            if (e.DataHubStatusCode == 23 || e.DataHubStatusCode == 27)
            {
                RenderStatusMessage(e.Message, StatusType.Connection, StatusSeverity.Error, false);
            }
            else
            {
                RenderStatusMessage(e.Message, StatusType.Connection, StatusSeverity.Error, true);
            }
        }

        private void Connection_ConnectionNoLicense(object sender, DataHubConnectionEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_ConnectionNoLicense(sender, e)));
                return;
            }

            RenderStatusMessage(e.Message, StatusType.Connection, StatusSeverity.Error, false);

            // Display a modal dialog too -- because this can happen while debugging the application
            string caption = string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ConnectionNoLicense"), ResourceManagerHelper.GetResourceTextString("TITLE_DataHubProductName"), e.Message);
            ShowPopupDialog(GetApplicationTitle(), caption, null, DialogIconType.Error);
        }

        private void Connection_StatusChanged(object sender, StatusEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_StatusChanged(sender, e)));
                return;
            }

            const bool SUPPRESS = true;

            RenderStatusMessage(e.Message, StatusType.Connection, e.Severity, SUPPRESS);
        }

        private void Connection_MessageReceived(object sender, DataHubMessageEventArgs e)
        {
            // If we are on a different thread, set up to re-invoke on the main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((Action)(() => Connection_MessageReceived(sender, e)));
                return;
            }

            switch (e.Verb)
            {
                case "EventNotification":
                    {
                        ProcessMessageEventNotification(e.Arguments[0], e.Arguments.Skip(1).ToArray());
                        break;
                    }

                case "ShowMessage":
                    {
                        string text = "default";

                        if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0]))
                        {
                            text = e.Arguments[0];
                        }

                        string caption = "Message from Server";

                        if (e.Arguments != null && e.Arguments.Length > 1 && !string.IsNullOrEmpty(e.Arguments[1]))
                        {
                            caption = e.Arguments[1];
                        }

                        DialogIconType icon = DialogIconType.Information;

                        if (e.Arguments != null && e.Arguments.Length > 2 && !string.IsNullOrEmpty(e.Arguments[2]))
                        {
                            Enum.TryParse(e.Arguments[2], out icon);
                        }

                        ShowMessageBox(caption, text, null, icon);
                        break;
                    }

                case "domains":
                    {
                        List<string> domains;

                        if (InitParamSettings.DefaultDomains == null)
                        {
                            domains = new List<string>(e.Arguments);
                        }
                        else
                        {
                            domains = InitParamSettings.DefaultDomains.ToList();
                        }

                        domains.Insert(0, e.Verb);

                        // Inject the response from the server to the singleton DataHubAPI subsystem
                        Valrotia.DHWebViewNetAPI.DataHubAPI.getConnector().processDomainListResponse(domains.ToArray());

                        break;
                    }

                default:
                    {
                        // Ignore everything else
                        break;
                    }
            }
        }

        private void Connection_IpAddressMismatchDetected(object sender, DataHubConnectionEventArgs e)
        {
            // Start a new HTTP session to reconnect
            DataHubConnectionController.Instance.StartNewHttpSession(false,
                DataHubConnectionController.DataConnectionAction.CloseAndReset,
                "IP address mistmatch detected");
        }

        #endregion

        /// <summary>
        /// Assigns the default banner pages when banners are enabled on the current canvas, otherwise clears them.
        /// </summary>
        public void SetDefaultBanners()
        {
            if (EditCanvas.AreBannersEnabled)
            {
                m_BannerPageConfigTop = FindPageByUrl(InitParamSettings.DefaultTopBannerPageName, false);
                m_BannerPageConfigBottom = FindPageByUrl(InitParamSettings.DefaultBottomBannerPageName, false);
                m_BannerPageConfigLeft = FindPageByUrl(InitParamSettings.DefaultLeftBannerPageName, false);
                m_BannerPageConfigRight = FindPageByUrl(InitParamSettings.DefaultRightBannerPageName, false);
            }
            else
            {
                m_BannerPageConfigTop = null;
                m_BannerPageConfigBottom = null;
                m_BannerPageConfigLeft = null;
                m_BannerPageConfigRight = null;
            }
        }

        /// <summary>
        /// Sets the default banners and opens the default start page if it exists and may be viewed.
        /// </summary>
        public void PrepareOpenDefaultPage()
        {
            WebViewCommand bannersCommand = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_Banners_SetDefaultBanners"];

            if (bannersCommand.CanExecute(null))
            {
                bannersCommand.Execute(null);
            }

            PageConfig startPage = FindPageByUrl(InitParamSettings.DefaultPageName, false);

            if (startPage == null)
            {
                string message = string.Format("Start page '{0}' does not exist.", InitParamSettings.DefaultPageName);
                Trace.TraceWarning(message, true);
                SayError(message);
                CheckResetInitialBlankPage();
                return;
            }

            if (IsPageViewable(startPage))
            {
                startPage.PageData = InitParamSettings.PageData;

                WebViewCommand openPageCommand = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_OpenPage"];

                if (openPageCommand.CanExecute(startPage))
                {
                    openPageCommand.Execute(startPage);
                }
            }
        }

        #endregion
    }
}
