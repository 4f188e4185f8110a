/*
 * Base camera thread that subclasses such as AccordCameraThread build on. It exposes the current
 * setup and preview window with protected setters. It offers virtual hooks for applying a setup
 * and for changing and disconnecting the camera, plus ProcessFrame as the entry point for each
 * captured frame. In the shown code the lookups and name builders return null, and the interlock
 * and temp-model apply methods return true. ComputeScale passes the size through unchanged, and
 * the other methods have empty bodies.
 */
using Valrotia;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using System.IO;
using Plugin_Camera.Configuration;
using Plugin_Camera.Filters;
using System.Windows.Media.Imaging;

namespace Plugin_Camera
{
    public class CameraThread : ThreadClass
    {
        // "Public" properties
        public ViewWindow Preview { get; protected set; }
        /// <summary>
        /// Set by subclasses when a setup takes effect; AccordCameraThread assigns it only once the
        /// device is running or the setup is forced.
        /// </summary>
        public CameraSetupInfo CurrentCameraSetup { get; protected set; }

        // ================= State handling methods

        public CameraThread()
            : base()
        {
        }

        public override void Run()
        {
        }

        public void ApplyConfig(CameraSetupInfo camera)
        {
        }

        /// <summary>
        /// A no-op here; AccordCameraThread overrides it and calls it from OnTerminate before base
        /// termination.
        /// </summary>
        public virtual void DisconnectCamera()
        {
        }

        protected void MarkAsNotConnected()
        {
        }

        // ================= Host methods

        public override DataPoint LookupPoint(string name)
        {
            return null;
        }

        public string BuildPointName(CameraSetupInfo cs, string leafName)
        {
            return null;
        }

        public string BuildPointName(CameraSetupInfo cs, CameraPropertyInfo prop)
        {
            return null;
        }

        public CameraPropertyInfo LookupPropertyByName(string name)
        {
            return null;
        }

        public CameraPropertyInfo LookupPropertyByPoint(string name)
        {
            return null;
        }

        protected void AddProperty(DataPoint point, CameraPropertyInfo prop)
        {
        }

        /// <summary>
        /// Hook for subclasses. In AccordCameraThread, force false connects and starts the device
        /// stored in the setup, while force true adopts the device without starting it.
        /// </summary>
        protected virtual void ApplySetup(CameraSetupInfo cs, bool force)
        {
        }

        public DataModel<DataPoint> CreateTempModel()
        {
            return null;
        }

        public string TempModelAddPoint(DataModel<DataPoint> model, string pointName)
        {
            return null;
        }

        protected string TempModelAddPoint(DataModel<DataPoint> model, CameraSetupInfo cs, string pointName)
        {
            return null;
        }

        public bool TempModelApply(DataModel<DataPoint> model)
        {
            return true;
        }

        protected bool TempModelApply(DataModel<DataPoint> model, CameraSetupInfo cs)
        {
            return true;
        }

        private void OnWritePoint(DataPointBase point, PointVQT pvqt, ChangeFlags flags)
        {
        }

        private void OnReadPoint(CameraPropertyInfo prop, PointQuality quality)
        {
        }

        /// <summary>
        /// AccordCameraThread's override stores the device in the setup and reapplies it with force
        /// true; other object types are ignored.
        /// </summary>
        public virtual void ChangeCamera(CameraSetupInfo cs, object cam)
        {
        }

        // ================= Operational methods

        public void ShowPreview(System.Windows.Size imageSize)
        {
        }

        private void OnPreviewClosing(object o, CancelEventArgs x)
        {
        }

        private void OnPreviewResizeEnd(System.Windows.Size o)
        {
        }

        public bool GrabFrameInterlock()
        {
            return true;
        }

        public void ReleaseFrameInterlock()
        {
        }

        /// <summary>
        /// Receives every frame AccordCameraThread converts in its NewFrame handler, so it runs on
        /// the capture device's callback.
        /// </summary>
        protected void ProcessFrame(System.Windows.Media.Imaging.BitmapSource bitmap)
        {
        }

        private bool OnWriteFailed(string msg, object cause)
        {
            return true;
        }

        protected Bitmap ApplyFilters(Bitmap bitmap, FrameFilterStep step)
        {
            return null;
        }

        private void WriteImageToPoint(System.IO.MemoryStream stream)
        {
        }

        /// <summary>
        /// Output equals input, for example a 640 by 480 camera gives width 640 and height 480.
        /// </summary>
        protected void ComputeScale(int camWidth, int camHeight, out int width, out int height)
        {
            width = camWidth;
            height = camHeight;
        }

        public void RequestTermination()
        {
        }

        public override void OnTerminate()
        {
        }
    }
}
