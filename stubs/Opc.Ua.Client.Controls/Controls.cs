// Stand-in for the WinForms client controls of the OPC UA .NET stack (not served): the list
// control base the OPC UA plugin's certificate list (057) derives from, the certificate list
// filter, and the small dialogs it opens (yes/no question, password, certificate view).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Opc.Ua.Client.Controls
{
    public class ListItemActionEventArgs : EventArgs
    {
        public ListItemActionEventArgs(IList<object> items) { Items = items; }
        public IList<object> Items { get; private set; }
    }

    /// <summary>
    /// A list view of items with a text shown when it is empty; derived lists fill the columns of
    /// each item.
    /// </summary>
    public class BaseListCtrl : UserControl
    {
        readonly Label m_instructions = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Visible = false };

        public BaseListCtrl()
        {
            ItemsLV = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "ItemsLV" };
            Controls.Add(ItemsLV);
            Controls.Add(m_instructions);
            ItemsLV.SelectedIndexChanged += (s, e) => ItemsSelected?.Invoke(this, new ListItemActionEventArgs(GetSelectedItems()));
            ItemsLV.MouseDoubleClick += (s, e) => PickItems();
            ItemsLV.MouseDown += (s, e) => { if (e.Button == MouseButtons.Right) EnableMenuItems(ItemsLV.GetItemAt(e.X, e.Y)); };
        }

        protected ListView ItemsLV { get; private set; }

        /// <summary>
        /// The item of the first selected row.
        /// </summary>
        protected object SelectedTag => ItemsLV.SelectedItems.Count > 0 ? ItemsLV.SelectedItems[0].Tag : null;

        public event EventHandler<ListItemActionEventArgs> ItemsSelected;
        public event EventHandler<ListItemActionEventArgs> ItemsPicked;

        /// <summary>
        /// The text shown instead of the list while the list is empty.
        /// </summary>
        public string Instructions
        {
            get { return m_instructions.Text; }
            set
            {
                m_instructions.Text = value;
                m_instructions.Visible = !string.IsNullOrEmpty(value);
                if (m_instructions.Visible) m_instructions.BringToFront();
                else ItemsLV.BringToFront();
            }
        }

        public IList<object> GetSelectedItems() => ItemsLV.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).ToList();

        /// <summary>
        /// Sets the columns: each entry is a header text, its alignment and a width (null to fit).
        /// </summary>
        protected void SetColumns(object[][] columns)
        {
            ItemsLV.Columns.Clear();
            foreach (object[] column in columns)
            {
                var header = ItemsLV.Columns.Add(Convert.ToString(column[0]));
                header.TextAlign = (HorizontalAlignment)column[1];
                if (column.Length > 2 && column[2] is int) header.Width = (int)column[2];
            }
        }

        protected void AdjustColumns()
        {
            foreach (ColumnHeader header in ItemsLV.Columns) header.Width = -2;
        }

        protected ListViewItem AddItem(object item)
        {
            var listItem = new ListViewItem { Tag = item };
            while (listItem.SubItems.Count < Math.Max(1, ItemsLV.Columns.Count)) listItem.SubItems.Add(string.Empty);
            UpdateItem(listItem, item);
            ItemsLV.Items.Add(listItem);
            return listItem;
        }

        protected virtual void UpdateItem(ListViewItem listItem, object item)
        {
            listItem.Text = Convert.ToString(item);
            listItem.Tag = item;
        }

        protected virtual void PickItems() => ItemsPicked?.Invoke(this, new ListItemActionEventArgs(GetSelectedItems()));

        protected virtual void EnableMenuItems(ListViewItem clickedItem) { }
    }

    public enum CertificateListFilterType { Application, CertificateAuthority, SelfSigned, IssuedByCA }

    /// <summary>
    /// Which certificates a certificate list shows.
    /// </summary>
    public class CertificateListFilter
    {
        public string SubjectName { get; set; }
        public string IssuerName { get; set; }
        public string Domain { get; set; }
        public bool PrivateKey { get; set; }
        public CertificateListFilterType[] CertificateTypes { get; set; }

        static bool Contains(string text, string part) => string.IsNullOrEmpty(part) || (text ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        public bool Match(X509Certificate2 certificate)
        {
            if (!Contains(certificate.Subject, SubjectName) || !Contains(certificate.Issuer, IssuerName)) return false;
            if (!string.IsNullOrEmpty(Domain) && !Utils.GetDomainsFromCertficate(certificate).Any(d => Contains(d, Domain))) return false;
            if (PrivateKey && !certificate.HasPrivateKey) return false;
            if (CertificateTypes == null || CertificateTypes.Length == 0) return true;
            bool selfSigned = Utils.CompareDistinguishedName(certificate.Subject, certificate.Issuer);
            bool authority = certificate.Extensions.OfType<X509BasicConstraintsExtension>().Any(e => e.CertificateAuthority);
            foreach (CertificateListFilterType type in CertificateTypes)
            {
                if (type == CertificateListFilterType.Application && !authority) return true;
                if (type == CertificateListFilterType.CertificateAuthority && authority) return true;
                if (type == CertificateListFilterType.SelfSigned && selfSigned) return true;
                if (type == CertificateListFilterType.IssuedByCA && !selfSigned) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Asks a question with Yes and No (and Cancel when asked).
    /// </summary>
    public class YesNoDlg : Form
    {
        public DialogResult ShowDialog(string message, string caption) => ShowDialog(message, caption, false);

        public DialogResult ShowDialog(string message, string caption, bool showCancel) =>
            MessageBox.Show(message, caption, showCancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo, MessageBoxIcon.Question);
    }

    /// <summary>
    /// Asks for a password, showing why; gives back the one typed (the old one on Cancel).
    /// </summary>
    public class PasswordDlg : Form
    {
        readonly TextBox m_password = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };
        readonly Label m_message = new Label { Dock = DockStyle.Top, AutoSize = true };

        public PasswordDlg()
        {
            Text = "Password";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(ok);
            Controls.Add(m_password);
            Controls.Add(m_message);
            AcceptButton = ok;
        }

        public string ShowDialog(string password, string message)
        {
            m_message.Text = message;
            m_password.Text = password;
            return ShowDialog() == DialogResult.OK ? m_password.Text : password;
        }
    }

    /// <summary>
    /// Shows a certificate's subject, issuer, validity and thumbprint.
    /// </summary>
    public class ViewCertificateDlg : Form
    {
        public bool ShowDialog(CertificateIdentifier certificate, bool allowEdit)
        {
            X509Certificate2 x509 = certificate.Find();
            Text = "Certificate";
            Controls.Add(new TextBox
            {
                Multiline = true,
                ReadOnly = !allowEdit,
                Dock = DockStyle.Fill,
                Text = x509 == null ? "(not found)" : string.Join(Environment.NewLine, "Subject: " + x509.Subject, "Issuer: " + x509.Issuer,
                    "Valid: " + x509.NotBefore.ToString("u") + " - " + x509.NotAfter.ToString("u"), "Thumbprint: " + x509.Thumbprint)
            });
            return ShowDialog() == DialogResult.OK;
        }
    }
}
