/*
 * Serves a folder tree under the web server root to clients over HTTP. The plugin registers an ASP
 * handler for "/webapp", and each request is handled by the thread class. It reads the configured
 * web root, resolves the request URI to an absolute path, and rejects any path outside the
 * "webapp" folder. A request whose last segment is "manifest" returns an XML listing of every file
 * below that directory. Any other request returns the file's raw bytes as an attachment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Valrotia;
using Plugin_AspHost;

namespace Plugin_WebAppDownloadManager
{

    public class WebAppDownloadManagerMain : PluginClass
    {
        public WebAppDownloadManagerMain()
        {
            // Sets the plugin's identity and display fields; m_HaveConfig is false.
            m_HaveConfig = false;
            m_PluginName = "WebAppDownloadManager";
            m_IconLabel = "Web App Download Manager";
            m_LicenseAbbrev = "CORE";
            m_TranslationDomain = "webapp";
            m_IconFile = "Plugin_WebAppDownloadManager.bmp";
            m_ConfigLabel = "Web App Download Manager";
        }

        public override void OnAllPluginsLoaded()
        {
            base.OnAllPluginsLoaded();
            // WebAppDownloadManagerThread gets called when "webapp" is entered
            DeclareASP("/webapp", typeof(WebAppDownloadManagerThread), true, true);
        }
    }

    public class WebAppDownloadManagerThread : AspHostThread
    {
        private const string PathBase = "webapp";
        protected override void Process(AspHostRequest request)
        {
            try
            {
                // Get the web server configuration for the application root path
                string httpRootPath;
                PointQuality htmlRootQuality;

                // Without a readable web root nothing can be resolved, so the else branch answers
                // 500.
                if (ReadStatusString(
                                        basename: PluginClass.BRANCH_WEBSERVER,
                                        pointname: "Root",
                                        value: out httpRootPath,
                                        quality: out htmlRootQuality))
                {
                    // If we have the root path, the combine it with the 
                    // request URI and get the full path
                    httpRootPath = Path.GetFullPath(httpRootPath);

                    string basePath = Path.Combine(httpRootPath, WebAppDownloadManagerThread.PathBase);
                    string requestPath = request.SafeHttpParams("REQUEST_URI");
                    // Leading slashes are stripped because Path.Combine returns a rooted second
                    // argument unchanged, which would discard httpRootPath.
                    requestPath = System.Text.RegularExpressions.Regex.Replace(requestPath, @"^[/\\]*", "");

                    requestPath = Path.Combine(httpRootPath, requestPath);
                    // GetFullPath collapses ".." segments before the containment check. For
                    // example, root "C:\www" and URI "/webapp/app1/manifest" give
                    // "C:\www\webapp\app1\manifest".
                    requestPath = Path.GetFullPath(requestPath);

                    // If we're trying to get of out of PathBase, then bail out
                    if (!requestPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase))
                    {
                        throw new Exception("Requested file is not in the webapp path");
                    }

                    // If the final request URI is for the 'manifest' file then 
                    // give them a listing of all the content in the folder
                    if (Path.GetFileName(requestPath).Equals("manifest", StringComparison.InvariantCultureIgnoreCase))
                    {
                        SendManifest(httpRootPath, requestPath);
                    }
                    else
                    {
                        SendFileContent(requestPath);
                    }
                }
                else
                {
                    SendError(500, "Web server configuration not accessible");
                }
            }
            catch (Exception err)
            {
                // Any exception, including a failed file read or a rejected path, becomes a 500
                // response carrying the exception message.
                SendError(500, err.Message);
            }
        }

        private void SendByteContent(string fileName, byte[] content)
        {
            string contentType = "application/octet-stream";
            // Only the last path segment is offered as the download name.
            var contentDisposition = "attachment; filename=" + Path.GetFileName(fileName);

            // Headers are sent first, with the length taken from the byte array, and then the body
            // follows.
            SendOK(new[] {
                    new System.Runtime.Remoting.Messaging.Header("Content-Type", contentType),
                    new System.Runtime.Remoting.Messaging.Header("Content-Disposition", contentDisposition),
                    new System.Runtime.Remoting.Messaging.Header("Content-Location", fileName),
                    new System.Runtime.Remoting.Messaging.Header("Content-Transfer-Encoding", "binary"),
                    new System.Runtime.Remoting.Messaging.Header("Content-Length", content.Length)
                });

            // Send the file
            Send(content);
        }

        private void SendFileContent(string fileName)
        {
            byte[] content = File.ReadAllBytes(fileName);
            SendByteContent(fileName, content);
        }

        private void SendManifest(string htmlRoot, string requestPath)
        {
            Valrotia.WebAppDownloadManager.WebManifest manifest =
                new Valrotia.WebAppDownloadManager.WebManifest();

            // The manifest describes the directory that holds the "manifest" segment, not a file
            // with that name.
            requestPath = Path.GetDirectoryName(requestPath);

            // Check if the folder exists
            if (!Directory.Exists(requestPath))
            {
                SendError(404, "Application folder does not exist on the server");
                return;
            }

            // The listing is recursive, so files in every subfolder appear in one flat list.
            IEnumerable<System.IO.FileInfo> fileList =
                    from filePath in Directory.GetFiles(requestPath, "*", SearchOption.AllDirectories)
                    select new System.IO.FileInfo(filePath);

            string webPath = Path.GetFullPath(requestPath);

            foreach (System.IO.FileInfo file in fileList)
            {
                string url = "";
                // Files directly in the folder keep an empty prefix. For
                // "C:\www\webapp\app1\img\a.png", the substring is "\img".
                if (Path.GetDirectoryName(file.FullName).Length > webPath.Length)
                {
                    url = Path.GetDirectoryName(file.FullName).Substring(webPath.Length);
                }
                url = System.Text.RegularExpressions.Regex.Replace(url, @"^[\\/]*", "");	// Remove the starting path
                // Backslashes become "/" and the file name is appended. "\img" yields "img/a.png",
                // while an empty prefix yields "/a.js", which the next step trims to "a.js".
                string fileUrl = System.Text.RegularExpressions.Regex.Replace(url, @"[\\]+", @"/") + "/" + file.Name;
                fileUrl = System.Text.RegularExpressions.Regex.Replace(fileUrl, @"^[\\/]*", "");

                var downloadFile = new Valrotia.WebAppDownloadManager.DownloadableFile
                {
                    AbsolutePath = file.FullName,
                    ByteLength = file.Length,
                    FileName = file.Name,
                    LastChanged = file.LastWriteTimeUtc,
                    RelativeUrl = fileUrl
                };

                // CheckSum is read from Md5Sum after the initializer has filled in the other
                // properties.
                downloadFile.CheckSum = downloadFile.Md5Sum;
                manifest.Files.Add(downloadFile);
            }

            XmlSerializer s = new XmlSerializer(manifest.GetType());
            string listing = null;
            using (StringWriter writer = new StringWriter())
            {
                s.Serialize(writer, manifest);
                listing = writer.ToString();
            }

            // The serialized XML is encoded as UTF-8 and sent through the same attachment path as
            // file downloads, under the name "manifest".
            SendByteContent("manifest", System.Text.Encoding.UTF8.GetBytes(listing));
        }
    }
}
