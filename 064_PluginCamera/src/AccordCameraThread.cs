/*
 * Drives a DirectShow capture device through the Accord video library for the shared camera
 * thread. Setup hooks the device's frame event and starts it. Once it runs, setup records the
 * setup and publishes the requested width, height and frame rate as points. Each arriving frame is
 * converted to a BitmapSource and handed to the base frame processing. Disconnect and termination
 * signal the device to stop.
 */
using System;
using System.Text;
using Valrotia;
using System.Windows.Forms;
using Accord.Video;
using Accord.Video.DirectShow;

namespace Plugin_Camera
{
    public class AccordCameraThread : CameraThread
    {
        public AccordCameraThread()
            : base()
        {
        }

        /// <summary>
        /// With force false, the device gets a NewFrame handler and is started, and the setup only
        /// takes effect if IsRunning is already true right after Start. With force true, as
        /// ChangeCamera passes, nothing is subscribed or started, and the setup is recorded
        /// whatever the device state. A null setup, or a Camera that is not a VideoCaptureDevice,
        /// leaves everything unchanged, and any exception is logged instead of thrown.
        /// </summary>
        protected override void ApplySetup(Configuration.CameraSetupInfo cs, bool force)
        {
            if (cs != null)
            {
                try
                {
                    VideoCaptureDevice d = cs.Camera as VideoCaptureDevice;
                    if (d != null)
                    {
                        if (!force)
                        {
                            // Each non-forced call adds another handler, so repeating it on the
                            // same device would process every frame once per subscription.
                            d.NewFrame += webCam_NewFrame;
                            d.Start();
                        }
                        if (force || d.IsRunning)
                        {
                            CurrentCameraSetup = cs;
                            LookupPoint("Errors").SetValue(0, PointQuality.Good);
                            Camera = d;

                            // These are the requested size and rate, not values read back from the
                            // device.
                            UpdateFormatPoints(d.DesiredFrameSize.Width, d.DesiredFrameSize.Height, d.DesiredFrameRate);
                            
                            LookupPoint("EffectiveFrameRate").SetIntValue(0, 0); // Can't get this on accord.
                        }
                        else
                        {
                            logError("Setup Camera " + cs.Name + " Failure");
                        }
                    }
                }
                catch (Exception ex)
                {
                    logError("Camera connect failed", ex);
                }
            }
        }

        public override void ChangeCamera(Configuration.CameraSetupInfo cs, object cam)
        {
            VideoCaptureDevice d = cam as VideoCaptureDevice;
            if (d != null)
            {
                cs.Camera = d;
                ApplySetup(cs, true);

                cam = null;
            }
        }

        private void UpdateFormatPoints(int width, int height, int frameRate)
        {
            LookupPoint("CameraProperty-Width").SetIntValue(width, FlagSelect.ForceChange);
            LookupPoint("CameraProperty-Height").SetIntValue(height, FlagSelect.ForceChange);
            LookupPoint("CameraProperty-FrameRate").SetIntValue(frameRate, FlagSelect.ForceChange);
        }

        private void WebCam_VideoSourceError(VideoCaptureDevice o)
        {
            LookupPoint("Errors").SetValue(100, PointQuality.Bad);
            DisconnectCamera();
        }

        private void webCam_NewFrame(object x, NewFrameEventArgs y)
        {
            ProcessFrame(ConvertBitmapToSourceMeldeTo.Convert(y.Frame));
        }

        public override void DisconnectCamera()
        {
            // A device that is held but not running stays in Camera untouched.
            if (Camera != null && ((VideoCaptureDevice)Camera).IsRunning == true)
            {
                MarkAsNotConnected();
                if (Camera != null)
                    ((VideoCaptureDevice)Camera).SignalToStop();
                Camera = null;
            }
        }

        public override void OnTerminate()
        {
            // We do this here once we're outside the event handlers
            DisconnectCamera();
            base.OnTerminate();
        }
    }
}
