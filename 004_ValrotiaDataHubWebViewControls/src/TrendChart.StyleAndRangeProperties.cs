#define TRACE
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

using Location=System.Windows.Point;
using System.Collections.Specialized;

#if SILVERLIGHT
using System.Windows.Controls.DataVisualization;
using System.Windows.Controls.DataVisualization.Charting;
using Microsoft.Maps.MapControl.Common;
#else
#endif

using Valrotia.DataHubWebView;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Valrotia;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class TrendChart : Control, IControlSizing, IHostAware, IDisposable, IControlInitialization
    {
        void TrendPens_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (TrendPen pen in e.OldItems)
                        RemoveTrendPen(pen);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (TrendPen pen in e.OldItems)
                        RemoveTrendPen(pen);
                    foreach (TrendPen pen in e.NewItems)
                        InitializeTrendPen(pen);
                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (TrendPen pen in e.NewItems)
                        InitializeTrendPen(pen);
                    break;
                default:
                    break;
            }

            if (m_AllTrendPens == null)
                m_AllTrendPens = new ObservableCollection<TrendPen>();
            else
                m_AllTrendPens.Clear();
            if (TrendPens != null)
            {
                foreach (var pen in TrendPens)
                    m_AllTrendPens.Add(pen);
            }
            if (TrendPensFromBindingSource != null)
            {
                foreach (var pen in TrendPensFromBindingSource)
                    m_AllTrendPens.Add(pen);
            }
            RefreshLegend();
        }

        public Thickness InnerMargin
        {
            get { return (Thickness)GetValue(InnerMarginProperty); }
            set { SetValue(InnerMarginProperty, value); }
        }

        public static void OnInnerMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush InnerBackground
        {
            get { return (Brush)GetValue(InnerBackgroundProperty); }
            set { SetValue(InnerBackgroundProperty, value); }
        }

        public static void OnInnerBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }


        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }


        public static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Style ScaleLabelStyleX
        {
            get { return (Style)GetValue(ScaleLabelStyleXProperty); }
            set { SetValue(ScaleLabelStyleXProperty, value); }
        }
        public static void OnScaleLabelStyleXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Style ScaleLabelStyleY
        {
            get { return (Style)GetValue(ScaleLabelStyleYProperty); }
            set { SetValue(ScaleLabelStyleYProperty, value); }
        }

        public static void OnScaleLabelStyleYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Style TitleStyle
        {
            get { return (Style)GetValue(TitleStyleProperty); }
            set { SetValue(TitleStyleProperty, value); }
        }

        public static void OnTitleStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Style LabelStyleX
        {
            get { return (Style)GetValue(LabelStyleXProperty); }
            set { SetValue(LabelStyleXProperty, value); }
        }

        public static void OnLabelStyleXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Style LabelStyleY
        {
            get { return (Style)GetValue(LabelStyleYProperty); }
            set { SetValue(LabelStyleYProperty, value); }
        }

        public static void OnLabelStyleYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public double XAxisSeconds
        {
            get { return (double)GetValue(XAxisSecondsProperty); }
            set { SetValue(XAxisSecondsProperty, value); }
        }

        public static void OnXAxisSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trend_chart = d as TrendChart;
            trend_chart.ComputeXAxisEffectiveSeconds(true, (double)e.NewValue);
        }


        public double XAxisSecondsEffective
        {
            get { return (double)GetValue(XAxisSecondsEffectiveProperty); }
            set 
            {
                if (value > XAxisMaxSeconds && XAxisMaxSeconds > 0)
                {
                    XAxisIsConstrained = true;
                    value = XAxisMaxSeconds;
                }
                else if ((value < 1e-10))
                    value = 1e-10;
                SetValue(XAxisSecondsEffectiveProperty, value); 
            }
        }

        public static void OnXAxisSecondsEffectiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trend_chart = d as TrendChart;
            trend_chart.ComputeXAxisEffectiveSeconds();

        }

        void ComputeXAxisEffectiveSeconds(bool bounds_changed, double override_value)
        {
            if (bounds_changed || (XAxisMaxSeconds > 0 && XAxisSecondsEffective > XAxisMaxSeconds))
            {
                double secs;
                if (override_value > 0)
                    secs = override_value;
                else if (bounds_changed && XAxisIsConstrained)
                    secs = XAxisSeconds;
                else
                    secs = XAxisSecondsEffective;
                if (XAxisMaxSeconds > 0)
                {
                    double ss = Math.Min(secs, XAxisMaxSeconds);
                    if (ss != secs)
                        XAxisIsConstrained = true;
                    else
                        XAxisIsConstrained = false;
                    secs = ss;
                }
                XAxisSecondsEffective = secs;
                return;
            }

            if (xAxis != null)
                xAxis.BeginUpdate();
            double dspan = (double)XAxisSecondsEffective / SECS_PER_DAY;
            if (xAxis != null && IsScrolled)
            {
                XRange = new Point(xAxis.Minimum, xAxis.Minimum + dspan);
            }
            else
            {
                double xmax = GetXMax();
                if (double.IsNaN(xmax))
                    xmax = GetRelativeTime(DateTime.Now);
                XRange = new Point(xmax - dspan, xmax);
            }

            ResetTrendLineBufferSize();
            RecomputeXAxisTicks();
            if (xAxis != null)
                xAxis.EndUpdate();
        }

        void ComputeXAxisEffectiveSeconds()
        {
            ComputeXAxisEffectiveSeconds(false, 0);
        }

        public double XAxisMaxSeconds
        {
            get { return (double)GetValue(XAxisMaxSecondsProperty); }
            set { SetValue(XAxisMaxSecondsProperty, value); }
        }

        public static void OnXAxisMaxSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trend_chart = d as TrendChart;
            trend_chart.ComputeXAxisEffectiveSeconds(true, 0);
        }

        public Point XRange
        {
            get { return (Point)GetValue(XRangeProperty); }
            set
            {
                _baseXRange = value;
                SetValue(XRangeProperty, value); 
            }
        }


        public static void OnXRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart t = d as TrendChart;
            t._baseXRange = (Point)e.NewValue;
            if (t.xAxis != null)
                t.xAxis.Range = new Point(t._baseXRange.X, t._baseXRange.Y);
        }

        public Point YRange
        {
            get { return (Point)GetValue(YRangeProperty); }
            set { SetValue(YRangeProperty, value); }
        }

        public static void OnYRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush AxisColor
        {
            get { return (Brush)GetValue(AxisColorProperty); }
            set { SetValue(AxisColorProperty, value); }
        }

        public static void OnAxisColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush AxisBackground
        {
            get { return (Brush)GetValue(AxisBackgroundProperty); }
            set { SetValue(AxisBackgroundProperty, value); }
        }

        public static void OnAxisBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush LabelBackground
        {
            get { return (Brush)GetValue(LabelBackgroundProperty); }
            set { SetValue(LabelBackgroundProperty, value); }
        }

        public static void OnLabelBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush LabelForeground
        {
            get { return (Brush)GetValue(LabelForegroundProperty); }
            set { SetValue(LabelForegroundProperty, value); }
        }

        public static void OnLabelForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush LegendBackground
        {
            get { return (Brush)GetValue(LegendBackgroundProperty); }
            set { SetValue(LegendBackgroundProperty, value); }
        }

        public static void OnLegendBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush TitleBackground
        {
            get { return (Brush)GetValue(TitleBackgroundProperty); }
            set 
            { 
                SetValue(TitleBackgroundProperty, value);
            }
        }

        public static void OnTitleBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public Brush TitleColor
        {
            get { return (Brush)GetValue(TitleColorProperty); }
            set { SetValue(TitleColorProperty, value); }
        }

        public HorizontalAlignment TitleAlignment
        {
            get { return (HorizontalAlignment)GetValue(TitleAlignmentProperty); }
            set
            {
                SetValue(TitleAlignmentProperty, value);
            }
        }

        static void TitleAlignmentChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
        {
            TrendChart t;
            t = sender as TrendChart;


            switch ((HorizontalAlignment)e.NewValue)
            {
                case HorizontalAlignment.Left:
                    t.TitleTextAlignment = TextAlignment.Left;
                    return;
                case HorizontalAlignment.Center:
                    t.TitleTextAlignment = TextAlignment.Center;
                    return;
                case HorizontalAlignment.Right:
                    t.TitleTextAlignment = TextAlignment.Right;
                    return;
                default:
                    t.TitleTextAlignment = TextAlignment.Center;
                    return;
            }
        }

        public TextAlignment TitleTextAlignment
        {
            get {  return (TextAlignment)GetValue(TitleTextAlignmentProperty); }
            set { SetValue(TitleTextAlignmentProperty, value); }
        }

        public Brush PlotBackground
        {
            get { return (Brush)GetValue(PlotBackgroundProperty); }
            set { SetValue(PlotBackgroundProperty, value); }
        }
    }
}
