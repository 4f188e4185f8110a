namespace Plugin_OPCUA
{
    partial class CertificateStoreAcceptingDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.AcceptBT = new System.Windows.Forms.Button();
            this.RejectBT = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.SubjectMsgLB = new System.Windows.Forms.Label();
            this.WarningPB = new System.Windows.Forms.PictureBox();
            this.ManageCertificatesBT = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.WarningLB = new System.Windows.Forms.Label();
            this.IssuerMsgLB = new System.Windows.Forms.Label();
            this.ValidPriodMsgLB = new System.Windows.Forms.Label();
            this.ThumbprintMsgLB = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.WarningPB)).BeginInit();
            this.SuspendLayout();
            // 
            // AcceptBT
            // 
            this.AcceptBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AcceptBT.Location = new System.Drawing.Point(323, 246);
            this.AcceptBT.Name = "AcceptBT";
            this.AcceptBT.Size = new System.Drawing.Size(91, 25);
            this.AcceptBT.TabIndex = 10;
            this.AcceptBT.Text = "Accept";
            this.AcceptBT.UseVisualStyleBackColor = true;
            this.AcceptBT.Click += new System.EventHandler(this.AcceptBT_Click);
            // 
            // RejectBT
            // 
            this.RejectBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RejectBT.Location = new System.Drawing.Point(420, 246);
            this.RejectBT.Name = "RejectBT";
            this.RejectBT.Size = new System.Drawing.Size(91, 25);
            this.RejectBT.TabIndex = 11;
            this.RejectBT.Text = "Reject";
            this.RejectBT.UseVisualStyleBackColor = true;
            this.RejectBT.Click += new System.EventHandler(this.RejectBT_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(79, 200);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(416, 15);
            this.label3.TabIndex = 9;
            this.label3.Text = "In order to connect to the server you need to accept this untrusted certificate.";
            // 
            // SubjectMsgLB
            // 
            this.SubjectMsgLB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubjectMsgLB.Location = new System.Drawing.Point(85, 112);
            this.SubjectMsgLB.Name = "SubjectMsgLB";
            this.SubjectMsgLB.Size = new System.Drawing.Size(426, 16);
            this.SubjectMsgLB.TabIndex = 5;
            this.SubjectMsgLB.Text = "Subject:";
            // 
            // WarningPB
            // 
            this.WarningPB.Location = new System.Drawing.Point(20, 26);
            this.WarningPB.Name = "WarningPB";
            this.WarningPB.Size = new System.Drawing.Size(53, 54);
            this.WarningPB.TabIndex = 16;
            this.WarningPB.TabStop = false;
            // 
            // ManageCertificatesBT
            // 
            this.ManageCertificatesBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ManageCertificatesBT.Location = new System.Drawing.Point(12, 246);
            this.ManageCertificatesBT.Name = "ManageCertificatesBT";
            this.ManageCertificatesBT.Size = new System.Drawing.Size(144, 25);
            this.ManageCertificatesBT.TabIndex = 12;
            this.ManageCertificatesBT.Text = "Manage Certificates";
            this.ManageCertificatesBT.UseVisualStyleBackColor = true;
            this.ManageCertificatesBT.Click += new System.EventHandler(this.ManageCertificatesBT_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(80, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(330, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "The server returned an untrusted certificate as identification.";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(79, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(405, 22);
            this.label2.TabIndex = 4;
            this.label2.Text = "Certificate Details";
            // 
            // WarningLB
            // 
            this.WarningLB.AutoSize = true;
            this.WarningLB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WarningLB.ForeColor = System.Drawing.Color.SteelBlue;
            this.WarningLB.Location = new System.Drawing.Point(79, 26);
            this.WarningLB.Name = "WarningLB";
            this.WarningLB.Size = new System.Drawing.Size(253, 20);
            this.WarningLB.TabIndex = 0;
            this.WarningLB.Text = "Warning: Untrusted Certificate";
            // 
            // IssuerMsgLB
            // 
            this.IssuerMsgLB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IssuerMsgLB.Location = new System.Drawing.Point(85, 130);
            this.IssuerMsgLB.Name = "IssuerMsgLB";
            this.IssuerMsgLB.Size = new System.Drawing.Size(426, 16);
            this.IssuerMsgLB.TabIndex = 6;
            this.IssuerMsgLB.Text = "Issuer:";
            // 
            // ValidPriodMsgLB
            // 
            this.ValidPriodMsgLB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ValidPriodMsgLB.Location = new System.Drawing.Point(85, 148);
            this.ValidPriodMsgLB.Name = "ValidPriodMsgLB";
            this.ValidPriodMsgLB.Size = new System.Drawing.Size(426, 16);
            this.ValidPriodMsgLB.TabIndex = 7;
            this.ValidPriodMsgLB.Text = "Valid Period:";
            // 
            // ThumbprintMsgLB
            // 
            this.ThumbprintMsgLB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ThumbprintMsgLB.Location = new System.Drawing.Point(85, 167);
            this.ThumbprintMsgLB.Name = "ThumbprintMsgLB";
            this.ThumbprintMsgLB.Size = new System.Drawing.Size(426, 16);
            this.ThumbprintMsgLB.TabIndex = 8;
            this.ThumbprintMsgLB.Text = "Thumbprint:";
            // 
            // CertificateStoreAcceptingDlg
            // 
            this.AcceptButton = this.AcceptBT;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(523, 284);
            this.Controls.Add(this.WarningLB);
            this.Controls.Add(this.ThumbprintMsgLB);
            this.Controls.Add(this.ValidPriodMsgLB);
            this.Controls.Add(this.IssuerMsgLB);
            this.Controls.Add(this.SubjectMsgLB);
            this.Controls.Add(this.ManageCertificatesBT);
            this.Controls.Add(this.WarningPB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.RejectBT);
            this.Controls.Add(this.AcceptBT);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertificateStoreAcceptingDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Untrusted Certificate Validation";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertificateStoreSelectionDlg_FormClosing);
            this.Load += new System.EventHandler(this.CertificateStoreSelectionDlg_Load);
            this.Shown += new System.EventHandler(this.CertificateStoreSelectionDlg_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.WarningPB)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button AcceptBT;
        private System.Windows.Forms.Button RejectBT;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label SubjectMsgLB;
        private System.Windows.Forms.PictureBox WarningPB;
        private System.Windows.Forms.Button ManageCertificatesBT;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label WarningLB;
        private System.Windows.Forms.Label IssuerMsgLB;
        private System.Windows.Forms.Label ValidPriodMsgLB;
        private System.Windows.Forms.Label ThumbprintMsgLB;
    }
}
