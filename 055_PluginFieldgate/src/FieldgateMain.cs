/*
 * Runs a polling plugin: activation loads saved settings and starts a worker thread, which gets
 * its own copy of those settings. The config page edits a separate copy. Applying a changed copy
 * saves the file, then either starts a thread or asks the running one to switch settings on its
 * own thread. When the worker ends, the terminate handler clears the reference and starts a new
 * worker only if an applied change has set the restart flag.
 */
using System;
using System.Windows.Forms;
using Valrotia;


namespace Plugin_Fieldgate
{
    public class FieldgateMain : PluginClass
    {
        FieldgateConfig Config;
        FieldgateSettings Settings;
        FieldgateThread PollingThread;
        bool RestartOnTerminate;

        public FieldgateMain()
        {
            m_HaveConfig = true;
            m_PluginName = "Fieldgate";
            m_TranslationDomain = "fieldgate";
            m_LicenseAbbrev = "EHF" ;
            m_IconFile = "Plugin_Fieldgate.bmp";
            Settings = new FieldgateSettings();
        }

        public override void OnActivatePlugin()
        {
            base.OnActivatePlugin();
            ReadConfigFile(m_ConfigFile);
            StartPolling();
        }

        public override void OnLoadComplete(string commandline)
        {
            base.OnLoadComplete(commandline);
            SetConfigLabels();
        }

        void SetConfigLabels()
        {
            m_ConfigLabel = _("Endress+Hauser Fieldgate Configuration");
            m_IconLabel = "E+H Fieldgate" ;
        }

        FieldgateThread StartPolling()
        {
            // The thread gets a copy, so later edits to Settings here do not reach it directly;
            // changes reach it only through ChangeSettings.
            FieldgateSettings s = new FieldgateSettings(Settings);
            PollingThread = InstantiateThread("Plugin_Fieldgate.FieldgateThread", s) as FieldgateThread;
            PollingThread.IsTerminating += PollingThread_IsTerminating;
            return PollingThread;
        }


        void PollingThread_IsTerminating(ThreadClass sender)
        {
            PollingThread = null;
            // RestartOnTerminate is set only by OnApplyConfig, so a thread that ends before any
            // change is applied stays stopped.
            if (RestartOnTerminate)
            {
                StartPolling();
            }
        }

        public override Control OnInitConfig()
        {
            Config = new FieldgateConfig();
            Config.Settings = new FieldgateSettings(Settings);
            SetConfigLabels();
            return Config;
        }

        public override void OnApplyConfig()
        {
            // A nonzero CompareTo means the edited copy differs; with no difference nothing is
            // written, started or changed.
            if (Settings.CompareTo(Config.Settings) != 0)
            {
                Settings.CopyFrom(Config.Settings);
                WriteConfigFile(m_ConfigFile);
                RestartOnTerminate = true;
                if (PollingThread == null)
                {
                    StartPolling();
                }
                else
                {
                    // Setting the flag first makes a tick already in progress skip its remaining
                    // servers, before ChangeSettings runs on the worker's own thread.
                    PollingThread.SettingsChangeRequested = true;					
                    PollingThread.RunInThreadAsync(() => PollingThread.ChangeSettings(Settings));
                }
            }
        }

        public override void OnDestroyConfig()
        {
            Config = null;
        }

        void ReadConfigFile(string filename)
        {
            FieldgateSettings s = ReadConfigFile<FieldgateSettings>(filename);
            // A null result keeps the default settings built in the constructor.
            if (s != null)
            {
                Settings = s;
            }
        }

        void WriteConfigFile(string filename)
        {
            WriteConfigFile<FieldgateSettings>(Settings, filename);
        }


    }
}
