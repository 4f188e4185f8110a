// Stand-in for Accord.Video.DirectShow (not served). A USB camera is a device, and DirectShow is
// not here: the video input category lists one stand-in camera, whose capture device delivers
// plain grey frames at the chosen resolution and frame rate and keeps its camera control values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Accord.Video;

namespace Accord.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        internal FilterInfo(string name, string moniker)
        {
            Name = name;
            MonikerString = moniker;
        }

        public string Name { get; private set; }

        public string MonikerString { get; private set; }
    }

    /// <summary>
    /// The devices of a category: the stand-in camera for video input, none for the others.
    /// </summary>
    public class FilterInfoCollection : IEnumerable
    {
        readonly List<FilterInfo> filters = new List<FilterInfo>();

        public FilterInfoCollection(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
                filters.Add(new FilterInfo(VideoCaptureDevice.StandInName, VideoCaptureDevice.StandInMoniker));
        }

        public IEnumerator GetEnumerator()
        {
            return filters.GetEnumerator();
        }
    }

    public class VideoCapabilities
    {
        internal VideoCapabilities(int width, int height, int frameRate)
        {
            FrameSize = new Size(width, height);
            AverageFrameRate = frameRate;
        }

        public Size FrameSize { get; private set; }

        public int AverageFrameRate { get; private set; }
    }

    public enum CameraControlProperty
    {
        Pan,
        Tilt,
        Roll,
        Zoom,
        Exposure,
        Iris,
        Focus
    }

    [Flags]
    public enum CameraControlFlags
    {
        None = 0,
        Auto = 1,
        Manual = 2
    }

    public class VideoCaptureDevice : IVideoSource
    {
        internal const string StandInName = "Stand-in camera";
        internal const string StandInMoniker = @"@device:pnp:\\?\stand-in#camera";

        readonly string moniker;
        readonly ManualResetEvent stop = new ManualResetEvent(false);
        Thread capture;
        readonly Dictionary<CameraControlProperty, int> controls = new Dictionary<CameraControlProperty, int>();
        readonly Dictionary<CameraControlProperty, CameraControlFlags> controlFlags = new Dictionary<CameraControlProperty, CameraControlFlags>();

        public VideoCaptureDevice(string deviceMoniker)
        {
            moniker = deviceMoniker;
            VideoCapabilities = moniker == StandInMoniker
                ? new[] { new VideoCapabilities(640, 480, 30), new VideoCapabilities(320, 240, 30), new VideoCapabilities(1280, 720, 30), new VideoCapabilities(640, 480, 15) }
                : new VideoCapabilities[0];
        }

        public event NewFrameEventHandler NewFrame;

        public VideoCapabilities[] VideoCapabilities { get; private set; }

        /// <summary>
        /// The capability to capture with; null leaves the device's first one.
        /// </summary>
        public VideoCapabilities VideoResolution { get; set; }

        public void Start()
        {
            if (VideoCapabilities.Length == 0 || (capture != null && capture.IsAlive))
                return;
            stop.Reset();
            capture = new Thread(Capture) { IsBackground = true, Name = StandInName };
            capture.Start();
        }

        public void SignalToStop()
        {
            stop.Set();
        }

        void Capture()
        {
            VideoCapabilities format = VideoResolution ?? VideoCapabilities[0];
            int interval = 1000 / Math.Max(1, format.AverageFrameRate);
            while (!stop.WaitOne(interval))
            {
                using (Bitmap frame = new Bitmap(format.FrameSize.Width, format.FrameSize.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(frame))
                        graphics.Clear(Color.Gray);
                    try
                    {
                        NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public bool SetCameraProperty(CameraControlProperty property, int value, CameraControlFlags controlFlags)
        {
            if (VideoCapabilities.Length == 0)
                return false;
            controls[property] = value;
            this.controlFlags[property] = controlFlags;
            return true;
        }

        public bool GetCameraProperty(CameraControlProperty property, out int value, out CameraControlFlags controlFlags)
        {
            this.controlFlags.TryGetValue(property, out controlFlags);
            return controls.TryGetValue(property, out value) || VideoCapabilities.Length > 0;
        }
    }
}
