using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Plugin_Modbus
{
	partial class ModbusConfigControl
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CBEnableMaster = new System.Windows.Forms.CheckBox();
            this.BAddSlave = new System.Windows.Forms.Button();
            this.BEditSlave = new System.Windows.Forms.Button();
            this.BRemoveSlave = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.BReloadConfig = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.LVSlaves = new Plugin_Modbus.DoubleClickListView();
            this.CName = new System.Windows.Forms.ColumnHeader();
            this.CHostAddress = new System.Windows.Forms.ColumnHeader();
            this.CPort = new System.Windows.Forms.ColumnHeader();
            this.CPointCount = new System.Windows.Forms.ColumnHeader();
            this.CDomain = new System.Windows.Forms.ColumnHeader();
            this.CStatus = new System.Windows.Forms.ColumnHeader();
            this.groupBox1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.CBEnableMaster);
            this.groupBox1.Controls.Add(this.LVSlaves);
            this.groupBox1.Controls.Add(this.BAddSlave);
            this.groupBox1.Controls.Add(this.BEditSlave);
            this.groupBox1.Controls.Add(this.BRemoveSlave);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(456, 363);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Modbus Master";
            // 
            // CBEnableMaster
            // 
            this.CBEnableMaster.AutoSize = true;
            this.CBEnableMaster.Location = new System.Drawing.Point(6, 19);
            this.CBEnableMaster.Name = "CBEnableMaster";
            this.CBEnableMaster.Size = new System.Drawing.Size(134, 17);
            this.CBEnableMaster.TabIndex = 0;
            this.CBEnableMaster.Text = "Enable Modbus master";
            this.CBEnableMaster.UseVisualStyleBackColor = true;
            // 
            // BAddSlave
            // 
            this.BAddSlave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BAddSlave.Location = new System.Drawing.Point(354, 41);
            this.BAddSlave.Name = "BAddSlave";
            this.BAddSlave.Size = new System.Drawing.Size(96, 23);
            this.BAddSlave.TabIndex = 2;
            this.BAddSlave.Text = "Add Slave";
            this.BAddSlave.UseVisualStyleBackColor = true;
            this.BAddSlave.Click += new System.EventHandler(this.BAddSlave_Click);
            // 
            // BEditSlave
            // 
            this.BEditSlave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BEditSlave.Location = new System.Drawing.Point(354, 70);
            this.BEditSlave.Name = "BEditSlave";
            this.BEditSlave.Size = new System.Drawing.Size(96, 23);
            this.BEditSlave.TabIndex = 3;
            this.BEditSlave.Text = "Edit Slave";
            this.BEditSlave.UseVisualStyleBackColor = true;
            this.BEditSlave.Click += new System.EventHandler(this.BEditSlave_Click);
            // 
            // BRemoveSlave
            // 
            this.BRemoveSlave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BRemoveSlave.Location = new System.Drawing.Point(354, 99);
            this.BRemoveSlave.Name = "BRemoveSlave";
            this.BRemoveSlave.Size = new System.Drawing.Size(96, 23);
            this.BRemoveSlave.TabIndex = 4;
            this.BRemoveSlave.Text = "Remove Slave";
            this.BRemoveSlave.UseVisualStyleBackColor = true;
            this.BRemoveSlave.Click += new System.EventHandler(this.BRemoveSlave_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.BReloadConfig);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(462, 399);
            this.splitContainer1.SplitterDistance = 369;
            this.splitContainer1.TabIndex = 1;
            // 
            // BReloadConfig
            // 
            this.BReloadConfig.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.BReloadConfig.Location = new System.Drawing.Point(271, -1);
            this.BReloadConfig.Name = "BReloadConfig";
            this.BReloadConfig.Size = new System.Drawing.Size(182, 23);
            this.BReloadConfig.TabIndex = 1;
            this.BReloadConfig.Text = "Load Modbus Configuration ...";
            this.BReloadConfig.UseVisualStyleBackColor = true;
            this.BReloadConfig.Click += new System.EventHandler(this.BReloadConfig_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(285, 20);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Modbus Slave";
            this.groupBox2.Visible = false;
            // 
            // LVSlaves
            // 
            this.LVSlaves.AllowColumnReorder = true;
            this.LVSlaves.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LVSlaves.CheckBoxes = true;
            this.LVSlaves.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CName,
            this.CHostAddress,
            this.CPort,
            this.CPointCount,
            this.CDomain,
            this.CStatus});
            this.LVSlaves.FullRowSelect = true;
            this.LVSlaves.HideSelection = false;
            this.LVSlaves.Location = new System.Drawing.Point(6, 42);
            this.LVSlaves.MultiSelect = false;
            this.LVSlaves.Name = "LVSlaves";
            this.LVSlaves.Size = new System.Drawing.Size(342, 315);
            this.LVSlaves.TabIndex = 1;
            this.LVSlaves.UseCompatibleStateImageBehavior = false;
            this.LVSlaves.View = System.Windows.Forms.View.Details;
            this.LVSlaves.ItemActivate += new System.EventHandler(this.LVSlaves_ItemActivate);
            // 
            // CName
            // 
            this.CName.Text = "Name";
            // 
            // CHostAddress
            // 
            this.CHostAddress.Text = "Slave Address";
            this.CHostAddress.Width = 112;
            // 
            // CPort
            // 
            this.CPort.Text = "Port";
            this.CPort.Width = 48;
            // 
            // CPointCount
            // 
            this.CPointCount.Text = "Point Count";
            this.CPointCount.Width = 74;
            // 
            // CDomain
            // 
            this.CDomain.Text = "Domain";
            // 
            // CStatus
            // 
            this.CStatus.Text = "Status";
            // 
            // ModbusConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ModbusConfigControl";
            this.Size = new System.Drawing.Size(465, 405);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox CBEnableMaster;
		private DoubleClickListView LVSlaves;
		private System.Windows.Forms.Button BAddSlave;
		private System.Windows.Forms.Button BRemoveSlave;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.GroupBox groupBox2;
        private Button BEditSlave;
        private ColumnHeader CHostAddress;
        private ColumnHeader CPointCount;
        private ColumnHeader CPort;
        private Button BReloadConfig;
        private ColumnHeader CDomain;
        private ColumnHeader CStatus;
        private ColumnHeader CName;
	}
}
