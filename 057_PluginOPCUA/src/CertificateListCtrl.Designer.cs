namespace Plugin_OPCUA {
	partial class CertificateListCtrl {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateListCtrl));
			this.PopupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ImportMI = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ViewMI = new System.Windows.Forms.ToolStripMenuItem();
			this.DeleteMI = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.RejectMI = new System.Windows.Forms.ToolStripMenuItem();
			this.AcceptMI = new System.Windows.Forms.ToolStripMenuItem();
			this.GlobalAcceptMI = new System.Windows.Forms.ToolStripMenuItem();
			this.PopupMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// ItemsLV
			// 
			this.ItemsLV.ContextMenuStrip = this.PopupMenu;
			resources.ApplyResources(this.ItemsLV, "ItemsLV");
			this.ItemsLV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ItemsLV_KeyDown);
			// 
			// PopupMenu
			// 
			this.PopupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.ImportMI,
			this.toolStripSeparator2,
			this.ViewMI,
			this.DeleteMI,
			this.toolStripSeparator1,
			this.RejectMI,
			this.AcceptMI,
			this.GlobalAcceptMI});
			this.PopupMenu.Name = "PopupMenu";
			resources.ApplyResources(this.PopupMenu, "PopupMenu");
			// 
			// ImportMI
			// 
			this.ImportMI.Name = "ImportMI";
			resources.ApplyResources(this.ImportMI, "ImportMI");
			this.ImportMI.Click += new System.EventHandler(this.ImportMI_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// ViewMI
			// 
			this.ViewMI.Name = "ViewMI";
			resources.ApplyResources(this.ViewMI, "ViewMI");
			this.ViewMI.Click += new System.EventHandler(this.ViewMI_Click);
			// 
			// DeleteMI
			// 
			this.DeleteMI.Name = "DeleteMI";
			resources.ApplyResources(this.DeleteMI, "DeleteMI");
			this.DeleteMI.Click += new System.EventHandler(this.DeleteMI_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// RejectMI
			// 
			this.RejectMI.Name = "RejectMI";
			resources.ApplyResources(this.RejectMI, "RejectMI");
			this.RejectMI.Click += new System.EventHandler(this.RejectMI_Click);
			// 
			// AcceptMI
			// 
			this.AcceptMI.Name = "AcceptMI";
			resources.ApplyResources(this.AcceptMI, "AcceptMI");
			this.AcceptMI.Click += new System.EventHandler(this.AcceptMI_Click);
			// 
			// GlobalAcceptMI
			// 
			this.GlobalAcceptMI.Name = "GlobalAcceptMI";
			resources.ApplyResources(this.GlobalAcceptMI, "GlobalAcceptMI");
			this.GlobalAcceptMI.Click += new System.EventHandler(this.GlobalAcceptMI_Click);
			// 
			// CertificateListCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "CertificateListCtrl";
			this.Controls.SetChildIndex(this.ItemsLV, 0);
			this.PopupMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ContextMenuStrip PopupMenu;
		private System.Windows.Forms.ToolStripMenuItem ViewMI;
		private System.Windows.Forms.ToolStripMenuItem DeleteMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem ImportMI;
		private System.Windows.Forms.ToolStripMenuItem AcceptMI;
		private System.Windows.Forms.ToolStripMenuItem RejectMI;
		private System.Windows.Forms.ToolStripMenuItem GlobalAcceptMI;
	}
}
