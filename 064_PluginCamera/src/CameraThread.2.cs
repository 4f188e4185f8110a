/*
 * Worker thread for one camera: it publishes the camera setup as data points, reacts to writes on
 * those points and publishes frames. Run applies the setup passed as its argument, and ApplySetup
 * creates the points, subscribes to the writable ones and registers the data model with the hub. A
 * derived class connects the real source and, for each frame, calls GrabFrameInterlock,
 * ApplyFilters, ComputeScale and ProcessFrame. ProcessFrame encodes a JPEG and posts
 * ThreadProcessFrame onto this thread, which writes the base64 image and byte counters, feeds the
 * optional preview window and releases the interlock. RequestTermination closes the preview,
 * disconnects and marks the points not connected before it ends the thread.
 */
using Accord.Video;
using Accord.Video.DirectShow;
using Valrotia;
using Plugin_Camera.Configuration;
using Plugin_Camera.Filters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Plugin_Camera
{
    public class CameraThread : ThreadClass
    {
        /// <summary>
        /// Time of the last published frame; the frame handler compares against it to keep FrameMs
        /// between published frames.
        /// </summary>
        protected DateTime LastFrameTime;
        // Typed dynamic so that the thread loads where WPF is missing (Mono); it holds the
        // ViewWindow of the open preview.
        public dynamic Preview { get; protected set; }
        public CameraSetupInfo CurrentCameraSetup { get; protected set; }
        /// <summary>
        /// Maps a full point name to its property; used when a point changes.
        /// </summary>
        private Dictionary<string, CameraPropertyInfo> PropertyLookupByPoint;
        /// <summary>
        /// Maps a property name to its property; used to publish Image and the byte counters.
        /// </summary>
        private Dictionary<string, CameraPropertyInfo> PropertyLookupByName;
        /// <summary>
        /// Built lazily by ApplyFilters, with one filter instance for each loaded definition.
        /// </summary>
        protected Dictionary<FilterDefinition, IFrameFilter> FilterDefinitions;
        private DataModel<DataPoint> Model;

        public CameraThread()
        {
            LastFrameTime = DateTime.Now;
            PropertyLookupByPoint = new Dictionary<string, CameraPropertyInfo>();
            PropertyLookupByName = new Dictionary<string, CameraPropertyInfo>();
            Model = new DataModel<DataPoint>(this);
            FilterDefinitions = null;
        }

        public override void Run()
        {
            base.Run();
            // Set to STA because WPF objects such as the preview window and bitmap encoders are
            // used on this thread. A thread that is STA already is left as it is (Mono refuses
            // the call on a running thread even then).
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                Thread.CurrentThread.SetApartmentState(ApartmentState.STA);
            }
            CameraSetupInfo cs = Argument as CameraSetupInfo;
            ApplyConfig(cs);
        }

        public void ApplyConfig(CameraSetupInfo camera)
        {
            ApplySetup(camera, false);
        }

        /// <summary>
        /// Resets the byte-rate counters. Overrides stop the source and also call this method.
        /// </summary>
        public virtual void DisconnectCamera()
        {
            CurrentCameraSetup.ResetBps();
        }

        protected void MarkAsNotConnected()
        {
            // Each point is unsubscribed before its NOT_CONNECTED quality is written, so later
            // changes no longer reach Point_OnChanged.
            foreach(CameraPropertyInfo prop in CurrentCameraSetup.Properties)
            {
                string pointName = BuildPointName(CurrentCameraSetup, prop);
                DataPoint point = Model.LookupOrCreatePoint(pointName);
                if (point != null)
                {
                    point.OnChanged -= Point_OnChanged;
                    WriteProperty(prop, PointQuality.NOT_CONNECTED);
                }
            }
        }

        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return Model.LookupOrCreatePoint(name, referencePoints);
        }

        public override DataPoint LookupExistingPoint(string name)
        {
            return Model.LookupPoint(name);
        }

        /// <summary>
        /// Builds domain:prefix.leaf, adding each separator only when it is missing. For example,
        /// domain cam, prefix front and leaf Image give cam:front.Image. An empty leaf or domain
        /// gives an empty name, and a null setup means the current one.
        /// </summary>
        public string BuildPointName(CameraSetupInfo cs, string leafName)
        {
            StringBuilder sb = new StringBuilder();

            if (cs == null)
            {
                cs = CurrentCameraSetup;
            }

            if (string.IsNullOrEmpty(leafName) == false && string.IsNullOrEmpty(cs.DataDomain) == false)
            {
                sb.Append(cs.DataDomain);
                if (cs.DataDomain.EndsWith(":") == false)
                {
                    sb.Append(":");
                }
                if (string.IsNullOrEmpty(cs.PointPrefix) == false)
                {
                    sb.Append(cs.PointPrefix);
                    if (cs.PointPrefix.EndsWith(".") == false)
                    {
                        sb.Append(".");
                    }
                }
                sb.Append(leafName);
            }

            return sb.ToString();
        }

        public string BuildPointName(CameraSetupInfo cs, CameraPropertyInfo prop)
        {
            return BuildPointName(cs, prop.PointName);
        }

        public CameraPropertyInfo LookupPropertyByName(string name)
        {
            if(PropertyLookupByName.ContainsKey(name))
            {
                return PropertyLookupByName[name];
            }
            return null;
        }

        public CameraPropertyInfo LookupPropertyByPoint(string name)
        {
            if (PropertyLookupByPoint.ContainsKey(name))
            {
                return PropertyLookupByPoint[name];
            }

            return null;
        }

        /// <summary>
        /// A later property with the same name or point name replaces the earlier entry.
        /// </summary>
        protected void AddProperty(DataPoint point, CameraPropertyInfo prop)
        {
            if (!PropertyLookupByName.ContainsKey(prop.Name))
            {
                PropertyLookupByName.Add(prop.Name, prop);
            }
            else
            {
                PropertyLookupByName[prop.Name] = prop;
            }

            if (!PropertyLookupByPoint.ContainsKey(point.Name))
            {
                PropertyLookupByPoint.Add(point.Name, prop);
            }
            else
            {
                PropertyLookupByPoint[point.Name] = prop;
            }
        }

        /// <summary>
        /// A property is published only when three things hold. It must apply to the camera type.
        /// The setup must be enabled, or the property must be the writable IsEnabled, so that a
        /// disabled camera can still be switched back on. The property must be enabled, or force
        /// must be set.
        /// </summary>
        protected virtual void ApplySetup(CameraSetupInfo cs, bool force)
        {
            using (DataModel<DataPoint> tempModel = CreateTempModel())
            {
                foreach (CameraPropertyInfo prop in cs.Properties)
                {
                    if (cs.PropertyApplies(prop))
                    {
                        if (cs.IsEnabled || (prop.Name == "IsEnabled" && prop.IsWritable))
                        {
                            if (prop.IsEnabled || force)
                            {
                                string name = BuildPointName(cs, prop);
                                CreatePoint(name);
                                DataPoint point = LookupOrCreatePoint(name);
                                WriteProperty(prop, PointQuality.GOOD);
                                if (prop.IsWritable == true)
                                {
                                    RegisterPoint(name);
                                    // Removing the handler before adding it keeps one handler per
                                    // point when the setup is applied again.
                                    point.OnChanged -= Point_OnChanged;
                                    point.OnChanged += Point_OnChanged;
                                }
                                AddProperty(point, prop);

                                // Each published point also goes into the temporary model, whose
                                // commands are sent to the hub at the end.
                                TempModelAddPoint(tempModel, cs, prop.PointName);
                            }
                        }
                    }
                }

                TempModelApply(tempModel, cs);
            }
        }

        public DataModel<DataPoint> CreateTempModel()
        {
            return new DataModel<DataPoint>(this);
        }

        public string TempModelAddPoint(DataModel<DataPoint> model, string pointName)
        {
            return TempModelAddPoint(model, CurrentCameraSetup, pointName);
        }

        protected string TempModelAddPoint(DataModel<DataPoint> model, CameraSetupInfo cs, string pointName)
        {
            string name = BuildPointName(cs, pointName);
            CreatePoint(name);
            model.AddToDataModel(name, '.', PointFlags.BIM, VariantType.VARIANT);
            return name;
        }

        public bool TempModelApply(DataModel<DataPoint> model)
        {
            return TempModelApply(model, CurrentCameraSetup);
        }

        /// <summary>
        /// Sends every command the model generates through DataHubCommand, and always returns true.
        /// </summary>
        protected bool TempModelApply(DataModel<DataPoint> model, CameraSetupInfo cs)
        {
            IEnumerable<string> commands = model.BuildDataHubModel(CurrentCameraSetup.DataDomain);

            foreach (string command in commands)
            {
                DataHubCommand(command);
            }

            return true;
        }

        private void Point_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags)
        {
            // Changes raised while points are recreated in recovery mode are ignored.
            if (flags.HasFlag(ChangeFlags.CreatedInRecoveryMode) == false)
            {
                CameraPropertyInfo prop = LookupPropertyByPoint(point.Name);
                if (prop != null)
                {
                    // The new value is stored into the setup first, and then it takes effect.
                    // Quality and FrameMs are read for each frame, so they need nothing more.
                    // IsEnabled 0 disconnects the camera; any other IsEnabled value, and any other
                    // property, reapplies the setup with force.
                    prop.SetValue(CurrentCameraSetup, point.Value);
                    switch (prop.Name)
                    {
                        case "Quality":
                        case "FrameMs":
                            break;
                        case "IsEnabled":
                            if (point.IntVal == 0)
                            {
                                DisconnectCamera();
                            }
                            else
                            {
                                ApplySetup(CurrentCameraSetup, true);
                            }
                            break;
                        default:
                            ApplySetup(CurrentCameraSetup, true);
                            break;
                    }
                }
            }
        }

        private void WriteProperty(CameraPropertyInfo prop, PointQuality quality)
        {
            // Only enabled properties that have a point name are written.
            if (prop.IsEnabled && string.IsNullOrEmpty(prop.PointName) == false)
            {
                string name = BuildPointName(CurrentCameraSetup, prop);
                object value = prop.GetValue(CurrentCameraSetup);
                // A null value is written with time 0 and LOCAL_ONLY flags; any other value
                // carries the current UTC time as an OLE Automation date.
                if (value == null)
                {
                    WritePoint(name, value, quality, 0.0, PointVQTFlags.LOCAL_ONLY, PointWrite.NORMAL, true);
                }
                else
                {
                    WritePoint(name, value, quality, DateTime.Now.ToUniversalTime().ToOADate());
                }
            }
        }

        public virtual void ChangeCamera(CameraSetupInfo cs, object cam)
        {
            CurrentCameraSetup = cs;
            // Only with a preview open, so that the WPF sizing is not reached where WPF is
            // missing (Mono).
            if (cs != null && Preview != null)
            {
                SizePreviewToImage(cs.ImageSize);
            }
        }

        /// <summary>
        /// Creates the window once and restores its saved place, then sizes it to the image, which
        /// replaces the saved size.
        /// </summary>
        public void ShowPreview(System.Windows.Size imageSize)
        {
            if (Preview == null)
            {
                Preview = new ViewWindow();
                if (string.IsNullOrEmpty(CurrentCameraSetup.Name) == false)
                {
                    Preview.Title = CurrentCameraSetup.Name;
                }
                ((Window)Preview).Closing += Preview_Closing;
                (PluginClassInstance as CameraMain).RestoreWindowPosition((Window)Preview, "CameraPreviewSize");
            }
            Preview.Show();
            SizePreviewToImage(imageSize);
        }

        /// <summary>
        /// The setup dialog's preview (CameraSetupEditor): a camera thread of the dialog's own,
        /// outside the hub, showing the camera it is set up with in the preview window.
        /// </summary>
        public CameraThread(int frameRate) : this()
        {
        }

        public string DataDomain { get; set; }

        public string PointPrefix { get; set; }

        public bool IsPaused { get; private set; }

        public bool IsPlaying
        {
            // Playing means a preview is open and Pause has not been called since StartPreview.
            get { return Preview != null && !IsPaused; }
        }

        public bool IsStopped
        {
            get { return Preview == null; }
        }

        public void StartPreview()
        {
            IsPaused = false;
            // The preview opens only after a setup has been applied.
            if (CurrentCameraSetup != null)
            {
                ShowPreview(CurrentCameraSetup.ImageSize);
            }
        }

        public void Pause()
        {
            IsPaused = true;
        }

        public void StopCamera()
        {
            // Disconnects only after a setup has been applied, since the base DisconnectCamera
            // uses it.
            if (CurrentCameraSetup != null)
            {
                DisconnectCamera();
            }
        }

        /// <summary>
        /// The largest capture size of the thread's USB camera; null without one.
        /// </summary>
        public VideoCapabilities GetMaximumCapabilities()
        {
            VideoCaptureDevice device = CurrentCameraSetup == null ? null : CurrentCameraSetup.Device as VideoCaptureDevice;
            // Ordered by pixel count, so the last entry has the largest area.
            return device == null ? null : device.VideoCapabilities.OrderBy(x => x.FrameSize.Width * x.FrameSize.Height).LastOrDefault();
        }

        private void Preview_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (PluginClassInstance as CameraMain).SaveWindowPosition((Window)Preview, new System.Drawing.Rectangle(Convert.ToInt32(Preview.Left), Convert.ToInt32(Preview.Top), Convert.ToInt32(Preview.Width), Convert.ToInt32(Preview.Height)), "CameraPreviewSize");
            // A null Preview stops frames from going to the window and lets ShowPreview build a
            // new one.
            Preview = null;
        }

        private void SizePreviewToImage(System.Windows.Size imageSize)
        {
            if (Preview != null)
            {
                // Adds both side borders to the width, and both horizontal borders plus the
                // caption to the height, so that the client area fits the image.
                double widthBorder = System.Windows.SystemParameters.ResizeFrameVerticalBorderWidth * 2;
                double heightBorder = System.Windows.SystemParameters.ResizeFrameHorizontalBorderHeight * 2 + System.Windows.SystemParameters.CaptionHeight;
                Preview.Width = imageSize.Width + widthBorder;
                Preview.Height = imageSize.Height + heightBorder;
            }
        }

        /// <summary>
        /// 0 means free and 1 means held. Exchange returns the old value, so only the caller that
        /// saw 0 owns the frame slot.
        /// </summary>
        int FrameInterlock = 0;
        public bool GrabFrameInterlock()
        {
            return (Interlocked.Exchange(ref FrameInterlock, 1) == 0);
        }

        public void ReleaseFrameInterlock()
        {
            Interlocked.Exchange(ref FrameInterlock, 0);
        }

        protected void ProcessFrame(BitmapSource bitmap)
        {
            // Encoded on the caller's thread at the setup's Quality. The stream then belongs to
            // ThreadProcessFrame, which either disposes it or hands it to the preview.
            MemoryStream ms = new MemoryStream();
            BitmapFrame bf = BitmapFrame.Create(bitmap);
            BitmapEncoder encoder = new JpegBitmapEncoder() { QualityLevel = CurrentCameraSetup.Quality, Frames = { bf } };
            encoder.Save(ms);
            RunInThreadAsync(() =>
            {
                ThreadProcessFrame(ms);
            });
        }

        /// <summary>
        /// Returns false when the property is not published, so the byte counters are written only
        /// when an Image point exists.
        /// </summary>
        private bool WriteProperty(string propName, object value)
        {
            CameraPropertyInfo prop = LookupPropertyByName(propName);
            if (prop != null && string.IsNullOrEmpty(prop.PointName) == false)
            {
                WritePoint(BuildPointName(CurrentCameraSetup, prop), value);
                return true;
            }
            return false;
        }

        protected Bitmap ApplyFilters(Bitmap bitmap, FrameFilterStep step)
        {
            // The filter set is created on first use from CameraMain.Filters and kept for the life
            // of the thread.
            if (FilterDefinitions == null)
            {
                FilterDefinitions = new Dictionary<FilterDefinition, IFrameFilter>();
                foreach (FilterDefinition filterDef in CameraMain.Filters.Filters)
                {
                    IFrameFilter filter = filterDef.Create(this);
                    FilterDefinitions.Add(filterDef, filter);
                }
            }
            List<IFrameFilter> sortedFilters = FilterDefinitions.Values.ToList<IFrameFilter>();
            // Sorted ascending by Precedence on every call, so lower precedence runs first.
            sortedFilters.Sort((x, y) => { return (x.Precedence - y.Precedence); });

            foreach (IFrameFilter filter in sortedFilters)
            {
                // Only filters for this step run, and a disabled filter is told of the frame
                // through SkipFrame. If a filter throws, it is passed over and the chain goes on
                // with the current bitmap.
                if (filter != null && filter.FilterSteps.HasFlag(step))
                {
                    try
                    {
                        if (filter.IsEnabled == true)
                        {
                            bitmap = filter.ProcessFrame(this, bitmap, step);
                        }
                        else
                        {
                            filter.SkipFrame(this, bitmap, step);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // A null bitmap ends the chain and is returned, which drops the frame.
                if (bitmap == null)
                {
                    break;
                }
            }

            return bitmap;
        }

        private void ThreadProcessFrame(MemoryStream ms)
        {
            if (CurrentCameraSetup.IsEnabled)
            {
                try
                {
                    // The Image point carries the JPEG as base64 text.
                    string imageString = Convert.ToBase64String(ms.ToArray());
                    if (WriteProperty("Image", imageString))
                    {
                        // The counters are computed from the previous total and the text length of
                        // this image.
                        CurrentCameraSetup.CalcBps(CurrentCameraSetup.BytesSent, imageString.Length);
                        WriteProperty("BytesSent", CurrentCameraSetup.BytesSent);
                        WriteProperty("BytesPerSecond", CurrentCameraSetup.BytesPerSecond);
                    }

                    if (Preview != null)
                    {
                        // The stream is rewound for BitmapImage, which then holds it.
                        ms.Seek(0, SeekOrigin.Begin);
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        if (bitmap.StreamSource != null)
                        {
                            bitmap.StreamSource.Dispose();
                        }
                        bitmap.StreamSource = ms;
                        bitmap.EndInit();
                        Preview.SetImage(bitmap);
                    }
                    else
                    {
                        ms.Dispose();
                    }
                }
                catch
                {

                }
            }
            else
            {
                ms.Dispose();
            }
            // Reached at the end of each path, so the next frame can be grabbed.
            ReleaseFrameInterlock();
        }

        protected void ComputeScale(int camWidth, int camHeight, out int width, out int height)
        {
            width = camWidth;
            height = camHeight;

            // Scales only when both IsScaled and PreserveAspectRatio are set; the smaller factor
            // fits the frame inside ScaleWidth by ScaleHeight. For example, 640x480 into 320x320
            // gives factors 0.5 and 0.667, so 0.5 is used and the result is 320x240.
            if (CurrentCameraSetup.IsScaled && CurrentCameraSetup.PreserveAspectRatio)
            {
                double scaleX = (double)CurrentCameraSetup.ScaleWidth / (double)camWidth;
                double scaleY = (double)CurrentCameraSetup.ScaleHeight / (double)camHeight;
                double scaleF = Math.Min(scaleX, scaleY);
                width = (int)(scaleF * camWidth);
                height = (int)(scaleF * camHeight);
            }
        }

        /// <summary>
        /// In this order: close the preview, stop the source, mark the points not connected, then
        /// end the thread.
        /// </summary>
        public void RequestTermination()
        {
            if (Preview != null)
            {
                Preview.Close();
            }
            DisconnectCamera();
            MarkAsNotConnected();
            SelfTerminate();
        }

        public override void OnTerminate()
        {
            // The data model is disposed before the base termination.
            Model.Dispose();
            base.OnTerminate();
        }
    }
}
