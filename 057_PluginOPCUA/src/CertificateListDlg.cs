/*
 * Lets the user browse a set of certificate stores, filter their certificates and move the
 * selected ones between trusted, rejected and temporary stores. ShowDialog fills three
 * dictionaries keyed by combo box index or store type, wires the list control's events and selects
 * index 0, which raises the store change handler that loads that store into CertificatesCtrl. Each
 * action (accept, global accept, reject, delete, import) calls into the list control, then resets
 * the buttons through CertificatesCtrl_ItemsSelected(false, null) and UpdatedCertificateStatus,
 * which runs the caller's callback and reapplies the filter. Window bounds and column widths are
 * restored on Load and saved on FormClosing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using Opc.Ua.Client.Controls;
using Opc.Ua.Configuration;
using Opc.Ua;

namespace Plugin_OPCUA
{
    public partial class CertificateListDlg : OpcUaForm
    {
        /// <summary>
        /// Registry key shared by the Load and FormClosing handlers, so the saved position and size
        /// are read back under the same name.
        /// </summary>
        private const string windowRegistryName = "opcua_cert_viewlist_window";

        #region Public Members
        /// <summary>
        /// Gets or sets the certificate validator.
        /// </summary>
        /// <value>The certificate validator.</value>
        public CertificateValidator CertificateValidator
        {
            // These properties keep no value of their own; they read and write the list control,
            // and ExistsCertificateInAnotherStore reads CertificateValidator back through this
            // getter.
            get { return CertificatesCtrl.CertificateValidator; }
            set { CertificatesCtrl.CertificateValidator = value; }
        }

        /// <summary>
        /// Gets or sets the application certificate.
        /// </summary>
        /// <value>The application certificate.</value>
        public X509Certificate2 ApplicationCertificate
        {
            get { return CertificatesCtrl.ApplicationCertificate; }
            set { CertificatesCtrl.ApplicationCertificate = value; }
        }

        /// <summary>
        /// Gets or sets the application configuration.
        /// </summary>
        /// <value>The application configuration.</value>
        public ApplicationConfiguration ApplicationConfiguration
        {
            get { return CertificatesCtrl.ApplicationConfiguration; }
            set { CertificatesCtrl.ApplicationConfiguration = value; }
        }

        /// <summary>
        /// Sets the trusted secondary certificate store.
        /// </summary>
        public void SetTrustedSecondaryCertificateStore(CertificateStore trustedSecondaryCertificateStore)
        {
            // Passed straight to the list control; the dialog keeps no reference to the store.
            CertificatesCtrl.SetTrustedSecondaryCertificateStore(trustedSecondaryCertificateStore);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Caller-supplied refresh hook from ShowDialog; it may be null, which
        /// UpdatedCertificateStatus checks before calling it.
        /// </summary>
        private Action m_updateCallback;
        /// <summary>
        /// Combo box index to store type, used to work out which store is selected;
        /// m_storeAliasNames maps the same index to the shown description, and m_stores is keyed by
        /// store type, so each SecurityStoreType can be registered once only.
        /// </summary>
        private Dictionary<int, SecurityStoreType> m_storeNames = new Dictionary<int, SecurityStoreType>();
        private Dictionary<int, string> m_storeAliasNames = new Dictionary<int, string>();
        private Dictionary<SecurityStoreType, EnhancedCertificateStoreIdentifier> m_stores = new Dictionary<SecurityStoreType, EnhancedCertificateStoreIdentifier>();

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        public CertificateListDlg()
        {
            InitializeComponent();
            // Gives the list control a delegate it can call to ask whether a certificate also
            // lives in one of the other stores registered with this dialog.
            CertificatesCtrl.ExistsCertificateInAnotherStore = ExistsCertificateInAnotherStore;
        }

        /// <summary>
        /// Displays the dialog.
        /// </summary>
        public void ShowDialog(IEnable owner, IList<EnhancedCertificateStoreIdentifier> stores, bool allowStoreChange, Action updateCallback)
        {
            // Kept until replaced by a later ShowDialog call, so every later status update reports
            // back to this caller.
            m_updateCallback = updateCallback;

            // Clearing all four collections together keeps the combo indexes and the dictionary
            // keys in step when the dialog is filled again.
            m_stores.Clear();
            m_storeNames.Clear();
            m_storeAliasNames.Clear();
            StoreCB.Items.Clear();

            foreach (EnhancedCertificateStoreIdentifier store in stores)
            {
                // Dictionary.Add throws ArgumentException on a repeated store type, so the list
                // must hold distinct types; the index returned by Items.Add becomes the key, e.g.
                // the third store gets index 2 in both index maps.
                m_stores.Add(store.SecurityStoreType, store);
                int index = StoreCB.Items.Add(store.Description);
                m_storeNames.Add(index, store.SecurityStoreType);
                m_storeAliasNames.Add(index, store.Description);
            }

            // initialize list.
            CertificatesCtrl.ItemsSelected += CertificatesCtrl_ItemsSelected;
            // Events raised by the control are routed to the same handlers the buttons use, so an
            // action started from the list takes the same path as a button click.
            CertificatesCtrl.Accepted += CertificatesCtrl_Accepted;
            CertificatesCtrl.GlobalAccepted += GlobalAcceptBT_Click;
            CertificatesCtrl.Rejected += CertificatesCtrl_Rejected;
            CertificatesCtrl.Deleted += CertificatesCtrl_Deleted;
            CertificatesCtrl.UpdatedCertificateStatus += UpdatedCertificateStatus;

            // initialize the stores.
            OkBT.Enabled = true;
            // Setting the index raises SelectedIndexChanged, so the first store is loaded before
            // the form appears; with no stores this throws ArgumentOutOfRangeException.
            StoreCB.SelectedIndex = 0;

            // show dialog.
            ShowDialog2(owner);
            // Runs only after the modal loop has ended, so the caller's callback fires once more
            // after the dialog closes.
            UpdatedCertificateStatus(null, null);
        }


        /// <summary>
        /// Disables the owner while the dialog is modal and re-enables it in finally even if
        /// ShowDialog throws; both calls go through owner.Invoke.
        /// </summary>
        public void ShowDialog2(IEnable owner)
        {
            try
            {
                owner.Invoke((System.Action)(() => { owner.Enable(false); }));
                this.ShowDialog();
            }
            finally
            {
                owner.Invoke((System.Action)(() => { owner.Enable(true); }));
            }
        }

        /// <summary>
        /// Dynamicaly adds store names to the combo box.
        /// </summary>
        public void AddStoreName(string name)
        {
            // Text that is already in the list is not added again; only the combo box changes, no
            // dictionary entry is created.
            if (!StoreCB.Items.Contains(name))
            {
                StoreCB.Items.Add(name);
            }
        }

        /// <summary>
        /// Raised when the user presses the OK button.
        /// </summary>
        private void OkBT_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reloads the certificates from the certificate collection.
        /// </summary>
        private void CertificatesCtrl_UpdateCertificateList(object sender, EventArgs e)
        {
            // Initializing with a null collection empties the list before the current filter is
            // reapplied.
            CertificatesCtrl.Initialize((CertificateIdentifierCollection)null);
            FilterBT_Click(null, null);
        }

        /// <summary>
        /// Hides the item details if the filter changes.
        /// </summary>
        private void Filter_KeyUp(object sender, KeyEventArgs e)
        {
            // Only a bare Enter re-runs the filter; Alt, Ctrl or Shift combinations are ignored,
            // and text and check changes already call the filter directly.
            if (e.KeyCode == Keys.Enter && !e.Alt && !e.Control && !e.Shift)
            {
                FilterBT_Click(sender, e);
            }
        }

        /// <summary>
        /// Updates the filters for the certificates.
        /// </summary>
        private void FilterBT_Click(object sender, EventArgs e)
        {
            try
            {
                CertificateListFilter filter = new CertificateListFilter();

                // Trimmed values from the three text boxes; the private key flag is passed as
                // checked or not.
                filter.SubjectName = SubjectNameTB.Text.Trim();
                filter.IssuerName = IssuerNameTB.Text.Trim();
                filter.Domain = DomainTB.Text.Trim();
                filter.PrivateKey = PrivateKeyCK.Checked;

                // Built from the checked boxes in a fixed order, e.g. Application and Self-signed
                // checked gives [Application, SelfSigned].
                List<CertificateListFilterType> types = new List<CertificateListFilterType>();

                if (ApplicationCK.Checked)
                {
                    types.Add(CertificateListFilterType.Application);
                }

                if (CaCK.Checked)
                {
                    types.Add(CertificateListFilterType.CertificateAuthority);
                }

                if (SelfSignedCK.Checked)
                {
                    types.Add(CertificateListFilterType.SelfSigned);
                }

                if (IssuedCK.Checked)
                {
                    types.Add(CertificateListFilterType.IssuedByCA);
                }

                // With no type box checked CertificateTypes is left unset rather than set to an
                // empty array.
                if (types.Count > 0)
                {
                    filter.CertificateTypes = types.ToArray();
                }

                CertificatesCtrl.SetFilter(filter);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the certificate store.
        /// </summary>
        private void CertificateStore_StoreChanged(object sender, EventArgs e)
        {
            try
            {
                CertificateStoreIdentifier id = new CertificateStoreIdentifier();

                // Selected index to store type to registered identifier; only the type and path
                // are copied into a fresh identifier for the control.
                SecurityStoreType storeType = m_storeNames[StoreCB.SelectedIndex];
                id.StoreType = m_stores[storeType].StoreType;
                id.StorePath = m_stores[storeType].StorePath;
                CertificatesCtrl.Initialize(id, (IList<string>)null);

                try
                {
                    // Layout is suspended while every action button is reset, and the finally
                    // block resumes it even if the switch throws.
                    ViewBT.SuspendLayout();
                    DeleteBT.SuspendLayout();
                    AcceptBT.SuspendLayout();
                    GlobalAcceptBT.SuspendLayout();
                    RejectBT.SuspendLayout();

                    ViewBT.Enabled = false;
                    DeleteBT.Enabled = false;
                    AcceptBT.Enabled = false;
                    GlobalAcceptBT.Enabled = false;
                    RejectBT.Enabled = false;
                    // Import starts enabled for every store; only the Temporary case below turns
                    // it off.
                    ImportBT.Enabled = true;

                    // For a store type outside these five cases the control's SecurityStoreType is
                    // left as it was.
                    switch (storeType)
                    {
                        case SecurityStoreType.TrustedIssuerCertificates:
                            CertificatesCtrl.SecurityStoreType = SecurityStoreType.TrustedIssuerCertificates;
                            break;
                        case SecurityStoreType.TrustedPeerPrimaryCertificates:
                            CertificatesCtrl.SecurityStoreType = SecurityStoreType.TrustedPeerPrimaryCertificates;
                            break;
                        case SecurityStoreType.TrustedPeerSecondaryCertificates:
                            CertificatesCtrl.SecurityStoreType = SecurityStoreType.TrustedPeerSecondaryCertificates;
                            break;
                        case SecurityStoreType.RejectedCertificateStore:
                            CertificatesCtrl.SecurityStoreType = SecurityStoreType.RejectedCertificateStore;
                            break;
                        case SecurityStoreType.Temporary:
                            CertificatesCtrl.SecurityStoreType = SecurityStoreType.Temporary;
                            ImportBT.Enabled = false;
                            break;
                        default:
                            break;
                    }
                }
                finally
                {
                    ViewBT.ResumeLayout();
                    DeleteBT.ResumeLayout();
                    AcceptBT.ResumeLayout();
                    GlobalAcceptBT.ResumeLayout();
                    RejectBT.ResumeLayout();
                }

                // The store path is recorded under a key built from "CertificateStores:" and the
                // store type, but only when the loaded store has entries.
                if (!CertificatesCtrl.IsEmptyStore)
                {
                    Utils.UpdateRecentFileList("CertificateStores:" + id.StoreType, id.StorePath, 16);
                }
                // Reapplies the current filter to the freshly loaded store.
                FilterBT_Click(sender, e);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Actions are enabled when at least one row is selected; the certificate passed on is the
        /// control's single SelectedCertificate.
        /// </summary>
        private void CertificatesCtrl_ItemsSelected(object sender, ListItemActionEventArgs e)
        {
            bool enabled = CertificatesCtrl.SelectedCount > 0;
            CertificatesCtrl_ItemsSelected(enabled, CertificatesCtrl.SelectedCertificate);
        }

        /// <summary>
        /// Updates the item details.
        /// </summary>
        private void CertificatesCtrl_ItemsSelected(bool enabled, X509Certificate2 selectedCertificate)
        {
            // Delete follows any selection, while View also needs SelectedCertificate to be
            // non-null.
            DeleteBT.Enabled = enabled;
            if (selectedCertificate == null)
                ViewBT.Enabled = false;
            else
                ViewBT.Enabled = true;
            // The offered moves depend on the current store: rejected allows accept and global
            // accept, trusted peer primary allows global accept and reject, issuer and secondary
            // allow reject only, temporary allows all three.
            switch (m_storeNames[StoreCB.SelectedIndex])
            {
                case SecurityStoreType.TrustedIssuerCertificates:
                    AcceptBT.Enabled = false;
                    GlobalAcceptBT.Enabled = false;
                    RejectBT.Enabled = enabled;
                    break;
                case SecurityStoreType.TrustedPeerPrimaryCertificates:
                    AcceptBT.Enabled = false;
                    GlobalAcceptBT.Enabled = enabled;
                    RejectBT.Enabled = enabled;
                    break;
                case SecurityStoreType.TrustedPeerSecondaryCertificates:
                    AcceptBT.Enabled = false;
                    GlobalAcceptBT.Enabled = false;
                    RejectBT.Enabled = enabled;
                    break;
                case SecurityStoreType.RejectedCertificateStore:
                    AcceptBT.Enabled = enabled;
                    GlobalAcceptBT.Enabled = enabled;
                    RejectBT.Enabled = false;
                    break;
                case SecurityStoreType.Temporary:
                    ImportBT.Enabled = false;
                    RejectBT.Enabled = enabled;
                    AcceptBT.Enabled = enabled;
                    GlobalAcceptBT.Enabled = enabled;
                    break;
                default:
                    AcceptBT.Enabled = false;
                    GlobalAcceptBT.Enabled = false;
                    RejectBT.Enabled = false;
                    break;
            }
            // Any Instructions text disables every action button; a null value counts too, since
            // null != "" is true in C#.
            if (CertificatesCtrl.Instructions != "")
            {
                ViewBT.Enabled = false;
                DeleteBT.Enabled = false;
                AcceptBT.Enabled = false;
                GlobalAcceptBT.Enabled = false;
                RejectBT.Enabled = false;
            }
            // Every selection change also reapplies the filter.
            FilterBT_Click(null, null);
        }

        /// <summary>
        /// Displays the certificate.
        /// </summary>
        private void ViewBT_Click(object sender, EventArgs e)
        {
            // The control decides which certificate to show.
            CertificatesCtrl.ViewCertificate();
        }

        private void CertificatesCtrl_Deleted(object sender, EventArgs e)
        {
            // A delete raised by the control takes the same path as the button.
            DeleteBT_Click(sender, e);
        }

        /// <summary>
        /// Deletes the selected item.
        /// </summary>
        private void DeleteBT_Click(object sender, EventArgs e)
        {
            // Each action ends with the same two resets: selection-driven buttons off, then the
            // callback and a filter refresh.
            CertificatesCtrl.DeleteCertificate();
            CertificatesCtrl_ItemsSelected(false, null);
            UpdatedCertificateStatus(null, null);
        }

        /// <summary>
        /// Imports a certificiate into the store.
        /// </summary>
        private void ImportBT_Click(object sender, EventArgs e)
        {
            // Import is offered for every store except Temporary, as set in the store change
            // handler.
            CertificatesCtrl.ImportCertificate();
            CertificatesCtrl_ItemsSelected(false, null);
            UpdatedCertificateStatus(null, null);
        }

        /// <summary>
        /// Accepts a certificiate that was previously rejected.
        /// </summary>
        private void AcceptBT_Click(object sender, EventArgs e)
        {
            CertificateStoreIdentifier id = new CertificateStoreIdentifier();
            // Accept always targets the registered trusted peer primary store, whatever store is
            // shown; if none was registered the lookup throws KeyNotFoundException.
            id.StoreType = m_stores[SecurityStoreType.TrustedPeerPrimaryCertificates].StoreType;
            id.StorePath = m_stores[SecurityStoreType.TrustedPeerPrimaryCertificates].StorePath;
            CertificatesCtrl.Accept(id);
            CertificatesCtrl_ItemsSelected(false, null);
            UpdatedCertificateStatus(null, null);
        }

        private void GlobalAcceptBT_Click(object sender, EventArgs e)
        {
            CertificateStoreIdentifier id = new CertificateStoreIdentifier();
            // Global accept targets the trusted peer secondary store instead of the primary one.
            id.StoreType = m_stores[SecurityStoreType.TrustedPeerSecondaryCertificates].StoreType;
            id.StorePath = m_stores[SecurityStoreType.TrustedPeerSecondaryCertificates].StorePath;
            CertificatesCtrl.Accept(id);
            CertificatesCtrl_ItemsSelected(false, null);
            UpdatedCertificateStatus(null, null);
        }

        private void CertificatesCtrl_Accepted(object sender, EventArgs e)
        {
            // The control's Accepted event reuses the button path, with null sender and args.
            AcceptBT_Click(null, null);
        }

        /// <summary>
        /// Rejects a certificate that was previously accepted.
        /// </summary>
        private void RejectBT_Click(object sender, EventArgs e)
        {
            CertificateStoreIdentifier id = new CertificateStoreIdentifier();
            // Reject moves the selection into the registered rejected store.
            id.StoreType = m_stores[SecurityStoreType.RejectedCertificateStore].StoreType;
            id.StorePath = m_stores[SecurityStoreType.RejectedCertificateStore].StorePath;
            CertificatesCtrl.Reject(id);
            CertificatesCtrl_ItemsSelected(false, null);
            UpdatedCertificateStatus(null, null);
        }

        private void CertificatesCtrl_Rejected(object sender, EventArgs e)
        {
            RejectBT_Click(null, null);
        }

        /// <summary>
        /// Runs the caller's callback, then turns every selection-driven button off until a new
        /// selection re-enables it, and reapplies the filter.
        /// </summary>
        private void UpdatedCertificateStatus(object sender, EventArgs e)
        {
            if (m_updateCallback != null)
            {
                m_updateCallback();
            }

            ViewBT.Enabled = false;
            DeleteBT.Enabled = false;
            RejectBT.Enabled = false;
            AcceptBT.Enabled = false;
            GlobalAcceptBT.Enabled = false;

            FilterBT_Click(null, null);
        }

        private void CertificateListDlg_Load(object sender, EventArgs e)
        {
            //得到たロケーションを使用してウィンドウを再配置
            var window = RegistryAccesser.LoadPositionSize(windowRegistryName);
            //画面最小サイズが登録位置＋サイズより小さい場合に設定できるようにする
            if (MinimumSize.Height <= window.Height) Size = new System.Drawing.Size(Size.Width, window.Height);
            // A saved width or height is applied only when it is at least the form's minimum; the
            // location is applied as saved.
            if (MinimumSize.Width <= window.Width) Size = new System.Drawing.Size(window.Width, Size.Height);
            Location = new System.Drawing.Point(window.X, window.Y);
            // Restores the list control's column widths, matched by SaveColumnWidth on closing.
            CertificatesCtrl.LoadColumnWidth();
        }

        private void CertificateListDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                //オリジナルのウィンドウのサイズと位置を保存
                RegistryAccesser.SavePositionSize(windowRegistryName, this.Bounds.X, this.Bounds.Y, this.Bounds.Height, this.Bounds.Width);
                // Any exception while saving is swallowed, so failing to save never stops the form
                // from closing.
                CertificatesCtrl.SaveColumnWidth();
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Checks every registered store except the one whose type and path both match the current
        /// store. The Temporary entry is searched by thumbprint in the certificate validator, the
        /// others through ClientCertificateValidator.CertificateExists. The result is true if any
        /// store holds the certificate, but a store is added to the output lists only when its
        /// combo description is non-empty; e.g. found in rejected and secondary stores gives two
        /// names and two ids in store order.
        /// </summary>
        public bool ExistsCertificateInAnotherStore(string currentStoreType, string currentStorePath, X509Certificate2 certificate, out IList<string> storeNames, out IList<CertificateStoreId> otherStoreIds)
        {
            bool exist = false;
            storeNames = new List<string>();
            otherStoreIds = new List<CertificateStoreId>();
            bool found = false;
            foreach (KeyValuePair<SecurityStoreType,EnhancedCertificateStoreIdentifier> pair in m_stores)
            {
                CertificateStoreIdentifier id = new CertificateStoreIdentifier();
                id.StoreType = pair.Value.StoreType;
                id.StorePath = pair.Value.StorePath;
                if (currentStoreType == id.StoreType && currentStorePath == id.StorePath)
                {
                    continue;
                }

                found = false;
                if (pair.Key == SecurityStoreType.Temporary)
                {
                    // Uses the validator held by the list control; no store path is involved for
                    // the Temporary entry.
                    found = CertificateValidator.ContainsKey(certificate.Thumbprint);
                }
                else
                {
                    found = ClientCertificateValidator.CertificateExists(id, certificate.Thumbprint);
                }
                if (found)
                {
                    exist = true;
                    string storeName = GetStoreName(pair.Key);
                    if (!String.IsNullOrEmpty(storeName))
                    {
                        storeNames.Add(storeName);
                        otherStoreIds.Add(new CertificateStoreId(pair.Value.StoreType, pair.Value.StorePath));


                    }
                }
            }
            return exist;
        }

        /// <summary>
        /// Linear search of the index map for the first combo entry with this store type; returns
        /// "" when the type was never registered.
        /// </summary>
        private string GetStoreName(SecurityStoreType storeType)
        {
            string storeName = "";
            foreach (KeyValuePair<int, SecurityStoreType> pair in m_storeNames)
            {
                if (pair.Value == storeType)
                {
                    storeName = m_storeAliasNames[pair.Key];
                    break;
                }
            }
            return storeName;
        }

        #endregion
    }
}
