using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using ContentFolders = Valrotia.DataHub.Configuration.Literals.ContentFolders;
using PageNodes = Valrotia.DataHub.WebContent.Literals.PlatformSupport.XmlNodes.Page;

namespace Valrotia.DataHub
{
    /// <summary>
    /// A generic content file (anything without a header the content manager reads).
    /// </summary>
    public interface IWebServerGenericFileInfo : IWebServerContentFileInfo
    {
    }

    public interface IWebServerPageUsageInfo : IWebServerContentUsageInfo
    {
    }

    public interface IWebServerGenericUsageInfo : IWebServerContentUsageInfo
    {
    }

    /// <summary>
    /// What the content cache keeps of one file under a content root: where it sits (common,
    /// organization or user content, in web path form relative to the folder above the cache
    /// root, e.g. "Content/Common/Pages"), its file properties, and what its subclass reads from
    /// it. Keyed by the file's full path.
    /// </summary>
    public abstract class WebServerContentFileInfo : IWebServerContentFileInfo
    {
        protected WebServerContentFileInfo(FileInfo fi)
        {
            FileInfo = fi;
            Cache = ContentCache.FindContentCache(fi);

            string parent = Cache?.RootDirectoryInfo.Parent?.FullName;
            string directory = fi.DirectoryName ?? string.Empty;
            if (parent != null && directory.StartsWith(parent, StringComparison.InvariantCultureIgnoreCase))
            {
                directory = directory.Substring(parent.Length);
            }
            Folder = PathHelper.ConvertToWebPath(directory).Trim('/');

            Match match = Regex.Match(Folder, ContentFolders.RegExPatterns.ContentOrganizationUser, RegexOptions.IgnoreCase);
            IsContentUser = match.Success;
            if (!match.Success)
            {
                match = Regex.Match(Folder, ContentFolders.RegExPatterns.ContentOrganization, RegexOptions.IgnoreCase);
            }
            IsContentOrganization = match.Success;
            OrganizationName = match.Success ? match.Groups[ContentFolders.RegExPatterns.NamedGroups.OrganizationName].Value : null;
            IsContentCommon = Regex.IsMatch(Folder, ContentFolders.RegExPatterns.ContentCommon, RegexOptions.IgnoreCase);
        }

        public IContentCache Cache { get; private set; }
        public string Folder { get; private set; }
        public string FileName { get { return FileInfo.Name; } }
        public string FullName { get { return Folder + "/" + FileName; } }
        public string PhysicalFileName { get { return FileInfo.FullName; } }
        public string Key { get { return GetKey(FileInfo); } }
        public string LastEditedDateTime { get { return FileInfo.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss"); } }
        public bool IsReadOnly { get { return FileInfo.IsReadOnly || (Cache?.IsReadOnly ?? false); } }
        public FileAttributes FileAttributes { get { return FileInfo.Attributes; } }
        public long Length { get { return FileInfo.Length; } }
        public FileInfo FileInfo { get; private set; }
        public bool IsContentCommon { get; private set; }
        public bool IsContentOrganization { get; private set; }
        public bool IsContentUser { get; private set; }
        public string OrganizationName { get; private set; }

        /// <summary>
        /// Reads what the kind of file carries.
        /// </summary>
        protected abstract void ProcessFileContent();

        protected abstract string ContentType { get; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", ContentType, FullName);
        }

        /// <summary>
        /// The file's key in a cache: its full path (the cache compares keys without regard to case).
        /// </summary>
        public static string GetKey(FileInfo fi)
        {
            return fi.FullName;
        }

        /// <summary>
        /// The file info for a file of the content type: pages, controls and their backups read
        /// their XML header, images their size, control XAML and everything else nothing.
        /// </summary>
        public static WebServerContentFileInfo Create(WebServerFileContentType contentType, FileInfo fi)
        {
            switch (contentType)
            {
                case WebServerFileContentType.Page:
                case WebServerFileContentType.PageBackup:
                    return new WebServerPageFileInfo(fi);
                case WebServerFileContentType.Control:
                case WebServerFileContentType.ControlBackup:
                    return new WebServerControlFileInfo(fi);
                case WebServerFileContentType.ControlXaml:
                    return new WebServerControlXamlFileInfo(fi);
                case WebServerFileContentType.Image:
                    return new WebServerImageFileInfo(fi);
                default:
                    return new WebServerGenericFileInfo(fi);
            }
        }

        /// <summary>
        /// The content a page companion file belongs to.
        /// </summary>
        public static WebServerFileContentType GetPrimaryContentType(WebServerFileContentType contentType)
        {
            switch (contentType)
            {
                case WebServerFileContentType.PageComp1:
                case WebServerFileContentType.PageComp2:
                case WebServerFileContentType.PageComp3:
                    return WebServerFileContentType.Page;
                default:
                    return contentType;
            }
        }

        public static WebServerFileContentType GetContentTypeFromFileName(FileInfo fi)
        {
            return GetContentTypeFromFileName(fi.FullName);
        }

        /// <summary>
        /// The kind of a content file, from the content folder it sits in (the nearest of Pages,
        /// Controls, Images, ...) and its extension ("~" marks a backup); a directory is a Folder.
        /// </summary>
        public static WebServerFileContentType GetContentTypeFromFileName(string fileName)
        {
            if (Directory.Exists(fileName))
                return WebServerFileContentType.Folder;

            string[] folders = PathHelper.ConvertToWebPath(fileName).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string name = folders.LastOrDefault() ?? string.Empty;
            string extension = Path.GetExtension(name).ToLowerInvariant();
            bool backup = extension.EndsWith("~");
            extension = extension.TrimEnd('~');
            if (extension.Length == 0)
                return WebServerFileContentType.Folder;

            foreach (string folder in Enumerable.Reverse(folders).Skip(1))
            {
                if (folder.Equals(ContentFolders.Pages, StringComparison.InvariantCultureIgnoreCase))
                    return extension == "." + ContentManager.FileExtensions.Page ? (backup ? WebServerFileContentType.PageBackup : WebServerFileContentType.Page) : WebServerFileContentType.Other;
                if (folder.Equals(ContentFolders.Controls, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (extension == "." + ContentManager.FileExtensions.ControlXml)
                        return backup ? WebServerFileContentType.ControlBackup : WebServerFileContentType.Control;
                    if (extension == "." + ContentManager.FileExtensions.ControlXaml)
                        return backup ? WebServerFileContentType.ControlXamlBackup : WebServerFileContentType.ControlXaml;
                    return WebServerFileContentType.Other;
                }
                if (folder.Equals(ContentFolders.ControlAssemblies, StringComparison.InvariantCultureIgnoreCase))
                    return WebServerFileContentType.ControlAssembly;
                if (folder.Equals(ContentFolders.Images, StringComparison.InvariantCultureIgnoreCase))
                    return WebServerFileContentType.Image;
                if (folder.Equals(ContentFolders.Media, StringComparison.InvariantCultureIgnoreCase))
                    return WebServerFileContentType.Media;
                if (folder.Equals(ContentFolders.Scripts, StringComparison.InvariantCultureIgnoreCase))
                    return WebServerFileContentType.Script;
                if (folder.Equals(ContentFolders.Symbols, StringComparison.InvariantCultureIgnoreCase))
                    return WebServerFileContentType.Symbol;
                if (folder.Equals(ContentFolders.Branding, StringComparison.InvariantCultureIgnoreCase))
                    return WebServerFileContentType.Branding;
                if (folder.Equals(ContentFolders.LanguageSupport, StringComparison.InvariantCultureIgnoreCase))
                    return WebServerFileContentType.LanguageSupport;
            }

            if (name.StartsWith("Commands.", StringComparison.InvariantCultureIgnoreCase) || name.StartsWith("TextStrings.", StringComparison.InvariantCultureIgnoreCase))
                return WebServerFileContentType.GlobalResource;
            switch (extension)
            {
                case ".htm":
                case ".html":
                    return WebServerFileContentType.HTML;
                case ".css":
                    return WebServerFileContentType.Css;
                default:
                    return WebServerFileContentType.Other;
            }
        }

        /// <summary>
        /// User content first, then organization content, then the rest; within each, the file of
        /// the cache with the higher priority first.
        /// </summary>
        public static IEnumerable<IWebServerContentFileInfo> OrderByMostRelevantFirst(IEnumerable<IWebServerContentFileInfo> fileInfos)
        {
            return fileInfos
                .OrderByDescending(fi => fi.IsContentUser)
                .ThenByDescending(fi => fi.IsContentOrganization)
                .ThenByDescending(fi => fi.Cache?.Priority ?? 0)
                .ToList();
        }
    }

    /// <summary>
    /// A content file in XML (a page or control definition, or a backup of one, as "name~"): the
    /// document is read once, unzipped when it was stored zipped, and handed to the subclass.
    /// </summary>
    public abstract class WebServerXmlContentFileInfo : WebServerContentFileInfo, IWebServerXmlContentFileInfo
    {
        protected XmlDocument m_XmlDoc;

        protected WebServerXmlContentFileInfo(FileInfo fi)
            : base(fi)
        {
            IsBackup = fi.Name.EndsWith("~");
            FileInfo backup = IsBackup ? null : new FileInfo(fi.FullName + "~");
            HasBackup = backup != null && backup.Exists;
            BackupDateTime = HasBackup ? backup.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss") : null;

            string text = File.ReadAllText(fi.FullName);
            IsZipped = ZipHelper.IsZipped(text);
            if (IsZipped)
            {
                text = ZipHelper.Unzip(text);
            }

            m_XmlDoc = new XmlDocument();
            using (XmlTextReader reader = new XmlTextReader(new StringReader(text)) { Namespaces = UseNamespacesWhenLoadingXmlDocument })
            {
                m_XmlDoc.Load(reader);
            }
            ProcessFileContent();
        }

        /// <summary>
        /// False reads the element names with their prefixes as plain names, so a prefix the
        /// file does not declare does not stop the load.
        /// </summary>
        protected virtual bool UseNamespacesWhenLoadingXmlDocument { get { return true; } }

        public string Owner { get; protected set; }
        public string Description { get; protected set; }
        public string LastEditedBy { get; protected set; }
        public bool IsZipped { get; private set; }
        public bool HasBackup { get; private set; }
        public bool IsBackup { get; private set; }
        public string BackupDateTime { get; private set; }
    }

    /// <summary>
    /// A page definition (c:InterfaceLayout): its name, owner and description, and the client
    /// platforms it targets. A page that lists no platforms targets every one.
    /// </summary>
    public class WebServerPageFileInfo : WebServerXmlContentFileInfo, IWebServerPageFileInfo
    {
        List<InterfaceLayoutPlatform> m_Platforms;

        internal WebServerPageFileInfo(FileInfo fi)
            : base(fi)
        {
        }

        public string PageName { get; private set; }

        protected override bool UseNamespacesWhenLoadingXmlDocument { get { return false; } }

        protected override void ProcessFileContent()
        {
            XmlElement root = m_XmlDoc.DocumentElement;
            PageName = root.GetAttribute(PageNodes.Attributes.PageName);
            Owner = root.GetAttribute(PageNodes.Attributes.Owner);
            Description = root.GetAttribute(PageNodes.Attributes.Description);
            LastEditedBy = root.GetAttribute(PageNodes.Attributes.LastEditedBy);

            m_Platforms = new List<InterfaceLayoutPlatform>();
            XmlElement support = root[PageNodes.Elements.PlatformSupport];
            if (support != null)
            {
                foreach (XmlElement platform in support.ChildNodes.OfType<XmlElement>().Where(e => e.Name == PageNodes.Elements.Platform))
                {
                    bool isTargeted;
                    bool.TryParse(platform.GetAttribute(PageNodes.Attributes.IsTargeted), out isTargeted);
                    m_Platforms.Add(new InterfaceLayoutPlatform(platform.GetAttribute(PageNodes.Attributes.Platform), isTargeted));
                }
            }
        }

        protected override string ContentType { get { return "Page"; } }

        public bool TargetsPlatform(string platform)
        {
            return m_Platforms.Count == 0 || m_Platforms.Any(p => p.IsTargeted && p.Platform.Equals(platform, StringComparison.InvariantCultureIgnoreCase));
        }

        public override string ToString()
        {
            return string.Format("{0}: {1} ({2})", ContentType, PageName, FullName);
        }
    }
}
