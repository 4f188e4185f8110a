/*
 * A SplitContainer that paints a grip in the middle of its splitter bar and lets a double-click
 * collapse or restore the fixed panel. CollapseFixedPanel maps to Panel1Collapsed when FixedPanel
 * is Panel1, and to Panel2Collapsed otherwise, including when FixedPanel is None. The Focused
 * property always reports false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Plugin_QuickTrend
{
    public class GrabSplitContainer : SplitContainer
    {
        public override bool Focused
        {
            get { return false; }
        }
        protected override void OnDoubleClick( EventArgs e )
        {
            // Toggles the state, so a second double-click restores the panel.
            CollapseFixedPanel = !CollapseFixedPanel;
            base.OnDoubleClick( e );
        }

        private bool CollapseFixedPanel
        {
            get
            {
                // Panel2 is the target for both FixedPanel.Panel2 and FixedPanel.None.
                return FixedPanel != FixedPanel.Panel1 ? Panel2Collapsed : Panel1Collapsed;
            }
            set
            {
                if ( FixedPanel == FixedPanel.Panel1 )
                {
                    Panel1Collapsed = value;
                }
                else
                {
                    Panel2Collapsed = value;
                }
            }
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );
            // Rectangle is a struct, so r is a copy and resizing it does not move the splitter.
            Rectangle r = SplitterRectangle;
            int w = 50;
            int h = 10;

            if ( Orientation == Orientation.Horizontal )
            {
                // For a horizontal bar the grip is 50 wide and as tall as the bar. For example, a
                // 400x4 bar at X=0 gives X=175, width 50 and height 4; the Y shift is zero because
                // h equals the bar height.
                h = r.Height;
                r.X += ( r.Width - w ) / 2;
                r.Y += ( r.Height - h ) / 2;
                r.Width = w;
                r.Height = h;
            }
            else
            {
                // For a vertical bar the 50 becomes the grip's height and its width matches the
                // bar, centred along Y.
                h = r.Width;
                r.Y += ( r.Height - w ) / 2;
                r.X += ( r.Width - h ) / 2;
                r.Height = w;
                r.Width = h;
            }

            // Draws a themed gripper when visual styles are active, and otherwise a dark grey
            // ellipse in the same rectangle.
            if ( Application.RenderWithVisualStyles )
            {
                System.Windows.Forms.VisualStyles.VisualStyleElement e2 = ( Orientation == Orientation.Horizontal ) ?
                    System.Windows.Forms.VisualStyles.VisualStyleElement.Rebar.Gripper.Normal :
                    System.Windows.Forms.VisualStyles.VisualStyleElement.Rebar.GripperVertical.Normal;
                System.Windows.Forms.VisualStyles.VisualStyleRenderer vsr = new System.Windows.Forms.VisualStyles.VisualStyleRenderer( e2 );
                vsr.DrawBackground( e.Graphics, r );
            }
            else
            {
                e.Graphics.FillEllipse( new SolidBrush( Color.DarkGray ), r );
            }
        }
        private System.ComponentModel.IContainer components = null;

        public GrabSplitContainer()
        {
            this.InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
