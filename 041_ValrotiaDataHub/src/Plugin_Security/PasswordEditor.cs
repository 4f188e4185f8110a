using System;
using System.Drawing;
using System.Windows.Forms;

namespace Plugin_Security
{
    /// <summary>
    /// Asks for a user's new password and the HTTP realms the user belongs to. OK writes both
    /// into PasswordInfo; Cancel leaves it as it was.
    /// </summary>
    public class PasswordEditor : Form
    {
        public SecurityThread PluginThread;
        public PasswordInfo PasswordInfo;

        public TextBox Password = new TextBox { Name = "Password", UseSystemPasswordChar = true, Location = new Point(12, 28), Width = 260 };
        public CheckedListBox Realms = new CheckedListBox { Name = "Realms", Location = new Point(12, 76), Size = new Size(260, 100), CheckOnClick = true };
        public Button ButtonOK = new Button { Name = "ButtonOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(116, 188) };
        public Button ButtonCancel = new Button { Name = "ButtonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 188) };

        public PasswordEditor()
        {
            Text = "Set Password";
            ClientSize = new Size(284, 223);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.Add(new Label { Text = "Password", Location = new Point(12, 9), AutoSize = true });
            Controls.Add(Password);
            Controls.Add(new Label { Text = "HTTP Realms", Location = new Point(12, 57), AutoSize = true });
            Controls.Add(Realms);
            Controls.Add(ButtonOK);
            Controls.Add(ButtonCancel);
            AcceptButton = ButtonOK;
            CancelButton = ButtonCancel;
            Load += new EventHandler(PasswordEditor_Load);
            ButtonOK.Click += new EventHandler(ButtonOK_Click);
        }

        private void PasswordEditor_Load(object sender, EventArgs e)
        {
            PluginThread.TranslateFormText(this);
            foreach (HttpRealmSelection realm in PasswordInfo.Realms)
            {
                Realms.Items.Add(realm.Realm, realm.IsSelected);
            }
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            PasswordInfo.Password = Password.Text;
            for (int i = 0; i < Realms.Items.Count; i++)
            {
                PasswordInfo.Realms[i].IsSelected = Realms.GetItemChecked(i);
            }
        }
    }
}
