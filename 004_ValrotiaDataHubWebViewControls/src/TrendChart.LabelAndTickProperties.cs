using System;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class TrendChart
    {
        /// <param name="d">the object that owns the dependent property</param>
        /// <param name="e">contains the old value and the new value of the dependent property </param>
        static public void OnPlotBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Title of the Chart
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        static public void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            if (u != null)
            {
                // A null or non-string new value is passed to UpdateTitleVisibility as null.
                u.UpdateTitleVisibility(e.NewValue as String);
            }
        }
        /// <summary>
        /// Label for the Y Axis
        /// </summary>
        public string LabelY
        {
            get { return (string)GetValue(LabelYProperty); }
            set { SetValue(LabelYProperty, value); }
        }
        static public void OnLabelYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            if (u != null)
            {
                // A null or non-string value is passed to UpdateYAxisLabelVisibility as null.
                u.UpdateYAxisLabelVisibility(e.NewValue as String);
            }
        }
        /// <summary>
        /// Label for the X Axis
        /// </summary>
        public string LabelX
        {
            get { return (string)GetValue(LabelXProperty); }
            set { SetValue(LabelXProperty, value); }
        }
        static public void OnLabelXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            if (u != null)
            {
                // A null or non-string value is passed to UpdateXAxisLabelVisibility as null.
                u.UpdateXAxisLabelVisibility(e.NewValue as String);
            }
        }
        /// <summary>
        /// Label used to format the legend values
        /// </summary>
        public string LegendValueFormat
        {
            get { return (string)GetValue(LegendValueFormatProperty); }
            set { SetValue(LegendValueFormatProperty, value); }
        }
        static public void OnLegendValueFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // Unlike the title and label callbacks, this one does not check the cast result, so d
            // must be a TrendChart.
            u.UpdateLegendValueStrings();
        }
        /// <summary>
        /// Label used to format the legend time
        /// </summary>
        public string LegendTimeFormat
        {
            get { return (string)GetValue(LegendTimeFormatProperty); }
            set { SetValue(LegendTimeFormatProperty, value); }
        }
        static public void OnLegendTimeFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // Any change to the time format rebuilds every legend string, the same as a change to
            // the value format.
            u.UpdateLegendValueStrings();
        }
        /// <summary>
        /// Width of the Legend
        /// </summary>
        public double LegendWidth
        {
            get { return (double)GetValue(LegendWidthProperty); }
            set {
                SetValue(LegendWidthProperty, value);
            }
        }
        static public void OnLegendWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Label used to format the X Axis Points display
        /// </summary>
        public string AxisLabelFormatX
        {
            get {
                return (string)GetValue(AxisLabelFormatXProperty);
            }
            set { SetValue(AxisLabelFormatXProperty, value);  }
        }
        static public void OnAxisLabelFormatXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Label used to format the Y Axis Points display
        /// </summary>
        public string AxisLabelFormatY
        {
            get { return (string)GetValue(AxisLabelFormatYProperty); }
            set { SetValue(AxisLabelFormatYProperty, value); }
        }
        static public void OnAxisLabelFormatYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Length of X Axis Major Tick
        /// </summary>
        public double MajorTickLengthX
        {
            get { return (double)GetValue(MajorTickLengthXProperty); }
            set { SetValue(MajorTickLengthXProperty, value); }
        }
        static public void OnMajorTickLengthXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Length of Y Axis Major Tick
        /// </summary>
        public double MajorTickLengthY
        {
            get { return (double)GetValue(MajorTickLengthYProperty); }
            set { SetValue(MajorTickLengthYProperty, value); }
        }
        static public void OnMajorTickLengthYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Spacing of X Axis Major Ticks
        /// </summary>
        public double MajorTickX
        {
            get { return (double)GetValue(MajorTickXProperty); }
            set
            {
                SetValue(MajorTickXProperty, value);
            }
        }
        static public void OnMajorTickXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // Before the axes exist, the tick spacing stays only in the dependency property, so
            // xAxis must be initialised from MajorTickX when it is created.
            if (u.xAxis != null)
            {
                u.xAxis.MajorTick = (double)e.NewValue;
            }
        }

        public double MajorTickSeconds
        {
            get { return (double)GetValue(MajorTickSecondsProperty); }
            set {
                SetValue(MajorTickSecondsProperty, value);
                // Converts seconds to the axis's day-based units. Setting MajorTickX goes through
                // its own change callback, which pushes the value to xAxis when xAxis exists. For
                // example, 3600 seconds becomes 3600 / SECS_PER_DAY of a day.
                MajorTickX = value / SECS_PER_DAY;
            }
        }

        static public void OnMajorTickSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // The change callback repeats the conversion the setter does, so bindings and styles
            // that bypass the CLR setter still keep MajorTickX in step. When the setter is used,
            // MajorTickX is assigned twice with the same value.
            u.MajorTickX = ((double)e.NewValue) / SECS_PER_DAY;
        }

        public double MinorTickSeconds
        {
            get { return (double)GetValue(MinorTickSecondsProperty); }
            set {
                SetValue(MinorTickSecondsProperty, value);
                // Same conversion as MajorTickSeconds: seconds become a fraction of a day, and the
                // MinorTickX callback forwards it to xAxis.
                MinorTickX = value / SECS_PER_DAY;
            }
        }

        static public void OnMinorTickSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // Keeps MinorTickX in step when the value is set through the dependency property
            // system rather than the CLR setter.
            u.MinorTickX = ((double)e.NewValue) / SECS_PER_DAY;
        }
        /// <summary>
        /// Spacing of Y Axis Major Ticks
        /// </summary>
        public double MajorTickY
        {
            get { return (double)GetValue(MajorTickYProperty); }
            set { SetValue(MajorTickYProperty, value); }
        }
        static public void OnMajorTickYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // The same deferral applies to the Y axis, so the stored value must be applied when
            // yAxis is created.
            if (u.yAxis != null)
            {
                u.yAxis.MajorTick = (double)e.NewValue;
            }
        }
        /// <summary>
        /// Length of X Axis Minor Tick
        /// </summary>
        public double MinorTickLengthX
        {
            get { return (double)GetValue(MinorTickLengthXProperty); }
            set { SetValue(MinorTickLengthXProperty, value); }
        }
        static public void OnMinorTickLengthXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Length of Y Axis Minor Tick
        /// </summary>
        public double MinorTickLengthY
        {
            get { return (double)GetValue(MinorTickLengthYProperty); }
            set { SetValue(MinorTickLengthYProperty, value); }
        }
        static public void OnMinorTickLengthYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Spacing of X Axis Minor Ticks
        /// </summary>
        public double MinorTickX
        {
            get { return (double)GetValue(MinorTickXProperty); }
            set { SetValue(MinorTickXProperty, value);
            }
        }
        static public void OnMinorTickXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            if (u.xAxis != null)
            {
                u.xAxis.MinorTick = (double)e.NewValue;
            }
        }
        /// <summary>
        /// Spacing of Y Axis Minor Ticks
        /// </summary>
        public double MinorTickY
        {
            get { return (double)GetValue(MinorTickYProperty); }
            set
            {
                SetValue(MinorTickYProperty, value);
            }
        }
        static public void OnMinorTickYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            if (u.yAxis != null)
            {
                u.yAxis.MinorTick = (double)e.NewValue;
            }
        }
        /// <summary>
        /// Thickness of the plot data lines
        /// </summary>
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }
        static public void OnLineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Thickness of the plot's selected data lines
        /// </summary>
        public double ConstantLineThickness
        {
            get { return (double)GetValue(ConstantLineThicknessProperty); }
            set { SetValue(ConstantLineThicknessProperty, value); }
        }
        static public void OnConstantLineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Thickness of the X and Y axis
        /// </summary>
        public double AxisThickness
        {
            get { return (double)GetValue(AxisThicknessProperty); }
            set { SetValue(AxisThicknessProperty, value); }
        }
        static public void OnAxisThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Offset of the X value of the user track
        /// </summary>
        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set
            {
                SetValue(OffsetXProperty, value);
            }
        }
        static public void OnOffsetXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Offset of the Y value of the user track
        /// </summary>
        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }
        static public void OnOffsetYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Configurable Refresh rate for trend pens
        /// </summary>
        public int UpdateRateMs
        {
            get { return (int)GetValue(UpdateRateMsProperty); }
            set { SetValue(UpdateRateMsProperty, value); }
        }
        static public void OnUpdateRateMsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
           int newRate = (int) e.NewValue;
           // Rates of 10 ms or less, including zero and negative values, are ignored and the timer
           // keeps its previous period. The callback assumes tickTimer already exists, because no
           // null check is made.
           if (newRate > 10)
           {
               // The due time and the period are both the new rate, so the next tick fires one
               // full period after the change and the timer then repeats at that rate.
               u.tickTimer.Change(new TimeSpan(0, 0, 0, 0, newRate), new TimeSpan(0, 0, 0, 0, newRate));
           }
        }
        /// <summary>
        /// Configurable setting to allow trend pen hide capability
        /// </summary>
        public bool CanHidePens
        {
            get { return (bool)GetValue(CanHidePensProperty); }
            set { SetValue(CanHidePensProperty, value); }
        }
        static public void OnCanHidePensChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            foreach (TrendPen pen in u.AllTrendPens)
            {
                // The pen's hide control is collapsed rather than hidden, so it takes no layout
                // space when hiding is turned off. Only pens already in AllTrendPens are updated
                // by this callback.
                pen.VisibilitySelectionVisibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Configurable setting to allow trend pen labels to change according to set point data
        /// </summary>
        public bool SetPenLabelOnPointBinding
        {
            get { return (bool)GetValue(SetPenLabelOnPointBindingProperty); }
            set { SetValue(SetPenLabelOnPointBindingProperty, value); }
        }
        /// <summary>
        /// Configurable setting to allow trend pens to reject bad history values
        /// </summary>
        public bool IsRejectBadQuality
        {
            get { return (bool)GetValue(IsRejectBadQualityProperty); }
            set { SetValue(IsRejectBadQualityProperty, value); }
        }

        /// <summary>
        /// Trend will reject history with bad quality if true on property change this will re-request history
        /// </summary>
        static public void OnIsRejectBadQualityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            foreach (TrendPen pen in u.AllTrendPens)
            {
                // Pens with no point name have nothing to fetch, so they are skipped.
                if (!String.IsNullOrEmpty(pen.PointName))
                {
                    // Every named pen requests history again so the new quality filter applies to
                    // data that is already plotted. Positive infinity is passed as the argument to
                    // RequestHistory.
                    pen.RequestHistory(double.PositiveInfinity);
                }
            }
        }

        /// <summary>
        /// Configurable setting for mouse track helper tooltip message, set to null to disable mouse track helper
        /// </summary>
        public String MouseTrackHelpMessage
        {
            get { return (String)GetValue(MouseTrackHelpMessageProperty); }
            set { SetValue(MouseTrackHelpMessageProperty, value); }
        }
        static private void MouseTrackHelpMessageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = sender as TrendChart;
            // The legend strings are rebuilt, so the help message is applied through the same path
            // as the legend formats.
            u.UpdateLegendValueStrings();
        }

        /// <summary>
        /// Configurable to show timespan picker
        /// </summary>
        public bool ShowTimeSpanPicker
        {
            get { return (bool)GetValue(ShowTimeSpanPickerProperty); }
            set { SetValue(ShowTimeSpanPickerProperty, value); }
        }

        static public void OnShowTimeSpanPickerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // Collapsing the picker removes it from layout entirely. The callback assumes
            // TimeSelection exists before the property changes.
            u.TimeSelection.Visibility = ((bool)e.NewValue) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Configurable to show the timespan picker visibility button
        /// </summary>
        public bool ShowTimeSpanVisibilityButton
        {
            get { return (bool)GetValue(ShowTimeSpanVisibilityButtonProperty); }
            set { SetValue(ShowTimeSpanVisibilityButtonProperty, value); }
        }

        static public void OnShowTimeSpanVisibilityButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendChart u = d as TrendChart;
            // Controls only the button that toggles the picker. The picker's own visibility is set
            // separately by ShowTimeSpanPicker.
            u.bShowTimePicker.Visibility = ((bool)e.NewValue) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Console wrapper to get the IHostPageElement Parameter in order to set the parameter to bind to a chart pen
        /// </summary>
        public IPageElementParameter GetTrendPenParameter(TrendPen pen, string propertyName)
        {
            // Returns null when the chart is not hosted, so callers must handle a missing
            // parameter.
            if (m_HostingElement != null)
                return m_HostingElement.GetParameter(pen, propertyName);
            return null;
        }

        /// <summary>
        /// Raised for consumers of the chart's refresh cycle, whose period is set by UpdateRateMs.
        /// </summary>
        public event EventHandler Tick { add { m_Tick += value; } remove { m_Tick -= value; } }
    }
}
