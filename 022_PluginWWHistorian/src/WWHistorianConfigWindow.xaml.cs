/*
 * WPF user control for editing the collector configuration. The two-argument constructor keeps the
 * main plugin and the original config, builds a working copy through WWHistorianConfig's copy
 * constructor, and binds that copy as the DataContext. GetConfiguration hands back the copy, so
 * the original is left unchanged by this control.
 */
using System.Windows.Interop;

namespace Plugin_WWHistorian
{
    public partial class WWHistorianConfigWindow : System.Windows.Controls.UserControl
    {
        #region Properties

        public HwndSource ParentContainer { get; set; }

        #endregion Properties

        #region Private data

        private WWHistorianMain MainThread;
        private WWHistorianConfig Config;
        private WWHistorianConfig ConfigOriginal;

        #endregion

        #region Public methods

        public WWHistorianConfigWindow()
        {
            InitializeComponent();
            DataContext = this;
        }

        public WWHistorianConfigWindow(WWHistorianMain mainThread, WWHistorianConfig configOriginal) : this()
        {
            MainThread = mainThread;
            UCConnectionConfig.MainThread = mainThread;
            ConfigOriginal = configOriginal;
            Config = new WWHistorianConfig(configOriginal);
            // This replaces the DataContext = this set by the chained parameterless constructor,
            // so bindings resolve against the config copy.
            DataContext = Config;
        }

        public WWHistorianConfig GetConfiguration()
        {
            return Config;
        }
        #endregion Public methods
    }
}
