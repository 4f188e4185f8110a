// Stand-in for ASP.NET MVC's action results (System.Web.Mvc), which no registry serves: the
// result objects that the elFinder connector hands back to the ASP host's file system handler,
// which writes them out itself. Only the members that code reads are here.
using System.IO;

namespace System.Web.Mvc
{
    /// <summary>
    /// The outcome of a request, written to the client by whoever receives it.
    /// </summary>
    public abstract class ActionResult
    {
    }

    /// <summary>
    /// An object to be sent as JSON.
    /// </summary>
    public class JsonResult : ActionResult
    {
        public object Data { get; set; }

        public string ContentType { get; set; }
    }

    /// <summary>
    /// File content with its type and the name to offer for saving.
    /// </summary>
    public abstract class FileResult : ActionResult
    {
        protected FileResult(string contentType)
        {
            ContentType = contentType;
        }

        public string ContentType { get; private set; }

        public string FileDownloadName { get; set; }
    }

    /// <summary>
    /// File content read from a stream.
    /// </summary>
    public class FileStreamResult : FileResult
    {
        public FileStreamResult(Stream fileStream, string contentType)
            : base(contentType)
        {
            FileStream = fileStream;
        }

        public Stream FileStream { get; private set; }
    }
}
