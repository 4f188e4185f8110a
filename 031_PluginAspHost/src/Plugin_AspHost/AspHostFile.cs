/*
 * Supplies the request objects that ASP.NET page code reads when the plugin serves a connection it
 * accepted itself. AspHostRequest holds case-insensitive header and query dictionaries, uploaded
 * files and the connection's stream. AspHostHttpRequest exposes these through the standard request
 * API by overriding Files and QueryString. Each upload is an AspHostPostedFile over a
 * MemoryStream, added to an AspHostFileCollection. SetSocket or SetRawSocket must run before Read
 * or Write, and CloseStreams releases the stream, the SSL pointer and the sockets at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Web;

namespace Plugin_AspHost
{
    /// <summary>
    /// A collection of HttpPostedFileBase objects.
    /// </summary>
    public class AspHostFileCollection : HttpFileCollectionBase
    {
        /// <summary>
        /// Add keeps Files and Keys in step: Files answers lookups by name, and Keys keeps
        /// insertion order so integer indexes follow the order files were added. Dictionary.Add
        /// throws on a duplicate key before Keys.Add runs, so the two never diverge.
        /// </summary>
        private Dictionary<string, HttpPostedFileBase> Files;
        private List<string> Keys;

        public AspHostFileCollection()
        {
            Files = new Dictionary<string, HttpPostedFileBase>();
            Keys = new List<string>();
        }

        public void Add(string key, HttpPostedFileBase value)
        {
            Files.Add(key, value);
            Keys.Add(key);
        }

        public override string[] AllKeys
        {
            get
            {
                // A fresh array is built from the dictionary's keys on every call, and this local
                // shadows the Keys field.
                string[] Keys = new string[Files.Keys.Count];
                Files.Keys.CopyTo(Keys, 0);
                return Keys;
            }
        }

        public override int Count
        {
            get { return Files.Count; }
        }

        public override HttpPostedFileBase Get(int index)
        {
            // The index is an insertion position: after adding "a" then "b", Get(1) reads Keys[1]
            // = "b" and returns that file. An out-of-range index throws from the list.
            return Files[Keys[index]];
        }

        public override HttpPostedFileBase this[int index]
        {
            get { return Get(index); }
        }

        public override HttpPostedFileBase Get(string name)
        {
            // An unknown name returns null, as the built-in collection does.
            HttpPostedFileBase file;
            return Files.TryGetValue(name, out file) ? file : null;
        }

        public override HttpPostedFileBase this[string name]
        {
            get { return Get(name); }
        }
    }

    /// <summary>
    /// Similar to the built-in HttpPostedFile, but it can be constructed from an accepted HTTP stream.
    /// </summary>
    public class AspHostPostedFile : HttpPostedFileBase
    {
        private MemoryStream Content;
        private string Name;

        public AspHostPostedFile(string name, MemoryStream content)
        {
            Name = name;
            Content = content;
        }

        public override int ContentLength
        {
            // The stream's long length is narrowed to int, so the value is only meaningful for
            // content up to int.MaxValue bytes.
            get { return (int)Content.Length; }
        }

        public override string ContentType
        {
            // No content type is taken from the upload, so every file reports the generic binary
            // type.
            get { return "application/octet-stream"; }
        }

        public override string FileName
        {
            get { return Name; }
        }

        public override System.IO.Stream InputStream
        {
            get { return Content; }
        }

        public override void SaveAs(string filename)
        {
            Stream output = System.IO.File.Create(filename);
            // The stream is rewound first because it may already have been read or written, and
            // otherwise only the bytes after the current position would be copied. The input
            // stream is closed afterwards, so a file can be saved only once and InputStream can't
            // be read after saving.
            InputStream.Seek(0, SeekOrigin.Begin);
            InputStream.CopyTo(output);
            output.Close();
            InputStream.Close();
        }
    }

    public class AspHostHttpRequest : HttpRequestWrapper
    {
        public AspHostRequest AspHostRequest;
        private NameValueCollection _QueryString;

        public AspHostHttpRequest(HttpRequest request, AspHostRequest aspHostRequest)
            : base(request)
        {
            AspHostRequest = aspHostRequest;
        }

        public override HttpFileCollectionBase Files
        {
            get { return AspHostRequest.Files; }
        }

        public override NameValueCollection QueryString
        {
            get
            {
                // The collection is built on first access and cached, so later changes to
                // QueryParams are not seen. A repeated key that AddArg joined with commas arrives
                // here as a single entry.
                if (_QueryString == null)
                {
                    _QueryString = new NameValueCollection();
                    foreach (string key in AspHostRequest.QueryParams.Keys)
                    {
                        _QueryString.Add(key, AspHostRequest.QueryParams[key]);
                    }
                }
                return _QueryString;
            }
        }
    }

    /// <summary>
    /// This class holds all the HTTP headers and query parameters that the asp page receives.
    /// </summary>
    public class AspHostRequest
    {
        public Dictionary<string, string> HttpParams { get; set; }
        public Dictionary<string, string> QueryParams { get; set; }
        public AspHostFileCollection Files { get; set; }

        private IntPtr RawSocket { get; set; }
        private IntPtr SslPtr { get; set; }
        private System.Net.Sockets.Socket httpSocket { get; set; }
        private Stream Stream { get; set; }

        public AspUrl UrlConfig { get; set; }

        public bool IsSsl
        {
            get { return SslPtr != IntPtr.Zero; }
        }

        public bool IsConnected
        {
            get { return httpSocket != null; }
        }

        /// <summary>
        /// Constructor, initializes packet fields
        /// </summary>
        public AspHostRequest()
        {
            // Case-insensitive comparers let "Content-Length" and "content-length" find the same
            // entry.
            HttpParams = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            QueryParams = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            Files = new AspHostFileCollection();
        }

        [DebuggerStepThrough]
        public string SafeHttpParams(string key)
        {
            // Returns null for a missing key instead of throwing as the indexer would.
            if (!HttpParams.ContainsKey(key)) { return null; }
            return HttpParams[key];
        }

        [DebuggerStepThrough]
        public string SafeQueryParams(string key)
        {
            if (!QueryParams.ContainsKey(key)) { return null; }
            return QueryParams[key];
        }

        public void SetSocket(System.Net.Sockets.Socket socket, IntPtr sslPtr)
        {
            httpSocket = socket;
            SslPtr = sslPtr;
            if (IsSsl)
            {
                Stream = new OpenSslStream(socket, SslPtr);
            }
            else
            {
                // ownsSocket is false, so disposing this stream leaves the socket open, and
                // CloseStreams closes the socket separately.
                Stream = new System.Net.Sockets.NetworkStream(socket, false);
            }
        }

        public void CloseStreams()
        {
            if (Stream != null)
            {
                // Flushing before disposing pushes any buffered response bytes out while the
                // socket is still open.
                Stream.Flush();
                Stream.Dispose();
                Stream = null;
            }
            else if (SslPtr != IntPtr.Zero)
            {
                // The Stream wasn't created, but we have a raw SslPtr. Clean it up now
                OpenSslStream.FreeSslPointer(SslPtr);
            }
            // Zeroing SslPtr here makes IsSsl false, which lets CloseRawSocket below release the
            // raw handle even when the connection used SSL.
            SslPtr = IntPtr.Zero;

            if (httpSocket != null)
            {
                // Closing with a timeout gives queued outgoing data time to be sent before the
                // socket shuts.
                httpSocket.Close(60000);
                httpSocket = null;
            }

            // Clean it up
            CloseRawSocket();
        }

        /// <summary>
        /// Write to the http stream
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void Write(byte[] buffer, int offset, int count)
        {
            // SetSocket or SetRawSocket must have run first. After CloseStreams the socket is
            // null, so writes throw.
            if (IsConnected == false) { throw new Exception("ASP Host: Socket not connected"); }
            Stream.Write(buffer, offset, count);
        }
        public void Write(byte[] buffer) { Write(buffer, 0, buffer.Length); }

        /// <summary>
        /// Read from the http stream
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] Read(int length)
        {
            // The array always has the requested length. If the stream ends early, the tail stays
            // zero and the caller can't tell. For example, asking for 10 bytes when only 6 arrive
            // returns 6 data bytes followed by 4 zeros. A negative length throws when the array is
            // allocated.
            byte[] retval = new byte[length];
            if (length > 0)
            {
                // just read enough content
                int received = 0;
                while (received < length)
                {
                    // Read goes through Stream, so on an SSL connection it returns decrypted bytes.
                    int count = Stream.Read(retval, received, length - received);
                    if (count <= 0) { break; }
                    received += count;
                }
            }
            return retval;
        }

        /// <summary>
        /// Close and free the raw socket created by FindSslSocket. The owner will create the C# socket when we get here.
        /// </summary>
        public void CloseRawSocket()
        {
            if (IsSsl == false && RawSocket != IntPtr.Zero)
            {
                SocketHelper.CloseSocket(RawSocket);
                RawSocket = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Create our c# socket object
        /// </summary>
        public void SetRawSocket(IntPtr raw, IntPtr sslPtr)
        {
            // The native handle is stored so CloseRawSocket can release it later, and it is then
            // handed to SetSocket as a managed socket.
            RawSocket = raw;
            this.SetSocket(SocketHelper.ConvertSocket(RawSocket), sslPtr);
        }
    }
}
