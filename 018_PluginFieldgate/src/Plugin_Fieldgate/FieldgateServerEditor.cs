/*
 * A dialog that shows a Fieldgate server specification for editing and hands back an edited copy.
 * The caller sets ServerSpec to fill the text boxes, shows the form modally, and reads ServerSpec
 * again after OK, which closes the dialog through its DialogResult.
 */
using System;
using Plugin;
using System.Windows.Forms;
using System.Net.Sockets;

namespace Plugin_Fieldgate
{
	/// <summary>
	/// Summary description for FieldgateServerEditor.
	/// </summary>
	public class FieldgateServerEditor : System.Windows.Forms.Form
	{
		private FieldgateServerSpec _spec;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox hostnameBox;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TextBox portBox;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.TextBox nameBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox csvBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox broadcastBox;
		private System.Windows.Forms.Label label17;

		/// <summary>
		/// A null value is stored, but the boxes keep their designer placeholder text.
		/// </summary>
		public FieldgateServerSpec ServerSpec
		{
			get { return _spec; }
			set
			{
				_spec = value;
				if (value != null)
				{
					nameBox.Text = value.Name;
					hostnameBox.Text = value.HostName;
					portBox.Text = value.Port;
					csvBox.Text = value.Description;
				}
			}
		}
		
		public FieldgateServerEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds a new spec instead of changing the one passed in, so the caller's original object
		/// is never changed. ConfigName and ConfigIndex are copied from the current ServerSpec, so
		/// ServerSpec must be set before OK is clicked. Port stays as the raw text from its box.
		/// </summary>
		private void OK_Click(object sender, System.EventArgs e)
		{
			FieldgateServerSpec spec = new FieldgateServerSpec();

			spec.Name = nameBox.Text;
			spec.HostName = hostnameBox.Text;
			spec.Port = portBox.Text;
			spec.Description = csvBox.Text;

			spec.ConfigName = this.ServerSpec.ConfigName;
			spec.ConfigIndex = this.ServerSpec.ConfigIndex;

			_spec = spec;
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label18 = new System.Windows.Forms.Label();
			this.hostnameBox = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.portBox = new System.Windows.Forms.TextBox();
			this.Cancel = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.nameBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.csvBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.broadcastBox = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label18
			// 
			this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label18.Location = new System.Drawing.Point(24, 136);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(96, 16);
			this.label18.TabIndex = 2;
			this.label18.Text = "敘諫 浸:";
			this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// hostnameBox
			// 
			this.hostnameBox.Location = new System.Drawing.Point(136, 128);
			this.hostnameBox.Name = "hostnameBox";
			this.hostnameBox.Size = new System.Drawing.Size(184, 20);
			this.hostnameBox.TabIndex = 3;
			this.hostnameBox.Text = "textBox1";
			// 
			// label19
			// 
			this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label19.Location = new System.Drawing.Point(8, 168);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(112, 16);
			this.label19.TabIndex = 4;
			this.label19.Text = "戎糾 uÁ檢:";
			this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// portBox
			// 
			this.portBox.Location = new System.Drawing.Point(136, 160);
			this.portBox.Name = "portBox";
			this.portBox.Size = new System.Drawing.Size(64, 20);
			this.portBox.TabIndex = 5;
			this.portBox.Text = "textBox1";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.Cancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Cancel.Location = new System.Drawing.Point(244, 196);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(76, 20);
			this.Cancel.TabIndex = 7;
			this.Cancel.Text = "在丙Á濼袍";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.OK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.OK.Location = new System.Drawing.Point(144, 196);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(76, 20);
			this.OK.TabIndex = 6;
			this.OK.Text = "兄橶";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// nameBox
			// 
			this.nameBox.Location = new System.Drawing.Point(136, 96);
			this.nameBox.Name = "nameBox";
			this.nameBox.Size = new System.Drawing.Size(184, 20);
			this.nameBox.TabIndex = 1;
			this.nameBox.Text = "textBox1";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(24, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "燭餒:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// csvBox
			// 
			this.csvBox.Location = new System.Drawing.Point(136, 12);
			this.csvBox.Multiline = true;
			this.csvBox.Name = "csvBox";
			this.csvBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.csvBox.Size = new System.Drawing.Size(184, 76);
			this.csvBox.TabIndex = 9;
			this.csvBox.Text = "textBox1";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(32, 28);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 10;
			this.label2.Text = "⑨ 烹";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// broadcastBox
			// 
			this.broadcastBox.Location = new System.Drawing.Point(256, 160);
			this.broadcastBox.Name = "broadcastBox";
			this.broadcastBox.Size = new System.Drawing.Size(64, 20);
			this.broadcastBox.TabIndex = 8;
			// 
			// label17
			// 
			this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label17.Location = new System.Drawing.Point(200, 168);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(56, 16);
			this.label17.TabIndex = 11;
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// FieldgateServerEditor
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(336, 222);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.csvBox);
			this.Controls.Add(this.nameBox);
			this.Controls.Add(this.broadcastBox);
			this.Controls.Add(this.portBox);
			this.Controls.Add(this.label19);
			this.Controls.Add(this.hostnameBox);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.label18);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FieldgateServerEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "觝瞅! Fieldgate 拎豭 こ撲";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
