namespace Plugin_OPCUA
{
    partial class BrowseListControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.BrowseNodesTV = new Aga.Controls.Tree.TreeViewAdv();
            this.nodeTextBox1 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeCheckBox1 = new Aga.Controls.Tree.NodeControls.NodeCheckBox();
            this.SuspendLayout();
            // 
            // BrowseNodesTV
            // 
            this.BrowseNodesTV.BackColor = System.Drawing.SystemColors.Window;
            this.BrowseNodesTV.DefaultToolTipProvider = null;
            this.BrowseNodesTV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BrowseNodesTV.DragDropMarkColor = System.Drawing.Color.Black;
            this.BrowseNodesTV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BrowseNodesTV.LineColor = System.Drawing.SystemColors.ControlDark;
            this.BrowseNodesTV.LoadOnDemand = true;
            this.BrowseNodesTV.Location = new System.Drawing.Point(0, 0);
            this.BrowseNodesTV.Model = null;
            this.BrowseNodesTV.Name = "BrowseNodesTV";
            this.BrowseNodesTV.NodeControls.Add(this.nodeCheckBox1);
            this.BrowseNodesTV.NodeControls.Add(this.nodeTextBox1);
            this.BrowseNodesTV.SelectedNode = null;
            this.BrowseNodesTV.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.BrowseNodesTV.Size = new System.Drawing.Size(303, 247);
            this.BrowseNodesTV.TabIndex = 0;
            this.BrowseNodesTV.Expanding += new System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs>(this.BrowseNodesTV_Expanding);
            // 
            // nodeTextBox1
            // 
            this.nodeTextBox1.DataPropertyName = "Text";
            this.nodeTextBox1.IncrementalSearchEnabled = true;
            this.nodeTextBox1.LeftMargin = 3;
            this.nodeTextBox1.ParentColumn = null;
            // 
            // nodeCheckBox1
            // 
            this.nodeCheckBox1.DataPropertyName = "CheckState";
            this.nodeCheckBox1.EditEnabled = true;
            this.nodeCheckBox1.LeftMargin = 0;
            this.nodeCheckBox1.ParentColumn = null;
            // 
            // BrowseListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BrowseNodesTV);
            this.Name = "BrowseListControl";
            this.Size = new System.Drawing.Size(303, 247);
            this.ResumeLayout(false);
        }

        #endregion

        private Aga.Controls.Tree.TreeViewAdv BrowseNodesTV;
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox1;
        private Aga.Controls.Tree.NodeControls.NodeCheckBox nodeCheckBox1;
    }
}
