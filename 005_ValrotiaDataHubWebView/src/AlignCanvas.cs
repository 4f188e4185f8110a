/*
 * A canvas that lets its base panel arrange first, then moves every child so that its X/Y anchor
 * lands where its alignment attached properties say.
 */
namespace Valrotia.DataHubWebView
{
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Runtime.CompilerServices;

    public class AlignCanvas : DynamicCanvas
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlignCanvas()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Size size = base.ArrangeOverride(arrangeSize);
            // This runs after base.ArrangeOverride, so each child's Arrange call here is the last
            // one in this pass.
            PositionHelper.PositionChildren(this, size, PositionHelper.XProperty, PositionHelper.YProperty, DynamicCanvas.LeftProperty, DynamicCanvas.TopProperty);
            return size;
        }
    }
}
