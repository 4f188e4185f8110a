// Stand-in for the ElFinder.Net connector library, which no registry serves: the connector that
// reads an elFinder client request (protocol 2.x: cmd, target, targets[], init, tree, name,
// download) and hands it to its driver, the roots and paths a driver works on, the response and
// item shapes, and the MIME lookup. The driver, which does the file work, is the caller's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using System.Web.Mvc;
using ElFinder.DTO;

namespace ElFinder
{
    /// <summary>
    /// The file work behind the elFinder commands. Targets arrive parsed through ParsePath.
    /// </summary>
    public interface IDriver
    {
        FullPath ParsePath(string target);

        JsonResult Init(FullPath target);

        JsonResult Open(FullPath target, bool tree);

        ActionResult File(FullPath target, bool download);

        JsonResult Upload(FullPath target, HttpFileCollectionBase files);

        JsonResult MakeDir(FullPath target, string name);

        JsonResult Remove(IEnumerable<FullPath> targets);

        ActionResult GetThumbnail(FullPath target);
    }

    public class Connector
    {
        public Connector(IDriver driver)
        {
            Driver = driver;
        }

        public IDriver Driver { get; private set; }

        /// <summary>
        /// Runs the request's command; a request the driver cannot serve throws.
        /// </summary>
        public ActionResult Process(HttpRequestBase request)
        {
            var parameters = request.QueryString;
            string target = parameters["target"];
            switch (parameters["cmd"])
            {
                case "open":
                    if (parameters["init"] == "1")
                        return Driver.Init(string.IsNullOrEmpty(target) ? null : Driver.ParsePath(target));
                    return Driver.Open(Driver.ParsePath(target), parameters["tree"] == "1");
                case "file":
                    return Driver.File(Driver.ParsePath(target), parameters["download"] == "1");
                case "upload":
                    return Driver.Upload(Driver.ParsePath(target), request.Files);
                case "mkdir":
                    return Driver.MakeDir(Driver.ParsePath(target), parameters["name"]);
                case "rm":
                    // Repeated targets[] values reach the request joined with commas.
                    string targets = parameters["targets[]"] ?? parameters["targets"] ?? "";
                    return Driver.Remove(targets.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Driver.ParsePath).ToList());
                default:
                    throw new NotSupportedException("errUnknownCmd: " + parameters["cmd"]);
            }
        }

        public ActionResult GetThumbnail(HttpRequestBase request, HttpResponseBase response, string target)
        {
            return Driver.GetThumbnail(Driver.ParsePath(target));
        }
    }

    /// <summary>
    /// A folder offered to the client, under its url.
    /// </summary>
    public class Root
    {
        public Root(DirectoryInfo directory, string url)
        {
            Directory = directory;
            Url = url;
        }

        public DirectoryInfo Directory { get; private set; }

        public string Url { get; private set; }

        /// <summary>
        /// The prefix of the hashes of this root's items.
        /// </summary>
        public string VolumeId { get; set; }

        public string Alias { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsLocked { get; set; }

        public double MaxUploadSizeInMb { get; set; }

        public bool UploadOverwrite { get; set; }

        public int ThumbnailsSize { get; set; }

        public string ThumbnailsUrl { get; set; }
    }

    /// <summary>
    /// A file or folder inside a root.
    /// </summary>
    public class FullPath
    {
        public FullPath(Root root, FileSystemInfo item)
        {
            Root = root;
            IsDirectory = item is DirectoryInfo;
            Directory = item as DirectoryInfo;
            File = item as FileInfo;
        }

        public Root Root { get; private set; }

        public bool IsDirectory { get; private set; }

        public DirectoryInfo Directory { get; private set; }

        public FileInfo File { get; private set; }

        /// <summary>
        /// The path below the root, with '/' between the parts; empty for the root itself.
        /// </summary>
        public string RelativePath
        {
            get
            {
                string full = IsDirectory ? Directory.FullName : File.FullName;
                return full.Substring(Root.Directory.FullName.Length).Replace('\\', '/').Trim('/');
            }
        }
    }

    /// <summary>
    /// A file to send as it is, inline or for saving.
    /// </summary>
    public class DownloadFileResult : ActionResult
    {
        public DownloadFileResult(FileInfo file, bool isDownload)
        {
            File = file;
            IsDownload = isDownload;
        }

        public FileInfo File { get; private set; }

        public bool IsDownload { get; private set; }
    }

    /// <summary>
    /// A picture with its MIME type.
    /// </summary>
    public class ImageWithMime
    {
        public ImageWithMime(string mime, Stream imageStream)
        {
            Mime = mime;
            ImageStream = imageStream;
        }

        public string Mime { get; private set; }

        public Stream ImageStream { get; private set; }
    }

    public static class Helper
    {
        public static string GetMimeType(FileInfo file)
        {
            return GetMimeType(file.Name);
        }

        public static string GetMimeType(string fileName)
        {
            return MimeMapping.GetMimeMapping(fileName);
        }

        /// <summary>
        /// A path as the hash part after the volume id: URL-safe base64 of its UTF-8 bytes.
        /// </summary>
        public static string EncodePath(string path)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(path)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public static string DecodePath(string encoded)
        {
            string base64 = encoded.Replace('-', '+').Replace('_', '/');
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
        }
    }
}

namespace ElFinder.DTO
{
    /// <summary>
    /// What every listed file and folder carries.
    /// </summary>
    [DataContract]
    public abstract class DTOBase
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "hash")]
        public string Hash { get; set; }

        [DataMember(Name = "mime")]
        public string Mime { get; set; }

        [DataMember(Name = "ts")]
        public long UnixTimeStamp { get; set; }

        [DataMember(Name = "size")]
        public long Size { get; set; }

        [DataMember(Name = "read")]
        public byte Read { get; set; }

        [DataMember(Name = "write")]
        public byte Write { get; set; }

        [DataMember(Name = "locked")]
        public byte Locked { get; set; }
    }
}

namespace ElFinder.Response
{
    /// <summary>
    /// The folder opened and its entries.
    /// </summary>
    [DataContract]
    public class OpenResponse
    {
        public OpenResponse(DTOBase currentWorkingDirectory)
        {
            CurrentWorkingDirectory = currentWorkingDirectory;
            Files = new List<DTOBase>();
        }

        [DataMember(Name = "cwd")]
        public DTOBase CurrentWorkingDirectory { get; private set; }

        [DataMember(Name = "files")]
        public List<DTOBase> Files { get; private set; }
    }

    /// <summary>
    /// The first open of a session: also the protocol version and the upload limit.
    /// </summary>
    [DataContract]
    public class InitResponse : OpenResponse
    {
        public InitResponse(DTOBase currentWorkingDirectory, string uploadMaxSize)
            : base(currentWorkingDirectory)
        {
            UploadMaxSize = uploadMaxSize;
        }

        [DataMember(Name = "api")]
        public string Api { get { return "2.0"; } private set { } }

        [DataMember(Name = "uplMaxSize")]
        public string UploadMaxSize { get; private set; }
    }

    [DataContract]
    public class AddResponse
    {
        public AddResponse()
        {
            Added = new List<DTOBase>();
        }

        [DataMember(Name = "added")]
        public List<DTOBase> Added { get; private set; }
    }

    [DataContract]
    public class RemoveResponse
    {
        public RemoveResponse()
        {
            Removed = new List<string>();
        }

        [DataMember(Name = "removed")]
        public List<string> Removed { get; private set; }
    }

    [DataContract]
    public class ReplaceResponse
    {
        public ReplaceResponse()
        {
            Added = new List<DTOBase>();
            Removed = new List<string>();
        }

        [DataMember(Name = "added")]
        public List<DTOBase> Added { get; private set; }

        [DataMember(Name = "removed")]
        public List<string> Removed { get; private set; }
    }
}
