using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Opc.Ua.Configuration;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Tries a client connection with the settings being edited and shows whether a session could
    /// be opened, or why not.
    /// </summary>
    public class ConnectionTestDlg : OpcUaForm
    {
        readonly TextBox ResultTB = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        readonly Button CloseBT = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };

        public ConnectionTestDlg()
        {
            Text = "Connection Test";
            ClientSize = new Size(420, 160);
            Controls.Add(ResultTB);
            Controls.Add(CloseBT);
            CancelButton = CloseBT;
        }

        /// <summary>
        /// Connects when the dialog shows; the session is closed again as soon as it is open.
        /// </summary>
        public DialogResult ShowDialog(Form owner, OpcUaClientConnection config, ApplicationInstance appInstance)
        {
            Valrotia.PluginClass.TranslateFormText(this, _);
            ResultTB.Text = string.Format(_("Connecting to {0} ..."), config.EndpointURI);
            Shown += (sender, e) => Task.Run(() =>
            {
                string message;
                Opc.Ua.Client.Session session;
                bool connected = OpcUaUtils.Connect(config, appInstance, out session, out message);
                if (session != null)
                    session.Close();
                string text = connected ? _("Connection succeeded.") : _("Connection failed.") + Environment.NewLine + message;
                if (!IsDisposed)
                    BeginInvoke(new Action(() => ResultTB.Text = text));
            });
            return ShowDialog(owner);
        }
    }
}
