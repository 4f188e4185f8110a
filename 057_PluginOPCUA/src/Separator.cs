/*
 * Draws a horizontal divider line: a Label that does not size itself, with a Fixed3D border and a
 * height of 2 pixels, spans the control's full width at its vertical middle. Both constructors
 * build it the same way, and the container overload also adds the control to the given container.
 */
using System;
using System.Windows.Forms;

namespace Plugin_OPCUA
{
    public class Separator : UserControl
    {
        public Separator()
        {
            InitializeComponent();
            InitializeLabel();
        }
        public Separator(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            InitializeLabel();
        }

        /// <summary>
        /// The label is created in the constructor but is parented to this control only here, so it
        /// appears after the first resize. For example, a 200x15 control gives Height / 2.0 = 7.5,
        /// truncated to Top 7, and a label 200 wide and 2 high.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (label != null)
            {
                label.Parent = this;
                label.Left = 0;
                label.Top = (int)(Height / 2.0);
                label.Width = Width;
                label.Height = 2;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeLabel()
        {
            label = new Label();
            label.AutoSize = false;
            label.BorderStyle = BorderStyle.Fixed3D;
        }

        private Label label;
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Separator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Separator";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
