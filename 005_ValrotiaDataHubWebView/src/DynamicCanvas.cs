using System;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The canvas that the page surfaces (AlignCanvas, GroupCanvas, ScaleCanvas) build on: children
    /// are placed by the attached Left and Top properties, and the subclasses override
    /// ArrangeOverride to move or scale them. Unlike a plain canvas it sizes itself to its
    /// children (their far edges) unless SizeWidthToContent or SizeHeightToContent is switched off.
    /// </summary>
    public class DynamicCanvas : Canvas
    {
        public static readonly DependencyProperty SizeWidthToContentProperty = DependencyProperty.Register(
            "SizeWidthToContent", typeof(bool), typeof(DynamicCanvas),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty SizeHeightToContentProperty = DependencyProperty.Register(
            "SizeHeightToContent", typeof(bool), typeof(DynamicCanvas),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public bool SizeWidthToContent
        {
            get { return (bool)GetValue(SizeWidthToContentProperty); }
            set { SetValue(SizeWidthToContentProperty, value); }
        }

        public bool SizeHeightToContent
        {
            get { return (bool)GetValue(SizeHeightToContentProperty); }
            set { SetValue(SizeHeightToContentProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Size size = base.MeasureOverride(constraint);
            foreach (UIElement child in Children)
            {
                double left = GetLeft(child);
                double top = GetTop(child);
                if (SizeWidthToContent)
                    size.Width = Math.Max(size.Width, (double.IsNaN(left) ? 0 : left) + child.DesiredSize.Width);
                if (SizeHeightToContent)
                    size.Height = Math.Max(size.Height, (double.IsNaN(top) ? 0 : top) + child.DesiredSize.Height);
            }
            return size;
        }

        /// <summary>
        /// Asks for a new layout pass after a subclass has changed how its children are placed.
        /// </summary>
        protected void Invalidate()
        {
            InvalidateMeasure();
            InvalidateArrange();
        }
    }
}
