/*
 * Lays out the panel: a checkbox list view with URL, file and class columns, a column of buttons
 * on the right, and the show-internal checkbox at the bottom left. It also connects each control
 * to its handler in ConfigPanel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Plugin_AspHost {
    partial class ConfigPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // Managed parts are freed only on an explicit Dispose, not from a finalizer.
            if ( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.LUrls = new System.Windows.Forms.ListView();
            this.ColUrl = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ColFile = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ColClass = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label1 = new System.Windows.Forms.Label();
            this.BAdd = new System.Windows.Forms.Button();
            this.BEdit = new System.Windows.Forms.Button();
            this.BRemove = new System.Windows.Forms.Button();
            this.BLoad = new System.Windows.Forms.Button();
            this.BUnload = new System.Windows.Forms.Button();
            this.CBShowInternal = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // LUrls
            // 
            this.LUrls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LUrls.CheckBoxes = true;
            this.LUrls.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColUrl,
            this.ColFile,
            this.ColClass});
            this.LUrls.FullRowSelect = true;
            this.LUrls.HideSelection = false;
            this.LUrls.Location = new System.Drawing.Point(3, 25);
            this.LUrls.MultiSelect = false;
            this.LUrls.Name = "LUrls";
            this.LUrls.Size = new System.Drawing.Size(378, 363);
            this.LUrls.TabIndex = 0;
            this.LUrls.UseCompatibleStateImageBehavior = false;
            this.LUrls.View = System.Windows.Forms.View.Details;
            this.LUrls.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.LUrls_ItemCheck);
            this.LUrls.DoubleClick += new System.EventHandler(this.LUrls_DoubleClick);
            // 
            // ColUrl
            // 
            this.ColUrl.Text = "URL Path";
            this.ColUrl.Width = 120;
            // 
            // ColFile
            // 
            this.ColFile.Text = "File Path";
            this.ColFile.Width = 118;
            // 
            // ColClass
            // 
            this.ColClass.Text = "Class Name";
            this.ColClass.Width = 122;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Load Web Server Extensions";
            // 
            // BAdd
            // 
            this.BAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BAdd.Location = new System.Drawing.Point(387, 25);
            this.BAdd.Name = "BAdd";
            this.BAdd.Size = new System.Drawing.Size(86, 23);
            this.BAdd.TabIndex = 2;
            this.BAdd.Text = "Add ...";
            this.BAdd.UseVisualStyleBackColor = true;
            this.BAdd.Click += new System.EventHandler(this.BAdd_Click);
            // 
            // BEdit
            // 
            this.BEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BEdit.Location = new System.Drawing.Point(387, 54);
            this.BEdit.Name = "BEdit";
            this.BEdit.Size = new System.Drawing.Size(86, 23);
            this.BEdit.TabIndex = 2;
            this.BEdit.Text = "Edit ...";
            this.BEdit.UseVisualStyleBackColor = true;
            this.BEdit.Click += new System.EventHandler(this.BEdit_Click);
            // 
            // BRemove
            // 
            this.BRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BRemove.Location = new System.Drawing.Point(387, 83);
            this.BRemove.Name = "BRemove";
            this.BRemove.Size = new System.Drawing.Size(86, 23);
            this.BRemove.TabIndex = 2;
            this.BRemove.Text = "Remove";
            this.BRemove.UseVisualStyleBackColor = true;
            this.BRemove.Click += new System.EventHandler(this.BRemove_Click);
            // 
            // BLoad
            // 
            this.BLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BLoad.Location = new System.Drawing.Point(387, 112);
            this.BLoad.Name = "BLoad";
            this.BLoad.Size = new System.Drawing.Size(86, 23);
            this.BLoad.TabIndex = 2;
            this.BLoad.Text = "Load";
            this.BLoad.UseVisualStyleBackColor = true;
            this.BLoad.Click += new System.EventHandler(this.BLoad_Click);
            // 
            // BUnload
            // 
            this.BUnload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BUnload.Location = new System.Drawing.Point(387, 141);
            this.BUnload.Name = "BUnload";
            this.BUnload.Size = new System.Drawing.Size(86, 23);
            this.BUnload.TabIndex = 2;
            this.BUnload.Text = "Unload";
            this.BUnload.UseVisualStyleBackColor = true;
            this.BUnload.Click += new System.EventHandler(this.BUnload_Click);
            // 
            // CBShowInternal
            // 
            this.CBShowInternal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CBShowInternal.AutoSize = true;
            this.CBShowInternal.Location = new System.Drawing.Point(3, 394);
            this.CBShowInternal.Name = "CBShowInternal";
            this.CBShowInternal.Size = new System.Drawing.Size(158, 17);
            this.CBShowInternal.TabIndex = 3;
            this.CBShowInternal.Text = "Show internal URL handlers";
            this.CBShowInternal.UseVisualStyleBackColor = true;
            this.CBShowInternal.CheckedChanged += new System.EventHandler(this.CBShowInternal_CheckedChanged);
            // 
            // ConfigPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CBShowInternal);
            this.Controls.Add(this.BUnload);
            this.Controls.Add(this.BLoad);
            this.Controls.Add(this.BRemove);
            this.Controls.Add(this.BEdit);
            this.Controls.Add(this.BAdd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LUrls);
            this.Name = "ConfigPanel";
            this.Size = new System.Drawing.Size(480, 417);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Single selection lets the handlers act on SelectedItems[0]. With CheckBoxes on, each
        /// row's check mark carries the Active flag.
        /// </summary>
        private System.Windows.Forms.ListView LUrls;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button BAdd;
        private System.Windows.Forms.Button BEdit;
        private System.Windows.Forms.Button BRemove;
        private System.Windows.Forms.Button BLoad;
        private System.Windows.Forms.Button BUnload;
        private System.Windows.Forms.ColumnHeader ColUrl;
        private System.Windows.Forms.ColumnHeader ColFile;
        private System.Windows.Forms.ColumnHeader ColClass;
        private System.Windows.Forms.CheckBox CBShowInternal;
    }
}
