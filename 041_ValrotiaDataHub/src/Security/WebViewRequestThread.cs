/*
 * Answers requests under the "/WebView" prefix: listing, reading, uploading, saving, deleting,
 * renaming and flagging web content items, reading user settings, startup parameters and branding
 * data, and logging client activity. ExtractCommonQueryParams copies the query string into the
 * m_QP_ fields, and Process reads those fields. Process first checks that the security and
 * configuration subsystems are ready. If the security headers are valid it resolves the session,
 * requires an IUserProfile principal and runs the authenticated version of the method. Otherwise
 * it falls through to an anonymous version, and then to UnexpectedMethod. Every exit path ends in
 * the finally block, which records the session activity at the severity the chosen branch set.
 */
namespace Valrotia.DataHub.Security
{
	using System;
    using Plugin_AspHost;
    using System.Web;
    using Valrotia.DataHub.Configuration;
    using System.IO;
    using Valrotia.DataHub.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using static Valrotia.DataHub.FileOperations;
    using System.Text;
    using System.Diagnostics;
    using System.Text.RegularExpressions;

	/// <summary>
	/// Each m_QP_ field holds one query-string value. A field keeps its initializer when its
	/// parameter is absent, so null (or NotSpecified) here means "not supplied".
	/// </summary>
	public class WebViewRequestThread : SecurityManagerRequestThreadBase
	{
        /// <summary>
        /// Stays NotSpecified when contentItemType is missing or does not name an enum member,
        /// because the parse exception is caught and ignored. Process then uses Page when it
        /// computes the personal folder.
        /// </summary>
        WebServerFileContentType m_QP_ContentItemType = WebServerFileContentType.NotSpecified;
        /// <summary>
        /// Folder as sent by the client. The page operations pass it through ShadowedUriHelper
        /// before use, while getcontentitem and uploadcontentitem use it as given.
        /// </summary>
        string m_QP_Folder = null;
        string m_QP_File = null;
        /// <summary>
        /// Second file name, used only by renamepage as the new name.
        /// </summary>
        string m_QP_File2 = null;
        string m_QP_Data = null;
        /// <summary>
        /// Enum.TryParse writes the enum's zero value into its out argument whenever parsing fails.
        /// So after ExtractCommonQueryParams this field holds either the parsed folder or that zero
        /// value.
        /// </summary>
        WebServerContentFolder m_QP_ContentFolder = WebServerContentFolder.Default;
        string m_QP_Filter = null;
        string m_QP_Organization = null;
        string m_QP_Area = null;
        string m_QP_Project = null;
        /// <summary>
        /// The event, editor mode and note fields are passed only to LogWebViewClientActivity by
        /// the authenticated logclientactivity branch.
        /// </summary>
        string m_QP_EventName = null;
        string m_QP_EditorMode = null;
        string m_QP_Note = null;
        /// <summary>
        /// Besides the query string, getcontentitemlist can fill this from the filter parameter or
        /// from the session type before it builds the list.
        /// </summary>
        string m_QP_Platform = null;

		/// <summary>
		/// Runs once per type before first use. It hands the WebView method-literal type to
		/// MapMethodFieldInfo.
		/// </summary>
		static WebViewRequestThread()
		{
            MapMethodFieldInfo(typeof(Literals.UriMapping.Methods.Security.WebView));
		}

        /// <summary>
        /// URI prefix this handler answers under.
        /// </summary>
        protected override string RootUriPrefix { get { return "/WebView"; } }

        /// <summary>
        /// Tries the authenticated switch, then the anonymous one, and uses SentBytes to tell
        /// whether a branch has already answered. Exceptions from any step become a request error
        /// in the catch.
        /// </summary>
        protected override void Process(AspHostRequest request)
        {
            // Declared outside the try so the final UnexpectedMethod call can pass the header
            // error only when header validation failed.
            bool secHeadersAreValid = false;
            string errorMessage = null;

            try
            {
                // Base processing runs first. The inherited m_Method, m_SessionId, m_Host and
                // m_ClientIpAddress used below are read only after it.
                base.Process(request);

                // The description names this handler and method, so the readiness failure can be
                // traced to the request.
                ManagerAccessor.ConfirmSecurityManagerIsReady(string.Format("{0} method {1}", GetType().Name, m_Method));

                string ret = null;
                WebServerContentFileInfo fi = null;
                SerializableBaseFileInfo spfi = null;
                bool okToIncludeJs = false;

                // Rejects with 500 if the security helper is missing or not ready. A cloud
                // configuration also needs a ready configuration manager. The return still passes
                // through the finally block, so the failed call is recorded as activity.
                if (ManagerAccessor.SecurityManagerHelper == null
                    || !ManagerAccessor.SecurityManagerHelper.IsReady
                    || (ManagerAccessor.SecurityManagerHelper.IsCloudConfiguration
                        && (ManagerAccessor.ConfigManager == null || !ManagerAccessor.ConfigManager.IsReady)))
                {
                    var ex_message = string.Format("Call to {0} failed. Security and Configuration subsystem is not ready.", this.m_Method);
                    this.SendError(500, ex_message);
                    this.DataHubLog(ex_message);
                    this.SelfTerminate();
                    return;
                }

                // errorMessage is filled when the headers do not validate. It is kept for
                // UnexpectedMethod, and no authenticated branch runs.
                secHeadersAreValid = this.IsSessionValidBasedOnSecurityHeaders(out errorMessage);
                if (secHeadersAreValid)
                {
                    // new Guid throws a FormatException on a malformed id. The catch block turns
                    // that into a request error instead of the anonymous path.
                    m_Session = SecurityManager.GetSession(new Guid(m_SessionId), m_ClientIpAddress);
                    // A missing session or principal aborts with AuthenticationException. The
                    // catch block reports it, so the anonymous switch below is not tried.
                    if (m_Session == null || m_Session.Principal == null)
                    {
                        throw new AuthenticationException(string.Format("Not authorized for method {0}. Session principal is null.", m_Method));
                    }
                    if (!(m_Session.Principal is IUserProfile))
                    {
                        throw new AuthenticationException(
                            string.Format("Not authorized for method {0}. Session principal '{1}' is not IUserProfile."
                            , m_Method
                            , m_Session.Principal.Identity.FullUserName));
                    }
                    IUserProfile profile = m_Session.Principal as IUserProfile;
                    // Folder used by the read-permission checks. It follows the requested content
                    // type, or Page when none was given.
                    string personalFolderVirtPath = profile.GetPersonalFolder(m_QP_ContentItemType != WebServerFileContentType.NotSpecified ? m_QP_ContentItemType : WebServerFileContentType.Page);

                    // Lower-casing lets the client send the method name in any case and still
                    // match these labels.
                    var m = m_Method.ToLowerInvariant();
                    switch (m)
                    {
                        // Authenticated listing. It needs read permission on the personal folder,
                        // and it takes the organization from the host name, or from the principal
                        // when the host yields none.
                        case "getcontentitemlist":
                            m_ActivitySeverity = ActivitySeverity.ReadProtected;
                            m_Session.Principal.AssertWebPermission(personalFolderVirtPath, "WebContent_Read");

                            DateTime tiStart = DateTime.Now;
                            SerializableBaseList serializedBaseList = null;

                            var orgFromHost = GetOrgNameFromHost(this.m_Host);
                            // use principal's organization if we cannot determine the organization from the host
                            if (string.IsNullOrEmpty(orgFromHost))
                            {
                                orgFromHost = m_Session.Principal.Identity.OrganizationName;
                            }

                            // Hack for Content_Editor 1.0 only. We should remove the Platform queryparam and send Filter="Web" for this call from Content_Editor.
                            if (m_QP_ContentItemType == WebServerFileContentType.Page
                                || m_QP_ContentItemType == WebServerFileContentType.Command
                                || m_QP_ContentItemType == WebServerFileContentType.Script
                                )
                            {
                                // The filter is copied into the platform only when platform is
                                // blank and filter is not. A request with both keeps its platform.
                                if (string.IsNullOrWhiteSpace(m_QP_Platform) && !String.IsNullOrWhiteSpace(m_QP_Filter))
                                {
                                    this.m_QP_Platform = this.m_QP_Filter;
                                }
                            }
                            // End Hack for Content_Editor 1.0 only.

                            if (m_QP_ContentItemType == WebServerFileContentType.Command
                                || m_QP_ContentItemType == WebServerFileContentType.Script
                                )
                            {
                                // Command and Script lists without a platform get one derived from
                                // the session type. Page lists may still proceed with a blank
                                // platform.
                                if (string.IsNullOrWhiteSpace(m_QP_Platform))
                                {
                                    m_QP_Platform = ManagerAccessor.ContentManager.GetClientPlatformFromSessionType(m_Session.SessionType);
                                }
                            }

                            // itemCount counts entries whose folder is non-empty and does not
                            // begin with "Content", optionally after one slash or backslash. For
                            // example "/Content/a" and "Content" are not counted, while "Pages/a"
                            // is. The regex is case-sensitive, so "content/a" is counted too.
                            int itemCount = 0;
                            int totalContentItemCount = 0;
                            if (m_QP_ContentItemType == WebServerFileContentType.Page)
                            {
                                var serializedPageList = ContentOperations.GetPageList(m_Session.Principal, orgFromHost, m_QP_Platform);
                                totalContentItemCount = serializedPageList?.Items?.Count ?? 0;
                                serializedBaseList = serializedPageList;

                                if (serializedPageList?.Items != null)
                                {
                                    itemCount = serializedPageList.Items.Count(x => !string.IsNullOrEmpty(x.Folder) && !Regex.IsMatch(x.Folder, @"^(\\|/)?Content"));
                                }
                            }
                            else if (m_QP_ContentItemType == WebServerFileContentType.Command)
                            {
                                var serializedControlList = ContentOperations.GetControlList(m_Session.Principal, orgFromHost, this.m_QP_Platform);
                                totalContentItemCount = serializedControlList?.Items?.Count ?? 0;
                                serializedBaseList = serializedControlList;

                                if (serializedControlList?.Items != null)
                                {
                                    // Command entries are checked on both Folder and
                                    // ControlFileFolder. For example, an item with Folder "X" and
                                    // ControlFileFolder "Y" adds 2 to the count.
                                    itemCount = serializedControlList.Items.Count(x => !string.IsNullOrEmpty(x.Folder) && !Regex.IsMatch(x.Folder, @"^(\\|/)?Content"))
                                        + serializedControlList.Items.Count(x => !string.IsNullOrEmpty(x.ControlFileFolder) && !Regex.IsMatch(x.ControlFileFolder, @"^(\\|/)?Content"));
                                }
                            }
                            else if (m_QP_ContentItemType == WebServerFileContentType.Script)
                            {
                                var serializedContentItemList = ContentOperations.GetContentItemList(m_Session.Principal, orgFromHost, m_QP_ContentItemType, this.m_QP_Platform);
                                totalContentItemCount = serializedContentItemList?.Items?.Count ?? 0;
                                serializedBaseList = serializedContentItemList;

                                if (serializedContentItemList?.Items != null)
                                {
                                    itemCount = serializedContentItemList.Items.Count(x => !string.IsNullOrEmpty(x.Folder) && !Regex.IsMatch(x.Folder, @"^(\\|/)?Content"));
                                }
                            }
                            else
                            {
                                // Other content types pass the filter, not the platform, to
                                // GetContentItemList.
                                var serializedContentItemList = ContentOperations.GetContentItemList(m_Session.Principal, orgFromHost, m_QP_ContentItemType, this.m_QP_Filter);
                                totalContentItemCount = serializedContentItemList?.Items?.Count ?? 0;
                                serializedBaseList = serializedContentItemList;

                                if (serializedContentItemList?.Items != null)
                                {
                                    itemCount = serializedContentItemList.Items.Count(x => !string.IsNullOrEmpty(x.Folder) && !Regex.IsMatch(x.Folder, @"^(\\|/)?Content"));
                                }
                            }

                            // itemCount only decides whether this warning is logged. The list
                            // itself is sent unchanged.
                            if (itemCount > 0)
                            {
                                this.DataHubLog(LogFacility.WebServer, LogLevel.Warning, "GetContentItemList result contains filenames that do not start with 'Content'");
                            }

                            // Serialization happens only when a list came back. Otherwise ret
                            // stays null.
                            ret = serializedBaseList != null ? SecurityManager.SerializeAndReturnString(serializedBaseList) : null;

                            Send(HttpHead);
                            Send(ret);
                            DateTime tiEnd = DateTime.Now;
                            // Trace line with the total item count and elapsed milliseconds
                            // measured from tiStart. For example, 12 items taking 40.3 ms log as
                            // "12 items, 40ms".
                            this.DataHubLog(LogFacility.WebServer, LogLevel.Trace, String.Format("GetContentItemList('{0}'): {1} items, {2:0}ms", this.m_QP_ContentItemType, totalContentItemCount, tiEnd.Subtract(tiStart).TotalMilliseconds));
                            break;

                        case "getcontentitem":
                            // Content must exist to be read
                            m_ActivitySeverity = ActivitySeverity.ReadProtected;
                            m_Session.Principal.AssertWebPermission(personalFolderVirtPath, "WebContent_Read");

                            // Reads with the session attached. Folder and file are passed exactly
                            // as the client sent them.
                            ret = FileOperations.PerformContentFileOperation(Operations.Read_File, this.m_Session, this.m_QP_ContentItemType, this.m_QP_Folder, null, this.m_QP_File);
                            Send(HttpHead);
                            Send(ret);
                            break;

                        case "uploadcontentitem":
                            // Content must be live to be changed
                            m_ActivitySeverity = ActivitySeverity.EditProtected;
                            // Target folder is the profile's content folder for the chosen folder
                            // kind and type, plus the client's subfolder. For example, base "P"
                            // and folder "a/b" give "P/a/b".
                            var uploadPersonalFolderVirtPath = profile.GetContentFolder(this.m_QP_ContentFolder, this.m_QP_ContentItemType);
                            if (!string.IsNullOrEmpty(this.m_QP_Folder))
                            {
                                uploadPersonalFolderVirtPath += "/" + this.m_QP_Folder;
                            }
                            // Design-mode permission is asserted first, then the type-specific
                            // upload permission on the combined folder. Both checks come before
                            // the write.
                            m_Session.Principal.AssertPermission("WebView_DesignMode");
                            var uploadOpRequired = PermissionHelper.GetWebUploadPermissionLiteralFromContentType(this.m_QP_ContentItemType);
                            m_Session.Principal.AssertWebPermission(uploadPersonalFolderVirtPath, uploadOpRequired);

                            // upload the file (will create or overwrite an existing version)
                            WebServerContentFileInfo fileInfo = null;
                            ret = FileOperations.PerformContentFileOperation(Operations.Write_File, this.m_Session, this.m_QP_ContentItemType, uploadPersonalFolderVirtPath, null, this.m_QP_File, this.m_QP_Data, out fileInfo);

                            Send(HttpHead);
                            Send(ret);
                            break;

                        case "getusersettings":
                            m_ActivitySeverity = ActivitySeverity.ReadProtected;
                            m_Session.Principal.AssertWebPermission(personalFolderVirtPath, "WebContent_Read");
                            // In a cloud configuration the settings are loaded from the user's
                            // Profile folder under the user's full name. Otherwise a new
                            // WebProperties with that name is used.
                            IWebProperties props = null;
                            string wpId = m_Session.Principal.Identity.FullUserName;
                            if (ManagerAccessor.IsCloudConfiguration)
                            {
                                string profilesFolder = profile.GetPersonalFolder(WebServerFileContentType.Profile);
                                props = ManagerAccessor.ConfigManager.GetWebProperties(profilesFolder, wpId, "User");
                            }
                            else
                            {
                                props = new WebProperties(wpId, "User");
                            }
                            // Serializes only the Properties member, with
                            // Dictionary<string,string> declared as a known type.
                            var ser = new System.Runtime.Serialization.DataContractSerializer(typeof(IWebProperties), new Type[] { typeof(Dictionary<string, string>) });
                            var memStream = new MemoryStream();
                            ser.WriteObject(memStream, props.Properties);
                            var reader = new StreamReader(memStream);
                            // The stream must be rewound after WriteObject, or ReadToEnd would
                            // start at the end and return an empty string.
                            memStream.Position = 0;
                            ret = reader.ReadToEnd();
                            Send(HttpHead);
                            Send(ret);
                            break;

                        case "savepage":
                            m_ActivitySeverity = ActivitySeverity.EditProtected;
                            m_Session.Principal.AssertPermission("WebView_DesignMode");
                            // Shadowed folder URI is mapped to the organization folder of the
                            // host's organization. Both the permission check and the write use
                            // that mapped folder.
                            var personalFolderForPageSave = ShadowedUriHelper.ConvertShadowedUriToOrganizationFolder(m_QP_Folder, GetOrgNameFromHost(this.m_Host));
                            m_Session.Principal.AssertWebPermission(personalFolderForPageSave, "WebContent_UploadPage");
                            // upload the file (will create or overwrite an existing version)
                            ret = FileOperations.PerformContentFileOperation(Operations.Write_File, this.m_Session, WebServerFileContentType.Page, personalFolderForPageSave, null, this.m_QP_File, this.m_QP_Data, out fi);

                            // Only a page file info is serialized back with JavaScript included.
                            // Any other outcome sends ret as a request error instead.
                            var pageFileInfo = fi as IWebServerPageFileInfo;
                            if (pageFileInfo != null)
                            {
                                okToIncludeJs = true;
                                spfi = new SerializablePageFileInfo(fi as IWebServerPageFileInfo, okToIncludeJs);

                                Send(HttpHead);
                                Send(fi != null ? SecurityManager.SerializeAndReturnString(spfi) : ret);
                                break;
                            }

                            SetActivityResultAndSendRequestError(RequestErrorFactory.Create(this.m_Method, m_SessionId, m_ClientIpAddress, this.m_Session.Principal.Identity.FullUserName, ret));
                            break;

                        case "deletepage":
                            m_ActivitySeverity = ActivitySeverity.EditProtected;
                            m_Session.Principal.AssertPermission("WebView_DesignMode");
                            // attempt to assert upload permissions
                            PermissionHelper.GetWebUploadPermissionLiteralFromContentType(this.m_QP_ContentItemType);
                            // The same host-based folder mapping and WebContent_UploadPage check
                            // as savepage are used. The same pattern follows in renamepage and
                            // both read-only-flag methods.
                            var personalFolderForPageDelete = ShadowedUriHelper.ConvertShadowedUriToOrganizationFolder(m_QP_Folder, GetOrgNameFromHost(this.m_Host));
                            m_Session.Principal.AssertWebPermission(personalFolderForPageDelete, "WebContent_UploadPage");

                            ret = FileOperations.PerformContentFileOperation(
                                Operations.Delete_File,
                                this.m_Session,
                                WebServerFileContentType.Page,
                                personalFolderForPageDelete,
                                this.m_QP_File,
                                null,
                                out fi);

                            // When fi comes back null, the raw operation result string is sent
                            // instead of serialized file info.
                            okToIncludeJs = true;
                            spfi = new SerializablePageFileInfo(fi as IWebServerPageFileInfo, okToIncludeJs);
                            Send(HttpHead);
                            Send(fi != null ? SecurityManager.SerializeAndReturnString(spfi) : ret);
                            break;

                        case "renamepage":
                            m_ActivitySeverity = ActivitySeverity.EditProtected;
                            m_Session.Principal.AssertPermission("WebView_DesignMode");
                            // attempt to assert upload permissions
                            PermissionHelper.GetWebUploadPermissionLiteralFromContentType(this.m_QP_ContentItemType);
                            var personalFolderForPageRename = ShadowedUriHelper.ConvertShadowedUriToOrganizationFolder(m_QP_Folder, GetOrgNameFromHost(this.m_Host));
                            m_Session.Principal.AssertWebPermission(personalFolderForPageRename, "WebContent_UploadPage");

                            // the old file name is passed in the "file" URL param.
                            // the new file name is passed in the "file2" URL param.
                            // this path originates with the file explorer in the editor - it is renaming the file on disk.
                            ret = FileOperations.PerformContentFileOperation(
                                Operations.Rename_File,
                                this.m_Session,
                                WebServerFileContentType.Page,
                                personalFolderForPageRename,
                                this.m_QP_File,
                                this.m_QP_File2,
                                out fi);

                            // the CheckOff is always true for Renamed Pages since we are now modifying the page.
                            okToIncludeJs = true;
                            spfi = new SerializablePageFileInfo(fi as IWebServerPageFileInfo, okToIncludeJs);
                            Send(HttpHead);
                            Send(fi != null ? SecurityManager.SerializeAndReturnString(spfi) : ret);
                            break;

                        case "setpagereadonlyflag":
                            m_ActivitySeverity = ActivitySeverity.EditProtected;
                            m_Session.Principal.AssertPermission("WebView_DesignMode");
                            // attempt to assert upload permissions
                            PermissionHelper.GetWebUploadPermissionLiteralFromContentType(this.m_QP_ContentItemType);
                            var personalFolderForPageUpdateReadOnlyFlag = ShadowedUriHelper.ConvertShadowedUriToOrganizationFolder(m_QP_Folder, GetOrgNameFromHost(this.m_Host));
                            m_Session.Principal.AssertWebPermission(personalFolderForPageUpdateReadOnlyFlag, "WebContent_UploadPage");

                            // The file name is passed in the position that Write_File uses for the
                            // file name; the data slot is null.
                            ret = FileOperations.PerformContentFileOperation(Operations.SetPageReadOnlyFlag,
                                this.m_Session,
                                WebServerFileContentType.Page,
                                personalFolderForPageUpdateReadOnlyFlag,
                                this.m_QP_File,
                                null, // unused
                                out fi);

                            okToIncludeJs = true;
                            spfi = new SerializablePageFileInfo(fi as IWebServerPageFileInfo, okToIncludeJs);
                            Send(HttpHead);
                            Send(fi != null ? SecurityManager.SerializeAndReturnString(spfi) : ret);
                            break;

                        case "clearpagereadonlyflag":
                            m_ActivitySeverity = ActivitySeverity.EditProtected;
                            m_Session.Principal.AssertPermission("WebView_DesignMode");
                            // attempt to assert upload permissions
                            PermissionHelper.GetWebUploadPermissionLiteralFromContentType(this.m_QP_ContentItemType);
                            var personalFolderForPageClearReadOnlyFlag = ShadowedUriHelper.ConvertShadowedUriToOrganizationFolder(m_QP_Folder, GetOrgNameFromHost(this.m_Host));
                            m_Session.Principal.AssertWebPermission(personalFolderForPageClearReadOnlyFlag, "WebContent_UploadPage");

                            ret = FileOperations.PerformContentFileOperation(Operations.ClearPageReadOnlyFlag,
                                this.m_Session,
                                WebServerFileContentType.Page,
                                personalFolderForPageClearReadOnlyFlag,
                                this.m_QP_File,
                                null, // unused
                                out fi);

                            okToIncludeJs = true;
                            spfi = new SerializablePageFileInfo(fi as IWebServerPageFileInfo, okToIncludeJs);
                            Send(HttpHead);
                            Send(fi != null ? SecurityManager.SerializeAndReturnString(spfi) : ret);
                            break;

                        // With a session, the event is logged against it at Audit severity and
                        // then acknowledged.
                        case "logclientactivity":
                            m_ActivitySeverity = ActivitySeverity.Audit;
                            m_Session.LogWebViewClientActivity(this.m_QP_EventName, this.m_QP_File, this.m_QP_EditorMode, this.m_QP_Note);
                            SendOK();
                            break;
                    }
                }

                // session either is unknown or authentication should not be done based on headers alone. look at the method name.
                // non-time-limited methods that can be accessed anonymously should leave the activity level at default severity Public
                if (SentBytes == 0)
                {
                    var m = m_Method.ToLowerInvariant();
                    switch (m)
                    {
                        case "getstartupparameters":
                            // Drops any port. For example "srv:8080" becomes "srv". An empty host
                            // leaves no entries, so indexing throws and the catch block reports
                            // it.
                            var hostString = this.m_Host.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries)[0];
                            // Builds "{ require(\"WebViewSupport\"); _vars=nil; HOST=<escaped
                            // host>; GetWebViewInitString(); }". String.Format turns the trailing
                            // "}}" into one brace, and GammaEval evaluates the result.
                            var jsComputeInitString = "{ require(\"WebViewSupport\"); _vars=nil; " + String.Format("HOST={0}; GetWebViewInitString(); }}", LispString.EscapedString(hostString, true, true));
                            var jsInitStringResult = this.GammaEval(jsComputeInitString);
                            // "_undefined_" means the script produced no value. The exception is
                            // logged at Warning level by the catch block.
                            if (jsInitStringResult == "_undefined_")
                            {
                                throw new SecurityInfrastructureException(String.Format("Method {0} failed (GetWebViewInitString returned '{1}').", m_Method, jsInitStringResult));
                            }
                            // Re-emits the comma-separated pairs with values URL-encoded as UTF-8.
                            // The split is at the first "=", so a pair without one gets an empty
                            // value. For example "a=x y,b" becomes "a=x+y,b=". Keys are not
                            // encoded.
                            var pairs = jsInitStringResult.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            var sb = new StringBuilder();
                            foreach (var p in pairs)
                            {
                                string[] cmd = p.Split(new char[] { '=' }, 2);
                                string key = cmd[0];
                                string value = (cmd.Length > 1) ? cmd[1] : String.Empty;
                                sb.AppendFormat("{0}{1}={2}", (sb.Length > 0) ? "," : String.Empty, key, HttpUtility.UrlEncode(value, System.Text.Encoding.UTF8));
                            }
                            ret = sb.ToString();
                            Send(HttpHead);
                            Send(ret);
                            break;

                        // Anonymous listing answers only for Script2. For any other type nothing
                        // is sent, so the request ends in UnexpectedMethod.
                        case "getcontentitemlist":
                            m_ActivitySeverity = ActivitySeverity.ReadPublic;
                            // Script2 does not require the same anonymous access behaviors as the other content types, so just fetch the content item list for getcontentitemlist.
                            if (m_QP_ContentItemType == WebServerFileContentType.Script2)
                            {
                                var orgFromHost = GetOrgNameFromHost(this.m_Host);
                                var scj = ContentOperations.GetContentItemList(null, orgFromHost, m_QP_ContentItemType, this.m_QP_Filter, true);
                                ret = scj == null ? null : SecurityManager.SerializeAndReturnString(scj);

                                Send(HttpHead);
                                Send(ret);
                            }
                            break;

                        case "getcontentitem":
                            // Content that is not password-protected can be read by anyone
                            m_ActivitySeverity = ActivitySeverity.ReadPublic;
                            // Script2 does not require the same anonymous access behaviors as the other content types, so just fetch the content item for getcontentitem.
                            if (m_QP_ContentItemType == WebServerFileContentType.Script2)
                            {
                                // Anonymous Script2 reads map the folder with
                                // ConvertShadowedUriToFolder and read without a session.
                                var noldFolder = ShadowedUriHelper.ConvertShadowedUriToFolder(m_QP_Folder, GetOrgNameFromHost(this.m_Host));

                                ret = FileOperations.PerformContentFileOperation(Operations.Read_File, null, this.m_QP_ContentItemType, noldFolder, null, this.m_QP_File);
                                Send(HttpHead);
                                Send(ret);
                            }
                            break;

                        // Branding lookup is driven by the organization, area, project and folder
                        // parameters. foundContentFolder tells where Branding.xml was found, and
                        // stays empty if it was not found.
                        case "getbrandingdata":
                            m_ActivitySeverity = ActivitySeverity.ReadPublic;
                            string foundContentFolder = null;
                            string brandingData = ContentOperations.GetBrandingData(this.m_QP_Organization, this.m_QP_Area, this.m_QP_Project, this.m_QP_Folder, out foundContentFolder);
                            if (string.IsNullOrEmpty(foundContentFolder))
                            {
                                this.DataHubLog_OnceOnly(LogFacility.WebServer, LogLevel.Warning, String.Format("{0} not found", "Branding.xml"));
                            }
                            else
                            {
                                // DirectoryInfo.Name is the last path segment. A found folder
                                // ending in "Pkg" matches a requested folder of "pkg", because the
                                // comparison ignores case.
                                DirectoryInfo packageDirInfo = new DirectoryInfo(foundContentFolder);

                                if (!string.IsNullOrWhiteSpace(this.m_QP_Folder) && !this.m_QP_Folder.Equals(packageDirInfo.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // A mismatch is only logged. The branding from the other
                                    // folder is still returned.
                                    this.DataHubLog_OnceOnly(LogFacility.WebServer, LogLevel.Error, String.Format("{0} not found in requested folder '{1}' (using {2} instead)", "Branding.xml", this.m_QP_Folder, foundContentFolder));
                                }

                                if (!String.IsNullOrEmpty(foundContentFolder) && !String.IsNullOrEmpty(brandingData))
                                {
                                    // prepend the Content folder name to the JSON data. Client-side will parse this off to read the download URLs.
                                    ret = foundContentFolder + "\n" + brandingData;
                                }
                            }

                            // When no branding was found, an empty string is sent rather than
                            // null.
                            Send(HttpHead);
                            Send(ret ?? String.Empty);
                            break;

                        // Without a valid session the call is acknowledged at Audit severity, but
                        // nothing is logged through a session.
                        case "logclientactivity":
                            m_ActivitySeverity = ActivitySeverity.Audit;
                            SendOK();
                            break;
                    }
                }

                // whatever the method was, it was not processed.
                if (SentBytes == 0)
                {
                    UnexpectedMethod(m_Method, secHeadersAreValid ? null : errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the steps above ends here, including the authentication
                // failures. The request error is built from the exception, the session, which may
                // be null, and the method.
                SetActivityResultAndSendRequestError(RequestErrorFactory.Create(ex, this.m_Session, this.m_Method));
                // Infrastructure failures such as a bad init string are logged as warnings.
                // Everything else is logged as an error.
                LogLevel level = ex is SecurityInfrastructureException ? LogLevel.Warning : LogLevel.Error;
                // User name and IP fall back to "unknown" when the session, principal, identity or
                // address is missing.
                this.DataHubLog(LogFacility.WebServer, level, $"{ex.GetType().Name} calling {this.m_Method}: {ex.Message} [{((this.m_Session != null && this.m_Session.Principal != null && this.m_Session.Principal.Identity != null) ? this.m_Session.Principal.Identity.FullUserName : "unknown")} | {((this.m_Session != null && this.m_Session.Principal != null && this.m_Session.Principal.IpAddress != null) ? this.m_Session.Principal.IpAddress.ToString() : "unknown")}]");
            }
            finally
            {
                // Runs after success, after an error and after the early return. The activity is
                // stored with whatever severity the branch set, or the default when none was set.
                this.SetActivity();
                DataOperator.Updater.UpdateSessionAndInsertSessionActivity(this.m_Session, m_Activity, m_ActivityNamespace, m_ActivityType, m_ActivitySeverity.ToString(), m_ActivityResult);
            }
        }

        /// <summary>
        /// Base parameters are read first. Each WebView parameter then overwrites its field only
        /// when present, so absent ones keep their initial values.
        /// </summary>
        protected override void ExtractCommonQueryParams(AspHostRequest request)
        {
            base.ExtractCommonQueryParams(request);
            
            try{ if (request.QueryParams.ContainsKey("contentItemType")) {
                    // Enum names are matched case-insensitively, so "page" and "Page" both work.
                    // An unknown name throws, and the empty catch leaves NotSpecified.
                    m_QP_ContentItemType = (WebServerFileContentType)System.Enum.Parse(typeof(WebServerFileContentType), request.QueryParams["contentItemType"], true);
                }
            } catch{}

            if (request.QueryParams.ContainsKey("folder")) {
                m_QP_Folder = request.QueryParams["folder"];
            }
            if (request.QueryParams.ContainsKey("file")) {
                m_QP_File = request.QueryParams["file"];
            }
            if (request.QueryParams.ContainsKey("file2")) {
                m_QP_File2 = request.QueryParams["file2"];
            }
            if (request.QueryParams.ContainsKey("data")) {
                m_QP_Data = request.QueryParams["data"];
            }
            // SafeQueryParams supplies the contentfolder value, and TryParse matches it ignoring
            // case.
            Enum.TryParse<WebServerContentFolder>(request.SafeQueryParams("contentfolder"), true, out m_QP_ContentFolder);

            if (request.QueryParams.ContainsKey("filter")) {
                m_QP_Filter = request.QueryParams["filter"];
            }
            if (request.QueryParams.ContainsKey("organization")) {
                m_QP_Organization = request.QueryParams["organization"];
            }
            if (request.QueryParams.ContainsKey("area")) {
                m_QP_Area = request.QueryParams["area"];
            }
            if (request.QueryParams.ContainsKey("project")) {
                m_QP_Project = request.QueryParams["project"];
            }
            if (request.QueryParams.ContainsKey("event")) {
                m_QP_EventName = request.QueryParams["event"];
            }
            if (request.QueryParams.ContainsKey("editormode")) {
                m_QP_EditorMode = request.QueryParams["editormode"];
            }
            if (request.QueryParams.ContainsKey("note")) {
                m_QP_Note = request.QueryParams["note"];
            }
            // Only the explicit parameter is stored here. The fallbacks to filter and session type
            // happen later in getcontentitemlist.
            if (request.QueryParams.ContainsKey("platform")) {
                this.m_QP_Platform = request.QueryParams["platform"];
            }
        }
	};

}
