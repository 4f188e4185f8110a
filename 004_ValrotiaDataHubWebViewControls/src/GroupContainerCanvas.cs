/*
 * Scales and offsets a canvas's content so that a layout designed at ReferenceSize fits the
 * canvas's current actual size. Every size change, and every change to Scaling, ContentAlignment
 * or ReferenceSize, runs ResizeElements. It first sets the scale parts of the RenderTransform and
 * then the translate parts, because the offsets are computed from the scale just written;
 * listeners are notified afterwards through ScalingAndAlignmentTransformChanged. The transform is
 * only changed when RenderTransform is a TransformGroup, and when ReferenceSize is never set, the
 * first non-zero layout size becomes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Canvas that scales and aligns its content against ReferenceSize using its own
    /// composite TransformGroup. Changing Scaling, ContentAlignment or ReferenceSize reapplies the
    /// transform at once.
    /// </summary>
    public class GroupContainerCanvas : Canvas
    {
        public GroupContainerCanvas()
        {
            // Each layout size change recomputes the transform and may capture the first size as
            // ReferenceSize.
            SizeChanged += GroupCanvas_SizeChanged;
        }

        static GroupContainerCanvas()
        {
            ScalingProperty =
				DependencyProperty.Register("Scaling", typeof(Scaling), typeof(GroupContainerCanvas),
				new PropertyMetadata(Scaling.Proportional, new PropertyChangedCallback(Scaling_Changed)));
            ContentAlignmentProperty =
				DependencyProperty.Register("ContentAlignment", typeof(ContentAlignment), typeof(GroupContainerCanvas),
				new PropertyMetadata(ContentAlignment.TopLeft, new PropertyChangedCallback(ContentAlignment_Changed)));
            // No default value is given, so ReferenceSize starts as 0 x 0, which
            // GroupCanvas_SizeChanged treats as unset.
            ReferenceSizeProperty =
				DependencyProperty.Register("ReferenceSize", typeof(Size), typeof(GroupContainerCanvas),
				new PropertyMetadata(new PropertyChangedCallback(ReferenceSize_Changed)));
        }

        /// <summary>
        /// Raised only after both scaling and alignment were applied, and not raised when
        /// ReferenceSize has a zero dimension.
        /// </summary>
        public event EventHandler ScalingAndAlignmentTransformChanged;

		#region Scaling Property

		public static readonly DependencyProperty ScalingProperty;
        
		public Scaling Scaling
        {
            get { return (Scaling)GetValue(ScalingProperty); }
            set { SetValue(ScalingProperty, value); }
        }

        public static void Scaling_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) 
			{ (d as GroupContainerCanvas).ResizeElements(); }
        #endregion

        #region ContentAlignment Property

        public static readonly DependencyProperty ContentAlignmentProperty;
        
		public ContentAlignment ContentAlignment
        {
            get { return (ContentAlignment)GetValue(ContentAlignmentProperty); }
            set { SetValue(ContentAlignmentProperty, value); }
        }

        public static void ContentAlignment_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) 
			{ (d as GroupContainerCanvas).ResizeElements(); }
        #endregion

        #region ReferenceSize Property

        public static readonly DependencyProperty ReferenceSizeProperty;
        
		public Size ReferenceSize
        {
            get { return (Size)GetValue(ReferenceSizeProperty); }
            set { SetValue(ReferenceSizeProperty, value); }
        }

        public static void ReferenceSize_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) 
			{ (d as GroupContainerCanvas).ResizeElements(); }
        #endregion

        /// <summary>
        /// Example: with ReferenceSize unset, the first layout at 800 x 600 (previous size 0 x 0)
        /// stores 800 x 600 as ReferenceSize, giving scale 1; a later change to 400 x 600 keeps
        /// that reference and, with Proportional scaling, yields min(0.5, 1) = 0.5. A reference
        /// with only one zero dimension counts as set and is never replaced, but ResizeElements
        /// then does nothing.
        /// </summary>
        private void GroupCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            bool hasReferenceSize = ReferenceSize != Size.Empty
                && (ReferenceSize.Width != 0.0 || ReferenceSize.Height != 0.0);
            if (!hasReferenceSize)
            {
                bool hasPreviousSize = e.PreviousSize != Size.Empty
                    && (e.PreviousSize.Width != 0.0 || e.PreviousSize.Height != 0.0);
                if (!hasPreviousSize)
                {
                    ReferenceSize = e.NewSize;
                }
            }
            ResizeElements();
        }

        protected virtual void ResizeElements()
        {
            // Guards the divisions in ApplyScaling; in this case neither the transform is touched
            // nor the event raised.
            if (ReferenceSize.Width == 0.0 || ReferenceSize.Height == 0.0)
            {
                return;
            }
            ApplyScaling();
            ApplyContentAlignment();
            EventHandler handler = ScalingAndAlignmentTransformChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void ApplyScaling()
        {
            // Only a composite TransformGroup render transform is adjusted; with any other transform the
            // scale is left as is.
            TransformGroup tr = RenderTransform as TransformGroup;
            double scale_ratio_width = 1.0;
            double scale_ratio_height = 1.0;
            if (ReferenceSize != Size.Empty && ReferenceSize.Width != 0.0 && ReferenceSize.Height != 0.0)
            {
                scale_ratio_width = ActualWidth / ReferenceSize.Width;
                scale_ratio_height = ActualHeight / ReferenceSize.Height;
            }
            if (tr == null)
            {
                return;
            }
            // Example with actual size 1000 x 500 and reference 500 x 500 (width ratio 2, height
            // ratio 1): Complete scales 2 by 1, FillUniform 2 by 2 so the content covers the
            // canvas and may overflow it, and Proportional 1 by 1 so the content fits entirely;
            // the vertical and horizontal variants stretch just one axis.
            switch (Scaling)
            {
                case Scaling.Complete:
                    tr.SetScaleX(scale_ratio_width);
                    tr.SetScaleY(scale_ratio_height);
                    break;
                case Scaling.FillUniform:
                    tr.SetScaleX(Math.Max(scale_ratio_width, scale_ratio_height));
                    tr.SetScaleY(tr.GetScaleX());
                    break;
                case Scaling.Proportional:
                    tr.SetScaleX(Math.Min(scale_ratio_width, scale_ratio_height));
                    tr.SetScaleY(tr.GetScaleX());
                    break;
                case Scaling.ProportionalVertical:
                    tr.SetScaleX(1.0);
                    tr.SetScaleY(scale_ratio_height);
                    break;
                case Scaling.None:
                    tr.SetScaleX(1.0);
                    tr.SetScaleY(1.0);
                    break;
                case Scaling.ProportionalHorizontal:
                    tr.SetScaleX(scale_ratio_width);
                    tr.SetScaleY(1.0);
                    break;
            }
		}

		private void ApplyContentAlignment()
        {
            TransformGroup tr = RenderTransform as TransformGroup;
            if (tr == null)
            {
                return;
            }
            // Each offset is the space left over on that axis, the actual size minus the reference
            // size times the scale set by ApplyScaling: start edges use 0, centered cases half of
            // it and end edges all of it. Continuing the 1000 x 500 example with Proportional
            // scale 1, Center gives X = (1000 - 500) / 2 = 250 and Y = 0, while Right gives X =
            // 500. Offsets turn negative when the scaled content is larger: with FillUniform scale
            // 2, Center gives Y = (500 - 1000) / 2 = -250, so the overflow is split equally above
            // and below.
            switch (ContentAlignment)
            {
                case ContentAlignment.TopLeft:
                    tr.SetTranslateX(0.0);
                    tr.SetTranslateY(0.0);
                    break;
                case ContentAlignment.Left:
                    tr.SetTranslateX(0.0);
                    tr.SetTranslateY((ActualHeight - ReferenceSize.Height * tr.GetScaleY()) / 2);
                    break;
                case ContentAlignment.TopRight:
                    tr.SetTranslateX(ActualWidth - ReferenceSize.Width * tr.GetScaleX());
                    tr.SetTranslateY(0.0);
                    break;
                case ContentAlignment.Right:
                    tr.SetTranslateX(ActualWidth - ReferenceSize.Width * tr.GetScaleX());
                    tr.SetTranslateY((ActualHeight - ReferenceSize.Height * tr.GetScaleY()) / 2);
                    break;
                case ContentAlignment.Top:
                    tr.SetTranslateX((ActualWidth - ReferenceSize.Width * tr.GetScaleX()) / 2);
                    tr.SetTranslateY(0.0);
                    break;
                case ContentAlignment.Center:
                    tr.SetTranslateX((ActualWidth - ReferenceSize.Width * tr.GetScaleX()) / 2);
                    tr.SetTranslateY((ActualHeight - ReferenceSize.Height * tr.GetScaleY()) / 2);
                    break;
                case ContentAlignment.Bottom:
                    tr.SetTranslateX((ActualWidth - ReferenceSize.Width * tr.GetScaleX()) / 2);
                    tr.SetTranslateY(ActualHeight - ReferenceSize.Height * tr.GetScaleY());
                    break;
                case ContentAlignment.BottomRight:
                    tr.SetTranslateX(ActualWidth - ReferenceSize.Width * tr.GetScaleX());
                    tr.SetTranslateY(ActualHeight - ReferenceSize.Height * tr.GetScaleY());
                    break;
                case ContentAlignment.BottomLeft:
                    tr.SetTranslateX(0.0);
                    tr.SetTranslateY(ActualHeight - ReferenceSize.Height * tr.GetScaleY());
                    break;
            }
        }
    }

    public class DoubleUtil
    {
        /// <summary>
        /// Returns true only for exactly equal values, so for example 0.1 + 0.2 and 0.3 compare as
        /// not close.
        /// </summary>
        public static bool AreClose(double a, double b)
        {
            return a == b;
        }
    }
}
