// Stand-in for Accord.Video.JPEGStream (not served): a camera that serves one JPEG snapshot per
// HTTP request. Each snapshot is read in full and delivered as a frame, one request after the
// other, until the source is stopped.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Accord.Video
{
    public class JPEGStream : IVideoSource
    {
        readonly string source;
        readonly SourceThread reader = new SourceThread();

        public JPEGStream(string source)
        {
            this.source = source;
        }

        public string Login { get; set; }

        public string Password { get; set; }

        public event NewFrameEventHandler NewFrame;

        public void Start()
        {
            reader.Start(ReadSnapshots, "JPEGStream " + source);
        }

        public void SignalToStop()
        {
            reader.SignalToStop();
        }

        void ReadSnapshots()
        {
            while (!reader.Stopping)
            {
                byte[] image;
                try
                {
                    using (WebResponse response = Http.Get(source, Login, Password))
                    using (Stream stream = response.GetResponseStream())
                    using (MemoryStream buffer = new MemoryStream())
                    {
                        stream.CopyTo(buffer);
                        image = buffer.ToArray();
                    }
                }
                catch (Exception)
                {
                    // The camera did not answer: try again a little later.
                    if (reader.Pause(250))
                        return;
                    continue;
                }
                if (!reader.Stopping)
                    Http.Deliver(this, NewFrame, image, 0, image.Length);
            }
        }
    }
}
