using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Accord.Video.DirectShow;
using DataHub;
using Plugin_Camera;
using Plugin_Camera.Configuration;
using Plugin_Camera.Filters;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// A camera on 127.0.0.1: a JPEG snapshot at /snap.jpg and a multipart MJPEG stream at
    /// /stream.mjpg, with the requests it had and their logins.
    /// </summary>
    sealed class CameraPeer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public readonly List<string> Requests = new List<string>();
        public readonly byte[] Jpeg;
        public int OpenStreams;

        public CameraPeer()
        {
            using (Bitmap image = new Bitmap(64, 48))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics graphics = Graphics.FromImage(image))
                    graphics.Clear(Color.Blue);
                image.Save(stream, ImageFormat.Jpeg);
                Jpeg = stream.ToArray();
            }
            Url = "http://127.0.0.1:" + MqttPeer.FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    lock (Requests)
                        Requests.Add(context.Request.Url.AbsolutePath + " " + context.Request.Headers["Authorization"]);
                    new Thread(() => Answer(context)) { IsBackground = true }.Start();
                }
                catch (Exception)
                {
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            try
            {
                if (context.Request.Url.AbsolutePath == "/stream.mjpg")
                    Stream(context.Response);
                context.Response.ContentType = "image/jpeg";
                context.Response.OutputStream.Write(Jpeg, 0, Jpeg.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The same frame, every 20 ms, until the reader goes away.
        /// </summary>
        void Stream(HttpListenerResponse response)
        {
            Interlocked.Increment(ref OpenStreams);
            try
            {
                response.ContentType = "multipart/x-mixed-replace; boundary=frame";
                response.SendChunked = true;
                byte[] head = Encoding.ASCII.GetBytes("--frame\r\nContent-Type: image/jpeg\r\nContent-Length: " + Jpeg.Length + "\r\n\r\n");
                while (listener.IsListening)
                {
                    response.OutputStream.Write(head, 0, head.Length);
                    response.OutputStream.Write(Jpeg, 0, Jpeg.Length);
                    response.OutputStream.Write(new byte[] { 13, 10 }, 0, 2);
                    response.OutputStream.Flush();
                    Thread.Sleep(20);
                }
            }
            finally
            {
                Interlocked.Decrement(ref OpenStreams);
            }
        }

        public int Count(string path)
        {
            lock (Requests)
                return Requests.Count(r => r.StartsWith(path));
        }

        public void Dispose()
        {
            // Stop first: under Mono, Close alone leaves IsListening true and the serving loop spinning.
            listener.Stop();
            listener.Close();
        }
    }

    /// <summary>
    /// The Camera plugin started by the host stand-in, reading HTTP cameras on 127.0.0.1. The
    /// frames themselves end in WPF imaging (BitmapSource, JpegBitmapEncoder), which Mono lacks:
    /// here the cameras are read but no frame reaches the Image point.
    /// </summary>
    public class CameraTests : IDisposable
    {
        readonly CameraPeer peer = new CameraPeer();
        readonly Host host = new Host { Out = TextWriter.Null };

        static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "Camera.xml"); }
        }

        const string Properties = "<Properties xsi:type=\"SetupProperty\" Name=\"Image\" PointName=\"Image\" IsEnabled=\"true\" />"
            + "<Properties xsi:type=\"SetupProperty\" Name=\"Width\" PointName=\"Width\" IsEnabled=\"true\" />"
            + "<Properties xsi:type=\"SetupProperty\" Name=\"FrameMs\" PointName=\"FrameMs\" IsEnabled=\"true\" />"
            + "<Properties xsi:type=\"SetupProperty\" Name=\"Quality\" PointName=\"Quality\" IsEnabled=\"true\" CameraTypes=\"USB\" />"
            + "<Properties xsi:type=\"SetupProperty\" Name=\"IsEnabled\" PointName=\"Enabled\" IsEnabled=\"true\" IsWritable=\"true\" />";

        string Camera(string name, string type, string path, string prefix, bool enabled = true)
        {
            return "<Camera Name=\"" + name + "\" IsEnabled=\"" + (enabled ? "true" : "false") + "\" CameraType=\"" + type + "\" " + type.Substring(0, 1) + type.Substring(1).ToLowerInvariant()
                + "Url=\"" + peer.Url + path + "\" UserName=\"op\" Password=\"pw\" DataDomain=\"CAM\" PointPrefix=\"" + prefix
                + "\" Width=\"320\" Height=\"240\" FrameMs=\"200\" Quality=\"50\">" + Properties + "</Camera>";
        }

        static void WriteSettings(params string[] cameras)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, "<CameraConfig xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" IsEnabled=\"true\">"
                + string.Concat(cameras) + "</CameraConfig>");
        }

        object Value(string name)
        {
            DataPoint point = host.Read(name);
            return point == null ? null : point.Value;
        }

        /// <summary>
        /// True once the peer has had no new request of the path for half a second.
        /// </summary>
        bool Quiet(string path)
        {
            int before = peer.Count(path);
            Thread.Sleep(500);
            return peer.Count(path) == before;
        }

        public void Dispose()
        {
            host.Dispose();
            peer.Dispose();
        }

        [Fact]
        public void JpegAndMjpegCamerasAreReadWithTheirLoginAndPublishTheirSetupPoints()
        {
            WriteSettings(Camera("Snap", "JPEG", "snap.jpg", "snap"), Camera("Stream", "MJPEG", "stream.mjpg", "stream"));
            host.Load("Plugin_Camera.CameraMain");
            Assert.True(Wait.Until(() => peer.Count("/snap.jpg Basic b3A6cHc=") > 2 && peer.OpenStreams == 1));
            Assert.Equal(peer.Count("/stream.mjpg"), peer.Count("/stream.mjpg Basic b3A6cHc="));
            foreach (string camera in new[] { "CAM:snap.", "CAM:stream." })
            {
                Assert.True(Wait.Until(() => host.Read(camera + "FrameMs") != null));
                Assert.Equal(320, Value(camera + "Width"));
                Assert.Equal(200, Value(camera + "FrameMs"));
                Assert.Equal(PointQuality.GOOD, host.Read(camera + "Image").Quality);
                // A property for USB cameras only is not published for an HTTP camera.
                Assert.Null(host.Read(camera + "Quality"));
            }
            Assert.Contains(host.Messages.ToArray(), m => m.Contains("(private_attribute \"CAM\" \"snap\" \"Width\""));
        }

        [Fact]
        public void AReloadedSetupMovesAKeptCameraAndEndsARemovedOne()
        {
            WriteSettings(Camera("Snap", "JPEG", "snap.jpg", "snap"), Camera("Stream", "MJPEG", "stream.mjpg", "stream"));
            PluginClass plugin = host.Load("Plugin_Camera.CameraMain");
            Assert.True(Wait.Until(() => peer.OpenStreams == 1 && host.Read("CAM:stream.Width") != null));
            WriteSettings(Camera("Snap", "JPEG", "moved.jpg", "moved"));
            host.OnMain(() => plugin.OnReloadConfig());
            Assert.True(Wait.Until(() => peer.Count("/moved.jpg") > 0 && Equals(Value("CAM:moved.Width"), 320)));
            Assert.True(Wait.Until(() => Quiet("/snap.jpg")));
            Assert.True(Wait.Until(() => peer.OpenStreams == 0 && host.Read("CAM:stream.Width").Quality == PointQuality.NOT_CONNECTED));
        }

        [Fact]
        public void ADisabledCameraOffersOnlyItsEnabledPointWhichSwitchesItOnAndOff()
        {
            WriteSettings(Camera("Snap", "JPEG", "snap.jpg", "snap", false));
            host.Load("Plugin_Camera.CameraMain");
            Assert.True(Wait.Until(() => Equals(Value("CAM:snap.Enabled"), false)));
            Assert.Null(host.Read("CAM:snap.Width"));
            Assert.Equal(0, peer.Count("/snap.jpg"));
            host.Write(null, "CAM:snap.Enabled", 1, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => peer.Count("/snap.jpg") > 0 && Equals(Value("CAM:snap.Width"), 320)));
            host.Write(null, "CAM:snap.Enabled", 0, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => Quiet("/snap.jpg")));
        }

        [Fact]
        public void ViewAsksTheRunningCameraOfTheSelectedNameToShowItsPreviewOnItsOwnThread()
        {
            WriteSettings(Camera("Snap", "JPEG", "snap.jpg", "snap"), Camera("Stream", "MJPEG", "stream.mjpg", "stream"));
            CameraMain plugin = (CameraMain)host.Load("Plugin_Camera.CameraMain");
            CameraThread[] threads = null;
            Assert.True(Wait.Until(() => (threads = host.ThreadsOf(plugin).OfType<CameraThread>().Where(t => t.CurrentCameraSetup != null).ToArray()).Length == 2));
            foreach (CameraThread thread in threads)
                host.OnThread(thread, thread.Pause);
            CameraThread stream = threads.Single(t => t.CurrentCameraSetup.Name == "Stream");
            // The config window's list hands on its own copy of the camera.
            host.OnMain(() => plugin.ShowPreview(new CameraSetup { Name = "Stream" }));
            Assert.True(Wait.Until(() => !stream.IsPaused));
            Assert.True(threads.Single(t => t != stream).IsPaused);
            // The preview window is made on the camera's own thread; where WPF is missing (Mono) that fails there.
            Assert.True(Wait.Until(() => host.Messages.Any(m => m.StartsWith("thread Plugin_Camera.AccordCameraThread failed")
                && m.Contains("'PresentationFramework") && m.Contains("at Plugin_Camera.CameraThread.StartPreview"))));
        }
    }

    /// <summary>
    /// The rules beneath the camera threads: which filters there are and how a frame passes
    /// them, and the capture size a USB camera is given.
    /// </summary>
    public class CameraRuleTests
    {
        public static readonly List<string> Ran = new List<string>();

        public class EarlyFilter : FrameFilter
        {
            public EarlyFilter() { _Precedence = 1; }
            public override FrameFilterStep FilterSteps { get { return FrameFilterStep.AfterScaling; } }
            public override Bitmap ProcessFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step) { Ran.Add("early"); return image; }
        }

        public class SleepingFilter : FrameFilter
        {
            public SleepingFilter() { _Precedence = 2; _IsEnabled = false; }
            public override void SkipFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step) { Ran.Add("skipped"); }
        }

        public class DroppingFilter : FrameFilter
        {
            public DroppingFilter() { _Precedence = 3; }
            public override Bitmap ProcessFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step)
            {
                Ran.Add("drop");
                return step == FrameFilterStep.AfterScaling ? null : image;
            }
        }

        public class LateFilter : FrameFilter
        {
            public LateFilter() { _Precedence = 4; }
            public override Bitmap ProcessFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step) { Ran.Add("late"); return image; }
        }

        class FrameProbe : CameraThread
        {
            public Bitmap Filter(Bitmap frame, FrameFilterStep step)
            {
                return ApplyFilters(frame, step);
            }
        }

        [Fact]
        public void FiltersAreFoundByTypeMadeByNameAndRunInPrecedenceOrderForTheirSteps()
        {
            FilterLoader loader = new FilterLoader();
            loader.LoadFilters();
            Assert.Equal(typeof(FaceRecognitionFilter).FullName, loader.Filters.Single().ClassName);
            FrameProbe thread = new FrameProbe();
            using (Bitmap frame = new Bitmap(32, 24))
            {
                Assert.Same(frame, loader.Filters[0].Create(thread).ProcessFrame(thread, frame, FrameFilterStep.BeforeScaling));
                CameraMain.Filters = new FilterLoader();
                foreach (Type filter in new[] { typeof(LateFilter), typeof(DroppingFilter), typeof(SleepingFilter), typeof(EarlyFilter) })
                    CameraMain.Filters.Filters.Add(new FilterDefinition { Assembly = filter.Assembly, ClassName = filter.FullName });
                Ran.Clear();
                Assert.Same(frame, thread.Filter(frame, FrameFilterStep.BeforeScaling));
                Assert.Equal(new[] { "skipped", "drop", "late" }, Ran);
                Ran.Clear();
                Assert.Null(thread.Filter(frame, FrameFilterStep.AfterScaling));
                Assert.Equal(new[] { "early", "skipped", "drop" }, Ran);
            }
        }

        [Fact]
        public void ACopiedSetupHasAPropertyListOfItsOwn()
        {
            CameraSetup setup = new CameraSetup { Name = "Snap" };
            CameraSetup copy = setup.Copy();
            copy.AddDefaultProperties();
            Assert.Empty(setup.Properties);
        }

        static VideoCapabilities Resolution(int width, int height)
        {
            string moniker = new FilterInfoCollection(FilterCategory.VideoInputDevice).Cast<FilterInfo>().Single().MonikerString;
            VideoCaptureDevice device = new VideoCaptureDevice(moniker);
            AccordCameraThread thread = new AccordCameraThread();
            thread.ChangeCamera(new CameraSetupInfo(new CameraSetup { CameraType = CameraType.USB, Moniker = moniker, Width = width, Height = height, IsEnabled = true }), device);
            thread.DisconnectCamera();
            return device.VideoResolution;
        }

        [Fact]
        public void AUsbCameraCapturesAtTheSmallestSizeHoldingTheSetupOrKeepsItsOwn()
        {
            // The stand-in camera offers 320x240, 640x480 (at 30 and 15 frames a second) and 1280x720.
            VideoCapabilities chosen = Resolution(500, 400);
            Assert.Equal(new Size(640, 480), chosen.FrameSize);
            Assert.Equal(15, chosen.AverageFrameRate);
            Assert.Null(Resolution(2000, 400));
        }
    }
}
