namespace Plugin_QuickTrend {
	partial class QuickTrendConfigPanel {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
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
			this.BOpenQuickTrend = new System.Windows.Forms.Button();
			this.BOpenSciChart = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// BOpenQuickTrend
			// 
			this.BOpenQuickTrend.Location = new System.Drawing.Point(16, 13);
			this.BOpenQuickTrend.Name = "BOpenQuickTrend";
			this.BOpenQuickTrend.Size = new System.Drawing.Size(170, 23);
			this.BOpenQuickTrend.TabIndex = 3;
			this.BOpenQuickTrend.Text = "Open QuickTrend";
			this.BOpenQuickTrend.UseVisualStyleBackColor = true;
			this.BOpenQuickTrend.Click += new System.EventHandler(this.BOpenQuickTrend_Click);
			// 
			// BOpenSciChart
			// 
			this.BOpenSciChart.Location = new System.Drawing.Point(16, 42);
			this.BOpenSciChart.Name = "BOpenSciChart";
			this.BOpenSciChart.Size = new System.Drawing.Size(170, 23);
			this.BOpenSciChart.TabIndex = 3;
			this.BOpenSciChart.Text = "Open Experimental QuickTrend";
			this.BOpenSciChart.UseVisualStyleBackColor = true;
			this.BOpenSciChart.Visible = false;
			this.BOpenSciChart.Click += new System.EventHandler(this.BOpenScichart_Click);
			// 
			// QuickTrendConfigPanel
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BOpenSciChart);
			this.Controls.Add(this.BOpenQuickTrend);
			this.Name = "QuickTrendConfigPanel";
			this.Size = new System.Drawing.Size(461, 398);
			this.ResumeLayout(false);

		}
        #endregion

		public System.Windows.Forms.Button BOpenSciChart;
		public System.Windows.Forms.Button BOpenQuickTrend;
	}
}
