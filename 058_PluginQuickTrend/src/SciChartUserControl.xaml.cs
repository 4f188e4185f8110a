/*
 * Hosts the main chart and an overview scroller and keeps their X ranges in step. After each
 * render of Chart, further updates are suspended. A 100 ms dispatcher timer then releases the
 * suspension, so redraws are batched to at most about ten per second. Range changes on Chart move
 * the overview selection. Changes on HiddenChart's axis are copied to Chart unless they happen
 * while Chart itself is pushing a range.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart;
using Valrotia;
using System.Windows.Threading;
using Abt.Controls.SciChart.Model;

namespace Plugin_QuickTrend
{
    /// <summary>
    /// Interaction logic for ScichartUserControl.xaml
    /// </summary>
    public partial class ScichartUserControl : UserControl, IDisposable
    {
        /// <summary>
        /// Set only while Chart's range is being written to the overview scroller, to stop that
        /// change being copied back.
        /// </summary>
        private bool IsUpdating = false;
        private DispatcherTimer RefreshTimer;
        /// <summary>
        /// Holds Chart's update suspension from its last render until the next timer tick. Null
        /// means updates are flowing.
        /// </summary>
        private IUpdateSuspender RefreshSuspender;
        private IUpdateSuspender OverviewSuspender;

        public ScichartUserControl() {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(ScichartUserControl_Loaded);
        }

        /// <summary>
        /// Disposing the suspenders resumes drawing, and nulling them lets the next render suspend
        /// again.
        /// </summary>
        private void RefreshTimerTick(object sender, EventArgs args) {
            if(RefreshSuspender != null) {
                RefreshSuspender.Dispose();
                RefreshSuspender = null;
            }
            if(OverviewSuspender != null) {
                OverviewSuspender.Dispose();
                OverviewSuspender = null;
            }
        }

        private void ScichartUserControl_Loaded(object sender, RoutedEventArgs e) {
            // Unsubscribing first means the wiring and timer are created once, even if Loaded
            // fires again.
            Loaded -= ScichartUserControl_Loaded;
            HiddenChart.XAxis.VisibleRangeChanged += new EventHandler<VisibleRangeChangedEventArgs>(HiddenChartXAxis_VisibleRangeChanged);
            Chart.XAxis.VisibleRangeChanged += new EventHandler<VisibleRangeChangedEventArgs>(ChartXAxis_VisibleRangeChanged);
            Chart.Rendered += new EventHandler<EventArgs>(Chart_Rendered);
            // Create and start refresh timer to release suspended chart updates.
            RefreshTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 100), DispatcherPriority.Normal, RefreshTimerTick, Dispatcher);
            RefreshTimer.Start();
        }

        /// <summary>
        /// On chart render, suspend the charts update
        /// </summary>
        private void Chart_Rendered(object sender, EventArgs e) {
            // The null check keeps one suspension at a time, so repeated renders before a tick do
            // not stack suspenders.
            if (RefreshSuspender == null) {
                RefreshSuspender = Chart.SuspendUpdates();
            }
        }

        /// <summary>
        /// When chart range is changed, move overview chart range indicator
        /// </summary>
        private void ChartXAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e) {
            // While the flag is set, HiddenChartXAxis_VisibleRangeChanged ignores changes. Any
            // range change raised during this assignment is therefore not written back to Chart.
            IsUpdating = true;
            OverviewScroller.SelectedRange = e.NewVisibleRange;
            IsUpdating = false;
        }

        private void HiddenChartXAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e) {
            if (!IsUpdating) {
                Chart.XAxis.VisibleRange = e.NewVisibleRange;
            }
        }

        public SciChartSurface GetSciChart() {
            return Chart;
        }

        private void AddPoint(SciChartPoint point) {
        }

        public void SetMiniSeriesData(ObservableCollection<IRenderableSeries> dataSet) {
        }

        /// <summary>
        /// Stops the release timer. A suspension taken after the last tick is not released here.
        /// </summary>
        public void Dispose() {
            if (RefreshTimer != null) {
                RefreshTimer.Stop();
                RefreshTimer = null;
            }
        }
    }
}
