// Stand-in for Accord.Video (not served): the video source interface, its frame event, and the
// background reader thread the HTTP sources (JPEGStream, MJPEGStream) share.
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Accord.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    /// <summary>
    /// One frame of a source. The frame belongs to the source and is disposed after the event.
    /// </summary>
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        public Bitmap Frame { get; private set; }
    }

    /// <summary>
    /// A source of frames: Start begins delivering NewFrame events on the source's own thread,
    /// SignalToStop asks it to end without waiting.
    /// </summary>
    public interface IVideoSource
    {
        event NewFrameEventHandler NewFrame;

        void Start();

        void SignalToStop();
    }

    /// <summary>
    /// The reader thread of a source: runs its loop until stopped.
    /// </summary>
    internal sealed class SourceThread
    {
        readonly ManualResetEvent stop = new ManualResetEvent(false);
        Thread thread;

        public bool Stopping
        {
            get { return stop.WaitOne(0); }
        }

        public void Start(ThreadStart loop, string name)
        {
            if (thread != null && thread.IsAlive)
                return;
            stop.Reset();
            thread = new Thread(loop) { IsBackground = true, Name = name };
            thread.Start();
        }

        public void SignalToStop()
        {
            stop.Set();
        }

        /// <summary>
        /// Waits the given time; true when the source was told to stop meanwhile.
        /// </summary>
        public bool Pause(int milliseconds)
        {
            return stop.WaitOne(milliseconds);
        }
    }

    internal static class Http
    {
        /// <summary>
        /// A GET of the url, with Basic authentication when a login is given.
        /// </summary>
        public static WebResponse Get(string url, string login, string password)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            if (!string.IsNullOrEmpty(login))
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            return request.GetResponse();
        }

        /// <summary>
        /// Decodes the image in data[offset, offset + count) and hands it to the handler. A frame
        /// that does not decode, or a handler that fails, is dropped; the source goes on.
        /// </summary>
        public static void Deliver(object sender, NewFrameEventHandler handler, byte[] data, int offset, int count)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream(data, offset, count))
                using (Bitmap frame = new Bitmap(stream))
                {
                    handler?.Invoke(sender, new NewFrameEventArgs(frame));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
