/*
 * Shows a modal message box with a title, a message label and an OK button, and inherits text
 * translation on load from OpcUaForm.
 */
namespace Plugin_OPCUA
{
    #region Using Directives
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    #endregion

    /// <summary>
    /// A dialog used to show a message to the user.
    /// </summary>
    public class OpcUaMessageDlg : OpcUaForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button OkBT;
        private System.Windows.Forms.Label MessageLB;

        /// <summary>
        /// The owner is disabled through its own Invoke before the modal loop starts and re-enabled
        /// in finally, so it becomes usable again even if ShowDialog throws.
        /// </summary>
        public void ShowDialog(OpcUaConfigWindow owner, string title, string message) {
            Text = title;
            MessageLB.Text = message;
            try {
                owner.Invoke(new Action(() => { owner.Enable(false); }));
                ShowDialog();
            } finally {
                owner.Invoke(new Action(() => { owner.Enable(true); }));
            }
        }

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        public OpcUaMessageDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the user clicks the ok button.
        /// </summary>
        private void OkBT_Click(object sender, EventArgs e)
        {
            // Setting DialogResult ends the modal loop; because OkBT is the AcceptButton, pressing
            // Enter also runs this handler.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OpcUaMessageDlg_Shown(object sender, EventArgs e)
        {
            try {
                // Brings the dialog to the front once shown; any failure to activate is ignored so
                // it cannot stop the dialog.
                Activate();
            } catch {}
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.OkBT = new System.Windows.Forms.Button();
            this.MessageLB = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // OkBT
            // 
            this.OkBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkBT.Location = new System.Drawing.Point(295, 45);
            this.OkBT.Name = "OkBT";
            this.OkBT.Size = new System.Drawing.Size(75, 23);
            this.OkBT.TabIndex = 0;
            this.OkBT.Text = "OK";
            this.OkBT.UseVisualStyleBackColor = true;
            this.OkBT.Click += new System.EventHandler(this.OkBT_Click);
            // 
            // MessageLB
            // 
            this.MessageLB.AutoSize = true;
            this.MessageLB.Location = new System.Drawing.Point(22, 18);
            this.MessageLB.Name = "MessageLB";
            this.MessageLB.Size = new System.Drawing.Size(50, 12);
            this.MessageLB.TabIndex = 1;
            this.MessageLB.Text = "Message";
            // 
            // OpcUaMessageDlg
            // 
            this.AcceptButton = this.OkBT;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(382, 80);
            this.Controls.Add(this.MessageLB);
            this.Controls.Add(this.OkBT);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpcUaMessageDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Title";
            this.Shown += new System.EventHandler(this.OpcUaMessageDlg_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
