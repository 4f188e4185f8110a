// Stand-in for Accord.Video.MJPEGStream (not served): a camera that serves a multipart
// (multipart/x-mixed-replace) HTTP stream of JPEG images. The parts are split at the boundary the
// response's Content-Type names; each part's body after its headers is delivered as a frame. A
// broken or ended stream is opened again until the source is stopped.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Accord.Video
{
    public class MJPEGStream : IVideoSource
    {
        readonly string source;
        readonly SourceThread reader = new SourceThread();
        static readonly byte[] HeaderEnd = { 13, 10, 13, 10 };

        public MJPEGStream(string source)
        {
            this.source = source;
        }

        public string Login { get; set; }

        public string Password { get; set; }

        public event NewFrameEventHandler NewFrame;

        public void Start()
        {
            reader.Start(ReadStream, "MJPEGStream " + source);
        }

        public void SignalToStop()
        {
            reader.SignalToStop();
        }

        void ReadStream()
        {
            while (!reader.Stopping)
            {
                try
                {
                    using (WebResponse response = Http.Get(source, Login, Password))
                    using (Stream stream = response.GetResponseStream())
                    {
                        ReadParts(stream, Delimiter(response.ContentType));
                    }
                }
                catch (Exception)
                {
                }
                if (reader.Pause(250))
                    return;
            }
        }

        /// <summary>
        /// "--" and the boundary of a multipart Content-Type.
        /// </summary>
        static byte[] Delimiter(string contentType)
        {
            int at = contentType == null ? -1 : contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                throw new InvalidDataException("not a multipart stream: " + contentType);
            string boundary = contentType.Substring(at + 9).Split(';')[0].Trim().Trim('"');
            return Encoding.ASCII.GetBytes(boundary.StartsWith("--") ? boundary : "--" + boundary);
        }

        void ReadParts(Stream stream, byte[] delimiter)
        {
            byte[] buffer = new byte[256 * 1024];
            int filled = 0;
            // Where the current part begins (just after its delimiter); -1 before the first one.
            int partStart = -1;
            while (!reader.Stopping)
            {
                if (filled == buffer.Length)
                    Array.Resize(ref buffer, buffer.Length * 2);
                int searchFrom = Math.Max(Math.Max(partStart, 0), filled - delimiter.Length);
                int read = stream.Read(buffer, filled, buffer.Length - filled);
                if (read <= 0)
                    return;
                filled += read;
                int at;
                while ((at = IndexOf(buffer, delimiter, searchFrom, filled)) >= 0)
                {
                    if (partStart >= 0)
                        DeliverPart(buffer, partStart, at);
                    partStart = at + delimiter.Length;
                    searchFrom = partStart;
                }
                // Keep only what is still unread: the current part, or the tail that may hold the
                // start of a delimiter.
                int keep = partStart >= 0 ? partStart : Math.Max(0, filled - delimiter.Length);
                Buffer.BlockCopy(buffer, keep, buffer, 0, filled - keep);
                filled -= keep;
                if (partStart >= 0)
                    partStart = 0;
            }
        }

        /// <summary>
        /// A part is its delimiter line's end, headers, an empty line and the body, which ends
        /// with the line break before the next delimiter.
        /// </summary>
        void DeliverPart(byte[] buffer, int start, int end)
        {
            int headers = IndexOf(buffer, HeaderEnd, start, end);
            if (headers < 0)
                return;
            int body = headers + HeaderEnd.Length;
            if (end - body >= 2 && buffer[end - 2] == 13 && buffer[end - 1] == 10)
                end -= 2;
            if (end > body)
                Http.Deliver(this, NewFrame, buffer, body, end - body);
        }

        static int IndexOf(byte[] buffer, byte[] pattern, int from, int to)
        {
            for (int i = from; i <= to - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && buffer[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
