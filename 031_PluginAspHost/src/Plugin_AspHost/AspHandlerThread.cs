/*
 * Serves page files for host requests. Process maps the request to a file path, and LoadConfig
 * refreshes the shared UrlChecker from the plugin config whenever the file's write time changes.
 * The checker tests the normalized url against ordered UrlRule entries. Only allowed files are
 * read, run through GammaAspProcess and sent with a content type. The checker and the config
 * timestamp are static, so every handler instance shares one rule set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Remoting.Messaging;

using Valrotia;
using System.IO;
using System.Xml.Serialization;

namespace Plugin_AspHost
{
    /// <summary>
    /// One path rule read from XML attributes; when ByOrganization is set, BasePath may hold a {0}
    /// placeholder that is filled with the first label of the host.
    /// </summary>
    [XmlRoot]
    public class UrlRule
    {
        [XmlAttribute]
        public string BasePath { get; set; }

        [XmlAttribute]
        public bool IncludeSubdirs { get; set; }

        [XmlAttribute]
        public bool ByOrganization { get; set; }

        [XmlAttribute]
        public UrlRuleResult RuleResult { get; set; }

        public UrlRule()
        {
        }

        public UrlRule(string path, bool includeSubdirs, bool byOrganization, UrlRuleResult result)
        {
            BasePath = path;
            IncludeSubdirs = includeSubdirs;
            ByOrganization = byOrganization;
            RuleResult = result;
        }

        /// <summary>
        /// Returns RuleResult when the url equals BasePath, sits directly inside it, or lies deeper
        /// below it with IncludeSubdirs set; otherwise it returns NoMatch, and case is ignored.
        /// E.g. base "/" matches "/index.asp" because that url's directory is the base, while
        /// "/Silverlight/app.asp" gives NoMatch unless IncludeSubdirs is set.
        /// </summary>
        public UrlRuleResult IsAllowed(string url, string host)
        {
            var base_path = BasePath;
            if (ByOrganization)
            {
                // Only the last comma-separated host is used, cut at the first dot or colon:
                // "x.com,org1.site.com:80" gives "org1", so a base of "/{0}" becomes "/org1".
                var hosts = host.Split(',');
                host = hosts.Last();
                host = host.Split(new char[] { '.', ':' }, 2)[0];
                base_path = string.Format(base_path, host);
            }

            // Both sides are brought to the same separator before the prefix and directory
            // comparisons, so "/" and "\" in requests compare equal.
            base_path = base_path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            url = url.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            var n = base_path.Length;
            if (url.Length >= n && url.Substring(0, n).Equals(base_path, StringComparison.InvariantCultureIgnoreCase))
            {
                if (url.Length == n)
                    return RuleResult;
                else
                    if (Path.GetDirectoryName(url).Equals(base_path, StringComparison.InvariantCultureIgnoreCase))
                    return RuleResult;
                else
                    if (IncludeSubdirs && url[n] == Path.DirectorySeparatorChar)
                    return RuleResult;
            }
            return UrlRuleResult.NoMatch;
        }
    }

    /// <summary>
    /// Root of the plugin_AspHandler.cfg XML; each UrlRule element becomes one list entry, kept in
    /// file order.
    /// </summary>
    [XmlRoot]
    public class AspHandlerSettings
    {
        [XmlElement("UrlRule")]
        public List<UrlRule> UrlRules { get; private set; }
        public AspHandlerSettings()
        {
            UrlRules = new List<UrlRule>();
        }
    }

    /// <summary>
    /// Holds rules in insertion order; the first rule returning anything other than NoMatch
    /// decides.
    /// </summary>
    public class UrlChecker
    {
        List<UrlRule> AllowedUrls;
        public UrlChecker()
        {
            AllowedUrls = new List<UrlRule>();
        }

        /// <summary>
        /// An url that no rule matches is refused, and a matching rule allows it only if its result
        /// is Allow.
        /// </summary>
        public bool IsAllowed(string url, string host)
        {
            foreach (var x in AllowedUrls)
            {
                var match = x.IsAllowed(url, host);
                if (match != UrlRuleResult.NoMatch)
                    return match == UrlRuleResult.Allow;
            }
            return false;
        }

        public void ClearRules()
        {
            AllowedUrls.Clear();
        }

        /// <summary>
        /// Rules are keyed by exact, case-sensitive BasePath: a duplicate updates the existing
        /// entry in place, keeping its original position in the order, and the call returns true in
        /// every case.
        /// </summary>
        public bool AddRule(UrlRule rule)
        {
            var item = AllowedUrls.Find(x => x.BasePath == rule.BasePath);
            if (item != null)
            {
                item.ByOrganization = rule.ByOrganization;
                item.IncludeSubdirs = rule.IncludeSubdirs;
                item.RuleResult = rule.RuleResult;
            }
            else
                AllowedUrls.Add(rule);
            return true;
        }
    }
    public class AspHandlerThread : AspHostThread
    {
        /// <summary>
        /// Shared by all threads and created lazily by LoadConfig, so Process calls LoadConfig
        /// before using it.
        /// </summary>
        static UrlChecker Checker;

        // Resolves "." and ".." segments in a request url so rule checks see the real location.
        private static string NormalizeUrl(string url)
        {
            // Example: "/a/./b/../c.asp" becomes "/a/c.asp", and a ".." at the top is dropped, so
            // "/../x" becomes "/x"; an empty url is returned unchanged.
            if (url.Length == 0)
                return url;
            var parts = new List<string>();
            foreach (var seg in url.Split('/', '\\'))
            {
                if (seg == "..")
                {
                    if (parts.Count > 0)
                        parts.RemoveAt(parts.Count - 1);
                }
                else if (seg.Length > 0 && seg != ".")
                    parts.Add(seg);
            }
            return "/" + string.Join("/", parts.ToArray());
        }

        // Checks whether "child" is a child (subdirectory) of "parent"
        private bool IsChildPath(string parent, string child)
        {
            // Both paths are made absolute first; the separator appended to parent stops "C:\site"
            // from accepting "C:\site2\x" as a child.
            parent = Path.GetFullPath(parent);
            child = Path.GetFullPath(child);
            if (child.Equals(parent, StringComparison.InvariantCultureIgnoreCase))
                return true;
            string prefix = parent;
            if (!prefix.EndsWith(Path.DirectorySeparatorChar.ToString()) && !prefix.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                prefix += Path.DirectorySeparatorChar;
            return child.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase);
        }

        protected override void Process(AspHostRequest request)
        {
            String requesturl = request.SafeHttpParams("REQUEST_URI");
            String 
                docroot = request.SafeHttpParams("DOCUMENT_ROOT");
            String
                document_path = request.SafeHttpParams("DOCUMENT_PATH");
            String host = request.SafeHttpParams("HOST");

            String filename = requesturl;
            // Leading slashes are stripped so that Path.Combine treats the name as relative to
            // docroot instead of returning it as a rooted path.
            while (filename.Length > 0 && (filename[0] == '/' || filename[0] == '\\'))
                filename = filename.Substring(1);

            string filepath;
            // A DOCUMENT_PATH parameter is used as the file path as given; only the path built
            // from docroot is checked against docroot.
            if (!string.IsNullOrEmpty(document_path))
                filepath = document_path;
            else
            {
                filepath = Path.GetFullPath(Path.Combine(docroot, filename));
                if (!IsChildPath(docroot, filepath))
                {
                    // can't access directory, exactly same effort as file not existing
                    this.SendError(404, "Not found");
                    // Clearing filepath makes Process send nothing more after the 404, though the
                    // config is still loaded.
                    filepath = null;
                }
            }
            // Loads or refreshes the rules before the check below, which needs Checker to be set.
            LoadConfig();

            if (!string.IsNullOrEmpty(filepath))
            {
                // The rules are tested against the request url with "." and ".." segments
                // resolved, not the resolved file path.
                if (!Checker.IsAllowed(NormalizeUrl(requesturl), host))
                {
                    SendError(403, "Access denied");
                    return;
                }

                try
                {
                    // A missing file raises FileNotFoundException and is answered with 404; any
                    // other failure in this block gives 500 with the exception message.
                    string filedata = File.ReadAllText(filepath, Encoding.UTF8);
                    filedata = this.GammaAspProcess(request, filedata);
                    string content_type = "text/html";
                    foreach (var key in request.HttpParams.Keys)
                    {
                        if (key.Equals("content-type", StringComparison.InvariantCultureIgnoreCase))
                            content_type = request.HttpParams[key];
                    }
                    // Query parameters are scanned after HTTP parameters, so a content-type in the
                    // query wins; with neither present the response is sent as text/html.
                    foreach (var key in request.QueryParams.Keys)
                    {
                        if (key.Equals("content-type", StringComparison.InvariantCultureIgnoreCase))
                            content_type = request.QueryParams[key];
                    }
                    SendOK(new Header[] { new Header("Content-Type", content_type) });
                    Send(filedata);
                }
                catch (FileNotFoundException)
                {
                    SendError(404, "Not found");
                }
                catch (Exception ex)
                {
                    SendError(500, "Server error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Write time of the config as last loaded, compared with the file's current write time to
        /// decide whether to reload.
        /// </summary>
        static DateTime ConfigFileDate = DateTime.MinValue;

        public void LoadConfig()
        {
            string config_file = Path.Combine(PluginClassInstance.m_ConfigDir, "plugin_AspHandler.cfg");
            DateTime lastwrite = File.GetLastWriteTimeUtc(config_file);
            // Rules are rebuilt only on first use or when the file's UTC write time differs from
            // the stored one.
            if (Checker == null || lastwrite != ConfigFileDate)
            {
                if (Checker == null)
                    Checker = new UrlChecker();
                var settings = PluginClassInstance.ReadConfigFile<AspHandlerSettings>(config_file);
                // When ReadConfigFile returns null, three default Allow rules for "/",
                // "/Silverlight" and "/PointList" are installed and written back to the file.
                if (settings != null)
                {
                    Checker.ClearRules();
                    foreach (var x in settings.UrlRules)
                        Checker.AddRule(x);
                }
                else
                {
                    settings = new AspHandlerSettings();
                    settings.UrlRules.Add(new UrlRule("/", false, false, UrlRuleResult.Allow));
                    settings.UrlRules.Add(new UrlRule("/Silverlight", false, false, UrlRuleResult.Allow));
                    settings.UrlRules.Add(new UrlRule("/PointList", false, false, UrlRuleResult.Allow));
                    foreach (var x in settings.UrlRules)
                        Checker.AddRule(x);
                    PluginClassInstance.WriteConfigFile<AspHandlerSettings>(settings, config_file);
                }
                // The stored time is the one read before any write, so a default file written
                // above will normally show a different time and be read back in on the next
                // request.
                ConfigFileDate = lastwrite;
            }
        }
    }
}
