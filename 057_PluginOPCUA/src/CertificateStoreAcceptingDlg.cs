using Opc.Ua;
using Opc.Ua.Configuration;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Plugin_OPCUA
{
    public partial class CertificateStoreAcceptingDlg : OpcUaForm, IEnable
    {
        #region Private Members
        private const string windowRegistryName = "opcua_cert_accepting_window";
        ClientCertificateValidator m_validator;
        private CertificateStore m_certStore, m_certStore2;
        private byte[] m_rawData;
        private bool isSecondaryAccept = false;

        public event EventHandler<System.Security.Cryptography.X509Certificates.X509Certificate2> CertificateAccepted;
        #endregion
        #region Public Constructors
        /// <summary>
        /// Creates a new instance of a dialog.
        /// </summary>
        public CertificateStoreAcceptingDlg():base()
        {
            InitializeComponent();
            WarningPB.Image = SystemIcons.Warning.ToBitmap();
        }
        #endregion

        #region Public Properties
        public bool IsShowedCertPopup { get; set; }
        #endregion
        #region Public Methods

        /// <summary>
        /// Displays the dialog.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="issuerMessage">The issuer message.</param>
        /// <param name="validMessage">The valid message.</param>
        /// <param name="thumbprintMessage">The thumbprint message.</param>
        /// <param name="validator">The validator.</param>
        /// <param name="certStore">The cert store.</param>
        /// <param name="certStore2">The cert store2.</param>
        /// <param name="rejectStore">The reject store.</param>
        /// <param name="rawData">The raw data.</param>
        /// <returns></returns>
        public bool ShowDialog(
            string message,
            string issuerMessage,
            string validMessage,
            string thumbprintMessage,
            ClientCertificateValidator validator,
            CertificateStore certStore, CertificateStore certStore2,
            CertificateStore rejectStore,
            byte[] rawData)
        {
            bool result = false;
            if (validator == null)
            {
                return result;
            }

            SubjectMsgLB.Text = message;
            IssuerMsgLB.Text = issuerMessage;
            ValidPriodMsgLB.Text = validMessage;
            ThumbprintMsgLB.Text = thumbprintMessage;
            m_validator = validator;
            m_certStore = certStore;
            m_certStore2 = certStore2;
            m_rawData = rawData;

            // Read before OwnerEnable(false). Otherwise the finally block would see the owner as
            // disabled and never restore it.
            bool isEnable = IsOwnerEnabled;

            try
            {
                if (isEnable)
                {
                    OwnerEnable(false);
                }
                // Runs before the modal loop so the management button's state matches rejectStore
                // while the dialog is shown.
                EnableManageCertificates(rejectStore);
                ShowDialog();

                // Yes comes from the Accept button or from Manage Certificates finding the
                // certificate in a store. Any other result, including closing the window, goes to
                // the reject path.
                if (DialogResult == DialogResult.Yes)
                {
                    // Set only by Manage Certificates when the certificate was found in the second
                    // store. The certificate is then not added to the first store.
                    if (isSecondaryAccept)
                    {
                        // If the second store already holds the certificate, only the delete from
                        // the reject store is issued. Otherwise it is added to the second store
                        // and removed from the reject store.
                        if (!IsAccept(m_certStore2, m_rawData))
                        {
                            AcceptCertificate(certStore2, rejectStore, rawData);
                        }
                        else
                        {
                            List<CertificateCommand> command = new List<CertificateCommand>()
                            {
                                new CertificateCommand
                                {
                                    CommandAction = CertificateCommandAction.Delete,
                                    CertificateRawData = rawData,
                                    StoreId = new CertificateStoreId(rejectStore.StoreType, rejectStore.StorePath)
                                }
                            };                          
                            ConfigurationExecutor.ExecuteExternal(command);
                        }
                    }
                    else
                    {
                        AcceptCertificate(certStore, rejectStore, rawData);
                    }
                }
                else
                {
                    RejectCertificate(certStore, rejectStore, rawData);
                }

                // The result comes from reading the stores again, not from the button pressed. A
                // failed add, or a certificate placed through Manage Certificates, is reflected
                // here. It is true if either store holds the thumbprint.
                result = IsAccept(certStore, rawData);
                if (!result)
                {
                    result = IsAccept(certStore2, rawData);
                }

            }
            finally
            {
                // Re-enables the owner only if this call disabled it. An owner that was already
                // disabled stays disabled when the dialog closes.
                if (isEnable)
                {
                    OwnerEnable(true);
                }
            }
            return result;
        }

        /// <summary>
        /// Judges whether accepted or not.
        /// </summary>
        /// <param name="certStore">The cert store.</param>
        /// <param name="rawData">The raw data.</param>
        /// <returns></returns>
        private static bool IsAccept(CertificateStore certStore, byte[] rawData)
        {               
            bool result = false;
            var certStoreId = new CertificateStoreIdentifier()
            {
                StoreType = certStore.StoreType,
                StorePath = certStore.StorePath
            };

            // Directory stores are opened by their short path on Windows versions with a major
            // version below 6.
            if (certStoreId.StoreType == "Directory" &&
                Environment.OSVersion.Version.Major < 6)
            {
                // replace the store path with its short form.
                string str_ = Utils.GetShortPath(certStoreId.StorePath);
                certStoreId.StorePath = str_;
            }

            using (ICertificateStore store = certStoreId.OpenStore())
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 cert
                    = new System.Security.Cryptography.X509Certificates.X509Certificate2(rawData);

                // Membership is decided by thumbprint alone. The certificate is rebuilt from
                // rawData to compute it, so invalid raw data throws here.
                result = store.FindByThumbprint(cert.Thumbprint) != null;
            }
            
            return result;
        }

        /// <summary>
        /// Accepts the certificate.
        /// </summary>
        /// <param name="certStore">The cert store.</param>
        /// <param name="rejectStore">The reject store.</param>
        /// <param name="rawData">The raw data.</param>
        private void AcceptCertificate( CertificateStore certStore, CertificateStore rejectStore, byte[] rawData)
        {         
            List<CertificateCommand> commands = new List<CertificateCommand>();
            commands.Add(new CertificateCommand
            {
                CommandAction = CertificateCommandAction.Add,
                CertificateRawData = rawData,
                StoreId = new CertificateStoreId(certStore.StoreType, certStore.StorePath)
            });
            commands.Add(new CertificateCommand
            {
                CommandAction = CertificateCommandAction.Delete,
                CertificateRawData = rawData,
                StoreId = new CertificateStoreId(rejectStore.StoreType, rejectStore.StorePath)
            });

            // The event is raised before the store commands run, so a handler sees the certificate
            // while it is still in the reject store.
            var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(rawData);

            if (CertificateAccepted != null)
            {
                CertificateAccepted(this, cert);
            }

            ConfigurationExecutor.ExecuteExternal(commands);
        }

        /// <summary>
        /// Rejects the certificate.
        /// </summary>
        /// <param name="certStore">The cert store.</param>
        /// <param name="rejectStore">The reject store.</param>
        /// <param name="rawData">The raw data.</param>
        private void RejectCertificate(CertificateStore certStore, CertificateStore rejectStore, byte[] rawData)
        {            
            // The reverse of AcceptCertificate. The certificate is removed from the trusted store
            // and added to the reject store in one command batch.
            List<CertificateCommand> commands = new List<CertificateCommand>()
            {
                new CertificateCommand
                {
                    CommandAction = CertificateCommandAction.Delete,
                    CertificateRawData = rawData,
                    StoreId = new CertificateStoreId(certStore.StoreType, certStore.StorePath)
                },
                new CertificateCommand
                {
                    CommandAction = CertificateCommandAction.Add,
                    CertificateRawData = rawData,
                    StoreId = new CertificateStoreId(rejectStore.StoreType, rejectStore.StorePath)
                }
            };
            ConfigurationExecutor.ExecuteExternal(commands);
        }

        /// <summary>
        /// Owners the enable.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        private void OwnerEnable(bool enable)
        {
            // With no owner forms registered there is nothing to disable, and IsOwnerEnabled then
            // reports false.
            if (m_validator.OwnerForms.Count == 0)
            {
                return;
            }

            // Only the most recently added owner form is changed.
            OpcUaForm form = m_validator.OwnerForms[m_validator.OwnerForms.Count-1];

            if (form != null)
            {
                // Marshalled through Invoke because the owner may belong to another UI thread.
                // IsShowedCertPopup is set to the opposite of enable, so it is true while this
                // popup blocks the owner.
                form.Invoke(new Action(() =>
                {
                    form.Enable(enable);
                    form.IsShowedCertPopup = !enable;                   
                    return;
                }));
            }           
        }
        /// <summary>
        /// 이전 폼 접근 가능 여부 확인 프로퍼티
        /// </summary>
        public bool IsOwnerEnabled
        {
            get
            {
                bool enabled = false;

                // Any failure while reading the owner, including a null validator before
                // ShowDialog assigns one, is treated as not enabled.
                try
                {
                    if (m_validator.OwnerForms.Count == 0)
                    {
                        return enabled;
                    }

                    OpcUaForm cert = (OpcUaForm)m_validator.OwnerForms[m_validator.OwnerForms.Count - 1];

                    if (cert != null)
                    {
                        enabled = cert.Enabled;
                    }

                    return enabled;
                }
                catch
                {
                }
                return enabled;
            }
        }

        /// <summary>
        /// Form Enable 설정 이벤트
        /// </summary>
        public void Enable(bool enabled)
        {
            // Disabling also hides the form, so nested popups of the same kind are not left
            // visible behind a new one.
            Enabled = enabled;
            Visible = enabled;
        }

        object IEnable.Invoke(Delegate method)
        {
            return this.Invoke(method);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the Click event of the AcceptButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AcceptBT_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the RejectButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RejectBT_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }      

        /// <summary>
        /// Handles the Load event of the CertificateStoreSelectionDlg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CertificateStoreSelectionDlg_Load(object sender, EventArgs e)
        {
            // Only the saved position is applied. The stored size is ignored because the dialog
            // has a fixed border.
            Rectangle sizepos = RegistryAccesser.LoadPositionSize(windowRegistryName);
            this.Location = new System.Drawing.Point(sizepos.X, sizepos.Y);
        }

        /// <summary>
        /// Handles the FormClosing event of the CertificateStoreSelectionDlg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs"/> instance containing the event data.</param>
        private void CertificateStoreSelectionDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Failures while saving the position are ignored so they never stop the dialog
                // from closing.
                RegistryAccesser.SavePositionSize(windowRegistryName, this.Bounds.X, this.Bounds.Y, this.Bounds.Height, this.Bounds.Width);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles the Shown event of the CertificateStoreSelectionDlg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CertificateStoreSelectionDlg_Shown(object sender, EventArgs e)
        {
            Activate();
        } 
        /// <summary>
        /// The certificate list can be opened only when the validator has forms to show it over
        /// and the rejected certificate has a store it can be moved from.
        /// </summary>
        private void EnableManageCertificates(CertificateStore rejectStore)
        {
            ManageCertificatesBT.Enabled = m_validator.OwnerForms != null && rejectStore != null && !string.IsNullOrEmpty(rejectStore.StorePath);
        }

        private void ManageCertificatesBT_Click(object sender, EventArgs e)
        {
            if (m_validator.OwnerForms != null)
            {
                // Opens the certificate list modally over this dialog. The user may move the
                // certificate between stores there.
                m_validator.ShowCertificateListDlg(this, null);
            }

            // Store membership is checked after the list closes. The second store is tested last,
            // so when both stores hold the certificate it takes precedence and isSecondaryAccept
            // becomes true.
            if (IsAccept(m_certStore,m_rawData))
            {
                DialogResult = DialogResult.Yes;
                isSecondaryAccept = false;
            }
            if (IsAccept(m_certStore2, m_rawData))
            {
                DialogResult = DialogResult.Yes;
                isSecondaryAccept = true;
            }

            // Closes even when neither store holds the certificate. DialogResult then stays at its
            // default, which ShowDialog handles as a rejection.
            Close();
        }
        #endregion
    }
}
