using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Reflection;
using System.IO;

using Valrotia;
using Valrotia.DataHub;
using Valrotia.DataHub.Security;

namespace Plugin_AspHost
{
    /// <summary>
    /// This portion of the FileSystemThread class contains settings refresh, err handling & core security checking methods
    /// </summary>
    public partial class FileSystemThread : AspHostThread
    {
        /// <summary>
        /// This function loads the file system settings, and writes a default configuration when no configuration
        /// of a sufficient version exists
        /// </summary>
        private void LoadConfig()
        {
            // The config is rebuilt from defaults and written back when the file is missing, its
            // version does not parse, or the version is below 9.0. Otherwise the file is used as
            // read.
            bool writeConfig;
            string path = Path.Combine(PluginClassInstance.m_ConfigDir, "plugin_FileSystem.cfg");
            FileSystemSettings settings = PluginClassInstance.ReadConfigFile<FileSystemSettings>(path);
            double requiredVersion = 9.0;
            bool versionOk = false;
            double version;
            if (settings != null && double.TryParse(settings.Version, out version))
            {
                versionOk = (version >= requiredVersion);
            }
            if (settings != null && versionOk)
            {
                writeConfig = false;

                // An empty forbidden pattern in an otherwise valid file is filled in memory only;
                // writeConfig stays false, so the file is not updated.
                if (string.IsNullOrEmpty(settings.ForbiddenFilenamePattern))
                {
                    settings.ForbiddenFilenamePattern = DefaultForbiddenFilenamePattern;
                }
            }
            else
            {
                writeConfig = true;
                settings = new FileSystemSettings();

                settings.ForbiddenFilenamePattern = DefaultForbiddenFilenamePattern;
                settings.Directories = new List<DirectorySpec>();

                // setup defaults
                List<DirectorySpec> dirs = settings.Directories;

                // One set of default directories is built per content cache. Read-only caches get
                // shared roots only; writable caches get organization-relative roots plus per-user
                // subdirectories.
                foreach (IContentCache cache in ManagerAccessor.ContentManager.ContentCaches)
                {
                    FileSystemAccess scAccess = cache.IsReadOnly ? FileSystemAccess.Read : FileSystemAccess.ReadAppend;
                    bool isOrgRelative, isUserSubdirectory;

                    if (cache.IsReadOnly)
                    {
                        isOrgRelative = false;
                        isUserSubdirectory = false;

                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Images",             scAccess, isOrgRelative, isUserSubdirectory, "\\.(jpg|jpeg|png)$", "WebContent_UploadImage"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Media",              scAccess, isOrgRelative, isUserSubdirectory, "\\.(mpg|mpeg|mp3|mp4|wma|wmv|asx|aac)$", "WebContent_UploadMedia"));
                        // The /html entry reads and writes any name, since a null write pattern
                        // copies ".*". It also gets its own forbidden pattern that rejects script
                        // and executable extensions even when followed by dots or whitespace, e.g.
                        // "page.aspx." or "run.bat ".
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/html",               scAccess, isOrgRelative, isUserSubdirectory, ".*", null, @"\.(asp|asx|aspx|dhreq|exe|bat|cmd|g)(\.|\s)*$", "WebContent_UploadHtml"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Pages",              scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml)$", "WebContent_UploadPage"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Controls",           scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml|xaml|png)$", "WebContent_UploadControl"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Symbols",            scAccess, isOrgRelative, isUserSubdirectory, "\\.(xaml|map)$", "WebContent_UploadControl"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/ControlAssemblies",  scAccess, isOrgRelative, isUserSubdirectory, "\\.(dll)$", "WebContent_UploadControlAssembly"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Scripts",            scAccess, isOrgRelative, isUserSubdirectory, "\\.(ss)$", "WebContent_UploadWebViewScript"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Branding",           scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml|xaml|png|jpg|jpeg)$", "WebContent_UploadPage"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/LanguageSupport",    scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml)$", "WebContent_UploadPage"));
                    }
                    else
                    {
                        isOrgRelative = true;
                        isUserSubdirectory = false;

                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Images",             scAccess, isOrgRelative, isUserSubdirectory, "\\.(jpg|jpeg|png)$", "WebContent_UploadImage"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Media",              scAccess, isOrgRelative, isUserSubdirectory, "\\.(mpg|mpeg|mp3|mp4|wma|wmv|asx|aac)$", "WebContent_UploadMedia"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/html",               scAccess, isOrgRelative, isUserSubdirectory, ".*", null, @"\.(asp|asx|aspx|dhreq|exe|bat|cmd|g)(\.|\s)*$", "WebContent_UploadHtml"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Pages",              scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml)$", "WebContent_UploadPage"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Controls",           scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml|xaml|png)$", "WebContent_UploadControl"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Symbols",            scAccess, isOrgRelative, isUserSubdirectory, "\\.(xaml|map)$", "WebContent_UploadControl"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/ControlAssemblies",  scAccess, isOrgRelative, isUserSubdirectory, "\\.(dll)$", "WebContent_UploadControlAssembly"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Scripts",            scAccess, isOrgRelative, isUserSubdirectory, "\\.(ss)$", "WebContent_UploadWebViewScript"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/Branding",           scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml|xaml|png|jpg|jpeg)$", "WebContent_UploadPage"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, "/LanguageSupport",    scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml)$", "WebContent_UploadPage"));

                        isOrgRelative = true;
                        isUserSubdirectory = true;

                        // The placeholder goes in literally, so the stored root reads
                        // "/Users/{UserName}/Images".
                        dirs.Add(DefaultDirectorySpec(cache.Name, string.Format("/Users/{0}/Images", "{UserName}"),      scAccess, isOrgRelative, isUserSubdirectory, "\\.(jpg|jpeg|png)$", "WebContent_UploadImage"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, string.Format("/Users/{0}/Media", "{UserName}"),       scAccess, isOrgRelative, isUserSubdirectory, "\\.(mpg|mpeg|mp3|mp4|wma|wmv|asx|aac)$", "WebContent_UploadMedia"));
                        dirs.Add(DefaultDirectorySpec(cache.Name, string.Format("/Users/{0}/Pages", "{UserName}"),       scAccess, isOrgRelative, isUserSubdirectory, "\\.(xml)$", "WebContent_UploadPage"));
                    }
                }
            }

            // attach back pointers so lower classes can get info from the thread class
            settings.Parent = this;

            foreach (DirectorySpec spec in settings.Directories)
            {
                spec.ParentThread = this;
            }

            // Settings take effect before the write, so a failed write still leaves the defaults
            // in use.
            Settings = settings;

            if (writeConfig)
            {
                // The version is stamped only onto a config that is about to be written.
                settings.Version = GetAssemblyVersionAsString();

                string errorMsg;
                // A failed write is not thrown; it is recorded as a significant event along with
                // the error message.
                bool err = !PluginClassInstance.WriteConfigFile(Settings, path, out errorMsg);

                ManagerAccessor.SecurityManagerHelper.InsertSignificantEvent
                    (
                    "ContentFileSystem",
                    err ? "ConfigFileWriteError" : "ConfigFileWritten",
                    true,
                    OrganizationName,
                    SessionInfo,
                    errorMsg
                    );
            }
        }

        /// <summary>
        /// This function returns the this plugins version as a string, where the first part of the string
        /// is the major version and the second part of the string is the minor version
        /// </summary>
        /// <returns>a string representing the major and minor version of this plugin</returns>
        private string GetAssemblyVersionAsString()
        {
            System.Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return String.Format("{0}.{1}", version.Major, version.Minor);
        }


        /// <summary>
        /// This function ensures that the request is the type of method specified (i.e. GET/POST/PUT/etc.), and throws
        /// an exception otherwise.
        /// </summary>
        /// <param name="method">the method required by this handler function, i.e. GET or POST or PUT..</param>
        private void RequireMethod(string method)
        {
            // The comparison ignores case, so "post" satisfies "POST".
            if (!Request.HttpParams["REQUEST_METHOD"].Equals(method, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new MethodAccessException("method must be " + method);
            }
        }

        /// <summary>
        /// This function ensures that the request is the type of method specified (i.e. GET/POST/PUT/etc.), and that
        /// all of the URL parameters are specified, and throws an exception otherwise.
        /// </summary>
        /// <param name="method">the method required by this handler function, i.e. GET or POST or PUT.</param>
        /// <param name="args">the arguments specified in the URL query that must not be null, for this handler to continue</param>
        private void RequireMethod(string method, params string[] args)
        {
            RequireMethod(method);
            RequireArguments(args);
        }

        /// <summary>
        /// This function ensures that all of the URL parameters are specified, and throws an exception otherwise.
        /// </summary>
        /// <param name="args">the arguments specified in the URL query that must not be null, for this handler to continue</param>
        private void RequireArguments(params string[] args)
        {
            foreach (string s in args)
            {
                // A missing key and an empty value are both rejected, and the first missing
                // argument in order is named.
                if (!Request.QueryParams.ContainsKey(s) || string.IsNullOrEmpty(Request.QueryParams[s]))
                {
                    throw new ArgumentException("argument " + s + " not specified");
                }
            }
        }

        /// <summary>
        /// This function checks the security of the current streaming asset and ensures that the client has the correct
        /// permission to activate it, throwing an exception otherwise.
        /// </summary>
        /// <param name="url">the url of the stream request</param>
        /// <param name="args">the permissions the client must have to activate the stream</param>
        private void RequirePermissions(string url, params string[] args)
        {
            // All listed permissions are required, and checking stops at the first one denied. An
            // empty list passes.
            foreach (string p in args)
            {
                if (!AuthSecurityCheck(url, p))
                {
                    throw new UnauthorizedAccessException("user does not have permission: " + p);
                }
            }
        }

        /// <summary>
        /// This function checks the security of the current streaming asset and reports whether the client has the correct
        /// permission to activate it.
        /// </summary>
        /// <param name="url">the url of the stream request</param>
        /// <param name="args">the permissions the client must have to activate the stream</param>
        /// <returns>true if the user has all the permissions listed in the string array, false otherwise</returns>
        private bool HavePermissions(string url, params string[] args)
        {
            // Returns on the first denied permission; an empty list yields true.
            foreach (string p in args)
            {
                if (!AuthSecurityCheck(url, p))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This function returns whether the user has the specified permission, via a call to the
        /// security manager plugin.
        /// </summary>
        /// <param name="url">the url of the stream request</param>
        /// <param name="permission">the permission the client must have to activate the stream</param>
        /// <returns>true if the user has the specified permission, false otherwise</returns>
        private bool AuthSecurityCheck(string url, string permission)
        {
            // Access is denied by default. It is granted only when the security plugin returns a
            // string whose parsed expression has "1" as its second element, so a null or
            // non-string reply also denies.
            bool ok = false;

            string[] callArgs = new string[]
                {
                    "AuthSecurityCheck",
                    SessionId,
                    "http",
                    Request.HttpParams["REQUEST_METHOD"],
                    IpAddress,
                    url,
                    permission
                };

            // Call to security manager plugin
            string result = CallPluginThreadRaw
                (
                    ManagerAccessor.SecurityPluginName, 
                    "Security Manager", 
                    callArgs
                    ) as string;

            if (result != null)
            {
                string[] tuple = new LispString(result).GetNextExpression();

                if (tuple.Length > 1 && tuple[1] == "1")
                {
                    ok = true;
                }
            }

            if (!ok)
            {
                // The argument at index 1, the session ID, is left out of the log line.
                DataHubLog(LogFacility.Application, LogLevel.Warn, String.Format(
                    "FileSystemThread: AuthSecurityCheck failed ({0})", string.Join(", ", callArgs.Where((arg, index) => index != 1))));
            }

            return ok;
        }

        /// <summary>
        /// This function returns the local filename for the url if the user has the requested access, or null otherwise.
        /// </summary>
        /// <param name="filename">the url of the file</param>
        /// <param name="accessFlags">the access required</param>
        /// <returns>the local filename, or null if access is not granted</returns>
        public string RequireFileAccess(string filename, FileSystemAccess accessFlags)
        {
            // Any exception, including a denial from the private overloads, becomes null here, so
            // callers must treat null as "no access".
            try
            {
                DirectorySpec directory;
                return RequireFileAccess(filename, accessFlags, out directory);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string RequireFileAccess(string url, FileSystemAccess accessFlags, out DirectorySpec directory)
        {
            DirectorySpec spec = Settings.FindApplicableSpec(url, accessFlags, false, false, false, false);
            directory = spec;
            return RequireFileAccess(spec, url, accessFlags);
        }

        private string RequireFileAccess(DirectorySpec spec, string url, FileSystemAccess accessFlags)
        {
            string reason;
            // A denial throws, so UrlToFilename is only reached for a non-null spec that grants
            // all requested flags. The exception message may be null when no reason was set.
            if (!HaveFileAccess(spec, url, accessFlags, out reason))
            {
                throw new UnauthorizedAccessException(reason);
            }

            url = spec.UrlToFilename(url);
            return url;
        }

        /// <summary>
        /// This function checks the filename against the forbidden patterns and the user's read and write permissions
        /// for the given directory.
        /// </summary>
        private bool HaveFileAccess(DirectorySpec spec, string url, FileSystemAccess accessFlags, out string reason)
        {
            bool ok = true;
            reason = null;

            // Every requested flag must be present in spec.Access; a request that only partly
            // overlaps is denied. When the spec is null or lacks a flag, access is denied with
            // reason left null.
            if (spec != null && (spec.Access & accessFlags) == accessFlags)
            {
                // Forbidden names are tested on the last segment of the combined web path, with
                // doubled slashes collapsed first.
                url = PathHelper.ConvertToWebPath(spec.FullUrl + url).Replace("//", "/");

                string name = Path.GetFileName(url);
                // Three forbidden-name checks run in order: the configured pattern, then the
                // built-in default, then the directory's own pattern. The built-in default applies
                // even when the configured pattern replaces it, and the first pattern that matches
                // is the one reported in the reason.
                if (!string.IsNullOrEmpty(Settings.ForbiddenFilenamePattern) && Regex.IsMatch(name, Settings.ForbiddenFilenamePattern))
                {
                    ok = false;
                    reason = string.Format("Forbidden pattern ({0})", Settings.ForbiddenFilenamePattern);
                }
                else if (Regex.IsMatch(name, DefaultForbiddenFilenamePattern))
                {
                    ok = false;
                    reason = string.Format("Forbidden pattern ({0})", DefaultForbiddenFilenamePattern);
                }
                else if (!string.IsNullOrEmpty(spec.ForbiddenPattern) && Regex.IsMatch(name, spec.ForbiddenPattern))
                {
                    ok = false;
                    reason = string.Format("Forbidden pattern ({0})", spec.ForbiddenPattern);
                }

                // Read permission is only consulted when Read is requested; a request carrying
                // both Read and a write flag needs both permissions.
                if (ok && (accessFlags & FileSystemAccess.Read) != 0)
                {
                    ok = HavePermissions(url, spec.WebReadPermission);
                    if (!ok)
                    {
                        reason = "Missing Read permission";
                    }
                }

                if (ok)
                {
                    // Any one of Write, Delete, CreateFile or CreateDir requires the directory's
                    // WebWritePermission.
                    FileSystemAccess writeFlags = FileSystemAccess.Write | FileSystemAccess.Delete | FileSystemAccess.CreateFile | FileSystemAccess.CreateDir;
                    if ((accessFlags & writeFlags) != 0)
                    {
                        ok = HavePermissions(url, spec.WebWritePermission);
                    }

                    if (!ok)
                    {
                        reason = "Missing Write permission";
                    }
                }
            }
            else
            {
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// This function finds the directory that applies to the url and reports whether the user has the requested access to it.
        /// </summary>
        public bool HaveFileAccess(string url, FileSystemAccess accessFlags, out DirectorySpec directory, out string reason)
        {
            // Three lookups of decreasing tolerance tell apart three failures: no directory at
            // all, a directory that lacks the requested access, and a name that fails the
            // directory's pattern. Only the last, fully matching spec is checked for forbidden
            // names and permissions.
            directory = null;
            reason = null;

            if (Settings.FindApplicableSpec(url, accessFlags, false, false, true, true) == null)
            {
                reason = "Directory not found";
                return false;
            }

            DirectorySpec accessSpec = Settings.FindApplicableSpec(url, accessFlags, false, false, false, true);
            if (accessSpec == null)
            {
                reason = string.Format("Directory does not support {0}", accessFlags);
                return false;
            }

            DirectorySpec matchingSpec = Settings.FindApplicableSpec(url, accessFlags, false, false, false, false);
            if (matchingSpec == null)
            {
                // The reason quotes the access spec's WritablePattern, even for read-only
                // requests.
                reason = string.Format("Pattern mismatch ({0})", accessSpec.WritablePattern);
                return false;
            }

            directory = matchingSpec;
            return HaveFileAccess(directory, url, accessFlags, out reason);
        }

        /// <summary>
        /// Missing ancestors are created top-down through recursion, and CreateDir access is
        /// checked on each missing directory's own parent before it is created. An empty parent URL
        /// stops the walk with an exception.
        /// </summary>
        private void CreateParentDirectory(DirectorySpec spec, string url)
        {
            string parentUrl = Path.GetDirectoryName(url);
            if (string.IsNullOrEmpty(parentUrl))
            {
                throw new UnauthorizedAccessException("Cannot create target directory");
            }

            string parentPath = spec.UrlToFilename(parentUrl);
            if (!Directory.Exists(parentPath))
            {
                CreateParentDirectory(spec, parentUrl);

                if (RequireFileAccess(spec, Path.GetDirectoryName(parentUrl), FileSystemAccess.CreateDir) == null)
                {
                    throw new UnauthorizedAccessException("Cannot create parent directory");
                }

                Directory.CreateDirectory(parentPath);
            }
        }

        private void CreateParentDirectory(string url)
        {
            DirectorySpec spec = Settings.FindApplicableSpec(url, FileSystemAccess.CreateDir, false, true, false, false);
            if (spec == null)
            {
                throw new UnauthorizedAccessException("Cannot create target directory");
            }

            CreateParentDirectory(spec, url);
        }

        private void SendFile(string filename)
        {
            DirectorySpec directory;
            // A denial throws UnauthorizedAccessException from RequireFileAccess; the whole file
            // is read into memory before it is sent.
            filename = RequireFileAccess(filename, FileSystemAccess.Read, out directory);
            if (filename != null)
            {
                Send(File.ReadAllBytes(filename));
                return;
            }

            throw new FileNotFoundException("Not found");
        }

        private void WriteFile(string url, string content)
        {
            DirectorySpec directory;
            string filename = RequireFileAccess(url, FileSystemAccess.Write, out directory);
            if (filename != null)
            {
                // Parent directories are created only after access to the target is confirmed.
                // Invalid base64 throws after they exist but before any file is written.
                CreateParentDirectory(directory, url);
                byte[] data = Convert.FromBase64String(content);
                File.WriteAllBytes(filename, data);
                SendOK();
                return;
            }

            throw new UnauthorizedAccessException("Target directory not accessible");
        }
    }
}
