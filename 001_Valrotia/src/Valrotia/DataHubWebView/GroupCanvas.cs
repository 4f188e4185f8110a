using System;
using System.Windows;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Special purpose canvas that stretches its contents when its size changes.
    /// </summary>
    public class GroupCanvas : DynamicCanvas
    {
        /// <summary>
        /// Identified the OrigRect dependency property that allows scaling.
        /// </summary>
        public static readonly DependencyProperty OrigRectProperty =
                DependencyProperty.RegisterAttached("OrigRect", typeof(Rect), typeof(GroupCanvas),
                                                    new PropertyMetadata(default(Rect),
                                                                         OnOrigRectPropertyChanged));

        /// <summary>
        /// Identifies the NominalSize dependency property.
        /// </summary>
        public static readonly DependencyProperty NominalSizeProperty =
                DependencyProperty.Register("NominalSize", typeof(Size), 
                                            typeof(GroupCanvas),
                                            new PropertyMetadata(NominalSizeChanged));

        /// <summary>
        /// Constructor for GroupCanvas.
        /// </summary>
        public GroupCanvas()
        {
            Loaded += GroupCanvas_Loaded;
            SizeChanged += GroupCanvas_SizeChanged;
            // Switching off content sizing keeps the canvas size from following its children, so
            // resizing drives the children rather than the reverse.
            SizeHeightToContent = false;
            SizeWidthToContent = false;
        }

        /// <summary>
        /// Throws ArgumentNullException on a null element; returns an empty default Rect if none
        /// was ever set.
        /// </summary>
        public static Rect GetOrigRect(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (Rect)element.GetValue(OrigRectProperty);
        }

        /// <summary>
        /// Sets the value of a OrigRect dependency property.
        /// </summary>
        /// <param name="element">The UIElement</param>
        /// <param name="value">The Rect</param>
        public static void SetOrigRect(UIElement element, Rect value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(OrigRectProperty, value);
        }

        public static void OnOrigRectPropertyChanged(DependencyObject dependencyObject,
                                               DependencyPropertyChangedEventArgs eventArgs)
        {
        }

        public Size NominalSize
        {
            get
            {
                return (Size)GetValue(NominalSizeProperty);
            }
            set
            {
                SetValue(NominalSizeProperty, value);
            }
        }

        public static void NominalSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The "as" cast yields null if this callback is reached by something other than a
            // GroupCanvas, and the next line would then throw NullReferenceException.
            var parent = d as GroupCanvas;
            parent.ResizeElements();
        }

        /// <summary>
        /// Invoked when the element's size changes.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        void GroupCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Scale children.
            ResizeElements();

        }

        /// <summary>
        /// Invoked when the element is initially loaded, and its visual tree has been constructed.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        void GroupCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the capture below run only once, so a later Loaded (for example
            // after the canvas is removed and re-added) does not overwrite the recorded original
            // rectangles.
            Loaded -= GroupCanvas_Loaded;
            var nomsize = NominalSize;
            // The foreach casts each child to FrameworkElement, so a child that is only a
            // UIElement throws InvalidCastException here.
            foreach (FrameworkElement child in Children)
            {
                // Captures the position and rendered size each child had at first load;
                // ActualWidth and ActualHeight are only meaningful once layout has run, which is
                // why this waits for Loaded rather than the constructor.
                var origRect = new Rect(DynamicCanvas.GetLeft(child),
                                        DynamicCanvas.GetTop(child),
                                        child.ActualWidth,
                                        child.ActualHeight);
                SetOrigRect(child, origRect);
            }

        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (FrameworkElement child in Children)
            {
                var left = DynamicCanvas.GetLeft(child);
                var top = DynamicCanvas.GetTop(child);
                if (double.IsNaN(left)) left = 0;
                if (double.IsNaN(top)) top = 0;

                // Children without Left or Top set are placed at 0 there, as a canvas places them.
                // Each child is placed at its own desired size, not stretched to the canvas.
                child.Arrange(new Rect(new Point(left, top), child.DesiredSize));
            }
            // Reports the full offered size regardless of where the children ended up.
            return arrangeSize;

        }
    }
}
