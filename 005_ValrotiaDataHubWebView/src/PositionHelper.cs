/*
 * These attached properties place elements by an anchor point and an alignment: X and Y give the
 * anchor, and HorizontalPosition and VerticalPosition say which edge or centre of the element sits
 * on it. ComputeRawX and ComputeRawY turn the anchor into a top-left corner from the element's
 * desired size. PositionChild writes that corner into the given Left and Top properties and
 * arranges the element there. Each property-changed callback repositions its element at once,
 * while a panel's arrange pass calls PositionChildren for all its children. XY only feeds the
 * anchor: it copies its point into X and Y, which then reposition through their own callbacks.
 */
namespace Valrotia.DataHubWebView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Runtime.CompilerServices;

    public class PositionHelper: DependencyObject
    {
        private System.Windows.FrameworkElement m_Owner;

        /// <summary>
        /// Says which side of the element the X anchor refers to; the default is Left, so an
        /// element with only X set keeps X as its left edge.
        /// </summary>
        public static readonly DependencyProperty HorizontalPositionProperty = System.Windows.DependencyProperty.RegisterAttached("HorizontalPosition", typeof(HorizontalAlignment), typeof(PositionHelper), new System.Windows.PropertyMetadata(HorizontalAlignment.Left, new PropertyChangedCallback(PositionHelper.OnHorizontalPositionChanged)));

        /// <summary>
        /// Anchor x coordinate in the parent; changing it repositions the element immediately
        /// through OnXChanged.
        /// </summary>
        public static readonly DependencyProperty XProperty = System.Windows.DependencyProperty.RegisterAttached("X", typeof(double), typeof(PositionHelper), new System.Windows.PropertyMetadata(0.0, new PropertyChangedCallback(PositionHelper.OnXChanged)));

        /// <summary>
        /// Anchor y coordinate with a default of 0, handled by OnYChanged.
        /// </summary>
        public static readonly DependencyProperty YProperty = System.Windows.DependencyProperty.RegisterAttached("Y", typeof(double), typeof(PositionHelper), new System.Windows.PropertyMetadata(0.0, new PropertyChangedCallback(PositionHelper.OnYChanged)));

        /// <summary>
        /// Says which side the Y anchor refers to; the default is Top, so Y is the top edge unless
        /// this is changed.
        /// </summary>
        public static readonly DependencyProperty VerticalPositionProperty = System.Windows.DependencyProperty.RegisterAttached("VerticalPosition", typeof(VerticalAlignment), typeof(PositionHelper), new System.Windows.PropertyMetadata(VerticalAlignment.Top, new PropertyChangedCallback(PositionHelper.OnVerticalPositionChanged)));

        /// <summary>
        /// Point form of the anchor. It feeds X and Y but is not updated when they change, so GetXY
        /// can return an older point after SetX or SetY.
        /// </summary>
        public static readonly DependencyProperty XYProperty = System.Windows.DependencyProperty.RegisterAttached("XY", typeof(Point), typeof(PositionHelper), new System.Windows.PropertyMetadata(new Point(0.0, 0.0), new PropertyChangedCallback(PositionHelper.OnXYChanged)));

        /// <summary>
        /// Converts an anchor x into a left edge using DesiredSize, so the offset is only right
        /// once the element has been measured. Example with X=100 and width 40: Left stays 100,
        /// Center gives 80 and Right gives 60.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ComputeRawX(DependencyObject element, double vx)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            // An element with no FrameworkElement parent keeps the raw anchor value, with no
            // alignment offset.
            if (!(frameworkElement.Parent is FrameworkElement))
            {
                return vx;
            }
            double num = vx;
            HorizontalAlignment horizontalposition = (HorizontalAlignment) element.GetValue(PositionHelper.HorizontalPositionProperty);
            // Stretch has no meaning for a single point, so it is treated as Center.
            if (horizontalposition == HorizontalAlignment.Stretch)
            {
                horizontalposition = HorizontalAlignment.Center;
            }
            if (horizontalposition == HorizontalAlignment.Center)
            {
                num -= frameworkElement.DesiredSize.Width / 2;
            }
            else if (horizontalposition == HorizontalAlignment.Right)
            {
                num -= frameworkElement.DesiredSize.Width;
            }
            return num;
        }

        /// <summary>
        /// Does the same on the vertical axis: Y=50 with height 20 gives 50 for Top, 40 for Center
        /// or Stretch and 30 for Bottom.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ComputeRawY(DependencyObject element, double vy)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            // Uses the same parent check as ComputeRawX: without a FrameworkElement parent, Y is
            // returned as given.
            if (!(frameworkElement.Parent is FrameworkElement))
            {
                return vy;
            }
            double num = vy;
            VerticalAlignment verticalposition = (VerticalAlignment) element.GetValue(PositionHelper.VerticalPositionProperty);
            if (verticalposition == VerticalAlignment.Stretch)
            {
                verticalposition = VerticalAlignment.Center;
            }
            if (verticalposition == VerticalAlignment.Center)
            {
                num -= frameworkElement.DesiredSize.Height / 2;
            }
            else if (verticalposition == VerticalAlignment.Bottom)
            {
                num -= frameworkElement.DesiredSize.Height;
            }
            return num;
        }

        /// <summary>
        /// Positions one element; the property parameters let the caller choose which attached
        /// properties hold the anchor and which receive the computed corner.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PositionChild(FrameworkElement child, DependencyProperty xproperty, DependencyProperty yproperty, DependencyProperty leftproperty, DependencyProperty topproperty)
        {
            double num2 = ComputeRawX(child, ((double) child.GetValue(xproperty)));
            double num = ComputeRawY(child, ((double) child.GetValue(yproperty)));
            // Records the computed corner in the caller-chosen left and top properties as well as
            // arranging the element there.
            child.SetValue(leftproperty, num2);
            child.SetValue(topproperty, num);
            // The arrange rectangle uses ActualWidth and ActualHeight, not the DesiredSize the
            // offsets came from; before the first layout pass these actual sizes can be 0.
            child.Arrange(new Rect(num2, num, child.ActualWidth, child.ActualHeight));
        }

        /// <summary>
        /// Repositions the panel's children in child order; every child must be a FrameworkElement,
        /// because the cast below throws InvalidCastException otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PositionChildren(Panel parent, Size ArrangeSize, DependencyProperty xproperty, DependencyProperty yproperty, DependencyProperty leftproperty, DependencyProperty topproperty)
        {
            using (IEnumerator<UIElement> enumerator = parent.Children.Cast<UIElement>().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PositionHelper.PositionChild((FrameworkElement) enumerator.Current, xproperty, yproperty, leftproperty, topproperty);
                }
            }
        }

        /// <summary>
        /// The Get and Set accessors below follow the attached-property pattern, so these
        /// properties can be set from XAML; each throws ArgumentNullException for a null element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HorizontalAlignment GetHorizontalPosition(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (HorizontalAlignment) element.GetValue(PositionHelper.HorizontalPositionProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetHorizontalPosition(UIElement element, HorizontalAlignment value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(PositionHelper.HorizontalPositionProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetX(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (double) element.GetValue(PositionHelper.XProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetX(UIElement element, double value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(PositionHelper.XProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetY(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (double) element.GetValue(PositionHelper.YProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetY(UIElement element, double value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(PositionHelper.YProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VerticalAlignment GetVerticalPosition(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (VerticalAlignment) element.GetValue(PositionHelper.VerticalPositionProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetVerticalPosition(UIElement element, VerticalAlignment value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(PositionHelper.VerticalPositionProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetXY(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (Point) element.GetValue(PositionHelper.XYProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetXY(UIElement element, Point value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(PositionHelper.XYProperty, value);
        }

        /// <summary>
        /// An alignment change moves the element at once, always against X, Y and the DynamicCanvas
        /// Left and Top properties, whatever properties a panel's own arrange pass used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnHorizontalPositionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement element = dependencyObject as FrameworkElement;
            // Targets that are not FrameworkElements are ignored, because positioning needs
            // DesiredSize and Arrange.
            if (element == null)
            {
                return;
            }
            PositionHelper.PositionChild(element, PositionHelper.XProperty, PositionHelper.YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnVerticalPositionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            PositionHelper.PositionChild(element, PositionHelper.XProperty, PositionHelper.YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
        }

        /// <summary>
        /// Does the same repositioning as the alignment callbacks, triggered by a new X.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnXChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (dependencyObject as FrameworkElement != null)
            {
                PositionHelper.PositionChild(dependencyObject as FrameworkElement, PositionHelper.XProperty, PositionHelper.YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnYChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            PositionHelper.PositionChild(element, PositionHelper.XProperty, PositionHelper.YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
        }

        /// <summary>
        /// Splits the point into X and Y. Each SetValue that changes a value fires its own
        /// callback, so one XY change can reposition the element twice, and the first pass uses the
        /// new X with the old Y.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnXYChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            Point point = (Point) element.GetValue(PositionHelper.XYProperty);
            element.SetValue(PositionHelper.XProperty, point.X);
            element.SetValue(PositionHelper.YProperty, point.Y);
        }
    }
}
