/*
 * Plugin entry point on the host side. It reads the camera configuration, keeps one camera thread
 * for each configured camera and hosts the WPF configuration page. ApplyConfig reconciles a new
 * configuration against the running one: existing threads are handed to matching setups and sent
 * the new settings, threads are started for new setups, and removed or disabled ones are
 * terminated. A thread reports its end through IsTerminating, which clears its references on the
 * mainline so that a later apply starts a fresh thread. The class also stores preview window
 * positions in the user's registry and provides two binding converters for the configuration page.
 */
using System;
using System.Linq;
using Valrotia;
using System.Windows.Forms;
using System.Windows;
using Plugin_Camera.Filters;
using System.Drawing.Imaging;
using Plugin_Camera.Configuration;
using System.Runtime.InteropServices;
using Plugin_Camera;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace Plugin_Camera
{
    public class CameraMain : PluginClass
    {
        /// <summary>
        /// Set by the constructor to the most recently created instance.
        /// </summary>
        public static CameraMain Current;

        // Typed dynamic so that the plugin loads where WPF is missing (Mono); it holds the
        // ConfigWindow of the open config page.
        private dynamic ConfigWindow;
        /// <summary>
        /// The live configuration. ApplyConfig copies new settings into this same object, so its
        /// setups keep their SubThread links.
        /// </summary>
        private CameraConfig Config;

        /// <summary>
        /// Shared by all camera threads; ApplyFilters reads it when it builds a thread's filters.
        /// </summary>
        public static FilterLoader Filters;
        public CameraMain()
        {
            m_HaveConfig = true;
            m_PluginName = "Camera";
            m_TranslationDomain = "camera";
            m_LicenseAbbrev = "CAM";
            m_IconFile = "Plugin_Camera.bmp";
            Current = this;
        }

        public override void OnActivatePlugin()
        {
            base.OnActivatePlugin();
            Filters = new FilterLoader();
            Filters.LoadFilters();
            // When the read returns null, default settings are used instead.
            Config = (CameraConfig) ReadConfigFile<CameraConfig>(m_ConfigFile);

            if (Config == null)
            {
                Config = new CameraConfig();
            }
            SetConfigLabels();
            // Config is passed as both the old and the new configuration, so each setup matches
            // itself and threads are started for the enabled setups.
            ApplyConfig(Config);
        }

        public override void OnDeactivatePlugin()
        {
            // Disabling the configuration and reapplying it terminates every running camera
            // thread.
            Config.IsEnabled = false;
            ApplyConfig(Config);
            base.OnDeactivatePlugin();
        }

        public override void OnLoadComplete(string commandline)
        {
            SetConfigLabels();
        }

        private void SetConfigLabels()
        {
            m_ConfigLabel = _("Camera Configuration");
            m_IconLabel = _("Camera");
        }

        public override void OnReloadConfig()
        {
            CameraConfig newConfig = (CameraConfig) ReadConfigFile<CameraConfig>(m_ConfigFile);
            ApplyConfig(newConfig);
        }

        private void ApplyConfig(CameraConfig newConfig)
        {
            // The first pass runs over a snapshot of the running setups. Setups missing from the
            // new configuration get their thread terminated; matched setups hand their thread over
            // to the new setup.
            foreach(CameraSetup setup in Config.Cameras.ToList())
            {
                CameraSetup match = newConfig.Cameras.FirstOrDefault(x => x.IsSameSetup(setup));
                if (match == null)
                {
                    if(setup.SubThread != null)
                    {
                        SendTermination(setup.SubThread);
                    }
                }
                else
                {
                    match.SubThread = setup.SubThread;
                }
            }
            foreach (CameraSetup setup in newConfig.Cameras)
            {
                setup.AddDefaultProperties();
                if (newConfig.IsEnabled)
                {
                    if (setup.SubThread == null)
                    {
                        // The thread is created by class name and receives a CameraSetupInfo for
                        // the setup as the argument that its Run method reads.
                        setup.SubThread = InstantiateThread("Plugin_Camera.AccordCameraThread", new CameraSetupInfo(setup)) as CameraThread;
                        setup.SubThread.IsTerminating += SubThread_IsTerminating;
                    }
                    else
                    {
                        // The setup info is built here on the mainline before the call is posted;
                        // the thread then applies it on its own thread.
                        CameraSetupInfo newInfo = new CameraSetupInfo(setup);
                        setup.SubThread.RunInThreadAsync(() => 
                        {
                            setup.SubThread.ApplyConfig(newInfo);
                        });
                    }
                }
                else
                {
                    // When the configuration is disabled the thread is told to terminate; its
                    // SubThread link is cleared later by SubThread_IsTerminating.
                    if (setup.SubThread != null)
                    {
                        SendTermination(setup.SubThread);
                    }
                }
            }

            // CopyFrom keeps Config's identity, and ShowPreview and SubThread_IsTerminating search
            // that same object.
            if (Config != newConfig)
            {
                Config.CopyFrom(newConfig);
            }

            if (ConfigWindow != null)
            {
                // The page gets a copy, so edits stay apart from the live configuration until
                // OnApplyConfig.
                ConfigWindow.Config = newConfig.Copy();
            }
        }

        /// <summary>
        /// Shows the preview of the running camera of the setup's name (matched as ApplyConfig
        /// matches setups), on that camera's thread, which makes the window and feeds it frames.
        /// </summary>
        public void ShowPreview(CameraSetup camera)
        {
            // When no running thread matches, nothing happens.
            CameraThread thread = Config.Cameras.Where(x => x.IsSameSetup(camera)).Select(x => x.SubThread).FirstOrDefault();
            if (thread != null)
            {
                thread.RunInThreadAsync(() => thread.StartPreview());
            }
        }

        private void SendTermination(CameraThread thread)
        {
            thread.RunInThreadAsync(() => {
                thread.RequestTermination();
            });
        }

        private void SubThread_IsTerminating(ThreadClass sender)
        {
            // Raised by the terminating thread; the cleanup is moved to the mainline, where Config
            // is changed. Both the live setup and the page's copy drop the thread, so the next
            // apply starts a new one.
            RunInMainlineAsync(() => 
            {
                CameraSetup match = Config.Cameras.FirstOrDefault(x => x.SubThread == sender);
                if (match != null)
                {
                    match.SubThread = null;
                }
                if (ConfigWindow != null)
                {
                    match = ((CameraConfig)ConfigWindow.Config).Cameras.FirstOrDefault(x => x.SubThread == sender);
                    if (match != null)
                    {
                        match.SubThread = null;
                    }
                }
            });

        }

        public override string ProcessDataHubCommand(string[] argv)
        {
            return base.ProcessDataHubCommand(argv);
        }

        public override Control OnInitConfig()
        {
            SetConfigLabels();
            var ctrlHost = new System.Windows.Forms.Integration.ElementHost();
            ConfigWindow = new ConfigWindow(this);
            ConfigWindow.Config = Config.Copy();
            ctrlHost.Child = ConfigWindow;
            return ctrlHost;
        }

        public override void OnApplyConfig()
        {
            CameraConfig newConfig = ConfigWindow.Config;
            // Nothing is applied or written when the page's configuration equals the running one.
            if (!newConfig.Equals(Config))
            {
                ApplyConfig(newConfig);
                // After CopyFrom, Config holds the new settings, so those are what is written.
                WriteConfigFile<CameraConfig>(Config, m_ConfigFile);
            }
        }

        public override void OnDestroyConfig()
        {
            // Clearing this keeps ApplyConfig and SubThread_IsTerminating from touching a closed
            // page.
            ConfigWindow = null;
        }

        /// <summary>
        /// Keeps a window's place and size in the user's registry under keyname.
        /// </summary>
        public void SaveWindowPosition(System.Windows.Window window, System.Drawing.Rectangle rect, string keyname)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(HKCURegistryKey))
            {
                // Stored as x,y,width,height in invariant culture, for example 100,50,640,480, so
                // RestoreWindowPosition parses it the same way on any locale.
                key.SetValue(keyname, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", rect.X, rect.Y, rect.Width, rect.Height));
            }
        }

        /// <summary>
        /// Puts the window where SaveWindowPosition left it; nothing kept, nothing changes.
        /// </summary>
        public void RestoreWindowPosition(System.Windows.Window window, string keyname, bool positionOnly = false)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(HKCURegistryKey))
            {
                // A missing key or value becomes an empty string, which splits into one part, so
                // nothing is applied.
                string[] place = ((key == null ? null : key.GetValue(keyname)) as string ?? "").Split(',');
                if (place.Length == 4)
                {
                    window.Left = int.Parse(place[0], CultureInfo.InvariantCulture);
                    window.Top = int.Parse(place[1], CultureInfo.InvariantCulture);
                    // With positionOnly set, the window keeps its current size.
                    if (!positionOnly)
                    {
                        window.Width = int.Parse(place[2], CultureInfo.InvariantCulture);
                        window.Height = int.Parse(place[3], CultureInfo.InvariantCulture);
                    }
                }
            }
        }


    }

    /// <summary>
    /// Binds a radio button to an enum value. The button is checked when the bound value equals its
    /// parameter; checking it writes the parameter back, and unchecking leaves the source alone.
    /// </summary>
    public class RadioButtonCheckedConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(true) == false ? System.Windows.Data.Binding.DoNothing : parameter;
        }
    }


    public class CameraPropertyAppliesConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // value[0] is the selected camera type and value[1] the property. For example,
            // CameraTypes JPEG|MJPEG (12) with type JPEG (8) gives true. HasFlag with NONE (0) is
            // true for any CameraTypes.
            return ((value[1] as CameraProperty).CameraTypes.HasFlag((CameraType) value[0]));
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
