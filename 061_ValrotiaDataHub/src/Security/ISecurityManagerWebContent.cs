/*
 * Receives notice of a web server content file change, with the content type and the kind of
 * change.
 */
using System.Data.SqlClient;
using System.IO;

namespace Valrotia.DataHub.Security
{
    public interface ISecurityManagerWebContent
    {
        void WebServerContentFileChanged(WebServerFileContentType contentType, FileInfo fileInfo, ContentFileChangedType changeType, string eventArgs = null);
    }
}
