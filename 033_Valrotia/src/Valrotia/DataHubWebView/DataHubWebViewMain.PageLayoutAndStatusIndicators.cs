/*
 * Loads a saved page layout from a server response and shows its load, connection, user and page
 * state in the status bar indicators. ReceivedNewLayout checks the XML root, maps its Version
 * attribute to a versioned XAML namespace and loads it with XamlReader. It upgrades the result to
 * the current InterfaceLayout and replaces every control config with a copy rebuilt from its
 * prototype. It then applies the layout to the main drawing surface or to a banner slot. The three
 * Refresh methods rebuild each indicator's icon and tooltip rows from the view model, the
 * connection controller and the permission data. ReceivedNewLayout and SetApplicationTitle both
 * end by calling RefreshPageStatusIndicator so the page icon matches the newly applied layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : System.Windows.Controls.UserControl, Valrotia.DataHubWebView.Controls.IApplication, Valrotia.DataHubWebView.Controls.IApplicationConnection, Valrotia.DataHubWebView.Controls.IApplicationUserSettings, Valrotia.DataHubWebView.Controls.IApplicationMappingServices, Valrotia.DataHubWebView.Controls.IApplicationOptions, Valrotia.DataHubWebView.Controls.IApplicationDiagnostics, Valrotia.DataHubWebView.Controls.IApplicationData, global::DataHubWebView.IWebViewMain, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Callback for a page layout request; callbackData must be a PageConfigAndBannerPosition.
        /// BannerPosition.None means the layout replaces the main page, and only then are the
        /// title, the load state and m_LoadPageRequested touched. Any other value places the layout
        /// in a banner slot without changing the main page state. Every failure inside the try,
        /// including XAML parse errors and schema mismatches, is logged and shown through SayError
        /// rather than rethrown.
        /// </summary>
        private void ReceivedNewLayout(object sender, string result, System.Net.HttpStatusCode statusCode, object callbackData)
        {
            // The root element of a saved page must declare exactly this namespace; any other
            // value is rejected before the version is read.
            const string LayoutNamespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure";
            // Filled with the schema version, dots turned into underscores, to choose the
            // versioned class set that XamlReader loads into.
            const string VersionedNamespaceFormat = "clr-namespace:Valrotia.DataHubWebView.Versioned.Version_{0};assembly=DataHubWebViewApplicationInfrastructure";
            // Newest schema this code loads; any parsed version above it is reported as saved by a
            // newer application instead of as invalid.
            const string CurrentSchemaVersion = "2.0";

            // Layouts that arrive before the initial permissions are known are dropped here,
            // before the wait cursor is set.
            if (PermissionManagement.AwaitingInitialPermissions())
                return;

            SetApplicationCursor(System.Windows.Input.Cursors.Wait);

            // The request context travels through the HTTP call as callbackData and tells which
            // file was asked for and where it goes.
            PageConfigAndBannerPosition request = callbackData as PageConfigAndBannerPosition;
            if (request == null)
                throw new Exception(string.Format("Invalid callbackData. 'PageConfigAndBannerPosition' expected. '{0}' received.", callbackData.GetType().Name));

            PageConfig pageConfig = request.PageConfig;
            BannerPosition bannerPosition = request.BannerPosition;
            // Recorded before any check, so a failed load still updates PageReceived.
            ViewModel.PageInfo.PageReceived = DateTime.Now;

            // A non-OK response ends processing here; the body is never parsed.
            if (statusCode != System.Net.HttpStatusCode.OK)
            {
                SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_OpeningPageFailed"), pageConfig.FileName));
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_PageFailedToLoad"), pageConfig.FileName));
                // When smart explorer navigation is on and the pages tab is shown in design mode,
                // the page explorer is opened so the user can pick another page.
                if (Valrotia.DataHubWebView.Literals.Configuration.UI.Explorer.UseSmartExplorerNavigation && ShowPagesTabInDesignMode)
                {
                    global::DataHubWebView.WebViewCommand command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewPageExplorer"];
                    if (command.CanExecute(null))
                        command.Execute(null);
                }
                // A failed banner load leaves the main page's load state alone; only a main page
                // load resets the wait dialog and blank-page state.
                if (bannerPosition == BannerPosition.None)
                    ResetPageLoadState();
                return;
            }

            SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_OpeningPageSucceeded"), pageConfig.FileName));
            StringReader stringReader = new StringReader(result);
            try
            {
                XmlReader xmlReader = XmlReader.Create(stringReader);
                // Read() moves the reader to the first node, which is expected to be the root
                // element; a declaration or comment first would leave rootName unmatched and throw
                // below.
                if (!xmlReader.Read())
                    throw new XmlException("XmlReader is unable to load saved Page.");

                string rootName = xmlReader.LocalName;
                // Both root names are accepted, while the error text names only InterfaceLayout.
                if (rootName != "InterfaceLayout" && rootName != "PageLayout")
                    throw new XmlException(string.Format("Unexpected root element in saved Page (expected='{0}'; actual='{1}').", "InterfaceLayout", rootName));

                // The namespace is looked up through the root's own prefix, so the prefix is what
                // the regex rewrite below targets.
                string prefix = xmlReader.Prefix;
                string rootNamespace = xmlReader.LookupNamespace(prefix);
                if (rootNamespace != LayoutNamespace)
                    throw new XmlException(string.Format("Unexpected xmlns for InterfaceLayout element (expected='{0}'; actual='{1}').", LayoutNamespace, rootNamespace));

                // An absent Version attribute yields null, which falls through to the default case
                // and is reported as missing or invalid.
                string version = xmlReader.GetAttribute("Version");
                string appVersion = xmlReader.GetAttribute("AppVersion");
                if (string.IsNullOrEmpty(appVersion))
                    appVersion = "?";

                string versionedNamespace;
                bool isOlderSchema = false;
                // Each listed version maps to its own versioned namespace. For example, "1.4"
                // becomes Version_1_4, while "2.0" becomes Version_2_0 and does not set
                // isOlderSchema.
                switch (version)
                {
                    case "0.9":
                    case "0.91":
                    case "0.92":
                    case "1.0":
                    case "1.1":
                    case "1.2":
                    case "1.3":
                    case "1.4":
                        isOlderSchema = true;
                        versionedNamespace = string.Format(VersionedNamespaceFormat, version.Replace('.', '_'));
                        break;
                    case "2.0":
                        versionedNamespace = string.Format(VersionedNamespaceFormat, version.Replace('.', '_'));
                        break;
                    default:
                        // Unknown versions: TryParse leaves 0 on failure, so null or non-numeric
                        // text reaches the invalid-version XmlException. A number above 2.0, such
                        // as "2.5", gets the incompatibility message instead.
                        double parsedVersion;
                        double.TryParse(version, out parsedVersion);
                        if (parsedVersion > double.Parse(CurrentSchemaVersion))
                            throw new Exception(string.Format("Page '{0}' is not compatible with this version of the application. The current version of the application is {1} (schema {2}) but the page was saved with version {3} (schema {4}).", pageConfig.FileName, VersionHelper.AppVersion, CurrentSchemaVersion, appVersion, version));
                        throw new XmlException(string.Format("InterfaceLayout Version is missing or invalid (actual='{0}').", version));
                }

                // rootNamespace has already been required to equal LayoutNamespace, which never
                // equals a versioned namespace, so this rewrite runs on every load that gets this
                // far.
                if (rootNamespace != versionedNamespace)
                {
                    // With prefix "v" the pattern matches xmlns:v="..." (spaces allowed before
                    // '='), and every such declaration is rewritten to the versioned namespace so
                    // XamlReader builds the versioned classes.
                    string namespacePattern = "xmlns:" + xmlReader.Prefix + "\\s*=[\"][^\"]*[\"]";
                    string namespaceReplacement = "xmlns:" + xmlReader.Prefix + "=\"" + versionedNamespace + "\"";
                    result = Regex.Replace(result, namespacePattern, namespaceReplacement, RegexOptions.None);
                }

                Valrotia.DataHubWebView.Diagnostics.Trace.TraceInformation(string.Format("Calling XamlReader.Load() with versioned namespace '{0}'.", versionedNamespace), true);
                // A lone &#xD; entity, one not followed by &#xA;, becomes &#xA;. CRLF pairs are
                // left as they are.
                result = Regex.Replace(result, "&#xD;(?!&#xA;)", "&#xA;");
                // The rewritten text is re-encoded as UTF-8 bytes because XamlReader.Load is given
                // a stream here, not the string.
                object loaded = System.Windows.Markup.XamlReader.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(result)));

                InterfaceLayout layout;
                // Every versioned class set is expected to convert itself to the current
                // InterfaceLayout; a loaded object without IVersionedClassConverter is rejected.
                IVersionedClassConverter converter = loaded as IVersionedClassConverter;
                if (converter != null)
                {
                    Valrotia.DataHubWebView.Diagnostics.Trace.TraceInformation("Calling ConvertToCurrent().", true);
                    layout = converter.ConvertToCurrent() as InterfaceLayout;
                }
                else
                {
                    throw new XmlException(string.Format("Loaded object (Type='{0}') does not implement IVersionedClassConverter.", loaded.GetType().FullName));
                }

                string platform = "WPF";
                // Layouts with no platform list are treated as WPF pages: the collection is
                // created if needed and filled from the "WPF" string.
                if (layout.PlatformSupport == null || layout.PlatformSupport.Count == 0)
                {
                    if (layout.PlatformSupport == null)
                        layout.PlatformSupport = new ObservableCollection<InterfaceLayoutPlatform>();
                    layout.PlatformSupport.Clear();
                    InterfaceLayoutPlatform.StringToPlatformSupport(platform).ToList().ForEach(p => layout.PlatformSupport.Add(p));
                }
                // A layout that names other platforms but not WPF is still loaded; the mismatch is
                // only traced as a warning.
                if (!layout.TargetsPlatform(platform))
                    Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(string.Format("Page '{0}' may not be compatible with this application because it does not target {1}.", pageConfig.FileName, platform), false);

                layout.FileName = pageConfig.FileName;
                layout.FullPath = pageConfig.FullName;
                // Every control config in the tree is replaced with a copy rebuilt from its
                // current prototype before the layout is shown, so parameters the prototype no
                // longer defines are dropped.
                SetDefaultsOnEditableObjectConfigChildren(layout);

                // Only a main page load changes the drawing surface content and the window title;
                // banners go to their own slot.
                if (bannerPosition == BannerPosition.None)
                {
                    ApplyInterfaceLayoutToDrawingSurface(layout, DrawingSurface);
                    SetApplicationTitle();
                }
                else
                {
                    DrawingSurface.SetBannerInterfaceLayout(bannerPosition, layout);
                }

                // A freshly loaded page counts as unedited, and this must happen before the
                // indicator refresh so the icon reads Saved rather than Edited.
                IsDirty = false;
                ViewModel.PageInfo.PageLayoutApplied = DateTime.Now;
                RefreshPageStatusIndicator();

                // The upgrade notice is shown only in design mode, where saving would make the
                // schema conversion permanent; in other modes the upgrade happens silently.
                if (isOlderSchema && ViewModel.CurrentEditorMode == EditorModes.Design)
                {
                    string upgradeMessage = string.Format("Page '{0}' was created with an older version of the application. The current version of the application is {1} (schema {2}) but the page was saved with version {3} (schema {4}).\n\nYour page has been automatically upgraded to the current version. If you save this page, the conversion will be permanent and you will be unable to load this page in the older version of the application.\n\nIf you expect to revert to the older version of the application, create a backup of your page before saving it in this current version of the application.", pageConfig.FileName, VersionHelper.AppVersion, CurrentSchemaVersion, appVersion, version);
                    Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(upgradeMessage, true);
                    ShowMessageBox(upgradeMessage);
                }
            }
            catch (Exception ex)
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceError(ex.Message, true);
                SayError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_PageFailedToLoad"), pageConfig.FileName) + "\n\n" + ex.Message);
                if (Valrotia.DataHubWebView.Literals.Configuration.UI.Explorer.UseSmartExplorerNavigation && ShowPagesTabInDesignMode)
                {
                    global::DataHubWebView.WebViewCommand command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewPageExplorer"];
                    if (command.CanExecute(null))
                        command.Execute(null);
                }
                if (bannerPosition == BannerPosition.None)
                    ResetPageLoadState();
            }
            finally
            {
                // Runs on success and on failure; for main page loads the pending-request flag is
                // always cleared, even when ResetPageLoadState has already cleared it.
                stringReader.Dispose();
                if (bannerPosition == BannerPosition.None)
                    m_LoadPageRequested = false;
            }
        }

        /// <summary>
        /// Shared clean-up after a failed main page load: clears the request flag, closes the wait
        /// dialog, lets the blank start page be restored if needed and re-evaluates data point
        /// updates for the current editor mode.
        /// </summary>
        private void ResetPageLoadState()
        {
            m_LoadPageRequested = false;
            CloseWaitDialog();
            CheckResetInitialBlankPage();
            EnableOrDisableDataPointUpdatesBasedOnEditorMode(null);
        }

        /// <summary>
        /// Recursively replaces each child config of an InterfaceLayout or EditableObjectConfig
        /// with a copy from SetConfigDefaultsFromDynamicCache. Global binding updates stay off
        /// while the tree is rebuilt. Nested calls save and restore the flag too; an inner call
        /// saves false and restores false, so only the outermost call brings back the original
        /// value.
        /// </summary>
        private void SetDefaultsOnEditableObjectConfigChildren(object parent)
        {
            bool bindingUpdatesEnabled = EditableObjectConfig.BindingUpdatesEnabledGlobally;
            EditableObjectConfig.BindingUpdatesEnabledGlobally = false;

            // The replacements are collected first because the children collection cannot be
            // changed while it is being enumerated.
            List<EditableObjectConfig> updatedChildren = new List<EditableObjectConfig>();
            ObservableCollection<EditableObjectConfig> children;
            if (parent is InterfaceLayout)
                children = (parent as InterfaceLayout).Children;
            else if (parent is EditableObjectConfig)
                children = (parent as EditableObjectConfig).Children;
            else
                throw new ArgumentException("InterfaceLayout or EditableObjectConfig expected.", "parent");

            foreach (EditableObjectConfig child in children)
                updatedChildren.Add(SetConfigDefaultsFromDynamicCache(child));

            // The same collection instance is cleared and refilled rather than replaced, so
            // whatever already refers to it sees the new children.
            children.Clear();
            foreach (EditableObjectConfig child in updatedChildren)
            {
                children.Add(child);
                // The recursion walks the new copies, so grandchildren are rebuilt from each
                // copy's children, not from the original's.
                SetDefaultsOnEditableObjectConfigChildren(child);
            }

            EditableObjectConfig.BindingUpdatesEnabledGlobally = bindingUpdatesEnabled;
        }

        /// <summary>
        /// Returns a new config for ec rather than changing it. When a prototype exists, properties
        /// and parameters come from the prototype registered under ec.ControlID. Otherwise ec's own
        /// properties are reused and a missing-definition error is traced. Either way the user-set
        /// parameter values from ec are copied back onto the matching parameters of the copy.
        /// </summary>
        private EditableObjectConfig SetConfigDefaultsFromDynamicCache(EditableObjectConfig ec)
        {
            EditableObjectConfig copy = ec.Copy(false, false);
            if (copy.HasConfigPrototype)
            {
                copy.CopyPrototypePropertiesFrom(ec.ControlID);
                copy.CopyParametersFrom(ec.ControlID);
            }
            else
            {
                copy.CopyPrototypePropertiesFrom(ec);
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceError(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ControlDefinitionMissing"), ec.ControlID), false);
            }

            // Parameters are matched by name. A saved parameter that the copy no longer has is
            // reported as dropped and its value is lost.
            foreach (ParameterCategory category in ec.ParameterCategories)
            {
                foreach (Parameter sourceParameter in category.Parameters)
                {
                    Parameter targetParameter = copy.GetParameter(sourceParameter.ParameterName);
                    if (targetParameter == null)
                        Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ControlParameterDropped"), sourceParameter.ParameterName, ec.ControlID), true);
                    else
                        targetParameter.CopyUserModifiableFrom(sourceParameter, false);
                }
            }
            return copy;
        }

        /// <summary>
        /// Sends an audit event for the current page to the server, only when activity
        /// notifications are enabled in configuration.
        /// </summary>
        private void SendActivityEventNotification(string eventName)
        {
            if (!Valrotia.DataHubWebView.Literals.Configuration.Audit.Activity.SendNotifications)
                return;

            // With no page open the file value is sent empty, and the note field is always empty.
            string file = ViewModel.CurrentPage != null ? ViewModel.CurrentPage.FullName : string.Empty;
            // Values are placed into the query string as they are, without URL encoding.
            string query = string.Format("event={0}&file={1}&editormode={2}&note={3}", eventName, file, ViewModel.CurrentEditorMode.ToString(), string.Empty);
            DataHubConnectionController.ReadXMLFromURL("WebView/LogClientActivity.dhreq", query, null, null, true);
        }

        /// <summary>
        /// Builds the window title from the branding application name, or else the executing
        /// assembly's title attribute, plus the page name in brackets. For example, branding name
        /// "App" and page "Plant A" give "App [Plant A]". The cached m_ApplicationTitle is cleared
        /// first.
        /// </summary>
        private void SetApplicationTitle()
        {
            m_ApplicationTitle = null;
            string title = string.Empty;
            if (ViewModel.BrandingData != null && !string.IsNullOrEmpty(ViewModel.BrandingData.ApplicationName))
            {
                title = ViewModel.BrandingData.ApplicationName;
            }
            else
            {
                object[] titleAttributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
                // If the assembly has no title attribute and no branding name is set, the title
                // stays empty apart from any page suffix.
                if (titleAttributes != null && titleAttributes.Length != 0)
                    title = (titleAttributes[0] as System.Reflection.AssemblyTitleAttribute).Title;
            }

            if (ViewModel.CurrentPage != null && !string.IsNullOrEmpty(ViewModel.CurrentPage.PageName))
                title += string.Format(" [{0}]", ViewModel.CurrentPage.PageName);

            (System.Windows.Window.GetWindow(this) as MainWindow).Title = title;
            // The title changes whenever a page is opened or renamed, so the page indicator is
            // refreshed alongside it.
            RefreshPageStatusIndicator();
        }

        /// <summary>
        /// Rebuilds the connection indicator: the status icon and row 1 show connected or
        /// disconnected, the header shows branding, row 2 shows the HTTP session, and rows 3 to 6
        /// are hidden.
        /// </summary>
        private void RefreshConnectionStatusIndicator()
        {
            DataHubConnectionController connection = DataHubConnectionController.Instance;
            bool isConnected = connection.IsConnected;
            string iconName = isConnected ? "ConnectionOkay" : "ConnectionError";

            System.Windows.Controls.Image image = ConnectionStatusIndicator.StatusIndicatorImage;
            Uri iconUri = new Uri(ResourceManagerHelper.GetIconPath(iconName, 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);

            image = ConnectionStatusIndicator.ToolTipRow1Image;
            System.Windows.Controls.TextBlock textBlock = ConnectionStatusIndicator.ToolTipRow1TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath(iconName, 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            // Row 1 reads, for example, "Connected: <base URL> (server version X)"; the version
            // part appears only when the server has reported one.
            textBlock.Text = string.Format("{0}: {1}", ResourceManagerHelper.GetResourceTextString(isConnected ? "KEYWORD_Connected" : "KEYWORD_Disconnected"), DataHubConnectionController.CreateDynamicURL(""));
            if (!string.IsNullOrEmpty(DataHubConnectionController.Instance.ServerVersion))
                textBlock.Text += string.Format(" (server version {0})", DataHubConnectionController.Instance.ServerVersion);

            image = ConnectionStatusIndicator.ToolTipHeaderImage;
            textBlock = ConnectionStatusIndicator.ToolTipHeaderTextBlock;
            // The header image appears only when branding supplies a service image source;
            // otherwise it is collapsed and takes no space.
            if (ViewModel.BrandingData == null || string.IsNullOrEmpty(ViewModel.BrandingData.ServiceImageSource))
            {
                image.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                image.Visibility = System.Windows.Visibility.Visible;
                AdjustBrandingImageSource(ViewModel.BrandingData, image, ViewModel.BrandingData.ServiceImageSource);
                System.Windows.Media.Imaging.BitmapSource bitmap = image.Source as System.Windows.Media.Imaging.BitmapImage;
                // A landscape logo is widened to keep its aspect ratio at the fixed image height.
                // For example, a 200x50 bitmap at height 16 gets width 64. Square or portrait
                // images keep their set width.
                if (bitmap != null && bitmap.PixelWidth > bitmap.PixelHeight)
                    image.Width = (double)bitmap.PixelWidth / bitmap.PixelHeight * image.Height;
            }

            // The header text is collapsed unless branding supplies a service name.
            if (ViewModel.BrandingData == null || string.IsNullOrEmpty(ViewModel.BrandingData.ServiceName))
            {
                textBlock.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                textBlock.Visibility = System.Windows.Visibility.Visible;
                textBlock.Text = ViewModel.BrandingData.ServiceName;
            }

            image = ConnectionStatusIndicator.ToolTipRow2Image;
            textBlock = ConnectionStatusIndicator.ToolTipRow2TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("Security", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            var session = DataHubConnectionController.Instance.HttpSession;
            if (session != null)
            {
                // The original session id is appended in brackets only when one was recorded and
                // the current session id differs from it, showing that the session was replaced.
                if (connection.OriginalHttpSessionId == Guid.Empty || session.SessionId == connection.OriginalHttpSessionId)
                    textBlock.Text = string.Format("ip:{0}, sid:{1}", session.IPAddress, session.SessionId);
                else
                    textBlock.Text = string.Format("ip:{0}, sid:{1} [{2}]", session.IPAddress, session.SessionId, connection.OriginalHttpSessionId);
            }
            else
            {
                textBlock.Text = null;
            }

            // The connection tooltip uses only the header and rows 1 and 2.
            ConnectionStatusIndicator.ToolTipRow3StackPanel.Visibility = System.Windows.Visibility.Collapsed;
            ConnectionStatusIndicator.ToolTipRow4StackPanel.Visibility = System.Windows.Visibility.Collapsed;
            ConnectionStatusIndicator.ToolTipRow5StackPanel.Visibility = System.Windows.Visibility.Collapsed;
            ConnectionStatusIndicator.ToolTipRow6StackPanel.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the user indicator from the signed-in profile; nothing is changed until a
        /// profile exists.
        /// </summary>
        private void RefreshUserProfileStatusIndicator()
        {
            if (PermissionManagement.UserProfile == null)
                return;

            // Any organization-level or project-level admin permission ranks above the design
            // permission. The role picks the icon name: User_Administrator, User_Designer or
            // User_User.
            bool isOrganizationAdministrator = PermissionManagement.HasDataHubPermission("ModifyOrganization")
                || PermissionManagement.HasDataHubPermission("ModifyProject")
                || PermissionManagement.HasDataHubPermission("ModifyUser")
                || PermissionManagement.HasWebPermission("WebAdmin_AdministerOrganization")
                || PermissionManagement.HasWebPermission("WebAdmin_AdministerOrganizationProjects")
                || PermissionManagement.HasWebPermission("WebAdmin_AdministerOrganizationUsers");
            bool isProjectAdministrator = PermissionManagement.HasWebPermission("WebAdmin_AdministerProject")
                || PermissionManagement.HasWebPermission("WebAdmin_AdministerProjectRoles")
                || PermissionManagement.HasWebPermission("WebAdmin_AdministerProjectUsers");
            bool isDesigner = PermissionManagement.HasWebPermission("WebDesignMode_EditPage");
            string role = isOrganizationAdministrator || isProjectAdministrator ? "Administrator" : isDesigner ? "Designer" : "User";
            string iconName = "User_" + role;

            System.Windows.Controls.Image image = UserProfileStatusIndicator.StatusIndicatorImage;
            Uri iconUri = new Uri(ResourceManagerHelper.GetIconPath(iconName, 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);

            image = UserProfileStatusIndicator.ToolTipHeaderImage;
            System.Windows.Controls.TextBlock textBlock = UserProfileStatusIndicator.ToolTipHeaderTextBlock;
            // The tooltip header uses the same role icon at 48 pixels, against 16 in the status
            // bar.
            iconUri = new Uri(ResourceManagerHelper.GetIconPath(iconName, 48), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);

            var profile = PermissionManagement.UserProfile;
            string fullName = null;
            // The name suffix is added only when a first or last name is set, and the pair is
            // trimmed so one missing part leaves no stray space. With both empty, fullName stays
            // null and the header shows the identity alone.
            if (!string.IsNullOrEmpty(profile.FirstName.Value) || !string.IsNullOrEmpty(profile.LastName.Value))
                fullName = " (" + (profile.FirstName.Value + " " + profile.LastName.Value).Trim() + ")";
            textBlock.Text = profile.Identity + fullName;

            string context = PermissionManagement.CurrentPermissionContext;
            // An empty context, "My", or a context inside the user's personal folder is shown as
            // the localized My Pages label; any other context is shown as it is.
            string contextText = string.IsNullOrEmpty(context) || context == "My" || context.StartsWith(profile.PersonalFolder)
                ? ResourceManagerHelper.GetResourceTextString("KEYWORD_MyPages")
                : context;

            image = UserProfileStatusIndicator.ToolTipRow1Image;
            textBlock = UserProfileStatusIndicator.ToolTipRow1TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("Organization", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            textBlock.Text = profile.Organization.Value;

            image = UserProfileStatusIndicator.ToolTipRow2Image;
            textBlock = UserProfileStatusIndicator.ToolTipRow2TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("Security", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            textBlock.Text = contextText;

            // The user tooltip uses only the header and rows 1 and 2.
            UserProfileStatusIndicator.ToolTipRow3StackPanel.Visibility = System.Windows.Visibility.Collapsed;
            UserProfileStatusIndicator.ToolTipRow4StackPanel.Visibility = System.Windows.Visibility.Collapsed;
            UserProfileStatusIndicator.ToolTipRow5StackPanel.Visibility = System.Windows.Visibility.Collapsed;
            UserProfileStatusIndicator.ToolTipRow6StackPanel.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the page indicator from the current page, the IsNew and IsDirty flags, the
        /// drawing surface and the load timings in ViewModel.PageInfo.
        /// </summary>
        private void RefreshPageStatusIndicator()
        {
            var page = ViewModel.CurrentPage;
            // The checks run in a fixed order and the first match wins. No page means New, then
            // Backup, ReadOnly, IsNew and IsDirty, then Saved only when no file operation awaits
            // confirmation. A backup page that is also dirty therefore shows Backup.
            string state = page == null ? "New"
                : page.IsBackup ? "Backup"
                : page.IsReadOnly ? "ReadOnly"
                : IsNew ? "New"
                : IsDirty ? "Edited"
                : page.PendingFileOperationConfirmation == FileOperation.None ? "Saved"
                : "PendingFileOperationConfirmation";
            string iconName = "CurrentPage_" + state;
            string stateText = state;
            // A pending file operation replaces the state text with its localized in-progress
            // string even when the icon shows Backup or ReadOnly; the text is lowercased in every
            // case.
            if (page != null && page.PendingFileOperationConfirmation != FileOperation.None)
                stateText = ResourceManagerHelper.GetResourceTextString("FILEOPERATION_InProgress_" + page.PendingFileOperationConfirmation.ToString());
            stateText = stateText.ToLower();

            System.Windows.Controls.Image image = PageStatusIndicator.StatusIndicatorImage;
            Uri iconUri = new Uri(ResourceManagerHelper.GetIconPath(iconName, 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);

            image = PageStatusIndicator.ToolTipHeaderImage;
            System.Windows.Controls.TextBlock textBlock = PageStatusIndicator.ToolTipHeaderTextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath(iconName, 48), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            // The header shows the quoted page name with the state in brackets, or "untitled" when
            // there is no page or it has no file name yet.
            textBlock.Text = string.Format("{0}  [{1}]", page == null || string.IsNullOrEmpty(page.FileName) ? "untitled" : "'" + page.PageName + "'", stateText);

            System.Windows.Controls.Panel row = PageStatusIndicator.ToolTipRow1StackPanel;
            image = PageStatusIndicator.ToolTipRow1Image;
            textBlock = PageStatusIndicator.ToolTipRow1TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("ToolTip", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            textBlock.Text = page == null ? string.Empty : page.Description;
            // The description row is hidden when there is no page or the description is empty.
            row.Visibility = string.IsNullOrEmpty(textBlock.Text) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

            row = PageStatusIndicator.ToolTipRow2StackPanel;
            image = PageStatusIndicator.ToolTipRow2Image;
            textBlock = PageStatusIndicator.ToolTipRow2TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("User_User", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            // The owner row's visibility is not set here, so it keeps whatever state it already
            // has.
            textBlock.Text = string.Format("Owner: {0}", page == null ? string.Empty : page.Owner);

            row = PageStatusIndicator.ToolTipRow3StackPanel;
            image = PageStatusIndicator.ToolTipRow3Image;
            textBlock = PageStatusIndicator.ToolTipRow3TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("Users", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            // The counts are fixed values, one user and one design-mode user in design mode, and
            // the row is always collapsed.
            int currentUsers = 1;
            int designModeUsers = ViewModel.CurrentEditorMode == EditorModes.Design ? 1 : 0;
            textBlock.Text = string.Format("{0} current user{1} ({2} in Design Mode)", currentUsers, currentUsers == 1 ? string.Empty : "s", designModeUsers);
            row.Visibility = System.Windows.Visibility.Collapsed;

            row = PageStatusIndicator.ToolTipRow4StackPanel;
            image = PageStatusIndicator.ToolTipRow4Image;
            textBlock = PageStatusIndicator.ToolTipRow4TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("Properties", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            IList<DynamicElement> elements = DrawingSurface.GetAllDynamicElements(false, false);
            // "..." is shown while any dynamic element has no config yet. Otherwise all parameters
            // are counted across every control, so 3 controls with 4, 5 and 6 parameters give
            // "Controls: 3, Properties: 15". N0 adds digit grouping.
            string propertyCount = elements.Any(de => de.EditableObjectConfig == null)
                ? "..."
                : elements.Select(de => de.EditableObjectConfig)
                    .SelectMany(ec => ec.ParameterCategories)
                    .SelectMany(pc => pc.Parameters)
                    .Count()
                    .ToString("N0");
            textBlock.Text = string.Format("{0}: {1}, {2}: {3}", ResourceManagerHelper.GetResourceTextString("KEYWORD_Controls"), elements.Count, ResourceManagerHelper.GetResourceTextString("KEYWORD_Properties"), propertyCount);
            // The control and property counts are shown only in design mode.
            row.Visibility = ViewModel.CurrentEditorMode == EditorModes.Design ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            row = PageStatusIndicator.ToolTipRow5StackPanel;
            image = PageStatusIndicator.ToolTipRow5Image;
            textBlock = PageStatusIndicator.ToolTipRow5TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("Save", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            DateTime lastEdited;
            string lastEditedText = null;
            // An unparseable or missing LastEditedDateTime leaves lastEditedText null, which the
            // format below prints as empty.
            if (DateTime.TryParse(page?.InterfaceLayout?.LastEditedDateTime, out lastEdited))
                lastEditedText = lastEdited.ToString("yyyy-MM-dd HH:mm:ss");
            bool hasLayout = page != null && page.InterfaceLayout != null;
            textBlock.Text = string.Format("Last saved: {0} by {1}", hasLayout ? lastEditedText : string.Empty, hasLayout ? page.InterfaceLayout.LastEditedBy : string.Empty);
            // The last-saved row is hidden when there is no layout or no edit time is recorded.
            row.Visibility = !hasLayout || string.IsNullOrEmpty(page.InterfaceLayout.LastEditedDateTime) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

            row = PageStatusIndicator.ToolTipRow6StackPanel;
            image = PageStatusIndicator.ToolTipRow6Image;
            textBlock = PageStatusIndicator.ToolTipRow6TextBlock;
            iconUri = new Uri(ResourceManagerHelper.GetIconPath("Open", 16), UriKind.RelativeOrAbsolute);
            image.Source = ImageHelper.CreateBitmapImage(image, iconUri);
            // The load time is TimeSpanRequestedToRendered in seconds with one decimal, for
            // example "2.4".
            textBlock.Text = string.Format("Opened: {0} (load time was {1} seconds)", ViewModel.PageInfo.PageRendered.ToString("yyyy-MM-dd HH:mm:ss"), ViewModel.PageInfo.TimeSpanRequestedToRendered.TotalSeconds.ToString("0.0"));
            // The opened row is hidden until a layout exists and a page request time has been
            // recorded; DateTime.MinValue marks that no request was made.
            row.Visibility = !hasLayout || ViewModel.PageInfo.PageRequested == DateTime.MinValue ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }
    }
}
