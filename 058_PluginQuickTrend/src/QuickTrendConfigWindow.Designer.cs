namespace Plugin_QuickTrend {
    partial class QuickTrendConfigWindow {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.BEnableWatcher = new System.Windows.Forms.CheckBox();
            this.BOpenQuickTrend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // BEnableWatcher
            // 
            this.BEnableWatcher.AutoSize = true;
            this.BEnableWatcher.Enabled = false;
            this.BEnableWatcher.Location = new System.Drawing.Point(71, 92);
            this.BEnableWatcher.Name = "BEnableWatcher";
            this.BEnableWatcher.Size = new System.Drawing.Size(118, 17);
            this.BEnableWatcher.TabIndex = 1;
            this.BEnableWatcher.Text = "Enable file watcher";
            this.BEnableWatcher.UseVisualStyleBackColor = true;
            this.BEnableWatcher.Visible = false;
            // 
            // BOpenQuickTrend
            // 
            this.BOpenQuickTrend.Location = new System.Drawing.Point(12, 12);
            this.BOpenQuickTrend.Name = "BOpenQuickTrend";
            this.BOpenQuickTrend.Size = new System.Drawing.Size(170, 23);
            this.BOpenQuickTrend.TabIndex = 2;
            this.BOpenQuickTrend.Text = "Open EvdelorQuickTrend";
            this.BOpenQuickTrend.UseVisualStyleBackColor = true;
            this.BOpenQuickTrend.Click += new System.EventHandler(this.BOpenQuickTrend_Click);
            // 
            // QuickTrendConfigWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(366, 340);
            this.ControlBox = false;
            this.Controls.Add(this.BOpenQuickTrend);
            this.Controls.Add(this.BEnableWatcher);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuickTrendConfigWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QuickTrendConfigWindow";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
