/*
 * A canvas that scales and shifts its content through its own RenderTransform so that content laid
 * out for ReferenceSize fits the space the canvas actually gets. A size change, or a change to
 * Scaling, ContentAlignment or ReferenceSize, runs ResizeElements. That method sets the scale
 * factors first, then the translation, which reads the scale it just set, and then raises
 * ScalingAndAlignmentTransformChanged. If ReferenceSize is unset, it is taken from the first real
 * size the canvas gets, which gives an initial scale of 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using Valrotia.DataHubWebView.Controls;
using System.Windows.Media.Media3D;


namespace Valrotia.DataHubWebView
{
    public class GroupContainerCanvas : Canvas
    {
        /// <summary>
        /// Raised after each full recompute of scale and translation. It is not raised when
        /// ResizeElements returns early because ReferenceSize has a zero side.
        /// </summary>
        public event EventHandler ScalingAndAlignmentTransformChanged;

        #region Scaling property

        public Scaling Scaling
        {
            get { return (Scaling)GetValue(ScalingProperty); }
            set { SetValue(ScalingProperty, value); }
        }

        /// <summary>
        /// Defaults to Uniform; every change reruns ResizeElements through Scaling_Changed.
        /// </summary>
        public static readonly DependencyProperty ScalingProperty = DependencyProperty.Register
        (
            "Scaling",
            typeof(Scaling),
            typeof(GroupContainerCanvas),
            new PropertyMetadata(Scaling.Uniform, new PropertyChangedCallback(Scaling_Changed))
        );

        public static void Scaling_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GroupContainerCanvas).ResizeElements();
        }
        #endregion

        #region ContentAlignment property

        public ContentAlignment ContentAlignment
        {
            get { return (ContentAlignment)GetValue(ContentAlignmentProperty); }
            set { SetValue(ContentAlignmentProperty, value); } 
        }

        /// <summary>
        /// Defaults to UpperLeft, which means no translation.
        /// </summary>
        public static readonly DependencyProperty ContentAlignmentProperty = DependencyProperty.Register
        (
            "ContentAlignment",
            typeof(ContentAlignment),
            typeof(GroupContainerCanvas),
            new PropertyMetadata(ContentAlignment.UpperLeft, ContentAlignment_Changed)
        );

        public static void ContentAlignment_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GroupContainerCanvas).ResizeElements();
        }
        #endregion

        #region ReferenceSize property

        public Size ReferenceSize
        {
            get { return (Size)GetValue(ReferenceSizeProperty); }
            set { SetValue(ReferenceSizeProperty, value); }
        }

        /// <summary>
        /// No default value is passed, so ReferenceSize starts at the default Size of 0 by 0 until
        /// GroupCanvas_SizeChanged or a caller sets it.
        /// </summary>
        public static readonly DependencyProperty ReferenceSizeProperty = DependencyProperty.Register
        (
            "ReferenceSize",
            typeof(Size),
            typeof(GroupContainerCanvas),
            new PropertyMetadata(ReferenceSize_Changed)
        );

        public static void ReferenceSize_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GroupContainerCanvas).ResizeElements();
        }
        #endregion




        /// <summary>
        /// The transform group is built here because ApplyScaling and ApplyContentAlignment expect
        /// RenderTransform to stay a TransformGroup.
        /// </summary>
        public GroupContainerCanvas()
        {
            SizeChanged += GroupCanvas_SizeChanged;

            // initialize the RenderTransform
            var transformGroup = new TransformGroup();
            transformGroup.InitializeAsCompositeTransform();
            RenderTransform = transformGroup;
        }

        private void GroupCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The reference is adopted only when ReferenceSize is unset and the previous size is
            // empty or 0 by 0, so only on the first real sizing. For example, a first layout at
            // 800 by 600 makes that the reference. Setting it also runs ResizeElements through
            // ReferenceSize_Changed, so the call below runs it a second time.
            if (ReferenceSize == Size.Empty || (ReferenceSize.Width == 0 && ReferenceSize.Height == 0))
            {
                if (e.PreviousSize == Size.Empty || (e.PreviousSize.Width == 0 && e.PreviousSize.Height == 0))
                    ReferenceSize = e.NewSize;
            }

            ResizeElements();
        }

        protected virtual void ResizeElements()
        {
            // A zero width or height would divide by zero in ApplyScaling. Instead the method logs
            // a warning and leaves the transform and the event untouched.
            if(ReferenceSize.Width == 0 || ReferenceSize.Height == 0) 
            { 
                // Add trace warning if ReferenceSize is (0,0)
                Trace.TraceWarning("ReferenceSize should not be (0,0).", true);
                return;
            }

            // Apply scaling and content alignment
            ApplyScaling();
            ApplyContentAlignment();

            // raise ScalingAndAlignmentTransformChanged event
            if (ScalingAndAlignmentTransformChanged != null)
                ScalingAndAlignmentTransformChanged(this, EventArgs.Empty);
        }

        private void ApplyScaling()
        {
            var transformGroup = RenderTransform as TransformGroup;

            // computed the transform if any
            double xScale = 1, yScale = 1;
            // Each factor is actual size over reference size. For example, ActualWidth 1200 over a
            // reference width of 800 gives xScale 1.5, and 600 over 600 gives yScale 1.
            if (ReferenceSize != Size.Empty)
            {
                if (ReferenceSize.Width != 0 && ReferenceSize.Height != 0)
                {
                    xScale = ActualWidth / ReferenceSize.Width;
                    yScale = ActualHeight / ReferenceSize.Height;
                }
            }


            // With xScale 1.5 and yScale 1, Uniform uses 1 on both axes so everything fits,
            // UniformToFill uses 1.5 so one axis overflows, and Stretch distorts to 1.5 by 1. A
            // Scaling value with no case here leaves the previous scale in place.
            switch (Scaling)
            {
                case Scaling.None:
                    transformGroup.SetScaleX(1);
                    transformGroup.SetScaleY(1);
                    break;

                case Scaling.Stretch:
                    transformGroup.SetScaleX(xScale);
                    transformGroup.SetScaleY(yScale);
                    break;

                case Scaling.Uniform:
                    transformGroup.SetScaleX(Math.Min(xScale, yScale));
                    transformGroup.SetScaleY(transformGroup.GetScaleX());
                    break;

                case Scaling.UniformToFill:
                    transformGroup.SetScaleX(Math.Max(xScale, yScale));
                    transformGroup.SetScaleY(transformGroup.GetScaleX());
                    break;

                case Scaling.XStretch:
                    transformGroup.SetScaleX(xScale);
                    transformGroup.SetScaleY(1);
                    break;

                case Scaling.YStretch:
                    transformGroup.SetScaleX(1);
                    transformGroup.SetScaleY(yScale);
                    break;
            }
        }

        private void ApplyContentAlignment()
        {
            var transformGroup = RenderTransform as TransformGroup;

            // Each offset is the free space left once the reference size is scaled, halved for
            // centred axes. For example, ActualWidth 1200 with a reference width of 800 at scale 1
            // leaves 400: Top, Center and Bottom shift by 200, and the right-hand cases by 400.
            // Under UniformToFill the free space can be negative, which shifts the content left or
            // up.
            switch (ContentAlignment)
            {
                case ContentAlignment.UpperLeft:
                    transformGroup.SetTranslateX(0);
                    transformGroup.SetTranslateY(0);
                    break;

                case ContentAlignment.Top:
                    transformGroup.SetTranslateX((ActualWidth - ReferenceSize.Width * transformGroup.GetScaleX()) / 2);
                    transformGroup.SetTranslateY(0);
                    break;

                case ContentAlignment.UpperRight:
                    transformGroup.SetTranslateX(ActualWidth - ReferenceSize.Width * transformGroup.GetScaleX());
                    transformGroup.SetTranslateY(0);
                    break;

                case ContentAlignment.Left:
                    transformGroup.SetTranslateX(0);
                    transformGroup.SetTranslateY((ActualHeight - ReferenceSize.Height * transformGroup.GetScaleY()) / 2);
                    break;

                case ContentAlignment.Center:
                    transformGroup.SetTranslateX((ActualWidth - ReferenceSize.Width * transformGroup.GetScaleX()) / 2);
                    transformGroup.SetTranslateY((ActualHeight - ReferenceSize.Height * transformGroup.GetScaleY()) / 2);
                    break;

                case ContentAlignment.Right:
                    transformGroup.SetTranslateX(ActualWidth - ReferenceSize.Width * transformGroup.GetScaleX());
                    transformGroup.SetTranslateY((ActualHeight - ReferenceSize.Height * transformGroup.GetScaleY()) / 2);
                    break;

                case ContentAlignment.LowerLeft:
                    transformGroup.SetTranslateX(0);
                    transformGroup.SetTranslateY(ActualHeight - ReferenceSize.Height * transformGroup.GetScaleY());
                    break;

                case ContentAlignment.Bottom:
                    transformGroup.SetTranslateX((ActualWidth - ReferenceSize.Width * transformGroup.GetScaleX()) / 2);
                    transformGroup.SetTranslateY(ActualHeight - ReferenceSize.Height * transformGroup.GetScaleY());
                    break;

                case ContentAlignment.LowerRight:
                    transformGroup.SetTranslateX(ActualWidth - ReferenceSize.Width * transformGroup.GetScaleX());
                    transformGroup.SetTranslateY(ActualHeight - ReferenceSize.Height * transformGroup.GetScaleY());
                    break;
            }
        }

    }
}
