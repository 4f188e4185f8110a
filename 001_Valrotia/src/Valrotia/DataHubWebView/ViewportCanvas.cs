/*
 * Places children given in viewport coordinates by converting them to pixel Left and Top on a
 * DynamicCanvas. Each child carries attached X and Y values. SetX and SetY store them and write
 * Left and Top, computed by ComputeRawX and ComputeRawY from the parent's Viewport, its actual
 * size and the child's placement and DesiredSize. The Y axis is flipped, so a larger Y sits higher
 * on screen. Each arrange pass re-applies the stored values, so positions follow changes in size
 * and Viewport. Once a parent appears, the canvas also keeps its minimum size equal to the
 * parent's actual size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;


namespace Valrotia.DataHubWebView
{
    public class ViewportCanvas : DynamicCanvas
    {
        public ViewportCanvas()
        {
            // Parent is not yet known in the constructor, so LayoutUpdated is used to find it
            // after the canvas is attached.
            LayoutUpdated += ViewportCanvas_LayoutUpdated;
            Loaded += ViewportCanvas_Loaded;
        }

        private void ViewportCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            // The Loaded handler only detaches itself and does nothing else.
            Loaded -= ViewportCanvas_Loaded;
        }

        /// <summary>
        /// A non-null value marks that the parent's SizeChanged handler is attached, so it is
        /// attached only once.
        /// </summary>
        private FrameworkElement m_Parent;
        private void parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reads the current Parent rather than m_Parent. Writing only on a difference avoids
            // needless layout invalidation. The event arguments are unused, which is why the
            // handler can also be called with null.
            var p = Parent as FrameworkElement;
            if (p.ActualWidth != MinWidth)
                MinWidth = p.ActualWidth;

            if (p.ActualHeight != MinHeight)
                MinHeight = p.ActualHeight;
        }

        private void PositionChildren()
        {
            // Setting each stored X and Y again recomputes Left and Top against the current
            // Viewport and ActualWidth and ActualHeight.
            foreach (FrameworkElement fe in this.Children)
            {
                double x = GetX(fe);
                double y = GetY(fe);
                SetX(fe, x);
                SetY(fe, y);
            }
        }

        private void ViewportCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs on every layout pass but subscribes only the first time a parent exists. The
            // direct call syncs the minimum size at once instead of waiting for the parent to
            // resize.
            if (m_Parent == null && Parent != null)
            {
                m_Parent = Parent as FrameworkElement;
                m_Parent.SizeChanged += new SizeChangedEventHandler(parent_SizeChanged);
                parent_SizeChanged(m_Parent, null);
            }
        }

        public static readonly DependencyProperty XProperty =
            DependencyProperty.RegisterAttached("X", typeof(double), typeof(ViewportCanvas), new PropertyMetadata(0.0));

        // Get-Setter for X property
        public static void SetX(DependencyObject element, double x)
        {
            // XProperty keeps the viewport value and Left gets the pixel value, so GetX returns
            // viewport units, not pixels.
            element.SetValue(XProperty, x);
            element.SetValue(DynamicCanvas.LeftProperty, ComputeRawX(element, x));
        }

        public static double GetX(DependencyObject element)
        {
            return (double)element.GetValue(XProperty);
        }

        public static readonly DependencyProperty YProperty =
            DependencyProperty.RegisterAttached("Y", typeof(double), typeof(ViewportCanvas), new PropertyMetadata(0.0));

        // Get-Setter for Y property
        public static void SetY(DependencyObject element, double y)
        {
            element.SetValue(YProperty, y);
            element.SetValue(DynamicCanvas.TopProperty, ComputeRawY(element, y));
        }

        public static double GetY(DependencyObject element)
        {
            return (double)element.GetValue(YProperty);
        }

        /// <summary>
        /// AffectsArrange makes a Viewport change trigger ArrangeOverride, which repositions every
        /// child.
        /// </summary>
        public static readonly DependencyProperty ViewportProperty =
            DependencyProperty.Register("Viewport", typeof(Rect), typeof(ViewportCanvas), new FrameworkPropertyMetadata(new Rect(), FrameworkPropertyMetadataOptions.AffectsArrange));



        /// <summary>
        /// Property - sets how the element is placed horizontally around its viewport position
        /// </summary>
        public static readonly DependencyProperty HorizontalPlacementProperty =
            DependencyProperty.RegisterAttached("HorizontalPlacement", typeof(HorizontalAlignment), typeof(ViewportCanvas), new PropertyMetadata(HorizontalAlignment.Center));

        /// <summary>
        /// Property - sets how the element is placed vertically around its viewport position
        /// </summary>
        public static readonly DependencyProperty VerticalPlacementProperty =
            DependencyProperty.RegisterAttached("VerticalPlacement", typeof(VerticalAlignment), typeof(ViewportCanvas), new PropertyMetadata(VerticalAlignment.Center));

        public Rect Viewport
        {
            get { return (Rect)GetValue(ViewportProperty); }
            set { SetValue(ViewportProperty, value); }
        }

        public static double ComputeRawX(DependencyObject element, double vx)
        {

            var parent = (element as FrameworkElement).Parent as ViewportCanvas;
            if (parent != null)
            {
                if (parent.Viewport.Width != 0)
                {
                    // Example: with Viewport X 10 and width 20, ActualWidth 400 and vx 15, the
                    // result is (15 - 10) * 20 = 100 pixels, and Center placement with a desired
                    // width of 40 gives 80. Without a ViewportCanvas parent, or with a viewport
                    // width of 0, vx is returned unchanged.
                    double rawX = ((vx - parent.Viewport.X) * (parent.ActualWidth / parent.Viewport.Width));
                    HorizontalAlignment ha = (HorizontalAlignment)element.GetValue(ViewportCanvas.HorizontalPlacementProperty);
                    // Stretch is treated like Center; Left placement leaves rawX as computed.
                    if (ha == HorizontalAlignment.Stretch)
                        ha = HorizontalAlignment.Center;
                    if (ha == HorizontalAlignment.Center)
                        rawX -= (element as FrameworkElement).DesiredSize.Width / 2;
                    else if (ha == HorizontalAlignment.Right)
                        rawX -= (element as FrameworkElement).DesiredSize.Width;
                    return rawX;
                }
            }
            return vx;
        }


        public static double ComputeRawY(DependencyObject element, double vy)
        {
            var parent = (element as FrameworkElement).Parent as ViewportCanvas;


            if (parent != null)
            {
                if (parent.Viewport.Height != 0)
                {
                    // The offset is measured up from the bottom, then raised by half or all of the
                    // element's height, then subtracted from ActualHeight to get Top. Example:
                    // with Viewport Y 0 and height 100, ActualHeight 500 and vy 20, the offset is
                    // 100, and Center with height 30 gives 115, so Top is 385 and the element's
                    // centre sits 100 pixels above the bottom.
                    double rawY = ((vy - parent.Viewport.Y) * (parent.ActualHeight / parent.Viewport.Height));
                    VerticalAlignment ha = (VerticalAlignment)element.GetValue(ViewportCanvas.VerticalPlacementProperty);
                    if (ha == VerticalAlignment.Stretch)
                        ha = VerticalAlignment.Center;
                    if (ha == VerticalAlignment.Center)
                        rawY += (element as FrameworkElement).DesiredSize.Height / 2;
                    else if (ha == VerticalAlignment.Bottom)
                        rawY += (element as FrameworkElement).DesiredSize.Height;
                    rawY = parent.ActualHeight - rawY;
                    return rawY;
                }
            }
            return vy;
        }

        /// <summary>
        /// Children are repositioned before the base arrange so that DynamicCanvas lays them out
        /// with current Left and Top. DesiredSize is already set by the measure pass that precedes
        /// arrange.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            PositionChildren();

            return base.ArrangeOverride(arrangeSize);
        }

    }
}
