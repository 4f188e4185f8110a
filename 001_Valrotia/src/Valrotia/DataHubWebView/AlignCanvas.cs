using System;
using System.Windows;
using System.Windows.Controls;


namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Provides for positioning of a child in its attached container
    /// based on the child's Horizontal/Vertical position, X, and Y properties
    /// instead of its Canvas Left and Top.
    /// </summary>
    public class PositionHelper : DependencyObject
    {
        FrameworkElement m_Owner;

        #region Constructors

        public PositionHelper(FrameworkElement owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Converts an anchor X into a left edge from the child's HorizontalPosition. With X = 100
        /// and DesiredSize.Width = 40, Left gives 100, Center gives 80 and Right gives 60. The
        /// element must be a FrameworkElement, because the cast result is used without a null
        /// check.
        /// </summary>
        public static double ComputeRawX(DependencyObject element, double vx)
        {
            var parent = (element as FrameworkElement).Parent as FrameworkElement;
            // With no FrameworkElement parent, or a parent of zero width, the anchor is returned
            // unchanged. A child that is not yet laid out is therefore placed by its anchor as if
            // it were left-aligned.
            if (parent != null && parent.ActualWidth != 0)
            {
                var x = vx;

                // A stretch position is treated as centered.
                HorizontalAlignment hp = (HorizontalAlignment)element.GetValue(HorizontalPositionProperty);
                if (hp == HorizontalAlignment.Stretch)
                    hp = HorizontalAlignment.Center;

                if (hp == HorizontalAlignment.Center)
                {
                    // The desired size is used rather than the ActualWidth,
                    // because the ActualWidth is sometimes zero instead of the expected value.
                    x -= (element as FrameworkElement).DesiredSize.Width * 0.5;
                }
                else if (hp == HorizontalAlignment.Right)
                {
                    // Right alignment puts the anchor on the child's right edge.
                    x -= (element as FrameworkElement).DesiredSize.Width;
                }
                return x;
            }
            // Any Left alignment also ends here with the anchor unchanged, through the branch
            // above.
            return vx;
        }

        /// <summary>
        /// The vertical counterpart of ComputeRawX. With Y = 50 and DesiredSize.Height = 20, Top
        /// gives 50, Center gives 40 and Bottom gives 30.
        /// </summary>
        public static double ComputeRawY(DependencyObject element, double vy)
        {
            var parent = (element as FrameworkElement).Parent as FrameworkElement;
            // A missing parent or a zero parent height leaves the anchor unchanged, the same as
            // Top alignment.
            if (parent != null && parent.ActualHeight != 0)
            {
                var y = vy;

                // A stretch position is treated as centered.
                VerticalAlignment vp = (VerticalAlignment)element.GetValue(VerticalPositionProperty);
                if (vp == VerticalAlignment.Stretch)
                    vp = VerticalAlignment.Center;

                if (vp == VerticalAlignment.Center)
                {
                    // The desired size is used rather than the ActualHeight.
                    y -= (element as FrameworkElement).DesiredSize.Height * 0.5;
                }
                else if (vp == VerticalAlignment.Bottom)
                {

                    y -= (element as FrameworkElement).DesiredSize.Height;
                }
                return y;
            }
            return vy;
        }

        /// <summary>
        /// Turns the child's anchor properties into the given Left and Top properties and arranges
        /// the child at that corner. The anchor is read through the property keys passed in, but
        /// the alignment always comes from this class's HorizontalPosition and VerticalPosition.
        /// </summary>
        public static void PositionChild(FrameworkElement child, DependencyProperty xproperty, DependencyProperty yproperty,
                                         DependencyProperty leftproperty, DependencyProperty topproperty)
        {
            double x = ComputeRawX(child, (double)child.GetValue(xproperty));
            double y = ComputeRawY(child, (double)child.GetValue(yproperty));

            // The computed corner is stored so that the Left and Top values agree with where the
            // child is arranged.
            child.SetValue(leftproperty, x);
            child.SetValue(topproperty, y);
            // The child keeps the size it already has. Only its position changes, so a child that
            // has never been arranged is arranged at zero size here.
            child.Arrange(new Rect(x, y, child.ActualWidth, child.ActualHeight));
        }

        /// <summary>
        /// ArrangeSize does not affect the result. Each child is placed only from its own anchor
        /// and alignment.
        /// </summary>
        public static void PositionChildren(System.Windows.Controls.Panel parent, Size ArrangeSize,
                                            DependencyProperty xproperty, DependencyProperty yproperty,
                                            DependencyProperty leftproperty, DependencyProperty topproperty)
        {
            foreach (var childobj in parent.Children)
            {
                // Every child of the panel must be a FrameworkElement. Any other child throws an
                // InvalidCastException and stops the rest of the pass.
                FrameworkElement child = (FrameworkElement)childobj;
                PositionChild(child, xproperty, yproperty, leftproperty, topproperty);
            }
        }
        #region HorizontalPosition

        /// <summary>
        /// HorizontalPosition Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty HorizontalPositionProperty = DependencyProperty.RegisterAttached(
            "HorizontalPosition", typeof(HorizontalAlignment), typeof(PositionHelper),
                new PropertyMetadata(HorizontalAlignment.Left,
                    new PropertyChangedCallback(OnHorizontalPositionChanged)));

        /// <summary>
        /// Gets the HorizontalPosition property. This dependency property
        /// indicates the required horizontal positioning of the attached element in the canvas.
        /// </summary>
        public static HorizontalAlignment GetHorizontalPosition(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (HorizontalAlignment)element.GetValue(HorizontalPositionProperty);
        }

        /// <summary>
        /// Sets the HorizontalPosition property. This dependency property
        /// indicates the required horizontal positioning of the attached element in the canvas.
        /// </summary>
        public static void SetHorizontalPosition(UIElement element, HorizontalAlignment value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(HorizontalPositionProperty, value);
        }
        #endregion

        #region X

        /// <summary>
        /// X Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.RegisterAttached(
            "X", typeof(double), typeof(PositionHelper),
                new PropertyMetadata(0.0,
                    new PropertyChangedCallback(OnXChanged)));

        /// <summary>
        /// Gets the X property. This dependency property
        /// indicates the required horizontal positioning of the attached element in the canvas.
        /// </summary>
        public static double GetX(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (double)element.GetValue(XProperty);
        }

        /// <summary>
        /// Sets the X property. This dependency property
        /// indicates the required horizontal positioning of the attached element in the canvas.
        /// </summary>
        public static void SetX(UIElement element, double value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(XProperty, value);
        }
        #endregion

        #region Y

        /// <summary>
        /// Y Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty YProperty = DependencyProperty.RegisterAttached(
            "Y", typeof(double), typeof(PositionHelper),
                new PropertyMetadata(0.0,
                    new PropertyChangedCallback(OnYChanged)));

        /// <summary>
        /// Gets the Y property. This dependency property
        /// indicates the required vertical positioning of the attached element in the canvas.
        /// </summary>
        public static double GetY(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (double)element.GetValue(YProperty);
        }

        /// <summary>
        /// Sets the Y property. This dependency property
        /// indicates the required vertical positioning of the attached element in the canvas.
        /// </summary>
        public static void SetY(UIElement element, double value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(YProperty, value);
        }
        #endregion

        #region VerticalPosition

        /// <summary>
        /// VerticalPosition Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty VerticalPositionProperty = DependencyProperty.RegisterAttached(
            "VerticalPosition", typeof(VerticalAlignment), typeof(PositionHelper),
                new PropertyMetadata(VerticalAlignment.Top,
                    new PropertyChangedCallback(OnVerticalPositionChanged)));

        /// <summary>
        /// Gets the VerticalPosition property. This dependency property
        /// indicates the required vertical positioning of the attached element in the canvas.
        /// </summary>
        public static VerticalAlignment GetVerticalPosition(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (VerticalAlignment)element.GetValue(VerticalPositionProperty);
        }

        /// <summary>
        /// Sets the VerticalPosition property. This dependency property
        /// indicates the required vertical positioning of the attached element in the canvas.
        /// </summary>
        public static void SetVerticalPosition(UIElement element, VerticalAlignment value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(VerticalPositionProperty, value);
        }
        #endregion

        #region XY

        /// <summary>
        /// XY Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty XYProperty = DependencyProperty.RegisterAttached(
            "XY", typeof(Point), typeof(PositionHelper),
                new PropertyMetadata(new Point(0,0),
                    new PropertyChangedCallback(OnXYChanged)));

        /// <summary>
        /// Gets the XY property. This dependency property
        /// indicates the required horizontal and vertical positioning of the attached element in the canvas.
        /// </summary>
        public static Point GetXY(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (Point)element.GetValue(XYProperty);
        }

        /// <summary>
        /// Sets the XY property. This dependency property
        /// indicates the required horizontal and vertical position of the attached element in the canvas.
        /// </summary>
        public static void SetXY(UIElement element, Point value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(XYProperty, value);
        }
        #endregion

        /// <summary>
        /// Handles changes to the HorizontalPosition property.
        /// </summary>
        /// <param name="dependencyObject">
        /// The <see cref="DependencyObject"/> on which
        /// the property has changed value.
        /// </param>
        /// <param name="eventArgs">
        /// Event data that is issued by any event that
        /// tracks changes to the effective value of this property.
        /// </param>
        public static void OnHorizontalPositionChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement child = dependencyObject as FrameworkElement;
            if (child != null)
            {
                // The alignment changes only the offset from the anchor, so the child is
                // repositioned at once, without waiting for the next arrange pass.
                PositionChild(child, XProperty, YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
            }
        }

        /// <summary>
        /// Handles changes to the VerticalPosition property.
        /// </summary>
        /// <param name="dependencyObject">
        /// The <see cref="DependencyObject"/> on which
        /// the property has changed value.
        /// </param>
        /// <param name="eventArgs">
        /// Event data that is issued by any event that
        /// tracks changes to the effective value of this property.
        /// </param>
        public static void OnVerticalPositionChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement child = dependencyObject as FrameworkElement;
            if (child != null)
            {
                PositionChild(child, XProperty, YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
            }
        }

        /// <summary>
        /// Handles changes to the X property.
        /// </summary>
        /// <param name="dependencyObject">
        /// The <see cref="DependencyObject"/> on which
        /// the property has changed value.
        /// </param>
        /// <param name="eventArgs">
        /// Event data that is issued by any event that
        /// tracks changes to the effective value of this property.
        /// </param>
        public static void OnXChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement child = dependencyObject as FrameworkElement;
            if (child != null)
            {
                PositionChild(child, XProperty, YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
            }
        }

        /// <summary>
        /// Handles changes to the Y property.
        /// </summary>
        /// <param name="dependencyObject">
        /// The <see cref="DependencyObject"/> on which
        /// the property has changed value.
        /// </param>
        /// <param name="eventArgs">
        /// Event data that is issued by any event that
        /// tracks changes to the effective value of this property.
        /// </param>
        public static void OnYChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement child = dependencyObject as FrameworkElement;
            if (child != null)
            {
                PositionChild(child, XProperty, YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
            }
        }

        /// <summary>
        /// Handles changes to the XY property.
        /// </summary>
        /// <param name="dependencyObject">
        /// The <see cref="DependencyObject"/> on which
        /// the property has changed value.
        /// </param>
        /// <param name="eventArgs">
        /// Event data that is issued by any event that
        /// tracks changes to the effective value of this property.
        /// </param>
        public static void OnXYChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement child = dependencyObject as FrameworkElement;
            if (child != null)
            {
                // XY is a shorthand that feeds X and Y. Setting X or Y directly never writes back
                // to XY, so XY can fall out of step with the position that is actually used.
                Point p = (Point)child.GetValue(XYProperty);
                // Each SetValue that changes a value runs its own callback. When both coordinates
                // change, the child is first placed with the new X and the old Y, and then placed
                // again with both new values.
                child.SetValue(XProperty, p.X);
                child.SetValue(YProperty, p.Y);
            }
        }
        #endregion

    }
    /// <summary>
    /// A DynamicCanvas whose children are placed by an anchor point and an alignment instead of
    /// their top-left corner. The defaults, X = Y = 0 with Left and Top alignment, match placing a
    /// child at the canvas origin.
    /// </summary>
    public class AlignCanvas : DynamicCanvas
    {
        public AlignCanvas() : base()
        {
        }

        /// <summary>
        /// The order matters. The base pass arranges by Left and Top first, and the anchor pass
        /// then overwrites those values and arranges again. Its results must come last, or the base
        /// placement would win.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var size = base.ArrangeOverride(arrangeSize);  // positions and arrange children by Left and Top canvas attached values
            PositionHelper.PositionChildren(this, size, PositionHelper.XProperty, PositionHelper.YProperty, 
                                            DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);  // reposition and rearrange children by x and y positional values
            // The size reported by the base pass is kept, because repositioning children does not
            // change the panel's own arranged size.
            return size;
        }

    }
}
