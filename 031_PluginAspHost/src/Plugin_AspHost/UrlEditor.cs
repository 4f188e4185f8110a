/*
 * Small dialog that edits a target URL, a handler DLL path and a handler class name. SetUrl fills
 * both the properties and the text boxes, and only the OK click copies the edited text back into
 * the properties. Cancel leaves the values given to SetUrl in place.
 */
using System;
using System.Windows.Forms;

namespace Plugin_AspHost
{
	/// <summary>
	/// Summary description for UrlEditor.
	/// </summary>
	public class UrlEditor : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox TBUrl;
		private System.Windows.Forms.TextBox TBFilename;
		private System.Windows.Forms.Button BOpenFile;
		private System.Windows.Forms.Button BOK;
		private System.Windows.Forms.Button BCancel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox TBClassName;

		public string Url { get; set; }
		public string Filename { get; set; }
		public string Classname { get; set; }

		public UrlEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void SetUrl( string url, string filename, string classname )
		{
			this.Url = url;
			this.Filename = filename;
			this.Classname = classname;
			
			TBClassName.Text = classname;
			TBFilename.Text = filename;
			TBUrl.Text = url;
		}
		
		/// <summary>
		/// Only the filename text box changes here; the Filename property is updated when OK is
		/// clicked.
		/// </summary>
		private void BOpenFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog of = new OpenFileDialog();
			of.DefaultExt = ".dll";
			of.CheckFileExists = true;
			of.CheckPathExists = true;
			of.AddExtension = true;
			of.Filter = "Application Extensions (.dll)|*.dll|All Files|*.*";
			of.Multiselect = false;
			
			if ( of.ShowDialog() == DialogResult.OK )
			{
				TBFilename.Text = of.FileName;
			}
		}

		/// <summary>
		/// Runs before the dialog closes with OK, because the button's DialogResult is set to OK.
		/// </summary>
		private void BOK_Click(object sender, System.EventArgs e)
		{
			Url = TBUrl.Text;
			Filename = TBFilename.Text;
			Classname = TBClassName.Text;
		}

		/// <summary>
		/// The Cancel button's DialogResult closes the dialog; nothing is copied back.
		/// </summary>
		private void BCancel_Click(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on explicit disposal, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.TBUrl = new System.Windows.Forms.TextBox();
			this.TBFilename = new System.Windows.Forms.TextBox();
			this.BOpenFile = new System.Windows.Forms.Button();
			this.BOK = new System.Windows.Forms.Button();
			this.BCancel = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.TBClassName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(66, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Target URL:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 43);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Handler DLL:";
			// 
			// TBUrl
			// 
			this.TBUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
			this.TBUrl.Location = new System.Drawing.Point(104, 12);
			this.TBUrl.Name = "TBUrl";
			this.TBUrl.Size = new System.Drawing.Size(422, 20);
			this.TBUrl.TabIndex = 1;
			// 
			// TBFilename
			// 
			this.TBFilename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
			this.TBFilename.Location = new System.Drawing.Point(104, 38);
			this.TBFilename.Name = "TBFilename";
			this.TBFilename.Size = new System.Drawing.Size(422, 20);
			this.TBFilename.TabIndex = 1;
			// 
			// BOpenFile
			// 
			this.BOpenFile.Location = new System.Drawing.Point(532, 38);
			this.BOpenFile.Name = "BOpenFile";
			this.BOpenFile.Size = new System.Drawing.Size(28, 23);
			this.BOpenFile.TabIndex = 2;
			this.BOpenFile.Text = "...";
			this.BOpenFile.UseVisualStyleBackColor = true;
			this.BOpenFile.Click += new System.EventHandler(this.BOpenFile_Click);
			// 
			// BOK
			// 
			this.BOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));		 
			this.BOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BOK.Location = new System.Drawing.Point(404, 97);
			this.BOK.Name = "BOK";
			this.BOK.Size = new System.Drawing.Size(75, 23);
			this.BOK.TabIndex = 3;
			this.BOK.Text = "OK";
			this.BOK.UseVisualStyleBackColor = true;
			this.BOK.Click += new System.EventHandler(this.BOK_Click);
			// 
			// BCancel
			// 
			this.BCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));		 
			this.BCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BCancel.Location = new System.Drawing.Point(485, 97);
			this.BCancel.Name = "BCancel";
			this.BCancel.Size = new System.Drawing.Size(75, 23);
			this.BCancel.TabIndex = 3;
			this.BCancel.Text = "Cancel";
			this.BCancel.UseVisualStyleBackColor = true;
			this.BCancel.Click += new System.EventHandler(this.BCancel_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(101, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(106, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Handler Class Name:";
			// 
			// TBClassName
			// 
			this.TBClassName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
			this.TBClassName.Location = new System.Drawing.Point(230, 65);
			this.TBClassName.Name = "TBClassName";
			this.TBClassName.Size = new System.Drawing.Size(296, 20);
			this.TBClassName.TabIndex = 1;
			// 
			// UrlEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(572, 132);
			this.Controls.Add(this.BCancel);
			this.Controls.Add(this.BOK);
			this.Controls.Add(this.BOpenFile);
			this.Controls.Add(this.TBClassName);
			this.Controls.Add(this.TBFilename);
			this.Controls.Add(this.TBUrl);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = FormBorderStyle.Fixed3D;
			this.Name = "UrlEditor";
			this.Text = "Configure URL";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
