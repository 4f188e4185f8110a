/*
 * Shows a small modal dialog to edit the port number of one endpoint. ShowDialog(protocol, port)
 * puts the protocol in the title and the port in the spin box, then returns true only if OK closed
 * the dialog; the caller reads the new value from Port. The window location is restored on Load
 * and saved on FormClosing.
 */
using Opc.Ua;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Plugin_OPCUA
{
    public partial class ConfigurePortDlg : OpcUaForm
    {
        const string windowRegistryName = "opcua_server_port_window";

        public ConfigurePortDlg()
        {
            InitializeComponent();
        }

        public int Port
        {
            get
            {
                int ret = 0;
                try
                {
                    // The spin box allows 0 to 65535, so this fits an int; on a conversion error
                    // the fault is traced and 0 is returned.
                    ret = Convert.ToInt32(PortND.Value);
                }
                catch(Exception exception)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("Port convert error: {0}"), exception.Message);
                }
                return ret;
            }
        }

        private void ConfigurePortDlg_Load(object sender, EventArgs e)
        {
            Rectangle position = RegistryAccesser.LoadPositionSize(windowRegistryName);
            Location = new Point(position.X, position.Y);
        }

        private void ConfigurePortDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // save the position.
                RegistryAccesser.SavePositionSize(windowRegistryName, Bounds.X, Bounds.Y, Bounds.Height, Bounds.Width);
            }
            catch { }
        }

        /// <summary>
        /// No DialogResult is set, so ShowDialog below sees a result other than OK and returns
        /// false.
        /// </summary>
        private void CancelBT_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OkBT_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        public bool ShowDialog(string protcol, int port)
        {
            Text = string.Format(_("Configure Port for {0} Endpoint"), protcol);
            // The value must lie within 0 to 65535, or the NumericUpDown setter throws
            // ArgumentOutOfRangeException before the dialog opens.
            PortND.Value = port;
            if (ShowDialog() != DialogResult.OK) return false;
            return true;
        }
    }
}
