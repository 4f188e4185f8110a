/*
 * Plugin entry point that registers a QuickTrend host command, keeps its settings in an XML file
 * under the host's config directory, and starts or re-raises a single trend thread. OnLoadComplete
 * registers the command and loads the settings. StartPlotting is reached from the command or from
 * the config window's button; it creates the thread once and afterwards only raises its dialog.
 * The mRunning flag is shared between StartPlotting and the thread's terminating callback, which
 * clears the flag, saves the settings and unticks the window's watcher checkbox. Settings are also
 * saved when the host applies the config.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Valrotia;
using System.IO;

namespace Plugin_QuickTrend
{
    public class DataHubQuickTrend : PluginClass
    {
        /// <summary>
        /// True from a successful StartPlotting until the thread's terminating callback runs; it
        /// decides whether StartPlotting creates a new thread or reuses mQuickTrendManager.
        /// </summary>
        private bool mRunning;
        private QuickTrendThread mQuickTrendManager;
        /// <summary>
        /// Set only while the host shows the config window, from OnInitConfig until
        /// OnDestroyConfig, and null otherwise; the terminating callback checks for null before
        /// touching it.
        /// </summary>
        private QuickTrendConfigWindow mDisplay;
        /// <summary>
        /// Starts as default settings and is replaced by the deserialized file in LoadConfig; the
        /// same object is handed to the thread and later written by SaveConfig.
        /// </summary>
        private QuickTrendConfig mConfig;
        private string mConfigFile;

        public QuickTrendConfig Config
        {
            get { return mConfig;}
        }

        //plugin constructor
        public DataHubQuickTrend( )
        {
            m_HaveConfig = true;

            m_PluginName = "QuickTrend";
            m_IconLabel = m_PluginName;         
            m_TranslationDomain = "plugin_QuickTrend";
            m_LicenseAbbrev = "DATAHUB";

            mRunning = false;
            // These defaults remain in use when the config file is missing or unreadable, because
            // LoadConfig then keeps this instance.
            mConfig = new QuickTrendConfig ();
            m_IconFile = "QuickTrendIcon.ico";
        }

        //called when dataHub has completed loading a plugin
        public override void OnLoadComplete( string commandline )
        {
            base.OnLoadComplete(commandline);
            m_ConfigLabel = _( "QuickTrend Config");

            // Registers the QuickTrend command that ProcessDataHubCommand handles; the usage text
            // lists an optional update rate and optional watcher arguments.
            AddDataHubCommand( "QuickTrend", 1, 2, "PluginName [UpdateRate(seconds)] [\"Watcher\" SubdirToWatch VarnameToWatch TriggerRecordName]", 0 );

            // Plain concatenation, so no separator is inserted between m_ConfigDir and the file
            // name.
            mConfigFile = m_ConfigDir + "quicktrend19.xml";
            LoadConfig( mConfigFile );
        }

        public void StartPlotting ()
        {
            if ( !mRunning )
            {
                // An empty list, for example from a fresh default config, gets one entry named by
                // CreateUniqueName, such as QuickTrend1, so the thread starts with at least one
                // configuration.
                if ( mConfig.TrendConfigurations.Count == 0 )
                {
                    //create atleast one configuration if it does not exist
                    mConfig.TrendConfigurations.Add( new TrendConfiguration ( mConfig.CreateUniqueName () ) );
                }
                // The thread is created from its type name through the base class and cast with
                // as; it receives the shared mConfig instance.
                mQuickTrendManager = InstantiateThread( "Plugin_QuickTrend.QuickTrendThread", mConfig ) as QuickTrendThread;
                // Hooks termination so that the flag is cleared and the settings are saved when
                // the thread ends.
                mQuickTrendManager.IsTerminating += new ThreadClass.IsTerminatingDelegate( QuickTrendManager_IsTerminating );
                mRunning = true;
            }
            else
            {
                // A second start while the thread runs only brings its dialog forward instead of
                // creating another thread.
                mQuickTrendManager.RaiseDialog ();
            }
        }

        //Create new config window
        public override Control OnInitConfig()
        {
            // A new window is built each time the host asks; m_Plugin links its button back to
            // StartPlotting.
            mDisplay = new QuickTrendConfigWindow();
            mDisplay.m_Plugin = this;
            TranslateFormText( mDisplay );
            return mDisplay;
        }

        //called if apply config button is pressed
        public override void OnApplyConfig()
        {
            SaveConfig( mConfigFile );
        }

        //Load xml config
        private void LoadConfig( string configfile )
        {
            // Declared outside the try so the finally block can close it whichever step fails.
            TextReader reader = null;
            try
            {
                XmlSerializer deserializer =
                    new XmlSerializer( typeof( QuickTrendConfig ) );
                reader = new StreamReader( configfile );
                if ( reader != null )
                {
                    //deserialize the config file
                    QuickTrendConfig config =
                        ( QuickTrendConfig )deserializer.Deserialize( reader );
                    if ( config != null )
                    {
                        mConfig = config;
                    }
                    else
                    {
                        throw new InvalidDataException( "Failed to parse config file: " + configfile );
                    }
                }
                else
                {
                    throw new FileNotFoundException( "Failed to open config file: " + configfile );
                }
            }
            catch ( Exception ex )
            {
                // Any failure, such as a missing file or bad XML, is only logged, leaving mConfig
                // at its previous value, which is the defaults on first load.
                DataHubLog( "Exception thrown while loading config file: " + configfile + " (" + ex.Message );
            }
            finally
            {
                if(reader != null)
                    reader.Close();
            }
        }

        //Save xml config
        private void SaveConfig( string configfile )
        {
            TextWriter writer = null;
            try
            {
                XmlSerializer serializer =
                    new XmlSerializer( typeof( QuickTrendConfig ) );
                // StreamWriter with a path overwrites any existing file.
                writer = new StreamWriter( configfile );
                serializer.Serialize( writer, mConfig );
            }
            catch ( Exception ex )
            {
                // Errors are logged and not rethrown, so callers such as the terminating handler
                // carry on.
                DataHubLog( "Exception thrown while saving config file: " + configfile + " (" + ex.Message );
            }
            finally
            {
                if ( writer != null )
                    writer.Close ();
            }
        }

        /// <summary>
        /// Runs on whichever thread raises IsTerminating: the flag reset and the save happen there,
        /// and only the checkbox update is marshalled to the window's thread.
        /// </summary>
        private void QuickTrendManager_IsTerminating( ThreadClass thread )
        {
            mRunning = false;
            SaveConfig( mConfigFile );
            if ( mDisplay != null )
            {
                if ( mDisplay.InvokeRequired )
                {
                    // Re-enters this handler on the UI thread, which repeats mRunning = false and
                    // SaveConfig before unchecking the box.
                    mDisplay.BeginInvoke( new Valrotia.ThreadClass.IsTerminatingDelegate( QuickTrendManager_IsTerminating ), new object[] { thread } );
                    return;
                }
                mDisplay.BEnableWatcher.Checked = false;
            }
        }

        public override void OnDestroyConfig()
        {
            // Clearing the reference stops the terminating handler from touching a closed window.
            mDisplay = null;
        }

        //process a datahub command
        public override string ProcessDataHubCommand( string[] argv )
        {
            //needs to be changed if default parameter is changed
            int updateRateSec = 1;

            // Any other command name falls through and still returns success.
            if ( argv[0] == "QuickTrend" ) //for future compatibility, we always need at least 1 argument
            {
                //try to set the update rate
                if ( argv.Length > 1 )
                    int.TryParse( argv[1], out updateRateSec );
                // Follows the same path as the config window's button: the first call starts the
                // thread, and later calls raise its dialog.
                StartPlotting ();
            }
            return CommandSuccess( argv );
        }
    }
}
