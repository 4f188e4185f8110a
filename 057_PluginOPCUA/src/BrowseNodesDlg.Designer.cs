namespace Plugin_OPCUA
{
    partial class BrowseNodesDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.NodesTC = new System.Windows.Forms.TabControl();
            this.NodeTP = new System.Windows.Forms.TabPage();
            this.BrowseList = new Plugin_OPCUA.MultipleSelectTreeView();
            this.AttributeTC = new System.Windows.Forms.TabControl();
            this.ConfigureNodeTP = new System.Windows.Forms.TabPage();
            this.SelectedNodesLV = new System.Windows.Forms.ListView();
            this.DisplayNameCH = new System.Windows.Forms.ColumnHeader();
            this.CancelBT = new System.Windows.Forms.Button();
            this.OkBT = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusSL = new System.Windows.Forms.ToolStripStatusLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.GroupNameTB = new System.Windows.Forms.TextBox();
            this.nodeTextBox1 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeCheckBox1 = new Aga.Controls.Tree.NodeControls.NodeCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.NodesTC.SuspendLayout();
            this.NodeTP.SuspendLayout();
            this.AttributeTC.SuspendLayout();
            this.ConfigureNodeTP.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 27);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.NodesTC);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.AttributeTC);
            this.splitContainer1.Size = new System.Drawing.Size(770, 335);
            this.splitContainer1.SplitterDistance = 329;
            this.splitContainer1.TabIndex = 2;
            // 
            // NodesTC
            // 
            this.NodesTC.Controls.Add(this.NodeTP);
            this.NodesTC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NodesTC.Location = new System.Drawing.Point(0, 0);
            this.NodesTC.Name = "NodesTC";
            this.NodesTC.SelectedIndex = 0;
            this.NodesTC.Size = new System.Drawing.Size(329, 335);
            this.NodesTC.TabIndex = 0;
            // 
            // NodeTP
            // 
            this.NodeTP.Controls.Add(this.BrowseList);
            this.NodeTP.Location = new System.Drawing.Point(4, 22);
            this.NodeTP.Name = "NodeTP";
            this.NodeTP.Padding = new System.Windows.Forms.Padding(3);
            this.NodeTP.Size = new System.Drawing.Size(321, 309);
            this.NodeTP.TabIndex = 0;
            this.NodeTP.Text = "Data Domains:";
            this.NodeTP.UseVisualStyleBackColor = true;
            // 
            // BrowseList
            // 
            this.BrowseList.AutoCheckNode = false;
            this.BrowseList.CheckBoxes = true;
            this.BrowseList.DeleteCheckNode = false;
            this.BrowseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BrowseList.ForceCheckNode = false;
            this.BrowseList.Location = new System.Drawing.Point(3, 3);
            this.BrowseList.Name = "BrowseList";
            this.BrowseList.Size = new System.Drawing.Size(315, 303);
            this.BrowseList.TabIndex = 1;
            // 
            // AttributeTC
            // 
            this.AttributeTC.Controls.Add(this.ConfigureNodeTP);
            this.AttributeTC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AttributeTC.Location = new System.Drawing.Point(0, 0);
            this.AttributeTC.Name = "AttributeTC";
            this.AttributeTC.SelectedIndex = 0;
            this.AttributeTC.Size = new System.Drawing.Size(437, 335);
            this.AttributeTC.TabIndex = 0;
            // 
            // ConfigureNodeTP
            // 
            this.ConfigureNodeTP.Controls.Add(this.SelectedNodesLV);
            this.ConfigureNodeTP.Location = new System.Drawing.Point(4, 22);
            this.ConfigureNodeTP.Name = "ConfigureNodeTP";
            this.ConfigureNodeTP.Padding = new System.Windows.Forms.Padding(3);
            this.ConfigureNodeTP.Size = new System.Drawing.Size(429, 309);
            this.ConfigureNodeTP.TabIndex = 0;
            this.ConfigureNodeTP.Text = "Selected Data Domains:";
            this.ConfigureNodeTP.UseVisualStyleBackColor = true;
            // 
            // SelectedNodesLV
            // 
            this.SelectedNodesLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.DisplayNameCH});
            this.SelectedNodesLV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SelectedNodesLV.FullRowSelect = true;
            this.SelectedNodesLV.HideSelection = false;
            this.SelectedNodesLV.Location = new System.Drawing.Point(3, 3);
            this.SelectedNodesLV.Name = "SelectedNodesLV";
            this.SelectedNodesLV.Size = new System.Drawing.Size(423, 303);
            this.SelectedNodesLV.TabIndex = 0;
            this.SelectedNodesLV.UseCompatibleStateImageBehavior = false;
            this.SelectedNodesLV.View = System.Windows.Forms.View.Details;
            this.SelectedNodesLV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectedNodesLV_KeyDown);
            // 
            // DisplayNameCH
            // 
            this.DisplayNameCH.Text = "Name";
            this.DisplayNameCH.Width = 250;
            // 
            // CancelBT
            // 
            this.CancelBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBT.Location = new System.Drawing.Point(683, 368);
            this.CancelBT.Name = "CancelBT";
            this.CancelBT.Size = new System.Drawing.Size(75, 25);
            this.CancelBT.TabIndex = 3;
            this.CancelBT.Text = "Cancel";
            this.CancelBT.UseVisualStyleBackColor = true;
            this.CancelBT.Click += new System.EventHandler(this.CancelBT_Click);
            // 
            // OkBT
            // 
            this.OkBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkBT.Location = new System.Drawing.Point(592, 368);
            this.OkBT.Name = "OkBT";
            this.OkBT.Size = new System.Drawing.Size(75, 25);
            this.OkBT.TabIndex = 2;
            this.OkBT.Text = "OK";
            this.OkBT.UseVisualStyleBackColor = true;
            this.OkBT.Click += new System.EventHandler(this.OkBT_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusSL});
            this.statusStrip1.Location = new System.Drawing.Point(0, 398);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(770, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusSL
            // 
            this.StatusSL.Name = "StatusSL";
            this.StatusSL.Size = new System.Drawing.Size(94, 17);
            this.StatusSL.Text = "Status comment";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Group Name:";
            // 
            // GroupNameTB
            // 
            this.GroupNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupNameTB.Location = new System.Drawing.Point(85, 4);
            this.GroupNameTB.Name = "GroupNameTB";
            this.GroupNameTB.ReadOnly = true;
            this.GroupNameTB.Size = new System.Drawing.Size(681, 20);
            this.GroupNameTB.TabIndex = 1;
            // 
            // nodeTextBox1
            // 
            this.nodeTextBox1.IncrementalSearchEnabled = true;
            this.nodeTextBox1.LeftMargin = 3;
            this.nodeTextBox1.ParentColumn = null;
            // 
            // nodeCheckBox1
            // 
            this.nodeCheckBox1.LeftMargin = 0;
            this.nodeCheckBox1.ParentColumn = null;
            // 
            // BrowseNodesDlg
            // 
            this.AcceptButton = this.OkBT;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(770, 420);
            this.Controls.Add(this.GroupNameTB);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.OkBT);
            this.Controls.Add(this.CancelBT);
            this.Controls.Add(this.splitContainer1);
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(284, 297);
            this.Name = "BrowseNodesDlg";
            this.ShowIcon = false;
            this.Text = "Configure Data Domains";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BrowseNodesDlg_FormClosing);
            this.Load += new System.EventHandler(this.BrowseNodesDlg_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.NodesTC.ResumeLayout(false);
            this.NodeTP.ResumeLayout(false);
            this.AttributeTC.ResumeLayout(false);
            this.ConfigureNodeTP.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabControl NodesTC;
        private System.Windows.Forms.TabPage NodeTP;
        private System.Windows.Forms.TabControl AttributeTC;
        private System.Windows.Forms.TabPage ConfigureNodeTP;
        private System.Windows.Forms.ListView SelectedNodesLV;
        private System.Windows.Forms.Button CancelBT;
        private System.Windows.Forms.Button OkBT;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusSL;
        private System.Windows.Forms.ColumnHeader DisplayNameCH;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox GroupNameTB;
        private MultipleSelectTreeView BrowseList;
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox1;
        private Aga.Controls.Tree.NodeControls.NodeCheckBox nodeCheckBox1;
    }
}
