/*
 * Host config panel whose only handled button starts the trend, or raises its dialog, through
 * m_Plugin, which the plugin sets right after creating the window.
 */
using System;
using System.Windows.Forms;

namespace Plugin_QuickTrend
{
    public partial class QuickTrendConfigWindow : Form
    {
        public DataHubQuickTrend m_Plugin;

        public CheckBox BEnableWatcher;
        public Button BOpenQuickTrend;

        public QuickTrendConfigWindow()
        {
            InitializeComponent();
        }

        private void BOpenQuickTrend_Click( object sender, EventArgs e )
        {
            m_Plugin.StartPlotting ();
        }
    }
}
