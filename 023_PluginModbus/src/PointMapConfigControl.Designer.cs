namespace Plugin_Modbus
{
    partial class PointMapConfigControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LVPointMaps = new System.Windows.Forms.ListView();
            this.CType = new System.Windows.Forms.ColumnHeader();
            this.CFlags = new System.Windows.Forms.ColumnHeader();
            this.CBlockName = new System.Windows.Forms.ColumnHeader();
            this.CAddress = new System.Windows.Forms.ColumnHeader();
            this.CIsWritable = new System.Windows.Forms.ColumnHeader();
            this.CPointName = new System.Windows.Forms.ColumnHeader();
            this.CDeadband = new System.Windows.Forms.ColumnHeader();
            this.CTransform = new System.Windows.Forms.ColumnHeader();
            this.BAddPoint = new System.Windows.Forms.Button();
            this.BAddRange = new System.Windows.Forms.Button();
            this.BEdit = new System.Windows.Forms.Button();
            this.BRemove = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LVPointMaps
            // 
            this.LVPointMaps.AllowColumnReorder = true;
            this.LVPointMaps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LVPointMaps.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CType,
            this.CFlags,
            this.CBlockName,
            this.CAddress,
            this.CIsWritable,
            this.CPointName,
            this.CDeadband,
            this.CTransform});
            this.LVPointMaps.FullRowSelect = true;
            this.LVPointMaps.HideSelection = false;
            this.LVPointMaps.Location = new System.Drawing.Point(3, 3);
            this.LVPointMaps.MultiSelect = false;
            this.LVPointMaps.Name = "LVPointMaps";
            this.LVPointMaps.Size = new System.Drawing.Size(383, 200);
            this.LVPointMaps.TabIndex = 0;
            this.LVPointMaps.UseCompatibleStateImageBehavior = false;
            this.LVPointMaps.View = System.Windows.Forms.View.Details;
            this.LVPointMaps.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.LVPointMaps_ColumnClick);
            this.LVPointMaps.ItemActivate += new System.EventHandler(this.LVPointMaps_ItemActivate);
            // 
            // CType
            // 
            this.CType.Text = "Data Type";
            this.CType.Width = 120;
            // 
            // CFlags
            // 
            this.CFlags.Text = "Flags";
            this.CFlags.Width = 40;
            // 
            // CBlockName
            // 
            this.CBlockName.Text = "Block";
            this.CBlockName.Width = 50;
            // 
            // CAddress
            // 
            this.CAddress.Tag = "Address";
            this.CAddress.Text = "Address";
            this.CAddress.Width = 104;
            // 
            // CIsWritable
            // 
            this.CIsWritable.Text = "Writable";
            this.CIsWritable.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.CIsWritable.Width = 32;
            // 
            // CPointName
            // 
            this.CPointName.Text = "Point Name";
            this.CPointName.Width = 142;
            // 
            // CDeadband
            // 
            this.CDeadband.Text = "Deadband";
            // 
            // CTransform
            // 
            this.CTransform.Text = "Transform";
            // 
            // BAddPoint
            // 
            this.BAddPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BAddPoint.Location = new System.Drawing.Point(392, 3);
            this.BAddPoint.Name = "BAddPoint";
            this.BAddPoint.Size = new System.Drawing.Size(101, 23);
            this.BAddPoint.TabIndex = 1;
            this.BAddPoint.Text = "Add Point";
            this.BAddPoint.UseVisualStyleBackColor = true;
            this.BAddPoint.Click += new System.EventHandler(this.BAddPoint_Click);
            // 
            // BAddRange
            // 
            this.BAddRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BAddRange.Location = new System.Drawing.Point(392, 32);
            this.BAddRange.Name = "BAddRange";
            this.BAddRange.Size = new System.Drawing.Size(101, 23);
            this.BAddRange.TabIndex = 2;
            this.BAddRange.Text = "Add Range";
            this.BAddRange.UseVisualStyleBackColor = true;
            this.BAddRange.Click += new System.EventHandler(this.BAddRange_Click);
            // 
            // BEdit
            // 
            this.BEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BEdit.Location = new System.Drawing.Point(392, 61);
            this.BEdit.Name = "BEdit";
            this.BEdit.Size = new System.Drawing.Size(101, 23);
            this.BEdit.TabIndex = 3;
            this.BEdit.Text = "Edit";
            this.BEdit.UseVisualStyleBackColor = true;
            this.BEdit.Click += new System.EventHandler(this.BEdit_Click);
            // 
            // BRemove
            // 
            this.BRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BRemove.Location = new System.Drawing.Point(392, 90);
            this.BRemove.Name = "BRemove";
            this.BRemove.Size = new System.Drawing.Size(101, 23);
            this.BRemove.TabIndex = 4;
            this.BRemove.Text = "Remove";
            this.BRemove.UseVisualStyleBackColor = true;
            this.BRemove.Click += new System.EventHandler(this.BRemove_Click);
            // 
            // PointMapConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LVPointMaps);
            this.Controls.Add(this.BAddPoint);
            this.Controls.Add(this.BAddRange);
            this.Controls.Add(this.BEdit);
            this.Controls.Add(this.BRemove);
            this.Name = "PointMapConfigControl";
            this.Size = new System.Drawing.Size(496, 206);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView LVPointMaps;
        private System.Windows.Forms.ColumnHeader CType;
        private System.Windows.Forms.ColumnHeader CAddress;
        private System.Windows.Forms.ColumnHeader CPointName;
        private System.Windows.Forms.Button BAddPoint;
        private System.Windows.Forms.Button BAddRange;
        private System.Windows.Forms.Button BEdit;
        private System.Windows.Forms.Button BRemove;
        private System.Windows.Forms.ColumnHeader CIsWritable;
        private System.Windows.Forms.ColumnHeader CBlockName;
        private System.Windows.Forms.ColumnHeader CTransform;
        private System.Windows.Forms.ColumnHeader CFlags;
        private System.Windows.Forms.ColumnHeader CDeadband;
    }
}
