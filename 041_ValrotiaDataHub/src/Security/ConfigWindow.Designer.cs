using System.ComponentModel;
using System.Windows.Forms;

namespace Valrotia.DataHub.Security
{
    partial class ConfigWindow
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BConfigure = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BResetDatabase = new System.Windows.Forms.Button();
            this.BResetDefaults = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BConfigure
            // 
            this.BConfigure.Location = new System.Drawing.Point(12, 12);
            this.BConfigure.Name = "BConfigure";
            this.BConfigure.Size = new System.Drawing.Size(230, 23);
            this.BConfigure.TabIndex = 0;
            this.BConfigure.Text = "Configure Permissions";
            this.BConfigure.UseVisualStyleBackColor = true;
            this.BConfigure.Click += new System.EventHandler(this.BConfigure_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.BResetDatabase);
            this.groupBox1.Controls.Add(this.BResetDefaults);
            this.groupBox1.Location = new System.Drawing.Point(3, 62);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 105);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Maintenance";
            // 
            // BResetDatabase
            // 
            this.BResetDatabase.Location = new System.Drawing.Point(9, 65);
            this.BResetDatabase.Name = "BResetDatabase";
            this.BResetDatabase.Size = new System.Drawing.Size(230, 23);
            this.BResetDatabase.TabIndex = 0;
            this.BResetDatabase.Text = "Reset Entire Permission Database";
            this.BResetDatabase.UseVisualStyleBackColor = true;
            this.BResetDatabase.Click += new System.EventHandler(this.BResetDatabase_Click);
            // 
            // BResetDefaults
            // 
            this.BResetDefaults.Location = new System.Drawing.Point(9, 25);
            this.BResetDefaults.Name = "BResetDefaults";
            this.BResetDefaults.Size = new System.Drawing.Size(230, 23);
            this.BResetDefaults.TabIndex = 0;
            this.BResetDefaults.Text = "Reset Default Users and Groups";
            this.BResetDefaults.UseVisualStyleBackColor = true;
            this.BResetDefaults.Click += new System.EventHandler(this.BResetDefaults_Click);
            // 
            // ConfigWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(465, 405);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.BConfigure);
            this.Name = "ConfigWindow";
            this.Text = "ConfigWindow";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public Button BConfigure;
        public GroupBox groupBox1;
        public Button BResetDatabase;
        public Button BResetDefaults;
    }

}
