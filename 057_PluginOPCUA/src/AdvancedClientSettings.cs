using System.Drawing;
using System.Windows.Forms;

namespace Plugin_OPCUA
{
    /// <summary>
    /// The transport limits of one client connection (timeouts, message and array sizes), edited
    /// in place.
    /// </summary>
    public class AdvancedClientSettings : OpcUaForm
    {
        readonly PropertyGrid QuotasPG = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        readonly Button CloseBT = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

        public AdvancedClientSettings(OpcUaClientConnection connection)
        {
            Text = "Advanced Settings";
            ClientSize = new Size(360, 300);
            QuotasPG.SelectedObject = connection.TransportQuotas;
            Controls.Add(QuotasPG);
            Controls.Add(CloseBT);
            AcceptButton = CloseBT;
            Valrotia.PluginClass.TranslateFormText(this, _);
        }
    }
}
