/*
 * Connects Accord video sources to the camera thread: a JPEG or MJPEG stream read from a URL, or a
 * USB capture device found by its moniker. Each delivered frame becomes a published image.
 * ApplySetup builds the source for a setup and hands it to ChangeCamera, which disconnects the old
 * source and then subscribes to, sizes and starts the new one. Cam_NewFrame handles each frame: it
 * drops frames that come sooner than FrameMs or while a previous frame is still in flight, then
 * filters and scales the bitmap and passes a WPF BitmapSource to ProcessFrame. The frame interlock
 * grabbed there is released in Cam_NewFrame on failure, or by ThreadProcessFrame once the frame is
 * published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using Plugin_Camera.Filters;
using Plugin_Camera.Configuration;
using System.Runtime.InteropServices;
using Accord.Video;
using System.Drawing;
using Accord.Video.DirectShow;

namespace Plugin_Camera
{
    public class AccordCameraThread : CameraThread
    {
        /// <summary>
        /// The source currently subscribed to; it is null while disconnected, which makes
        /// Cam_NewFrame ignore any late frame.
        /// </summary>
        IVideoSource CurrentCamera;

        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates for each frame.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public AccordCameraThread() : base()
        {
        }
        protected override void ApplySetup(CameraSetupInfo cs, bool force)
        {
            // Work is done only when the setup differs from the current one or force is set; an
            // equal setup without force changes nothing.
            if (!(cs.Equals(CurrentCameraSetup) && !force))
            {
                // Stored first, so that DisconnectCamera and the base setup act on the new setup
                // in both the enabled and disabled branches.
                CurrentCameraSetup = cs;

                if (cs.IsEnabled)
                {
                    IVideoSource newCamera;
                    switch (cs.CameraType)
                    {
                        case CameraType.JPEG:
                            // Empty or null credentials are passed to the stream as empty strings.
                            newCamera = new JPEGStream(cs.JpegUrl)
                            {
                                Login = string.IsNullOrEmpty(cs.UserName) ? "" : cs.UserName,
                                Password = string.IsNullOrEmpty(cs.Password) ? "" : cs.Password,
                            };
                            ChangeCamera(cs, newCamera);
                            break;

                        case CameraType.MJPEG:
                            newCamera = new MJPEGStream(cs.MjpegUrl)
                            {
                                Login = string.IsNullOrEmpty(cs.UserName) ? "" : cs.UserName,
                                Password = string.IsNullOrEmpty(cs.Password) ? "" : cs.Password,
                            };
                            ChangeCamera(cs, newCamera);
                            break;

                        case CameraType.RTSP:
                            // Choosing RTSP throws out of ApplySetup, so base.ApplySetup is not
                            // reached for this setup.
                            throw new NotImplementedException("RTSP Input requires AccordFFMPEG, which we do not have for .NET 4.0");

                        case CameraType.USB:
                            // Lists the DirectShow video input devices and connects the one whose
                            // moniker equals the setup's; when none matches, the camera is not
                            // changed.
                            FilterInfoCollection videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                            foreach(FilterInfo videoDevice in videoDevices)
                            {
                                if(videoDevice.MonikerString == cs.Moniker)
                                {
                                    newCamera = new VideoCaptureDevice(videoDevice.MonikerString);
                                    ChangeCamera(cs, newCamera);
                                    // This break leaves only the device loop; the break after the
                                    // loop leaves the switch.
                                    break;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    DisconnectCamera();
                }
                // Publishes the setup's properties as points; the force flag is not passed on.
                base.ApplySetup(cs, false);
            }
        }

        /// <summary>
        /// The order matters: the old source is unsubscribed and stopped first. Then the setup is
        /// replaced, the new device is stored in the setup (GetMaximumCapabilities reads it there)
        /// and the device is started.
        /// </summary>
        public override void ChangeCamera(CameraSetupInfo cs, object cam)
        {
            DisconnectCamera();
            base.ChangeCamera(cs, cam);
            cs.Device = (IVideoSource) cam;
            ConnectCamera(cs.Device);
        }

        /// <summary>
        /// For USB devices this picks the smallest capability that is at least width by height, in
        /// VideoComparer order. For example, asking for 600x400 among 320x240, 640x480 and 1280x720
        /// gives 640x480. With no capability large enough, the resolution is left as it is; other
        /// source types are not sized.
        /// </summary>
        private void SetSize(int width, int height, int frameMs)
        {
            if (CurrentCamera is VideoCaptureDevice)
            {
                VideoCaptureDevice cam = CurrentCamera as VideoCaptureDevice;
                List<VideoCapabilities> sizes = cam.VideoCapabilities.ToList();

                sizes = sizes.Where(x => x.FrameSize.Width >= width && x.FrameSize.Height >= height).ToList();
                if(sizes.Count > 0)
                {
                    sizes.Sort(new VideoComparer());
                    cam.VideoResolution = sizes[0];
                }
            }
        }

        private void ConnectCamera(IVideoSource cam)
        {
            if(cam != null)
            {
                cam.NewFrame += Cam_NewFrame;
                CurrentCamera = cam;
                // The resolution is chosen before Start is called.
                SetSize(CurrentCameraSetup.Width, CurrentCameraSetup.Height, CurrentCameraSetup.FrameMs);
                cam.Start();
            }
        }

        private void Cam_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            DateTime now = DateTime.Now;
            bool success = false;
            // Holding the interlock keeps only one frame in flight; frames that arrive while it is
            // held are dropped.
            if (CurrentCamera != null && GrabFrameInterlock())
            {
                // FrameMs is in milliseconds and a tick is 100 ns, so FrameMs 200 gives 2,000,000
                // ticks. A frame arriving sooner than 200 ms after the last published one is
                // dropped.
                if (now - LastFrameTime >= new TimeSpan(CurrentCameraSetup.FrameMs * 10000))
                {
                    int width, height;
                    int camWidth = CurrentCameraSetup.Width;
                    int camHeight = CurrentCameraSetup.Height;
                    Bitmap bitmap = eventArgs.Frame;
                    camWidth = bitmap.Width;
                    camHeight = bitmap.Height;

                    if (null != bitmap)
                    {
                        try
                        {
                            // Filters may change or replace the bitmap, but the size used for
                            // scaling is the size of the camera frame.
                            bitmap = ApplyFilters(bitmap, FrameFilterStep.BeforeScaling);
                            ComputeScale(camWidth, camHeight, out width, out height);
                            // GetThumbnailImage returns a new bitmap at the computed size.
                            bitmap = bitmap.GetThumbnailImage(width, height, null, IntPtr.Zero) as Bitmap;
                            bitmap = ApplyFilters(bitmap, FrameFilterStep.AfterScaling);

                            if (null != bitmap)
                            {
                                // The HBITMAP is a GDI copy and must be freed with DeleteObject
                                // once it has been converted.
                                IntPtr hbitmap = bitmap.GetHbitmap();
                                BitmapSource bsrc = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                                ProcessFrame(bsrc);
                                DeleteObject(hbitmap);
                                // On success the interlock stays held; ThreadProcessFrame releases
                                // it after the frame is published.
                                LastFrameTime = now;
                                success = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Any path without a published frame frees the interlock here: a frame that came
                // too soon, a filter returning null, or a swallowed exception.
                if (success == false)
                {
                    ReleaseFrameInterlock();
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no source. Unsubscribing first stops further frames from
        /// reaching this thread, and SignalToStop asks the source to stop without waiting for it.
        /// </summary>
        public override void DisconnectCamera()
        {
            if (CurrentCamera != null)
            {
                base.DisconnectCamera();
                CurrentCamera.NewFrame -= Cam_NewFrame;
                CurrentCamera.SignalToStop();
                CurrentCamera = null;
            }
        }

        /// <summary>
        /// Disconnects the source before the base termination runs.
        /// </summary>
        public override void OnTerminate()
        {
            DisconnectCamera();
            base.OnTerminate();
        }

    }
    /// <summary>
    /// Sorts capabilities ascending by width, then by height, then by average frame rate, so after
    /// sorting the first entry is the smallest.
    /// </summary>
    class VideoComparer : IComparer<VideoCapabilities>
    {
        public int Compare(VideoCapabilities x, VideoCapabilities y)
        {
            if (x.FrameSize.Width != y.FrameSize.Width)
            {
                return x.FrameSize.Width - y.FrameSize.Width;
            }

            if (x.FrameSize.Height != y.FrameSize.Height)
            {
                return x.FrameSize.Height - y.FrameSize.Height;
            }

            return x.AverageFrameRate - y.AverageFrameRate;
        }
    }
}
