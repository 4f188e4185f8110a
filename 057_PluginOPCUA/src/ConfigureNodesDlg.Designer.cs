namespace Plugin_OPCUA
{
  partial class ConfigureNodesDlg
  {
    /// <summary>
    /// 必要なデザイナー変数です。
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ　リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region コンポーネント デザイナーで生成されたコード

    /// <summary>
    /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディターで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureNodesDlg));
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.NodesTC = new System.Windows.Forms.TabControl();
      this.NodeTP = new System.Windows.Forms.TabPage();
      this.BrowseNodesTV = new Plugin_OPCUA.BrowseListControl();
      this.AttributeTC = new System.Windows.Forms.TabControl();
      this.ConfigureNodeTP = new System.Windows.Forms.TabPage();
      this.RemoveSelectedBT = new System.Windows.Forms.Button();
      this.SelectedNodesLV = new System.Windows.Forms.ListView();
      this.SelectNodes_DisplayNameCH = new System.Windows.Forms.ColumnHeader();
      this.SelectNodes_NodeIdCH = new System.Windows.Forms.ColumnHeader();
      this.BrowseNodes_NameCH = new System.Windows.Forms.ColumnHeader();
      this.BrowseNodes_NodeIdCH = new System.Windows.Forms.ColumnHeader();
      this.BrowseNodes_NodeTypeCH = new System.Windows.Forms.ColumnHeader();
      this.NodeImageList = new System.Windows.Forms.ImageList(this.components);
      this.fromColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.CancelBT = new System.Windows.Forms.Button();
      this.OkBT = new System.Windows.Forms.Button();
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.StatusSL = new System.Windows.Forms.ToolStripStatusLabel();
      this.label1 = new System.Windows.Forms.Label();
      this.EndpointUriTB = new System.Windows.Forms.TextBox();
      this.SelectVariableOnlyCB = new System.Windows.Forms.CheckBox();
      this.SelectAllChildrenCB = new System.Windows.Forms.CheckBox();
      this.DynamicItemsGB = new System.Windows.Forms.GroupBox();
      this.CopyItemCB = new System.Windows.Forms.CheckBox();
      this.DynamicItemsApplyBT = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.LocalPointNameTB = new System.Windows.Forms.TextBox();
      this.TargetNodeIdTB = new System.Windows.Forms.TextBox();
      this.DelimiterCB = new System.Windows.Forms.ComboBox();
      this.RecongizeDelimiterCB = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.NodesTC.SuspendLayout();
      this.NodeTP.SuspendLayout();
      this.AttributeTC.SuspendLayout();
      this.ConfigureNodeTP.SuspendLayout();
      this.statusStrip1.SuspendLayout();
      this.DynamicItemsGB.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.Location = new System.Drawing.Point(0, 27);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Panel1.Controls.Add(this.NodesTC);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.AttributeTC);
      this.splitContainer1.Size = new System.Drawing.Size(882, 358);
      this.splitContainer1.SplitterDistance = 410;
      this.splitContainer1.TabIndex = 2;
      // 
      // NodesTC
      // 
      this.NodesTC.Controls.Add(this.NodeTP);
      this.NodesTC.Dock = System.Windows.Forms.DockStyle.Fill;
      this.NodesTC.Location = new System.Drawing.Point(0, 0);
      this.NodesTC.Name = "NodesTC";
      this.NodesTC.SelectedIndex = 0;
      this.NodesTC.Size = new System.Drawing.Size(410, 358);
      this.NodesTC.TabIndex = 0;
      // 
      // NodeTP
      // 
      this.NodeTP.Controls.Add(this.BrowseNodesTV);
      this.NodeTP.Location = new System.Drawing.Point(4, 22);
      this.NodeTP.Name = "NodeTP";
      this.NodeTP.Padding = new System.Windows.Forms.Padding(3);
      this.NodeTP.Size = new System.Drawing.Size(402, 332);
      this.NodeTP.TabIndex = 0;
      this.NodeTP.Text = "Nodes:";
      this.NodeTP.UseVisualStyleBackColor = true;
      // 
      // BrowseNodesTV
      // 
      this.BrowseNodesTV.CheckBoxes = true;
      this.BrowseNodesTV.Dock = System.Windows.Forms.DockStyle.Fill;
      this.BrowseNodesTV.Location = new System.Drawing.Point(3, 3);
      this.BrowseNodesTV.Name = "BrowseNodesTV";
      this.BrowseNodesTV.Size = new System.Drawing.Size(396, 326);
      this.BrowseNodesTV.TabIndex = 0;
      this.BrowseNodesTV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.BrowseNodesTV_AfterSelect);
      // 
      // AttributeTC
      // 
      this.AttributeTC.Controls.Add(this.ConfigureNodeTP);
      this.AttributeTC.Dock = System.Windows.Forms.DockStyle.Fill;
      this.AttributeTC.Location = new System.Drawing.Point(0, 0);
      this.AttributeTC.Name = "AttributeTC";
      this.AttributeTC.SelectedIndex = 0;
      this.AttributeTC.Size = new System.Drawing.Size(468, 358);
      this.AttributeTC.TabIndex = 0;
      // 
      // ConfigureNodeTP
      // 
      this.ConfigureNodeTP.Controls.Add(this.RemoveSelectedBT);
      this.ConfigureNodeTP.Controls.Add(this.SelectedNodesLV);
      this.ConfigureNodeTP.Location = new System.Drawing.Point(4, 22);
      this.ConfigureNodeTP.Name = "ConfigureNodeTP";
      this.ConfigureNodeTP.Padding = new System.Windows.Forms.Padding(3);
      this.ConfigureNodeTP.Size = new System.Drawing.Size(460, 332);
      this.ConfigureNodeTP.TabIndex = 0;
      this.ConfigureNodeTP.Text = "Selected Nodes:";
      this.ConfigureNodeTP.UseVisualStyleBackColor = true;
      // 
      // RemoveSelectedBT
      // 
      this.RemoveSelectedBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.RemoveSelectedBT.Location = new System.Drawing.Point(286, 301);
      this.RemoveSelectedBT.Name = "RemoveSelectedBT";
      this.RemoveSelectedBT.Size = new System.Drawing.Size(166, 25);
      this.RemoveSelectedBT.TabIndex = 8;
      this.RemoveSelectedBT.Text = "Remove Selected Items";
      this.RemoveSelectedBT.UseVisualStyleBackColor = true;
      this.RemoveSelectedBT.Click += new System.EventHandler(this.RemoveSelectedBT_Click);
      // 
      // SelectedNodesLV
      // 
      this.SelectedNodesLV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.SelectedNodesLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.SelectNodes_DisplayNameCH,
            this.SelectNodes_NodeIdCH});
      this.SelectedNodesLV.FullRowSelect = true;
      this.SelectedNodesLV.HideSelection = false;
      this.SelectedNodesLV.Location = new System.Drawing.Point(3, 3);
      this.SelectedNodesLV.Name = "SelectedNodesLV";
      this.SelectedNodesLV.Size = new System.Drawing.Size(454, 292);
      this.SelectedNodesLV.TabIndex = 0;
      this.SelectedNodesLV.UseCompatibleStateImageBehavior = false;
      this.SelectedNodesLV.View = System.Windows.Forms.View.Details;
      this.SelectedNodesLV.SelectedIndexChanged += new System.EventHandler(this.SelectedNodesLV_SelectedIndexChanged);
      this.SelectedNodesLV.Click += new System.EventHandler(this.SelectedNodesLV_Click);
      this.SelectedNodesLV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectedNodesLV_KeyDown);
      // 
      // SelectNodes_DisplayNameCH
      // 
      this.SelectNodes_DisplayNameCH.Text = "Name";
      this.SelectNodes_DisplayNameCH.Width = 207;
      // 
      // SelectNodes_NodeIdCH
      // 
      this.SelectNodes_NodeIdCH.Text = "NodeId";
      this.SelectNodes_NodeIdCH.Width = 250;
      // 
      // BrowseNodes_NameCH
      // 
      this.BrowseNodes_NameCH.Text = "Name";
      this.BrowseNodes_NameCH.Width = 197;
      // 
      // BrowseNodes_NodeIdCH
      // 
      this.BrowseNodes_NodeIdCH.Text = "NodeId";
      this.BrowseNodes_NodeIdCH.Width = 120;
      // 
      // BrowseNodes_NodeTypeCH
      // 
      this.BrowseNodes_NodeTypeCH.Text = "NodeType";
      this.BrowseNodes_NodeTypeCH.Width = 64;
      // 
      // NodeImageList
      // 
      this.NodeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("NodeImageList.ImageStream")));
      this.NodeImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.NodeImageList.Images.SetKeyName(0, "unknown.png");
      this.NodeImageList.Images.SetKeyName(1, "object_node.png");
      this.NodeImageList.Images.SetKeyName(2, "folder_node.png");
      this.NodeImageList.Images.SetKeyName(3, "variable_node.png");
      this.NodeImageList.Images.SetKeyName(4, "property_node.png");
      // 
      // fromColumn
      // 
      this.fromColumn.FillWeight = 50F;
      this.fromColumn.HeaderText = "NodeId";
      this.fromColumn.Name = "fromColumn";
      this.fromColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // CancelBT
      // 
      this.CancelBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.CancelBT.Location = new System.Drawing.Point(795, 554);
      this.CancelBT.Name = "CancelBT";
      this.CancelBT.Size = new System.Drawing.Size(75, 25);
      this.CancelBT.TabIndex = 8;
      this.CancelBT.Text = "Cancel";
      this.CancelBT.UseVisualStyleBackColor = true;
      this.CancelBT.Click += new System.EventHandler(this.CancelBT_Click);
      // 
      // OkBT
      // 
      this.OkBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.OkBT.Location = new System.Drawing.Point(704, 554);
      this.OkBT.Name = "OkBT";
      this.OkBT.Size = new System.Drawing.Size(75, 25);
      this.OkBT.TabIndex = 7;
      this.OkBT.Text = "OK";
      this.OkBT.UseVisualStyleBackColor = true;
      this.OkBT.Click += new System.EventHandler(this.OkBT_Click);
      // 
      // statusStrip1
      // 
      this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusSL});
      this.statusStrip1.Location = new System.Drawing.Point(0, 584);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.Size = new System.Drawing.Size(882, 22);
      this.statusStrip1.TabIndex = 5;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // StatusSL
      // 
      this.StatusSL.Name = "StatusSL";
      this.StatusSL.Size = new System.Drawing.Size(836, 17);
      this.StatusSL.Spring = true;
      this.StatusSL.Text = "Status comment";
      this.StatusSL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(5, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(77, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Endpoint URL:";
      // 
      // EndpointUriTB
      // 
      this.EndpointUriTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.EndpointUriTB.Location = new System.Drawing.Point(104, 3);
      this.EndpointUriTB.Name = "EndpointUriTB";
      this.EndpointUriTB.ReadOnly = true;
      this.EndpointUriTB.Size = new System.Drawing.Size(774, 20);
      this.EndpointUriTB.TabIndex = 1;
      this.EndpointUriTB.TabStop = false;
      // 
      // SelectVariableOnlyCB
      // 
      this.SelectVariableOnlyCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.SelectVariableOnlyCB.AutoSize = true;
      this.SelectVariableOnlyCB.Location = new System.Drawing.Point(11, 389);
      this.SelectVariableOnlyCB.Name = "SelectVariableOnlyCB";
      this.SelectVariableOnlyCB.Size = new System.Drawing.Size(165, 17);
      this.SelectVariableOnlyCB.TabIndex = 3;
      this.SelectVariableOnlyCB.Text = "Select only value type nodes.";
      this.SelectVariableOnlyCB.UseVisualStyleBackColor = true;
      this.SelectVariableOnlyCB.CheckedChanged += new System.EventHandler(this.SelectVariableOnlyCB_CheckedChanged);
      // 
      // SelectAllChildrenCB
      // 
      this.SelectAllChildrenCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.SelectAllChildrenCB.AutoSize = true;
      this.SelectAllChildrenCB.Location = new System.Drawing.Point(198, 389);
      this.SelectAllChildrenCB.Name = "SelectAllChildrenCB";
      this.SelectAllChildrenCB.Size = new System.Drawing.Size(199, 17);
      this.SelectAllChildrenCB.TabIndex = 3;
      this.SelectAllChildrenCB.Text = "Select all children of selected nodes.";
      this.SelectAllChildrenCB.UseVisualStyleBackColor = true;
      this.SelectAllChildrenCB.Visible = false;
      // 
      // DynamicItemsGB
      // 
      this.DynamicItemsGB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.DynamicItemsGB.Controls.Add(this.CopyItemCB);
      this.DynamicItemsGB.Controls.Add(this.DynamicItemsApplyBT);
      this.DynamicItemsGB.Controls.Add(this.label3);
      this.DynamicItemsGB.Controls.Add(this.label2);
      this.DynamicItemsGB.Controls.Add(this.LocalPointNameTB);
      this.DynamicItemsGB.Controls.Add(this.TargetNodeIdTB);
      this.DynamicItemsGB.Controls.Add(this.DelimiterCB);
      this.DynamicItemsGB.Controls.Add(this.RecongizeDelimiterCB);
      this.DynamicItemsGB.Location = new System.Drawing.Point(4, 418);
      this.DynamicItemsGB.Name = "DynamicItemsGB";
      this.DynamicItemsGB.Size = new System.Drawing.Size(874, 129);
      this.DynamicItemsGB.TabIndex = 4;
      this.DynamicItemsGB.TabStop = false;
      this.DynamicItemsGB.Text = "Dynamic Items";
      // 
      // CopyItemCB
      // 
      this.CopyItemCB.AutoSize = true;
      this.CopyItemCB.Checked = true;
      this.CopyItemCB.CheckState = System.Windows.Forms.CheckState.Checked;
      this.CopyItemCB.Location = new System.Drawing.Point(40, 76);
      this.CopyItemCB.Name = "CopyItemCB";
      this.CopyItemCB.Size = new System.Drawing.Size(152, 17);
      this.CopyItemCB.TabIndex = 6;
      this.CopyItemCB.Text = "Copy names from selection";
      this.CopyItemCB.UseVisualStyleBackColor = true;
      // 
      // DynamicItemsApplyBT
      // 
      this.DynamicItemsApplyBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.DynamicItemsApplyBT.Location = new System.Drawing.Point(791, 44);
      this.DynamicItemsApplyBT.Name = "DynamicItemsApplyBT";
      this.DynamicItemsApplyBT.Size = new System.Drawing.Size(75, 25);
      this.DynamicItemsApplyBT.TabIndex = 7;
      this.DynamicItemsApplyBT.Text = "Apply";
      this.DynamicItemsApplyBT.UseVisualStyleBackColor = true;
      this.DynamicItemsApplyBT.Click += new System.EventHandler(this.DynamicItemsApplyBT_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(8, 50);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(94, 13);
      this.label3.TabIndex = 4;
      this.label3.Text = "Local Point Name:";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(8, 23);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(79, 13);
      this.label2.TabIndex = 0;
      this.label2.Text = "Target NodeId:";
      // 
      // LocalPointNameTB
      // 
      this.LocalPointNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.LocalPointNameTB.ForeColor = System.Drawing.SystemColors.WindowText;
      this.LocalPointNameTB.Location = new System.Drawing.Point(140, 47);
      this.LocalPointNameTB.Name = "LocalPointNameTB";
      this.LocalPointNameTB.Size = new System.Drawing.Size(635, 20);
      this.LocalPointNameTB.TabIndex = 5;
      // 
      // TargetNodeIdTB
      // 
      this.TargetNodeIdTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.TargetNodeIdTB.ForeColor = System.Drawing.SystemColors.WindowText;
      this.TargetNodeIdTB.Location = new System.Drawing.Point(140, 20);
      this.TargetNodeIdTB.Name = "TargetNodeIdTB";
      this.TargetNodeIdTB.Size = new System.Drawing.Size(635, 20);
      this.TargetNodeIdTB.TabIndex = 1;
      // 
      // DelimiterCB
      // 
      this.DelimiterCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.DelimiterCB.FormattingEnabled = true;
      this.DelimiterCB.Items.AddRange(new object[] {
            ".",
            ",",
            "/",
            ";",
            @"\"});
      this.DelimiterCB.Location = new System.Drawing.Point(324, 98);
      this.DelimiterCB.Name = "DelimiterCB";
      this.DelimiterCB.Size = new System.Drawing.Size(46, 21);
      this.DelimiterCB.TabIndex = 6;
      this.DelimiterCB.Text = ".";
      // 
      // RecongizeDelimiterCB
      // 
      this.RecongizeDelimiterCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.RecongizeDelimiterCB.AutoSize = true;
      this.RecongizeDelimiterCB.Checked = true;
      this.RecongizeDelimiterCB.CheckState = System.Windows.Forms.CheckState.Checked;
      this.RecongizeDelimiterCB.Location = new System.Drawing.Point(40, 100);
      this.RecongizeDelimiterCB.Name = "RecongizeDelimiterCB";
      this.RecongizeDelimiterCB.Size = new System.Drawing.Size(223, 17);
      this.RecongizeDelimiterCB.TabIndex = 5;
      this.RecongizeDelimiterCB.Text = "Recognize branch delimiter in point name:";
      this.RecongizeDelimiterCB.UseVisualStyleBackColor = true;
      // 
      // ConfigureNodesDlg
      // 
      this.AcceptButton = this.OkBT;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(882, 606);
      this.Controls.Add(this.SelectAllChildrenCB);
      this.Controls.Add(this.SelectVariableOnlyCB);
      this.Controls.Add(this.EndpointUriTB);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.statusStrip1);
      this.Controls.Add(this.OkBT);
      this.Controls.Add(this.CancelBT);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.DynamicItemsGB);
      this.Location = new System.Drawing.Point(0, 0);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(606, 297);
      this.Name = "ConfigureNodesDlg";
      this.ShowIcon = false;
      this.Text = "Configure Nodes";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigureNodesDlg_FormClosing);
      this.Load += new System.EventHandler(this.ConfigureNodesDlg_Load);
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
      this.DynamicItemsGB.ResumeLayout(false);
      this.DynamicItemsGB.PerformLayout();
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
    private System.Windows.Forms.ColumnHeader SelectNodes_DisplayNameCH;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox EndpointUriTB;
    private System.Windows.Forms.CheckBox SelectVariableOnlyCB;
    private System.Windows.Forms.CheckBox SelectAllChildrenCB;
    private System.Windows.Forms.GroupBox DynamicItemsGB;
    private System.Windows.Forms.TextBox TargetNodeIdTB;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox LocalPointNameTB;
    private System.Windows.Forms.Button DynamicItemsApplyBT;
    private System.Windows.Forms.ComboBox DelimiterCB;
    private System.Windows.Forms.CheckBox RecongizeDelimiterCB;
    private System.Windows.Forms.CheckBox CopyItemCB;
    private System.Windows.Forms.ColumnHeader SelectNodes_NodeIdCH;
    private System.Windows.Forms.DataGridViewTextBoxColumn fromColumn;
    private System.Windows.Forms.ColumnHeader BrowseNodes_NameCH;
    private System.Windows.Forms.ImageList NodeImageList;
    private System.Windows.Forms.ColumnHeader BrowseNodes_NodeIdCH;
    private System.Windows.Forms.ColumnHeader BrowseNodes_NodeTypeCH;
    private BrowseListControl BrowseNodesTV;
    private System.Windows.Forms.Button RemoveSelectedBT;
  }
}
