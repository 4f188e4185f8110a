using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace Plugin_QuickTrend
{
    public class ChevronButton : Button
    {
        #region private variables
        private System.ComponentModel.IContainer components = null;
        private Orientation orientation = Orientation.Horizontal;
        private ArrowDirection direction = ArrowDirection.Left;
        #endregion

        #region public variables
        /// <summary>
        /// The button orientation.
        /// </summary>
        [Browsable(true)]
        public Orientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }
        
        /// <summary>
        /// The direction the arrow points.
        /// </summary>
        [Browsable(true)]
        public ArrowDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public ChevronButton()
        {
            // initialize the ChevronButton components
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the property for the coordinates of the chevron direction.
        /// </summary>
        /// <param name="direction">The direction of the chevron button.</param>
        public void SetDirection(ArrowDirection direction)
        {
            this.Direction = direction;
            // Setting the Direction property alone does not repaint, so this call forces the arrow
            // to redraw.
            this.Invalidate();
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Draws the up and down chevron button.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // do not draw anything if the feature flag is set
            if (Features.FeatureChecks.FlagIsSet(0))
                return;

            // hand off to the base class for painting
            base.OnPaint(e);

            // handle themed chevron drawings
            if (Application.RenderWithVisualStyles)
            {
                // Only the Normal state parts are used, so the themed arrow looks the same whether
                // hovered, pressed or disabled.
                VisualStyleElement visualStyle;

                // determine the theme style element
                if (orientation == Orientation.Horizontal)
                    visualStyle = (direction == ArrowDirection.Left) ? VisualStyleElement.ScrollBar.ArrowButton.LeftNormal : VisualStyleElement.ScrollBar.ArrowButton.RightNormal;
                else
                    visualStyle = (direction == ArrowDirection.Up) ? VisualStyleElement.ScrollBar.ArrowButton.UpNormal : VisualStyleElement.ScrollBar.ArrowButton.DownNormal;

                // handle theme drawing
                VisualStyleRenderer renderer = new VisualStyleRenderer(visualStyle);
                // Bounds is in parent coordinates, so the area is rebuilt at the origin to match
                // the client space the Graphics draws in.
                Rectangle arrowBound = new Rectangle(0, 0, Bounds.Width, Bounds.Height);
                Size arrowSize = renderer.GetPartSize(e.Graphics, ThemeSizeType.True);
                // Centres the themed part at its natural size; on a 40x20 button with a 16x16 part
                // the arrow lands at (12,2). A button smaller than the part gives a negative
                // offset and the part is clipped.
                arrowBound = new Rectangle(arrowBound.X + (arrowBound.Width - arrowSize.Width) / 2,
                                                      arrowBound.Y + (arrowBound.Height - arrowSize.Height) / 2,
                                                      arrowSize.Width,
                                                      arrowSize.Height);
                renderer.DrawBackground(e.Graphics, arrowBound);
            }
            else
            {
                // handles non-theme drawings
                float chevronoffset = 0.25f;
                // The triangle spans 40% of the button along the arrow axis and runs from 25% to
                // 75% across it.
                float chevronwidth = 0.4f;
                float chevronwidth2, chevronwidthfactor, midpoint;
                PointF p1, p2, p3;

                // calculate the triangle drawing parameters
                if (orientation == Orientation.Horizontal)
                {
                    // For a 40 pixel wide button the midpoint is 20 and the half width is 8, so a
                    // left arrow has its tip at x=12 and its base at x=28.
                    midpoint = this.Bounds.Width / 2.0f;
                    chevronwidth2 = (this.Bounds.Width * chevronwidth) / 2.0f;
                    // The factor of -1 or +1 flips the tip to the far side of the midpoint, so one
                    // set of formulas covers both directions.
                    chevronwidthfactor = (Direction == ArrowDirection.Left) ? -1.0f : 1.0f;
                    p3 = new PointF(midpoint + chevronwidth2 * chevronwidthfactor, this.Bounds.Height / 2.0f);
                    p1 = new PointF(midpoint - chevronwidth2 * chevronwidthfactor, this.Bounds.Height * chevronoffset);
                    p2 = new PointF(midpoint - chevronwidth2 * chevronwidthfactor, this.Bounds.Height * (1.0f - chevronoffset));
                }
                else
                {
                    midpoint = this.Bounds.Height / 2.0f;
                    chevronwidth2 = (this.Bounds.Height * chevronwidth) / 2.0f;
                    // Any direction other than Up is drawn pointing down, and likewise any
                    // horizontal direction other than Left is drawn pointing right.
                    chevronwidthfactor = (this.Direction == ArrowDirection.Up) ? -1.0f : 1.0f;
                    p3 = new PointF(this.Bounds.Width / 2.0f, midpoint + chevronwidth2 * chevronwidthfactor);
                    p1 = new PointF(this.Bounds.Width * chevronoffset, midpoint - chevronwidth2 * chevronwidthfactor);
                    p2 = new PointF(this.Bounds.Width * (1.0f - chevronoffset), midpoint - chevronwidth2 * chevronwidthfactor);
                }

                // Antialiasing is set on the shared Graphics so the slanted triangle edges look
                // smooth; the polygon is always filled black, whatever the theme or ForeColor.
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.FillPolygon(Brushes.Black, new PointF[] { p1, p2, p3 });
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // release the component list
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The base Dispose must run even when there is no component list, so the button's
            // handle is released.
            base.Dispose(disposing);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Initializes the ChevronButton components.
        /// </summary>
        private void InitializeComponent()
        {
            // initialize the component list
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
