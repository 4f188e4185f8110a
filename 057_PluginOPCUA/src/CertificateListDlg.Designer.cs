namespace Plugin_OPCUA
{
    public partial class CertificateListDlg : OpcUaForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.ButtonsPN = new System.Windows.Forms.Panel();
            this.OkBT = new System.Windows.Forms.Button();
            this.MainPN = new System.Windows.Forms.Panel();
            this.StoreLB = new System.Windows.Forms.Label();
            this.StoreCB = new System.Windows.Forms.ComboBox();
            this.RejectBT = new System.Windows.Forms.Button();
            this.GlobalAcceptBT = new System.Windows.Forms.Button();
            this.AcceptBT = new System.Windows.Forms.Button();
            this.ImportBT = new System.Windows.Forms.Button();
            this.DeleteBT = new System.Windows.Forms.Button();
            this.ViewBT = new System.Windows.Forms.Button();
            this.FiltersGB = new System.Windows.Forms.GroupBox();
            this.IssuerNameTB = new WaterMarkTextBox();
            this.DomainTB = new WaterMarkTextBox();
            this.SubjectNameTB = new WaterMarkTextBox();
            this.PrivateKeyCK = new System.Windows.Forms.CheckBox();
            this.PrivateKeyLB = new System.Windows.Forms.Label();
            this.IssuedCK = new System.Windows.Forms.CheckBox();
            this.SelfSignedCK = new System.Windows.Forms.CheckBox();
            this.CaCK = new System.Windows.Forms.CheckBox();
            this.ApplicationCK = new System.Windows.Forms.CheckBox();
            this.CertificateTypeLB = new System.Windows.Forms.Label();
            this.IssuerNameLB = new System.Windows.Forms.Label();
            this.DomainLB = new System.Windows.Forms.Label();
            this.SubjectNameLB = new System.Windows.Forms.Label();
            this.CertificatesCtrl = new CertificateListCtrl();
            this.ButtonsPN.SuspendLayout();
            this.MainPN.SuspendLayout();
            this.FiltersGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonsPN
            // 
            this.ButtonsPN.Controls.Add(this.OkBT);
            this.ButtonsPN.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonsPN.Location = new System.Drawing.Point(0, 475);
            this.ButtonsPN.Name = "ButtonsPN";
            this.ButtonsPN.Size = new System.Drawing.Size(927, 29);
            this.ButtonsPN.TabIndex = 1;
            // 
            // OkBT
            // 
            this.OkBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkBT.Location = new System.Drawing.Point(824, 3);
            this.OkBT.Name = "OkBT";
            this.OkBT.Size = new System.Drawing.Size(91, 21);
            this.OkBT.TabIndex = 8;
            this.OkBT.Text = "OK";
            this.OkBT.UseVisualStyleBackColor = true;
            this.OkBT.Click += new System.EventHandler(this.OkBT_Click);
            // 
            // MainPN
            // 
            this.MainPN.Controls.Add(this.StoreLB);
            this.MainPN.Controls.Add(this.StoreCB);
            this.MainPN.Controls.Add(this.RejectBT);
            this.MainPN.Controls.Add(this.GlobalAcceptBT);
            this.MainPN.Controls.Add(this.AcceptBT);
            this.MainPN.Controls.Add(this.ImportBT);
            this.MainPN.Controls.Add(this.DeleteBT);
            this.MainPN.Controls.Add(this.ViewBT);
            this.MainPN.Controls.Add(this.FiltersGB);
            this.MainPN.Controls.Add(this.CertificatesCtrl);
            this.MainPN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPN.Location = new System.Drawing.Point(0, 0);
            this.MainPN.Name = "MainPN";
            this.MainPN.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.MainPN.Size = new System.Drawing.Size(927, 475);
            this.MainPN.TabIndex = 0;
            // 
            // StoreLB
            // 
            this.StoreLB.AutoSize = true;
            this.StoreLB.Location = new System.Drawing.Point(14, 12);
            this.StoreLB.Name = "StoreLB";
            this.StoreLB.Size = new System.Drawing.Size(92, 12);
            this.StoreLB.TabIndex = 9;
            this.StoreLB.Text = "Certificate Store:";
            // 
            // StoreCB
            // 
            this.StoreCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StoreCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StoreCB.FormattingEnabled = true;
            this.StoreCB.Location = new System.Drawing.Point(116, 9);
            this.StoreCB.Name = "StoreCB";
            this.StoreCB.Size = new System.Drawing.Size(799, 20);
            this.StoreCB.TabIndex = 8;
            this.StoreCB.SelectedIndexChanged += new System.EventHandler(this.CertificateStore_StoreChanged);
            // 
            // RejectBT
            // 
            this.RejectBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RejectBT.Enabled = false;
            this.RejectBT.Location = new System.Drawing.Point(824, 265);
            this.RejectBT.Name = "RejectBT";
            this.RejectBT.Size = new System.Drawing.Size(91, 23);
            this.RejectBT.TabIndex = 6;
            this.RejectBT.Text = "Reject";
            this.RejectBT.UseVisualStyleBackColor = true;
            this.RejectBT.Click += new System.EventHandler(this.RejectBT_Click);
            // 
            // GlobalAcceptBT
            // 
            this.GlobalAcceptBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.GlobalAcceptBT.Enabled = false;
            this.GlobalAcceptBT.Location = new System.Drawing.Point(824, 323);
            this.GlobalAcceptBT.Name = "GlobalAcceptBT";
            this.GlobalAcceptBT.Size = new System.Drawing.Size(91, 23);
            this.GlobalAcceptBT.TabIndex = 7;
            this.GlobalAcceptBT.Text = "Global Accept";
            this.GlobalAcceptBT.UseVisualStyleBackColor = true;
            this.GlobalAcceptBT.Click += new System.EventHandler(this.GlobalAcceptBT_Click);
            // 
            // AcceptBT
            // 
            this.AcceptBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AcceptBT.Enabled = false;
            this.AcceptBT.Location = new System.Drawing.Point(824, 294);
            this.AcceptBT.Name = "AcceptBT";
            this.AcceptBT.Size = new System.Drawing.Size(91, 23);
            this.AcceptBT.TabIndex = 7;
            this.AcceptBT.Text = "Accept";
            this.AcceptBT.UseVisualStyleBackColor = true;
            this.AcceptBT.Click += new System.EventHandler(this.AcceptBT_Click);
            // 
            // ImportBT
            // 
            this.ImportBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ImportBT.Location = new System.Drawing.Point(824, 178);
            this.ImportBT.Name = "ImportBT";
            this.ImportBT.Size = new System.Drawing.Size(91, 23);
            this.ImportBT.TabIndex = 3;
            this.ImportBT.Text = "Import...";
            this.ImportBT.UseVisualStyleBackColor = true;
            this.ImportBT.Click += new System.EventHandler(this.ImportBT_Click);
            // 
            // DeleteBT
            // 
            this.DeleteBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DeleteBT.Enabled = false;
            this.DeleteBT.Location = new System.Drawing.Point(824, 236);
            this.DeleteBT.Name = "DeleteBT";
            this.DeleteBT.Size = new System.Drawing.Size(91, 23);
            this.DeleteBT.TabIndex = 5;
            this.DeleteBT.Text = "Delete";
            this.DeleteBT.UseVisualStyleBackColor = true;
            this.DeleteBT.Click += new System.EventHandler(this.DeleteBT_Click);
            // 
            // ViewBT
            // 
            this.ViewBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ViewBT.Enabled = false;
            this.ViewBT.Location = new System.Drawing.Point(824, 207);
            this.ViewBT.Name = "ViewBT";
            this.ViewBT.Size = new System.Drawing.Size(91, 23);
            this.ViewBT.TabIndex = 4;
            this.ViewBT.Text = "View...";
            this.ViewBT.UseVisualStyleBackColor = true;
            this.ViewBT.Click += new System.EventHandler(this.ViewBT_Click);
            // 
            // FiltersGB
            // 
            this.FiltersGB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FiltersGB.Controls.Add(this.IssuerNameTB);
            this.FiltersGB.Controls.Add(this.DomainTB);
            this.FiltersGB.Controls.Add(this.SubjectNameTB);
            this.FiltersGB.Controls.Add(this.PrivateKeyCK);
            this.FiltersGB.Controls.Add(this.PrivateKeyLB);
            this.FiltersGB.Controls.Add(this.IssuedCK);
            this.FiltersGB.Controls.Add(this.SelfSignedCK);
            this.FiltersGB.Controls.Add(this.CaCK);
            this.FiltersGB.Controls.Add(this.ApplicationCK);
            this.FiltersGB.Controls.Add(this.CertificateTypeLB);
            this.FiltersGB.Controls.Add(this.IssuerNameLB);
            this.FiltersGB.Controls.Add(this.DomainLB);
            this.FiltersGB.Controls.Add(this.SubjectNameLB);
            this.FiltersGB.Location = new System.Drawing.Point(6, 40);
            this.FiltersGB.Name = "FiltersGB";
            this.FiltersGB.Size = new System.Drawing.Size(915, 130);
            this.FiltersGB.TabIndex = 1;
            this.FiltersGB.TabStop = false;
            this.FiltersGB.Text = "Filters";
            // 
            // IssuerNameTB
            // 
            this.IssuerNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.IssuerNameTB.ForeColor = System.Drawing.SystemColors.WindowText;
            this.IssuerNameTB.HelpColor = System.Drawing.Color.Black;
            this.IssuerNameTB.HelpText = null;
            this.IssuerNameTB.InputColor = System.Drawing.SystemColors.WindowText;
            this.IssuerNameTB.InputText = null;
            this.IssuerNameTB.Location = new System.Drawing.Point(110, 61);
            this.IssuerNameTB.Name = "IssuerNameTB";
            this.IssuerNameTB.Size = new System.Drawing.Size(799, 19);
            this.IssuerNameTB.TabIndex = 5;
            this.IssuerNameTB.TextChangeFinished += new System.EventHandler<System.EventArgs>(this.FilterBT_Click);
            this.IssuerNameTB.TextChanged += new System.EventHandler(this.FilterBT_Click);
            this.IssuerNameTB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Filter_KeyUp);
            // 
            // DomainTB
            // 
            this.DomainTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DomainTB.ForeColor = System.Drawing.SystemColors.WindowText;
            this.DomainTB.HelpColor = System.Drawing.Color.Black;
            this.DomainTB.HelpText = null;
            this.DomainTB.InputColor = System.Drawing.SystemColors.WindowText;
            this.DomainTB.InputText = null;
            this.DomainTB.Location = new System.Drawing.Point(110, 39);
            this.DomainTB.Name = "DomainTB";
            this.DomainTB.Size = new System.Drawing.Size(799, 19);
            this.DomainTB.TabIndex = 3;
            this.DomainTB.TextChangeFinished += new System.EventHandler<System.EventArgs>(this.FilterBT_Click);
            this.DomainTB.TextChanged += new System.EventHandler(this.FilterBT_Click);
            this.DomainTB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Filter_KeyUp);
            // 
            // SubjectNameTB
            // 
            this.SubjectNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SubjectNameTB.ForeColor = System.Drawing.SystemColors.WindowText;
            this.SubjectNameTB.HelpColor = System.Drawing.Color.Black;
            this.SubjectNameTB.HelpText = null;
            this.SubjectNameTB.InputColor = System.Drawing.SystemColors.WindowText;
            this.SubjectNameTB.InputText = null;
            this.SubjectNameTB.Location = new System.Drawing.Point(110, 17);
            this.SubjectNameTB.Name = "SubjectNameTB";
            this.SubjectNameTB.Size = new System.Drawing.Size(799, 19);
            this.SubjectNameTB.TabIndex = 1;
            this.SubjectNameTB.TextChangeFinished += new System.EventHandler<System.EventArgs>(this.FilterBT_Click);
            this.SubjectNameTB.TextChanged += new System.EventHandler(this.FilterBT_Click);
            this.SubjectNameTB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Filter_KeyUp);
            // 
            // PrivateKeyCK
            // 
            this.PrivateKeyCK.AutoSize = true;
            this.PrivateKeyCK.Location = new System.Drawing.Point(110, 108);
            this.PrivateKeyCK.Name = "PrivateKeyCK";
            this.PrivateKeyCK.Size = new System.Drawing.Size(15, 14);
            this.PrivateKeyCK.TabIndex = 12;
            this.PrivateKeyCK.UseVisualStyleBackColor = true;
            this.PrivateKeyCK.CheckedChanged += new System.EventHandler(this.FilterBT_Click);
            // 
            // PrivateKeyLB
            // 
            this.PrivateKeyLB.AutoSize = true;
            this.PrivateKeyLB.Location = new System.Drawing.Point(7, 108);
            this.PrivateKeyLB.Name = "PrivateKeyLB";
            this.PrivateKeyLB.Size = new System.Drawing.Size(90, 12);
            this.PrivateKeyLB.TabIndex = 11;
            this.PrivateKeyLB.Text = "Has Private Key:";
            // 
            // IssuedCK
            // 
            this.IssuedCK.AutoSize = true;
            this.IssuedCK.Location = new System.Drawing.Point(470, 87);
            this.IssuedCK.Name = "IssuedCK";
            this.IssuedCK.Size = new System.Drawing.Size(93, 16);
            this.IssuedCK.TabIndex = 10;
            this.IssuedCK.Text = "Issued by CA";
            this.IssuedCK.UseVisualStyleBackColor = true;
            this.IssuedCK.CheckedChanged += new System.EventHandler(this.FilterBT_Click);
            // 
            // SelfSignedCK
            // 
            this.SelfSignedCK.AutoSize = true;
            this.SelfSignedCK.Location = new System.Drawing.Point(366, 87);
            this.SelfSignedCK.Name = "SelfSignedCK";
            this.SelfSignedCK.Size = new System.Drawing.Size(83, 16);
            this.SelfSignedCK.TabIndex = 9;
            this.SelfSignedCK.Text = "Self-signed";
            this.SelfSignedCK.UseVisualStyleBackColor = true;
            this.SelfSignedCK.CheckedChanged += new System.EventHandler(this.FilterBT_Click);
            // 
            // CaCK
            // 
            this.CaCK.AutoSize = true;
            this.CaCK.Location = new System.Drawing.Point(211, 87);
            this.CaCK.Name = "CaCK";
            this.CaCK.Size = new System.Drawing.Size(129, 16);
            this.CaCK.TabIndex = 8;
            this.CaCK.Text = "Certificate Authority";
            this.CaCK.UseVisualStyleBackColor = true;
            this.CaCK.CheckedChanged += new System.EventHandler(this.FilterBT_Click);
            // 
            // ApplicationCK
            // 
            this.ApplicationCK.AutoSize = true;
            this.ApplicationCK.Location = new System.Drawing.Point(110, 86);
            this.ApplicationCK.Name = "ApplicationCK";
            this.ApplicationCK.Size = new System.Drawing.Size(81, 16);
            this.ApplicationCK.TabIndex = 7;
            this.ApplicationCK.Text = "Application";
            this.ApplicationCK.UseVisualStyleBackColor = true;
            this.ApplicationCK.CheckedChanged += new System.EventHandler(this.FilterBT_Click);
            // 
            // CertificateTypeLB
            // 
            this.CertificateTypeLB.AutoSize = true;
            this.CertificateTypeLB.Location = new System.Drawing.Point(7, 86);
            this.CertificateTypeLB.Name = "CertificateTypeLB";
            this.CertificateTypeLB.Size = new System.Drawing.Size(90, 12);
            this.CertificateTypeLB.TabIndex = 6;
            this.CertificateTypeLB.Text = "Certificate Type:";
            // 
            // IssuerNameLB
            // 
            this.IssuerNameLB.AutoSize = true;
            this.IssuerNameLB.Location = new System.Drawing.Point(7, 64);
            this.IssuerNameLB.Name = "IssuerNameLB";
            this.IssuerNameLB.Size = new System.Drawing.Size(71, 12);
            this.IssuerNameLB.TabIndex = 4;
            this.IssuerNameLB.Text = "Issuer Name:";
            // 
            // DomainLB
            // 
            this.DomainLB.AutoSize = true;
            this.DomainLB.Location = new System.Drawing.Point(7, 42);
            this.DomainLB.Name = "DomainLB";
            this.DomainLB.Size = new System.Drawing.Size(51, 12);
            this.DomainLB.TabIndex = 2;
            this.DomainLB.Text = "Domains:";
            // 
            // SubjectNameLB
            // 
            this.SubjectNameLB.AutoSize = true;
            this.SubjectNameLB.Location = new System.Drawing.Point(7, 19);
            this.SubjectNameLB.Name = "SubjectNameLB";
            this.SubjectNameLB.Size = new System.Drawing.Size(36, 12);
            this.SubjectNameLB.TabIndex = 0;
            this.SubjectNameLB.Text = "Name:";
            // 
            // CertificatesCtrl
            // 
            this.CertificatesCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CertificatesCtrl.ApplicationCertificate = null;
            this.CertificatesCtrl.ApplicationConfiguration = null;
            this.CertificatesCtrl.CertificateValidator = null;
            this.CertificatesCtrl.Instructions = null;
            this.CertificatesCtrl.Location = new System.Drawing.Point(6, 178);
            this.CertificatesCtrl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.CertificatesCtrl.Name = "CertificatesCtrl";
            this.CertificatesCtrl.SecurityStoreType = SecurityStoreType.Unknown;
            this.CertificatesCtrl.Size = new System.Drawing.Size(809, 295);
            this.CertificatesCtrl.TabIndex = 2;
            // 
            // CertificateListDlg
            // 
            this.AcceptButton = this.OkBT;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(927, 504);
            this.Controls.Add(this.MainPN);
            this.Controls.Add(this.ButtonsPN);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(585, 456);
            this.Name = "CertificateListDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage Certificates in Certificate Store";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertificateListDlg_FormClosing);
            this.Load += new System.EventHandler(this.CertificateListDlg_Load);
            this.ButtonsPN.ResumeLayout(false);
            this.MainPN.ResumeLayout(false);
            this.MainPN.PerformLayout();
            this.FiltersGB.ResumeLayout(false);
            this.FiltersGB.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel ButtonsPN;
        private System.Windows.Forms.Button OkBT;
        private System.Windows.Forms.Panel MainPN;
        private CertificateListCtrl CertificatesCtrl;
        private System.Windows.Forms.Label SubjectNameLB;
        private System.Windows.Forms.GroupBox FiltersGB;
        private System.Windows.Forms.Label DomainLB;
        private System.Windows.Forms.Label CertificateTypeLB;
        private System.Windows.Forms.Label IssuerNameLB;
        private System.Windows.Forms.CheckBox IssuedCK;
        private System.Windows.Forms.CheckBox SelfSignedCK;
        private System.Windows.Forms.CheckBox CaCK;
        private System.Windows.Forms.CheckBox ApplicationCK;
        private System.Windows.Forms.CheckBox PrivateKeyCK;
        private System.Windows.Forms.Label PrivateKeyLB;
        private System.Windows.Forms.Button ImportBT;
        private System.Windows.Forms.Button DeleteBT;
        private System.Windows.Forms.Button ViewBT;
        private System.Windows.Forms.Button AcceptBT;
        private System.Windows.Forms.Button RejectBT;
        private WaterMarkTextBox SubjectNameTB;
        private WaterMarkTextBox DomainTB;
        private WaterMarkTextBox IssuerNameTB;
        private System.Windows.Forms.Label StoreLB;
        private System.Windows.Forms.ComboBox StoreCB;
        private System.Windows.Forms.Button GlobalAcceptBT;
    }
}
