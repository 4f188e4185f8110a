/*
 * Plugin entry point for the camera feature. On activation it polls every configured camera and
 * hides the preview. Once loading completes, and only if no camera thread exists yet, it creates
 * an Accord camera thread for the configured camera whose name matches the preview camera name,
 * applies that camera's configuration and starts the thread.
 */
using Valrotia;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using Plugin_Camera.Configuration;
using System.Windows.Forms.Integration;

namespace Plugin_Camera
{
    public partial class CameraMain : PluginClass
    {
        public CameraMain()
            : base()
        {
        }

        public override void OnActivatePlugin()
        {
            // Start initial camera threads
            if (CameraConfig.Current.Cameras != null)
                CameraConfig.Current.Cameras.ForEach((s) => PollCamera(s));

            // Don't display the preview to the user
            CameraConfig.Current.DisplayPreview = false;
        }

        public override void OnLoadComplete(string commandline)
        {
            // Keeps a second load-complete call from creating another thread while one already
            // exists.
            if (_CameraThread == null)
            {
                CheckForAutoconnect();
            }
        }

        private void CheckForAutoconnect()
        {
            // List.Find returns the first camera with that name. With no match no thread is
            // created and _CameraThread stays null, so another OnLoadComplete call would try
            // again.
            CameraSetup cam = CameraConfig.Current.Cameras.Find((c) => c.Name == CameraConfig.Current.PreviewCameraName);
            if (cam != null)
            {
                _CameraThread = new AccordCameraThread();
                // The configuration is applied before the thread is started through its
                // IManagedThread interface.
                _CameraThread.ApplyConfig(cam);
                ((IManagedThread)_CameraThread).Start();
            }
        }

        private void ApplyCameraConfig(CameraConfig config)
        {
        }

        private void IsolateCameraThread(CameraThread o)
        {
            Global.IsolateClass((ThreadClass)o, null);
        }

        private void StartThread(ThreadClass o)
        {
            ((IManagedThread)o).Start();
        }

        public override string ProcessDataHubCommand(string[] argv)
        {
            return null;
        }

        public override Control OnInitConfig()
        {
            return null;
        }

        public override void OnApplyConfig()
        {
        }

        public override void OnDestroyConfig()
        {
        }

        public void SaveWindowPosition(System.Windows.Window window, System.Drawing.Rectangle rect, string keyname)
        {
        }

        public void RestoreWindowPosition(System.Windows.Window window, string keyname, bool positionOnly)
        {
        }
    }
}
