using System.IO;

namespace Valrotia.DataHub {
    /// <summary>
    /// Metadata for one cached content file; Key is the normalized identity used across caches.
    /// </summary>
    public interface IWebServerContentFileInfo {
        // the cache this belongs to
        IContentCache Cache { get; }

        // file properties

        // e.g. Common, Organization
        string Folder { get; }
        // the plain file name without path or exhtension
        string FileName { get; }
        // the full path relative to cache (expcludes cache name)
        string FullName { get; }
        // the full file name location
        string PhysicalFileName { get; }

        // the normalized path and name: <Organization/><Folder/><FullName>
        string Key { get; }

        /// <summary>
        /// A string rather than a DateTime, so its format is set by the implementation.
        /// </summary>
        string LastEditedDateTime { get; }

        bool IsReadOnly { get; }
        FileAttributes FileAttributes { get; }

        long Length { get; }

        FileInfo FileInfo { get; }

        bool IsContentCommon { get; }
        bool IsContentOrganization { get; }
        bool IsContentUser { get; }
        string OrganizationName { get; }
    }
}
