using System;
using System.Linq;
using System.Text;
using Valrotia;
using Valrotia.DataHub;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using Valrotia.WebAppDownloadManager;

namespace Plugin_AspHost
{
    /// <summary>
    /// Represents a Web Application Download thread 
    /// </summary>
    /// <remarks>
    /// <para>
    /// This implementation is responsible for processing requests for the application and manifest.
    /// </para>
    /// </remarks>
    public class WebAppThread : AspHostThread
    {
        /// <summary>
        /// Requested files must resolve under this folder beneath the web server root.
        /// </summary>
        private string PathBase = "webapp";

        /// <summary>
        /// Serves one download: a file's bytes, or a manifest when the last path part is
        /// "manifest". Any exception becomes a 500 carrying its message.
        /// </summary>
        protected override void Process(AspHostRequest request)
        {
            bool sendOk = false;          
            try
            {
                string rootPath;
                PointQuality qual;
                // The root is read from the web server status branch on every request. If it
                // cannot be read, the answer is 500.
                if (ReadStatusString(PluginClass.BRANCH_WEBSERVER, "Root", out rootPath, out qual))
                {
                    // Both paths are made absolute so the StartsWith check below compares like
                    // with like.
                    rootPath = Path.GetFullPath(rootPath);
                    string realPathBase = Path.Combine(rootPath, this.PathBase);
                    string request_uri = request.HttpParams["REQUEST_URI"];
                    
                    // Remove leading path separators
                    request_uri = Regex.Replace(request_uri, @"^[/\\]*", "");
                    
                    // Without the stripping above, Path.Combine would treat the uri as rooted and
                    // drop rootPath.
                    string filePath = Path.Combine(rootPath, request_uri);
                    // Resolves ".." segments: "webapp/../x.txt" becomes "<root>\x.txt", which then
                    // fails the folder check.
                    filePath = Path.GetFullPath(filePath);

                    // Make sure we ARE going to send only files that are in the webapp folder
                    // (take care to not allow request_uri-s: "../../path.txt")
                    if (!filePath.StartsWith(realPathBase + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase))
                        throw new Exception("Requested file is not in the webapp path");

                    // Matches a file named manifest at any depth, ignoring case. The manifest then
                    // lists that file's folder.
                    if (Path.GetFileName(filePath).Equals("manifest", StringComparison.InvariantCultureIgnoreCase))
                        SendManifest(rootPath, filePath);
                    else
                        SendFileContent(filePath);
                }
                else
                {
                    this.SendError(500, "Web server configuration not accessible");
                }
            }
            catch (Exception x)
            {
                this.SendError(500, x.Message);
            }

            if (sendOk == true)
            {
                this.SendOK();
            }            
        }

        /// <summary>
        /// Every response is a binary attachment named after the last path part. Content-Length is
        /// the whole array, so the content is fully in memory before sending.
        /// </summary>
        private void SendByteContent(string fileName, byte[] content)
        {
            string contentTypeBinary = "application/octet-stream";
            string contentDispositionAttachment = "attachment; filename=" + Path.GetFileName(fileName);
            this.SendOK(new Header[] {
                        new Header("Content-Type", contentTypeBinary),
                        new Header("Content-Disposition", contentDispositionAttachment),
                        new Header("Content-Location", fileName),
                        new Header("Content-Transfer-Encoding", "binary"),
                        new Header("Content-Length", content.Length) });

            this.Send(content);
        }
        
        private void SendFileContent(string fileName)
        {
            // The whole file is read into memory. A missing file throws, and Process answers 500.
            byte[] content = File.ReadAllBytes(fileName);
            SendByteContent(fileName, content);
        }

        private void SendManifest(string htmlRoot, string requestPath)
        {
            WebManifest webManifest = new WebManifest();

            // Even if it is a file, use its directory.
            requestPath = Path.GetDirectoryName(requestPath);

            // Get all files in the directory path and create a manifest.
            if (!Directory.Exists(requestPath))
            {
                // Answers 404 directly instead of throwing, so the caller's 500 path is not taken.
                SendError(404, "Application folder does not exist on the server");
                return;
            }

            // Recursive listing, so files in subfolders are included, and so is a file named
            // manifest if one exists on disk.
            var fileInfos = Directory.GetFiles(requestPath, "*", SearchOption.AllDirectories).Select(x => new FileInfo(x));

            // Prepare a part that needs to be cut-off from the original path name to build relative url.
            string cutHead = Path.GetFullPath(requestPath);

            foreach (var fi in fileInfos)
            {

                // Cutting head
                string directory = "";
                // Files directly in the folder keep an empty directory. With cutHead
                // "C:\w\webapp\app", the file "...\app\img\a.png" gives "\img" and then
                // "img/a.png".
                if (Path.GetDirectoryName(fi.FullName).Length > cutHead.Length)
                {
                    directory = Path.GetDirectoryName(fi.FullName).Substring(cutHead.Length);
                }

                // Directory names won't have path separators at the begginning.
                directory = Regex.Replace(directory, @"^[\\/]*", "");

                // Make sure that directory names are separated with the same separator char, and end with a '/'
                string relativeUrl = Regex.Replace(directory, @"[\\]+", "/") + '/' + fi.Name;

                // Remove the '/' from the beginning of the uri. Needed when directory is "".
                relativeUrl = Regex.Replace(relativeUrl, @"^[\\/]*", "");

                DownloadableFile fd = new DownloadableFile {
                    AbsolutePath = fi.FullName,
                    ByteLength = fi.Length,
                    FileName = fi.Name,
                    LastChanged = fi.LastWriteTimeUtc,
                    RelativeUrl = relativeUrl
                };
                  
                fd.CheckSum = fd.Md5Sum;
                                
                webManifest.Files.Add(fd);
            }

            // We want to send the manifest content back, as a manifest.xml file.
            System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(webManifest.GetType());
            string manifestString = null;
            using (StringWriter w = new StringWriter())
            {
                s.Serialize(w, webManifest);
                manifestString = w.ToString();
            }

            // Always sent under the name "manifest", whichever folder was listed.
            this.SendByteContent("manifest", Encoding.UTF8.GetBytes(manifestString));

        }
    }
}
