/*
 * Draws a small arrow button pointing left, right, up or down, using the themed scroll-bar arrow
 * when visual styles are on and a filled black triangle otherwise. Orientation picks which axis is
 * used and Direction picks the end of that axis, and OnPaint reads both on every repaint. Only
 * SetDirection asks for a repaint, so setting either property directly shows up at the next paint.
 */
using System.Windows.Forms;
using System.Drawing;
using ComponentModel = System.ComponentModel;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace Plugin_QuickTrend
{
    public class ChevronButton : Button
    {
        Orientation _orientation;
        ArrowDirection _dir;
        private ComponentModel.IContainer components;

        [ComponentModel.Browsable(true)]
        public Orientation Orientation {
            get {return _orientation;}
            set {_orientation = value;}
        }

        [ComponentModel.Browsable(true)]
        public ArrowDirection Direction {
            get { return _dir; }
            set {_dir = value;}
        }

        public ChevronButton() {
            InitializeComponent();
        }

        /// <summary>
        /// Direction's setter only stores the value, so this method also calls Invalidate to get
        /// the new arrow drawn.
        /// </summary>
        public void SetDirection(ArrowDirection direction) {
            Direction = direction;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            // If this check returns true, the method returns before base.OnPaint, so nothing at
            // all is painted.
            if (ResourceKeys.StringTable.WCpAQwbjvH(0)) return;

            base.OnPaint(e);

            if (Application.RenderWithVisualStyles) {//if running XP style
                VisualStyles.VisualStyleElement element;
                // With Horizontal, any direction other than Left draws a right arrow; with
                // Vertical, anything other than Up draws a down arrow.
                if (this.Orientation == Orientation.Horizontal) {
                    element = (Direction == ArrowDirection.Left ? VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal : VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.RightNormal);
                } else {
                    element = (Direction == ArrowDirection.Up ? VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.UpNormal : VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.DownNormal);
                }
                VisualStyles.VisualStyleRenderer renderer = new VisualStyles.VisualStyleRenderer(element);
                Rectangle rbounds = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height);
                Size s = renderer.GetPartSize(e.Graphics, VisualStyles.ThemeSizeType.True);
                // Centres the theme part at its true size, e.g. a 30x20 button and a 16x16 part
                // give the rectangle (7, 2, 16, 16); a part larger than the button gets negative
                // offsets and is clipped.
                rbounds = new Rectangle(rbounds.X + (rbounds.Width - s.Width) / 2, rbounds.Y + (rbounds.Height - s.Height) / 2, s.Width, s.Height);
                renderer.DrawBackground(e.Graphics, rbounds);
            } else {//no visual styles, use crude black arrows
                // MINSIZE sets the arrow length to 40% of the long axis, and MINDEV keeps the base
                // between 25% and 75% of the short axis.
                float MINDEV = 0.25F, MINSIZE = 0.40F;
                PointF[] points;
                if (this.Orientation == Orientation.Horizontal) {
                    float midlocy = this.Bounds.Width / 2f;
                    float widhalf = this.Bounds.Width * MINSIZE / 2f;
                    float dirmul = (Direction == ArrowDirection.Left ? -1f : 1f);
                    // For a 40x20 button pointing Right: midpoint 20, half length 8, so the tip is
                    // (28, 10) and the base corners are (12, 5) and (12, 15).
                    points = new PointF[] { new PointF(midlocy + widhalf * dirmul, this.Bounds.Height / 2f), 
                                                    new PointF(midlocy - widhalf * dirmul, this.Bounds.Height * MINDEV),
                                                    new PointF(midlocy - widhalf * dirmul, this.Bounds.Height * (1 - MINDEV)) };
                } else {//vertical (dirmuls reversed)
                    // The same triangle with the axes swapped: Up gives a multiplier of -1, which
                    // puts the tip above the centre.
                    float midlocx = this.Bounds.Height / 2f;
                    float widhalf = this.Bounds.Height * MINSIZE / 2f;
                    float dirmul = (Direction == ArrowDirection.Up ? -1f : 1f);
                    points = new PointF[] { new PointF(this.Bounds.Width / 2f, midlocx + widhalf * dirmul), 
                                                    new PointF(this.Bounds.Width * MINDEV, midlocx - widhalf * dirmul),
                                                    new PointF(this.Bounds.Width * (1 - MINDEV), midlocx - widhalf * dirmul) };
                }
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                e.Graphics.FillPolygon(Brushes.Black, points);
            }
        }

        /// <summary>
        /// Disposes the designer container only when disposing is true, then lets Button release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new ComponentModel.Container();
        }

        #endregion
    }
}
