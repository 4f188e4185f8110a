/*
 * Serves elFinder file-manager requests for the host. Process loads configuration, matches the
 * request URI against the elfinder and thumbnail endpoints, decodes the multipart body and
 * dispatches to a handler, turning any exception into a JSON error reply. Each handler first
 * rebuilds the connector through RefreshElfinderSettings, which checks the session and registers
 * one root per configured directory whose named content cache exists. Session, identity, client
 * address and organization values are read lazily from the request and cached in fields of this
 * object. Results are written back as raw HTTP: JSON for commands, file bytes for downloads and
 * thumbnails, and audit events for most command outcomes.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using MimeKit;

using Valrotia;
using Valrotia.DataHub;
using Valrotia.DataHub.Plugin;
using Valrotia.DataHub.Security;
using Newtonsoft.Json;
using System.Web.Mvc;
using Header = System.Runtime.Remoting.Messaging.Header;

namespace Plugin_AspHost
{
    public partial class FileSystemThread : AspHostThread
    {
        /// <summary>
        /// Regex matching names that contain datahub.config or merged.config, end in whitespace or
        /// dots, start with a dot, or end in one of the listed extensions such as .aspx or .exe;
        /// for example "notes.txt." matches through the trailing-dot branch.
        /// </summary>
        private const string DefaultForbiddenFilenamePattern = "(.*datahub\\.config.*)|(.*merged\\.config.*)|.*(\\s|\\.)+$|^\\.|\\.(asp|asx|aspx|dhreq|exe|bat|cmd|g)$";

        /// <summary>
        /// Rebuilt by RefreshElfinderSettings before each command; the command handlers and the
        /// audit code read it, so that refresh must run first.
        /// </summary>
        private ElFinder.Connector ElfinderConnector;

        private string m_OrganizationDnsName;
        /// <summary>
        /// Short host label taken from the request's HOST parameter, computed on first read and
        /// cached; OrganizationName and the audit event both depend on it.
        /// </summary>
        internal string OrganizationDnsName 
        {
            get
            {
                if (m_OrganizationDnsName == null)
                {
                    m_OrganizationDnsName = GetDnsName();
                }
                return m_OrganizationDnsName;
            }
        }

        private string m_OrganizationName;
        /// <summary>
        /// Organization found by looking up the DNS label; only a non-null result is cached, so a
        /// null lookup is repeated on the next read.
        /// </summary>
        internal string OrganizationName
        {
            get
            {
                if (m_OrganizationName == null)
                {
                    m_OrganizationName = ManagerAccessor.SecurityManagerHelper.GetOrganizationNameByDnsName(OrganizationDnsName);
                }
                return m_OrganizationName;
            }
        }

        private string m_SessionId;
        /// <summary>
        /// Session token from the X-Session-ID request header, falling back to a query parameter of
        /// the same name; stays null when neither carries it.
        /// </summary>
        private string SessionId
        {
            get
            {
                if (string.IsNullOrEmpty(m_SessionId))
                {
                    if (Request.HttpParams.ContainsKey("X-Session-ID"))
                    {
                        m_SessionId = Request.HttpParams["X-Session-ID"];
                    }
                }

                // Checked again after the header lookup, so a header present with an empty value
                // still lets the query parameter supply the ID.
                if (string.IsNullOrEmpty(m_SessionId))
                {
                    if (Request.QueryParams.ContainsKey("X-Session-ID"))
                    {
                        m_SessionId = Request.QueryParams["X-Session-ID"];
                    }
                }

                return m_SessionId;
            }
        }

        private string m_IpAddress;
        /// <summary>
        /// Client address resolved once through GetClientIpAddress and cached; it is passed
        /// together with the session ID when the session record is looked up.
        /// </summary>
        private string IpAddress
        {
            get
            {
                if (string.IsNullOrEmpty(m_IpAddress))
                {
                    m_IpAddress = GetClientIpAddress(Request);
                }

                return m_IpAddress;
            }
        }

        private IDataHubSessionInfo m_SessionInfo;
        /// <summary>
        /// Session record for this request's session ID and client address, fetched once;
        /// IsSessionValid clears the field to force a new lookup, and a null result is fetched
        /// again on the next read.
        /// </summary>
        public IDataHubSessionInfo SessionInfo 
        {
            get
            {
                if (m_SessionInfo == null)
                {
                    m_SessionInfo = ManagerAccessor.SecurityManagerHelper.GetSessionInfo(SessionId, IpAddress);
                }

                return m_SessionInfo;
            }
        }

        /// <summary>
        /// Identity of the session's principal, or null when there is no session or no principal;
        /// RefreshElfinderSettings dereferences it only after IsSessionValid has rejected the null
        /// case.
        /// </summary>
        public IDataHubIdentity UserIdentity
        {
            get
            {
                if (SessionInfo == null || SessionInfo.Principal == null)
                {
                    return null;
                }

                return SessionInfo.Principal.Identity;
            }
        }

        private string GetDnsName()
        {
            // HOST may hold several comma-separated values and the last is taken, e.g.
            // "a.example.com,files.example.com:8080" gives "files.example.com:8080".
            string[] hosts = Request.HttpParams["HOST"].Split(new char[] { ',' });
            string fulldnsname = hosts[hosts.Length - 1]; // machinename.subdomain.domain.com:port RE. https://msdn.microsoft.com/en-us/library/system.web.httprequest.url.aspx
            // Keeps the text before the first dot or colon, so "files.example.com:8080" becomes
            // "files" and "localhost:8080" becomes "localhost".
            string dnsname = fulldnsname.Split(new char[] { '.', ':' })[0]; // hostname.com:port -> hostname
            return dnsname;
        }

        /// <summary>
        /// IP header reference: http://stackoverflow.com/questions/4968433/http-forwarding-and-changing-ip-address
        ///    "X-Forwarded-For"
        ///    "X-Forwarded-Host"                   
        ///    "X-Forwarded-Server"
        ///    Should only accept X-Forwarded-* when forwarding apache to node TO a local client/browser
        ///    when those values are based on a *public* client network address. Those values are to retain information
        ///    about client and server transparency.  
        /// 
        /// References: http://stackoverflow.com/questions/3003218/is-there-a-reliable-way-to-get-the-end-user-ip-address-in-node-js
        /// This is really the best way to do this (using all 3 headers), because REMOTE_ADDR is the only one that can't be spoofed.
        /// The X-Forwarded-For header ("client, proxy1, proxy2"), X-Real-Ip also depends on the middle servers to set those correctly.
        /// So, when combined properly:
        /// 1) X-Forwarded-For not spoofed 2) set properly by all middle proxies 3) REMOTE_ADDR is not 127.0.0.1 
        ///     4) REMOTE_ADDR == the last IP address in X-Forwarded-For.
        /// I think you can trust X-Forwarded-For to be non-spoofed if REMOTE_ADDR == the last ip address in X-Forwarded-For.
        /// If you're running a machine in the middle that sets X-Forwarded-For (i.e. REMOTE_ADDR is in X-Forwarded-For),
        /// then X-Forwarded-For can be spoofed, unless you have a trusted proxy in front of you.
        /// In any case, you can at least defend against localhost address spoofing (127.0.0.1).
        /// 
        /// But being at the edge of a local network and having no server will set REMOTE_ADDR as the ip address (i.e. dns address)
        /// but modems configured as a bridge to that network (like AT&T) will hide all of the addresses except for the nic's address
        /// (192.168.*).  But our browser will state its public address.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private string GetClientIpAddress(AspHostRequest request)
        {
            string ip = null;

            // Get public client ip from middle proxy's forwarded-for header, or local client's IP address.
            System.Net.IPAddress peer;
            // X-Forwarded-For is used only when REMOTE_ADDR parses as a loopback address, meaning
            // the immediate peer is a proxy on this machine; otherwise REMOTE_ADDR itself is used.
            if (request.HttpParams.ContainsKey("X-Forwarded-For") && request.SafeHttpParams("REMOTE_ADDR").TryParseIpAddress(out peer) && System.Net.IPAddress.IsLoopback(peer))
            {
                // Use "X-Forwarded-For" only when a middle proxy on this machine, like IIS, sent it,
                // because that server hides the client and server; IIS to dhWebServer instead.
                // Any other client could send the header with an address of its own choosing.
                ip = request.HttpParams["X-Forwarded-For"];
            }
            else if (request.HttpParams.ContainsKey("REMOTE_ADDR"))
            {
                // If localhost (on either side) we'll want this, otherwise it is likely
                // "client, server"
                ip = request.HttpParams["REMOTE_ADDR"];
            }
            else
            {
                // Placeholder used when neither header exists; it passes through the split below
                // unchanged, so the caller receives the literal "unknown".
                ip = "unknown";
            }

            string[] ips = ip.Split(new char[] { ',', ';', ' ', '\n', '\r', '\t', '\f' }, StringSplitOptions.RemoveEmptyEntries);
            ip = ips[ips.Length - 1];

            return ip;
        }

        /// <summary>
        /// Read straight from the SERVER_ROOT request parameter on every access, with no caching.
        /// </summary>
        public string ServerRoot
        {
            get
            {
                return Request.HttpParams["SERVER_ROOT"];
            }
        }

        /// <summary>
        /// Only this class can assign it; RefreshElfinderSettings reads its Directories list and
        /// its MaxUploadFileSizeInMB text.
        /// </summary>
        public FileSystemSettings Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// This function processes an elfinder request from incoming HTTP request
        /// </summary>
        /// <param name="request"></param>
        protected override void Process(AspHostRequest request)
        {
            // Configuration is loaded outside the try block, so a failure here is not turned into
            // an elFinder error reply.
            LoadConfig();

            try
            {
                // The URI must match exactly, ignoring case; any other URI falls through both
                // branches and this method sends nothing.
                if (request.HttpParams["REQUEST_URI"].Equals("/filesystem/elfinder", StringComparison.InvariantCultureIgnoreCase))
                {            
                    DecodeMultipartBody();
                    ProcessElfinderCommand();
                }
                else if (request.HttpParams["REQUEST_URI"].Equals("/filesystem/thumbnail", StringComparison.InvariantCultureIgnoreCase))
                {
                    DecodeMultipartBody();
                    ProcessThumbnailCommand();
                }
            }
            catch (Exception xcp)
            {
                // Any failure, including the AuthenticationException from a failed session check,
                // is answered as an elFinder error body instead of being rethrown.
                SendElfinderError(xcp);
            }
        }

        /// <summary>
        /// Shorter overload: the write pattern falls back to the read pattern, and no forbidden
        /// pattern is set.
        /// </summary>
        private DirectorySpec DefaultDirectorySpec(string contentCacheName, string root, FileSystemAccess access,
                                                   bool isOrganizationRelative, bool isUserSubdirectory, string readPattern, string webWritePermission)
        {
            return DefaultDirectorySpec(contentCacheName, root, access, isOrganizationRelative, isUserSubdirectory, readPattern, null, null, webWritePermission);
        }

        /// <summary>
        /// Root manipulation is always disabled and read permission is fixed to WebContent_Read; a
        /// null write pattern reuses the read pattern and a null write permission becomes
        /// WebContent_UploadHtml.
        /// </summary>
        private DirectorySpec DefaultDirectorySpec(string contentCacheName, string root, FileSystemAccess access,
                                                   bool isOrganizationRelative, bool isUserSubdirectory, string readPattern, string writePattern, string forbiddenPattern, string webWritePermission)
        {
            if (writePattern == null)
            {
                writePattern = readPattern;
            }

            return new DirectorySpec
            {
                ContentCacheName = contentCacheName,
                Root = root,
                IsOrganizationRelative = isOrganizationRelative,
                IsUserSubdirectory = isUserSubdirectory,
                AllowRootManipulation = false,
                Access = access,
                ReadablePattern = readPattern,
                WritablePattern = writePattern,
                ForbiddenPattern = forbiddenPattern,
                WebReadPermission = "WebContent_Read",
                WebWritePermission = webWritePermission == null ? "WebContent_UploadHtml" : webWritePermission
            };
        }
        
        /// <summary>
        /// Rebuilds ElfinderConnector from Settings for the current user. Directories whose content
        /// cache exists are sorted by cache priority, then organization-relative first, then user
        /// subdirectories first, then by name, and each becomes an elFinder root. User
        /// subdirectories are added only when the user's organization equals the one resolved from
        /// the host. An invalid session throws AuthenticationException and leaves the previous
        /// connector in place.
        /// </summary>
        private void RefreshElfinderSettings(bool isInit = false)
        {
            string reason;
            // isInit forces a fresh session lookup, so the client's init request sees the current
            // session state.
            if (IsSessionValid(out reason, isInit))
            {
                LormelinDriver driver = new LormelinDriver(this);

                // Compared case-insensitively, so an identity in "Sales" and a host organization
                // "SALES" count as the same.
                bool hasSameOrganizationName = UserIdentity.OrganizationName.Equals(OrganizationName, StringComparison.InvariantCultureIgnoreCase);

                // Directories whose cache is not registered are dropped before sorting, which also
                // keeps the Priority lookup in the sort from reading a null cache.
                foreach (DirectorySpec spec in Settings.Directories
                                                .Where(d => ManagerAccessor.ContentManager.GetNamedCache(d.ContentCacheName) != null)
                                                .OrderByDescending(d => ManagerAccessor.ContentManager.GetNamedCache(d.ContentCacheName).Priority)
                                                .ThenByDescending(d => d.IsOrganizationRelative)
                                                .ThenByDescending(d => d.IsUserSubdirectory)
                                                .ThenBy(d => d.DirectoryName))
                {
                    if (!spec.IsUserSubdirectory || hasSameOrganizationName)
                    {
                        string path = spec.UrlToFilename(spec.DirectoryName);
                        // Missing folders are created, so every registered root exists on disk
                        // before elFinder reads it.
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        // The URL is normalised to start and end with a slash, e.g. "docs" becomes
                        // "/docs/"; the audit code later puts this root URL in front of file
                        // names.
                        string url = spec.DirectoryName;
                        if (!url.StartsWith("/"))
                        {
                            url = "/" + url;
                        }

                        if (!url.EndsWith("/"))
                        {
                            url += "/";
                        }

                        DirectoryInfo info = new DirectoryInfo(path);
                        ElFinder.Root root = new ElFinder.Root(info, url);
                        // Access flags map onto root flags: without Write the root is read-only,
                        // and without Delete it is locked.
                        root.IsReadOnly = (spec.Access & FileSystemAccess.Write) == 0;
                        root.IsLocked = (spec.Access & FileSystemAccess.Delete) == 0;
                        double maxUploadFileSize;
                        // A missing or non-numeric MaxUploadFileSizeInMB falls back to 2 MB; e.g.
                        // "10" gives 10.0 and "ten" gives 2.0.
                        if (!double.TryParse(Settings.MaxUploadFileSizeInMB, out maxUploadFileSize))
                        {
                            maxUploadFileSize = 2.0;
                        }
                        root.MaxUploadSizeInMb = maxUploadFileSize;
                        // Uploads do not overwrite existing files, and the thumbnail size is set
                        // to 48.
                        root.UploadOverwrite = false;
                        root.ThumbnailsSize = 48;
                        // The thumbnail URL carries the root name and the session ID, so the
                        // thumbnail request can check the session again; it ends in an empty
                        // target= for the thumbnail target that ProcessThumbnailCommand reads.
                        root.ThumbnailsUrl = string.Format("/filesystem/thumbnail?root={0}&{1}={2}&target=", spec.DirectoryName, "X-Session-ID", SessionId);
                        // Display name, e.g. cache "Web", an organization-relative spec for "Acme"
                        // and a user folder "docs" give "[Web,Acme] My docs"; specs that are not
                        // organization-relative show "Common".
                        root.Alias = string.Format("[{0},{1}] {2}", spec.ContentCacheName, spec.IsOrganizationRelative ? spec.OrganizationName : "Common", (spec.IsUserSubdirectory ? "My " : string.Empty) + info.Name);
                                
                        driver.AddRoot(root);
                    }
                }

                // The connector is replaced only after every matching root has been added to the
                // driver.
                this.ElfinderConnector = new ElFinder.Connector(driver);
            }
            else
            {
                throw new AuthenticationException(reason);
            }
        }

        /// <summary>
        /// Returns true when a session exists, has an identity and is Open; otherwise reason holds
        /// the message of the first check that failed, in that order. forceRefresh clears the
        /// cached session, so SessionInfo fetches it again.
        /// </summary>
        private bool IsSessionValid(out string reason, bool forceRefresh = false)
        {
            reason = null;

            if (forceRefresh)
            {
                m_SessionInfo = null;
            }

            if (SessionInfo == null)
            {
                reason = "Unable to validate session. Try restarting the application.";
            }
            else if ( UserIdentity == null)
            {
                reason = "Unable to validate user identity. Try restarting the application.";
            }
            else if (SessionInfo.SessionStatus != SessionStatus.Open)
            {
                reason = "Session was closed. Try restarting the application.";
            }

            return reason == null;
        }

        /// <summary>
        /// This function sends an elfinder error response for the exception, reporting an authentication error
        /// when the session is no longer valid.
        /// </summary>
        /// <param name="xcp">the exception that occurred</param>
        private void SendElfinderError(Exception xcp)
        {
            string reason;
            // The session is fetched again before reporting, so an error during an expired or
            // closed session is reported as an AuthenticationException that wraps the original
            // exception.
            if (!IsSessionValid(out reason, true))
            {
                xcp = new AuthenticationException(reason, xcp);
            }

            // The category is the exception's type name, e.g. "AuthenticationException" or
            // "IOException".
            SendElfinderError(xcp.GetType().Name, xcp.Message);
        }

        /// <summary>
        /// Writes a raw HTTP 200 reply, text/plain and not cached, whose body is {"error" :
        /// [category, message]}; the message is escaped through LispString.EscapedString and the
        /// category is inserted as it is.
        /// </summary>
        private void SendElfinderError(string errorCategory, string message)
        {
            string response = string.Format("HTTP/1.1 200\r\nContent-Type: text/plain\r\nPragma: NO-CACHE\r\nCache-Control: NO-CACHE, NO-STORE\r\n\r\n{{\"error\" : [\"{0}\", \"{1}\"]}}",
                errorCategory, LispString.EscapedString(message, false, true));
            Send(response);
        }

        private AspHostHttpRequest RequestToHttpRequest(AspHostRequest request)
        {
            string[] hosts = request.HttpParams["HOST"].Split(new char[] { ',' });
            string url = string.Format("http://{0}{1}?{2}", hosts[hosts.Length - 1], request.HttpParams["REQUEST_URI"], request.HttpParams["QUERY_STRING"]);
            return new AspHostHttpRequest(new HttpRequest(request.HttpParams["REQUEST_URI"], url, request.HttpParams["QUERY_STRING"]), request);
        }

        private void SendDownloadFileResult(ElFinder.DownloadFileResult dfr)
        {
            string mimeType;
            string content_disposition;
            string filename = dfr.File.Name;

            // Explicit downloads are always sent as an octet-stream attachment; otherwise images,
            // text and Flash are shown inline and all other types become attachments.
            if (dfr.IsDownload)
            {
                mimeType = "application/octet-stream";
                content_disposition = "attachment; filename=" + filename;
            }
            else
            {
                mimeType = ElFinder.Helper.GetMimeType(dfr.File);
                // Checked by substring, so "image/png" and "text/html" go inline while
                // "application/pdf" becomes an attachment.
                content_disposition = (mimeType.Contains("image") || mimeType.Contains("text") || mimeType == "application/x-shockwave-flash"
                    ? "inline; filename=" : "attachment; filename=") + filename;
            }

            SendOK(new Header[] { new Header("Content-Type", mimeType),
                new Header("Content-Disposition", content_disposition),
                new Header("Content-Location", filename),
                new Header("Content-Transfer-Encoding", "binary"),
                new Header("Content-Length", dfr.File.Length.ToString()) });

            // The whole file is read into memory and sent after the headers; Content-Length was
            // taken from the file length read earlier.
            Send(File.ReadAllBytes(dfr.File.FullName));
        }

        /// <summary>
        /// Uses the same inline-or-attachment rule as SendDownloadFileResult, but the MIME type
        /// comes from the download name and the body from the result's stream.
        /// </summary>
        private void SendFileStreamResult(System.Web.Mvc.FileStreamResult fsr)
        {
            string mimeType;
            string content_disposition;
            string fileName = fsr.FileDownloadName;

            mimeType = ElFinder.Helper.GetMimeType(fileName);
            content_disposition = (mimeType.Contains("image") || mimeType.Contains("text") || mimeType == "application/x-shockwave-flash"
                ? "inline; filename=" : "attachment; filename=") + fileName;
            
            SendOK(new Header[] { new Header("Content-Type", mimeType),
                new Header("Content-Disposition", content_disposition),
                new Header("Content-Location", fileName),
                new Header("Content-Transfer-Encoding", "binary"),
                new Header("Content-Length", fsr.FileStream.Length.ToString()) });

            // The stream is read into a buffer of its full length with a single Read call, then
            // closed before the bytes are sent.
            byte[] contentBuffer = new byte[fsr.FileStream.Length];
            fsr.FileStream.Read(contentBuffer, 0, contentBuffer.Length);
            fsr.FileStream.Close();

            Send(contentBuffer);
        }

        private void ProcessThumbnailCommand()
        {
            bool init = Request.SafeQueryParams("init") == "1";
            // Thumbnail requests carry the session ID in their query string, so the connector is
            // rebuilt and the session checked just as for commands.
            RefreshElfinderSettings(init);

            AspHostHttpRequest request = RequestToHttpRequest(Request);
            // The connector writes into a throwaway StringWriter; only the returned stream result
            // is forwarded to the client.
            HttpResponseWrapper response = new HttpResponseWrapper(new HttpResponse(new StringWriter()));
            ActionResult result = ElfinderConnector.GetThumbnail(request, response, Request.QueryParams["target"]);
            SendFileStreamResult(result as System.Web.Mvc.FileStreamResult);
        }

        /// <summary>
        /// Implemented reference: https://github.com/Studio-42/elFinder/wiki/Client-Server-API-2.1
        /// The server receives a command request with specified parameters and returns a response consisting of a JSON object 
        /// or an object containing any other information (for example, a generated file for download) or a text message with an error
        /// (with the HTTP status header failure status) or an empty response.
        /// </summary>
        private void ProcessElfinderCommand()
        {
            // init=1 marks the client's first request and forces a fresh session lookup.
            bool init = Request.SafeQueryParams("init") == "1";
            RefreshElfinderSettings(init);

            AspHostHttpRequest request = RequestToHttpRequest(Request);
            ActionResult actionResult = ElfinderConnector.Process(request);
            // The audit entry is written before the reply is sent, using the connector's driver to
            // resolve file hashes.
            InsertSignificantEvent(actionResult);

            // Only JSON and download results produce a reply; any other result type sends nothing.
            if (actionResult is JsonDataContractResult)
            {
                string jsonData = string.Empty;

                jsonData = JsonConvert.SerializeObject(((JsonDataContractResult)actionResult).Data);
                jsonData = jsonData.Replace("\\u0027", "\"").Replace("\"{", "{").Replace("}\"", "}");

                SendOK(new Header[] { new Header("Content-Type", "application/json") });
                Send(jsonData);
            }
            else if (actionResult is ElFinder.DownloadFileResult)
            {
                ElFinder.DownloadFileResult dfr = (ElFinder.DownloadFileResult)actionResult;
                SendDownloadFileResult(dfr);
            }
        }
        
        /// <summary>
        /// This command will add items to the audit log.
        /// </summary>
        /// <param name="actionResult"></param>
        private void InsertSignificantEvent(ActionResult actionResult)
        {
            // Maps the connector result to an audit action and message: init, add, remove and
            // replace responses and downloads are logged, while open responses build a message
            // that is not written. Nothing is written when no action is set, e.g. an add response
            // with an empty Added list.
            object responseData = null;
            string action = null;
            string file = null;
            StringBuilder message = new StringBuilder();
            bool writeEvent = true;

            if (actionResult is JsonDataContractResult)
            {
                responseData = ((JsonDataContractResult)actionResult).Data;
                if (responseData is ElFinder.Response.InitResponse)
                {
                    ElFinder.Response.InitResponse initResponse = responseData as ElFinder.Response.InitResponse;
                    action = "ElfStarted";
                    message.AppendFormat("UploadMaxSize: {0}", initResponse.UploadMaxSize);
                }
                else if (responseData is ElFinder.Response.OpenResponse)
                {
                    writeEvent = false;
                    ElFinder.Response.OpenResponse openResponse = responseData as ElFinder.Response.OpenResponse;

                    file = openResponse.CurrentWorkingDirectory.Name;
                    if (file.StartsWith("/"))
                    {
                        file = file.Substring(1);
                    }

                    // For example, a directory "docs" with one file gives "docs (1 file)", and
                    // with three files gives "docs (3 files)".
                    message.AppendFormat("{0} ({1} file{2})", file, openResponse.Files.Count, openResponse.Files.Count == 1 ? "" : "s");
                    action = "DirectoryOpened";
                }
                else if (responseData is ElFinder.Response.AddResponse)
                {
                    ElFinder.Response.AddResponse addResponse = responseData as ElFinder.Response.AddResponse;
                    for (int index = 0; index < addResponse.Added.Count; index++)
                    {
                        ElFinder.DTO.DTOBase obj = addResponse.Added[index];
                        string hash = obj.Hash;
                        // The hash is resolved back to a root and a path, and the DTO name is used
                        // when it cannot be resolved; the leading slash is removed, e.g. root
                        // "/docs/" and file "a.txt" give "docs/a.txt".
                        ElFinder.FullPath path = ElfinderConnector.Driver.ParsePath(hash);
                        file = path != null ? path.Root.Url + (path.IsDirectory ? path.Directory.Name : path.File.Name) : obj.Name;
                        if (file.StartsWith("/"))
                        {
                            file = file.Substring(1);
                        }

                        if (path != null && path.IsDirectory)
                        {
                            // Directories are listed by name alone, with a comma after every item
                            // but the last.
                            message.AppendFormat("{0}{1}", file, index < addResponse.Added.Count - 1 ? ", " : "");
                        }
                        else
                        {
                            // Files are listed with their size in brackets, e.g. "docs/a.txt
                            // [120], docs/img".
                            message.AppendFormat("{0} [{1}]{2}", file, obj.Size, index < addResponse.Added.Count - 1 ? ", " : "");
                        }

                        if (index == 0)
                        {
                            // The action is chosen from the first item only, so a mixed add is
                            // logged by whether that first entry is a directory.
                            action = path != null && path.IsDirectory ? "DirectoryAdded" : "FileAdded";
                        }
                    }
                }
                else if (responseData is ElFinder.Response.RemoveResponse)
                {
                    ElFinder.Response.RemoveResponse removeResponse = responseData as ElFinder.Response.RemoveResponse;
                    for (int index = 0; index < removeResponse.Removed.Count; index++)
                    {
                        string hash = removeResponse.Removed[index];
                        ElFinder.FullPath path = ElfinderConnector.Driver.ParsePath(hash);
                        // Removed entries are plain hashes, so a hash that cannot be resolved is
                        // logged as the hash itself.
                        file = path != null ? path.Root.Url + (path.IsDirectory ? path.Directory.Name : path.File.Name) : hash;
                        if (file.StartsWith("/"))
                        {
                            file = file.Substring(1);
                        }

                        message.AppendFormat("{0}{1}", file, index < removeResponse.Removed.Count - 1 ? ", " : "");

                        if (index == 0)
                        {
                            action = path != null && path.IsDirectory ? "DirectoryDeleted" : "FileDeleted";
                        }
                    }
                }
                else if (responseData is ElFinder.Response.ReplaceResponse)
                {
                    ElFinder.Response.ReplaceResponse replaceResponse = responseData as ElFinder.Response.ReplaceResponse;
                    for (int index = 0; index < replaceResponse.Removed.Count; index++)
                    {
                        string hash = replaceResponse.Removed[index];
                        ElFinder.FullPath path = ElfinderConnector.Driver.ParsePath(hash);
                        file = path != null ? path.Root.Url + (path.IsDirectory ? path.Directory.Name : path.File.Name) : hash;
                        if (file.StartsWith("/"))
                        {
                            file = file.Substring(1);
                        }

                        message.AppendFormat("{0}{1}", file, index < replaceResponse.Removed.Count - 1 ? ", " : "");
                    }

                    // Replace messages list the removed items, then " => ", then the added ones,
                    // e.g. "docs/old.txt => docs/new.txt"; the action comes from the first added
                    // item.
                    message.Append(" => ");

                    for (int index = 0; index < replaceResponse.Added.Count; index++)
                    {
                        ElFinder.DTO.DTOBase obj = replaceResponse.Added[index];
                        string hash = obj.Hash;
                        ElFinder.FullPath path = ElfinderConnector.Driver.ParsePath(hash);
                        file = path != null ? path.Root.Url + (path.IsDirectory ? path.Directory.Name : path.File.Name) : obj.Name;
                        if (file.StartsWith("/"))
                        {
                            file = file.Substring(1);
                        }

                        message.AppendFormat("{0}{1}", file, index < replaceResponse.Removed.Count - 1 ? ", " : "");

                        if (index == 0)
                        {
                            action = path != null && path.IsDirectory ? "DirectoryRenamed" : "FileRenamed";
                        }
                    }
                }
            }
            else if (actionResult is ElFinder.DownloadFileResult)
            {
                ElFinder.DownloadFileResult dfr = (ElFinder.DownloadFileResult)actionResult;
                action = "FileDownloaded";
                // The directory and the file name are joined by a backslash, e.g. C:\web\docs and
                // a.txt give C:\web\docs\a.txt.
                message.AppendFormat("{0}\\{1}", dfr.File.DirectoryName, dfr.File.Name);
            }

            if (writeEvent && !string.IsNullOrEmpty(action))
            {
                // Logged under the ContentFileSystem category with the host's DNS label and the
                // current session record.
                ManagerAccessor.SecurityManagerHelper.InsertSignificantEvent("ContentFileSystem", action, true, OrganizationDnsName, SessionInfo, message.ToString());
            }
        }
    }
}
