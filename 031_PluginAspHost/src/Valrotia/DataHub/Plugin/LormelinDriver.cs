using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ElFinder;
using ElFinder.DTO;
using ElFinder.Response;
using Plugin_AspHost;

namespace Valrotia.DataHub.Plugin
{
    /// <summary>
    /// An elFinder answer, sent as JSON by the file system handler.
    /// </summary>
    public class JsonDataContractResult : JsonResult
    {
        public JsonDataContractResult(object data)
        {
            Data = data;
            ContentType = "application/json";
        }
    }

    /// <summary>
    /// The file system handler's elFinder driver: the roots of the session's directories, where
    /// every entry is checked against the thread's directory rules and the user's permissions
    /// before it is listed, read or changed. Hashes are the root's volume id followed by the
    /// encoded path below the root.
    /// </summary>
    public class LormelinDriver : IDriver
    {
        private readonly FileSystemThread Thread;
        private readonly List<Root> Roots = new List<Root>();

        public LormelinDriver(FileSystemThread thread)
        {
            Thread = thread;
        }

        public void AddRoot(Root root)
        {
            root.VolumeId = "v" + Roots.Count + "_";
            Roots.Add(root);
        }

        /// <summary>
        /// The entry a hash names; null for a hash of no root. A path that climbs out of its root
        /// is refused.
        /// </summary>
        public FullPath ParsePath(string target)
        {
            Root root = Roots.FirstOrDefault(r => target.StartsWith(r.VolumeId, StringComparison.Ordinal));
            if (root == null)
                return null;
            string rootPath = Path.GetFullPath(root.Directory.FullName).TrimEnd(Path.DirectorySeparatorChar);
            string path = Path.GetFullPath(Path.Combine(rootPath, ElFinder.Helper.DecodePath(target.Substring(root.VolumeId.Length))));
            if (path != rootPath && !path.StartsWith(rootPath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                throw new UnauthorizedAccessException("errAccess");
            return Directory.Exists(path) ? new FullPath(root, new DirectoryInfo(path)) : new FullPath(root, new FileInfo(path));
        }

        /// <summary>
        /// The entry's url, as the thread's directory rules take it: the root's url and the path
        /// below it.
        /// </summary>
        private static string Url(FullPath path)
        {
            return (path.Root.Url.TrimEnd('/') + "/" + path.RelativePath).TrimEnd('/');
        }

        /// <summary>
        /// The entry if the session may have the access to it. A root itself is the folder of a
        /// directory the thread offers (the rules grant what is inside it, not the folder) and is
        /// read without a rule.
        /// </summary>
        private FullPath Require(FullPath path, FileSystemAccess access)
        {
            DirectorySpec spec;
            string reason = "unknown target";
            if (path == null || !(access == FileSystemAccess.Read && path.RelativePath.Length == 0) && !Thread.HaveFileAccess(Url(path), access, out spec, out reason))
                throw new UnauthorizedAccessException("errAccess: " + reason);
            if (access != FileSystemAccess.Read && path.Root.IsReadOnly)
                throw new UnauthorizedAccessException("errPerm: read-only");
            return path;
        }

        private static string Hash(Root root, string relativePath)
        {
            return root.VolumeId + ElFinder.Helper.EncodePath(relativePath);
        }

        private bool CanRead(FullPath path)
        {
            DirectorySpec spec;
            string reason;
            return Thread.HaveFileAccess(Url(path), FileSystemAccess.Read, out spec, out reason);
        }

        private DTOBase ToDTO(FullPath path)
        {
            string relative = path.RelativePath;
            string parent = relative.Contains("/") ? relative.Substring(0, relative.LastIndexOf('/')) : "";
            DTOBase item;
            if (path.IsDirectory)
            {
                byte dirs = (byte)(path.Directory.GetDirectories().Length > 0 ? 1 : 0);
                item = relative.Length == 0
                    ? (DTOBase)new RootDTO { VolumeId = path.Root.VolumeId, Dirs = dirs, Name = path.Root.Alias ?? path.Directory.Name }
                    : new DirectoryDTO { ParentHash = Hash(path.Root, parent), ContainsChildDirs = dirs, Name = path.Directory.Name };
                item.Mime = "directory";
                item.UnixTimeStamp = UnixTime(path.Directory.LastWriteTimeUtc);
            }
            else
            {
                string mime = ElFinder.Helper.GetMimeType(path.File);
                item = mime.StartsWith("image/")
                    ? new ImageDTO { ParentHash = Hash(path.Root, parent), Thumbnail = Hash(path.Root, relative) }
                    : new FileDTO { ParentHash = Hash(path.Root, parent) };
                item.Name = path.File.Name;
                item.Mime = mime;
                item.Size = path.File.Length;
                item.UnixTimeStamp = UnixTime(path.File.LastWriteTimeUtc);
            }
            item.Hash = Hash(path.Root, relative);
            item.Read = 1;
            item.Write = (byte)(path.Root.IsReadOnly ? 0 : 1);
            item.Locked = (byte)(path.Root.IsLocked ? 1 : 0);
            return item;
        }

        private static long UnixTime(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        private T Fill<T>(T response, FullPath cwd, bool tree) where T : OpenResponse
        {
            foreach (FileSystemInfo entry in cwd.Directory.GetFileSystemInfos())
            {
                FullPath path = new FullPath(cwd.Root, entry);
                if (CanRead(path))
                    response.Files.Add(ToDTO(path));
            }
            if (tree)
            {
                foreach (Root root in Roots.Where(r => r != cwd.Root))
                    response.Files.Add(ToDTO(new FullPath(root, root.Directory)));
            }
            return response;
        }

        public JsonResult Init(FullPath target)
        {
            if (target == null)
            {
                Root first = Roots.FirstOrDefault();
                if (first == null)
                    throw new UnauthorizedAccessException("errAccess: no directory");
                target = new FullPath(first, first.Directory);
            }
            Require(target, FileSystemAccess.Read);
            return new JsonDataContractResult(Fill(new InitResponse(ToDTO(target), target.Root.MaxUploadSizeInMb + "M"), target, true));
        }

        public JsonResult Open(FullPath target, bool tree)
        {
            Require(target, FileSystemAccess.Read);
            return new JsonDataContractResult(Fill(new OpenResponse(ToDTO(target)), target, tree));
        }

        public ActionResult File(FullPath target, bool download)
        {
            Require(target, FileSystemAccess.Read);
            if (target.IsDirectory || !target.File.Exists)
                throw new FileNotFoundException("errFileNotFound");
            return new DownloadFileResult(target.File, download);
        }

        public JsonResult Upload(FullPath target, HttpFileCollectionBase files)
        {
            AddResponse response = new AddResponse();
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFileBase file = files[i];
                FullPath path = new FullPath(target.Root, new FileInfo(Path.Combine(target.Directory.FullName, Path.GetFileName(file.FileName))));
                Require(path, FileSystemAccess.Write);
                if (file.ContentLength > target.Root.MaxUploadSizeInMb * 1024 * 1024)
                    throw new InvalidOperationException("errUploadFileSize");
                if (path.File.Exists && !target.Root.UploadOverwrite)
                    throw new InvalidOperationException("errExists: " + path.File.Name);
                file.SaveAs(path.File.FullName);
                path.File.Refresh();
                response.Added.Add(ToDTO(path));
            }
            return new JsonDataContractResult(response);
        }

        public JsonResult MakeDir(FullPath target, string name)
        {
            FullPath path = new FullPath(target.Root, new DirectoryInfo(Path.Combine(target.Directory.FullName, Path.GetFileName(name))));
            Require(path, FileSystemAccess.CreateDir);
            path.Directory.Create();
            AddResponse response = new AddResponse();
            response.Added.Add(ToDTO(path));
            return new JsonDataContractResult(response);
        }

        public JsonResult Remove(IEnumerable<FullPath> targets)
        {
            RemoveResponse response = new RemoveResponse();
            foreach (FullPath path in targets)
            {
                Require(path, FileSystemAccess.Delete);
                if (path.IsDirectory)
                    path.Directory.Delete(true);
                else
                    path.File.Delete();
                response.Removed.Add(Hash(path.Root, path.RelativePath));
            }
            return new JsonDataContractResult(response);
        }

        /// <summary>
        /// The picture scaled to the root's thumbnail size, as PNG.
        /// </summary>
        public ActionResult GetThumbnail(FullPath target)
        {
            Require(target, FileSystemAccess.Read);
            MemoryStream png = new MemoryStream();
            using (Image image = Image.FromFile(target.File.FullName))
            {
                double scale = (double)target.Root.ThumbnailsSize / Math.Max(image.Width, image.Height);
                using (Bitmap thumbnail = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
                    thumbnail.Save(png, ImageFormat.Png);
            }
            png.Position = 0;
            return new FileStreamResult(png, "image/png") { FileDownloadName = Path.ChangeExtension(target.File.Name, ".png") };
        }
    }
}
