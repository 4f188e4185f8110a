/*
 * A GroupCanvas subclass that turns off sizing to content and sets an empty RectangleGeometry as
 * its clip. It adds two dependency properties, MaintainAspectRatio, which defaults to false, and
 * Viewport. A change to either one reruns the inherited ResizeElements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using DotNetProjects.Input.Toolkit;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;


namespace Valrotia.DataHubWebView
{
    public class ScaleCanvas : GroupCanvas
    {
        public ScaleCanvas()
        {
            SizeHeightToContent = false;
            SizeWidthToContent = false;
            // The clip is created with a default rectangle, and nothing in this class sets its
            // bounds.
            Clip = new RectangleGeometry();
        }

        #region MaintainAspectRatio property

        public bool MaintainAspectRatio
        {
            get { return (bool)GetValue(MaintainAspectRatioProperty); }
            set { SetValue(MaintainAspectRatioProperty, value); }
        }

        /// <summary>
        /// Each change calls ResizeElements through AspectChanged, which casts the sender back to
        /// ScaleCanvas.
        /// </summary>
        public static readonly DependencyProperty MaintainAspectRatioProperty =
            DependencyProperty.Register("MaintainAspectRatio",
                typeof(bool),
                typeof(ScaleCanvas),
                new PropertyMetadata(false, AspectChanged));

        public static void AspectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ScaleCanvas).ResizeElements();
        }
        #endregion

        #region Viewport property

        public Rect Viewport
        {
            get { return (Rect)GetValue(ViewportProperty); }
            set { SetValue(ViewportProperty, value); }
        }

        /// <summary>
        /// Defaults to the unit rectangle at 0,0 with width and height 1; any change reruns
        /// ResizeElements through ViewportChanged.
        /// </summary>
        public static readonly DependencyProperty ViewportProperty =
            DependencyProperty.Register("Viewport",
                typeof(Rect),
                typeof(ScaleCanvas),
                new PropertyMetadata(new Rect(0, 0, 1, 1), ViewportChanged));


        public static void ViewportChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ScaleCanvas).ResizeElements();
        }
        #endregion
    }
}
