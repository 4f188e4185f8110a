using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model;
using System.Windows.Threading;
using Valrotia;
using DataHubPlugin;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Abt.Controls.SciChart.ChartModifiers;
using System.Windows;

namespace Plugin_QuickTrend
{
  /// <summary>
  /// Hosts a WPF SciChart surface in a Windows Forms window. It plots live point values, follows
  /// the newest time unless the user has panned, and reloads history when the visible span changes.
  /// </summary>
  public class ScichartWindow : Form
  {
    ////////////////////////////////SciChart License//////////////////////////////////

    static bool RuntimeLicenseIsSet = false;

    private IContainer components;
    private ElementHost elementHost1;

    //SciChart objects
    SciChartSurface Chart { get; set; }
    ScichartUserControl ChartControl { get; set; }

    //Collections
    ObservableCollection<IRenderableSeries> SeriesSet { get; set;}
    ObservableCollection<IRenderableSeries> MiniViewSeriesSet { get; set; }
    List<SciChartPoint> PlottedPoints { get; set; }

    //Manual change handling
    bool IsRangeManuallyChanging { get; set; }
    bool IsPanned { get; set; }
    TimeSpan XAxisTimeSpan { get; set; }
    DateTime HighestEverXValue { get; set; }

    //Minimap
    SciChartPoint MiniHistoryPoint { get; set; }

    public ScichartWindow()
    {
      // The flag is static, so the runtime license is set once per process, however many windows
      // are opened.
      if (!RuntimeLicenseIsSet)
      {
        SciChartSurface.SetRuntimeLicenseKey("<SCICHART_RUNTIME_LICENSE_KEY>");
        RuntimeLicenseIsSet = true;
      }
      InitializeComponent();
      
      ChartControl = new ScichartUserControl();
      // ElementHost is the bridge that lets the WPF user control live inside this Form.
      this.elementHost1.Child = ChartControl;

      Chart = ChartControl.GetSciChart();

      //Initialize and link data sets
      SeriesSet = new ObservableCollection<IRenderableSeries>();
      MiniViewSeriesSet = new ObservableCollection<IRenderableSeries>();

      // SeriesSet is the chart's own collection, so adding to or removing from either one changes
      // the plotted lines.
      Chart.RenderableSeries = SeriesSet;

      //GUI related stuff
      PlottedPoints = new List<SciChartPoint>();
      XAxisTimeSpan = new TimeSpan(0, 0, 10);
      // MinValue means no live value has arrived yet.
      HighestEverXValue = DateTime.MinValue;

      Chart.XAxis.LabelProvider = new MillisecondLabelFormatter();

      Chart.XAxis.VisibleRangeChanged += XAxis_VisibleRangeChanged;

      Chart.MouseDoubleClick += Chart_MouseDoubleClick;
    }

    void Chart_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // With no value yet, the range is built upward from MinValue, because subtracting a span
      // from DateTime.MinValue throws. Setting VisibleRange raises XAxis_VisibleRangeChanged,
      // which clears IsPanned, so the view resumes following live data.
      Abt.Controls.SciChart.DateRange range = HighestEverXValue > DateTime.MinValue
        ? new Abt.Controls.SciChart.DateRange(HighestEverXValue - XAxisTimeSpan, HighestEverXValue)
        : new Abt.Controls.SciChart.DateRange(HighestEverXValue, HighestEverXValue + XAxisTimeSpan);
      Chart.XAxis.VisibleRange = range;
    }

    /// <summary>
    /// This event handles iterating chart visibility changes. It is
    /// used for panning and scaling purposes.
    /// </summary>
    private void XAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e)
    {
      // Range changes made by this class's own updates are ignored, so following live data does
      // not reload history. The first range, where the old one is undefined, is always handled.
      if (IsRangeManuallyChanging && e.OldVisibleRange.IsDefined)
      {
        return;
      }
      DateRange range = new DateRange();
      bool PanSet = true;

      XAxisTimeSpan = ((DateTime)e.NewVisibleRange.Max - (DateTime)e.NewVisibleRange.Min);

      // The span never drops below 10 ms, so the follow range can never collapse.
      if(XAxisTimeSpan.TotalMilliseconds < 10)
      {
        XAxisTimeSpan = new TimeSpan(0, 0, 0, 0, 10);
      }

      //Set a default range with a max of the highest recorded at some time
      //that is not now, and a min of XAxisTimeSpan
      if (((DateTime)e.NewVisibleRange.Max).Ticks - HighestEverXValue.Ticks >= -10000)
      {
        PanSet = false;
        if (HighestEverXValue > DateTime.MinValue)
        {
          range.Max = HighestEverXValue;
          range.Min = HighestEverXValue - XAxisTimeSpan;
        }
        else
        {
          range.Min = HighestEverXValue;
          range.Max = HighestEverXValue + XAxisTimeSpan;
        }
      }
      else
      {
        range.Min = (DateTime)e.NewVisibleRange.Min;
        range.Max = (DateTime)e.NewVisibleRange.Max;
      }

      //Load new data from the history, based on user interactions.
      foreach (SciChartPoint p in PlottedPoints)
      {
        p.RequestHistory(range);
      }

      if (this.IsPanned != PanSet)
      {
        this.IsPanned = PanSet;
      }
    }

    public bool IsPlottingPoint(SciChartPoint point)
    {
      return PlottedPoints.Contains(point);
    }

    /// <summary>
    /// This method sets up the series for a given point and
    /// adds it to the chart you are currently viewing.
    /// </summary>
    /// <param name="point"></param>
    public void AddPoint(SciChartPoint point)
    {
      bool newRender = true;
      point.OwningWindow = this;

      if (point.RenderableSeries != null)
      {
        if (SeriesSet.Contains(point.RenderableSeries))
        {
          SeriesSet.Remove(point.RenderableSeries);
          newRender = false;
        }
      }

      // Each call gives the point a fresh, empty data series, so values plotted before are
      // dropped.
      point.Series = new XyDataSeries<DateTime, double>() { SeriesName = point.Name };

      // PlottedPoints holds each point once, so history is requested once per point.
      if (!PlottedPoints.Contains(point))
      {
        this.PlottedPoints.Add(point);
      }
      
      if(newRender)
      {
        IRenderableSeries rend = new FastLineRenderableSeries();
        rend.YAxisId = ChartControl.YAxis.Id;
        // SciChart resampling is off. The only thinning of live values is in AddValueIfRendered.
        rend.ResamplingMode = Abt.Controls.SciChart.Numerics.ResamplingMode.None; 
        point.RenderableSeries = rend;
        Chart.RenderableSeries.Add(rend);
      }

      point.RenderableSeries.DataSeries = point.Series;
    }

    /// <summary>
    /// To keep the chart from overpopulating with data points, a small amount
    /// (in milliseconds) are removed.  This also guarantees a minimum of four points
    /// on the chart to keep it from going linear.
    /// </summary>
    /// <param name="point"></param>
    /// <param name="series"></param>
    bool AddValueIfRendered(SciChartPoint point, IDataSeries<DateTime, double> series)
    {
      DateTime timestamp = DateTime.FromOADate(point.Timestamp);
      double value = point.DblVal;
      DateTime adder;
      int viewIndex;
      int compareIndex;

      if(series.Count > 3)
      {
        var calculator = Chart.XAxis.GetCurrentCoordinateCalculator();
        viewIndex = Convert.ToInt32(calculator.GetCoordinate(timestamp));
        adder = series.XValues[series.Count - 4];
        compareIndex = Convert.ToInt32(calculator.GetCoordinate(adder));

        // The new value falls on the same pixel column as the fourth-from-last value. The value
        // whose Y is the middle of the last three is dropped, keeping the extremes. For example,
        // with last Y values 5, 9, 2 (newest first), sorting gives offsets [3,1,2], and offset 1
        // (Y=5) is removed.
        if (viewIndex == compareIndex)
        {
          var zeroTest = new[] { 1, 2, 3 };
          Array.Sort(new[] { series.YValues[series.Count - 1], series.YValues[series.Count - 2], series.YValues[series.Count - 3] }, zeroTest);

          series.RemoveAt(series.Count - zeroTest[1]);
        }
      }

      series.Append(timestamp, new[] { value });

      return true;
    }

    private void ResampleSeries(SciChartPoint point, IDataSeries<DateTime, double> series, int nValues)
    {
        point.HistoryRequester.GetFullRangeSampledHistory(point, 1024, series);
    }

    /// <summary>
    /// This method updates a point (series) in whatever chart
    /// you are currently viewing.
    /// </summary>
    /// <param name="point"></param>
    public void UpdatePoint(SciChartPoint point)
    {
      try
      {
        // Set for the whole update so the range change below is not taken as a user pan. The
        // finally block always clears it.
        IsRangeManuallyChanging = true;

        DateTime ts = DateTime.FromOADate(point.Timestamp);

        AddValueIfRendered(point, point.Series);

        //If we go past the range, set the new range
        if (ts.CompareTo(HighestEverXValue) > 0)
        {
          HighestEverXValue = ts;
        }

        // Leading values are dropped only while the second one is also off-screen. This leaves one
        // value left of the view, so the line still reaches the left edge.
        while(point.Series.Count > 1 && (point.Series.XValues[0] < ((DateTime)Chart.XAxis.VisibleRange.Min) && point.Series.XValues[1] < ((DateTime)Chart.XAxis.VisibleRange.Min)))
        {
          point.Series.RemoveAt(0);
        }

        DateRange range = new DateRange();
        bool maxSet = false;
        // The follow range ends at the newest value across all series, not only this point's.
        foreach (IRenderableSeries ns in this.SeriesSet)
        {
          if (ns.DataSeries.Count > 0)
          {
            if(!maxSet || range.Max < (DateTime)ns.DataSeries.XMax)
            {
              range.Max = (DateTime)ns.DataSeries.XMax;
            }
            maxSet = true;
          }
        }

        if (maxSet && !IsPanned)
        {
          range.Min = range.Max - XAxisTimeSpan;
          Chart.XAxis.VisibleRange = range;
        }
      }
      finally
      {
        IsRangeManuallyChanging = false;
      }

      ChartControl.XField.Text = DateTime.FromOADate(point.Timestamp).ToString();
      ChartControl.YField.Text = point.StrVal;
    }

    /// <summary>
    /// This method performs a final refinement interpolation after an update
    /// from a history update is requested.
    /// </summary>
    /// <param name="point"></param>
    /// <param name="series"></param>
    /// <param name="data"></param>
    public void MergeHistoricalData(SciChartPoint point, IDataSeries<DateTime, double> series, HistoryBuffer data)
    {
      try
      {
        IsRangeManuallyChanging = true;

        // Cleared first, so null or empty history leaves the series empty.
        series.Clear();
        if (data == null || data.Values.Length == 0)
          return;

        var times = new DateTime[data.Values.Length];
        var values = new double[data.Values.Length];

        int iSet = 0;

        foreach (HistoryValue v in data.Values)
        {
          // Only numeric values of good quality are kept. The arrays are sized for all values,
          // then trimmed to the count kept.
          if (v.IsNumeric && v.Quality.IsGood())
          {
            times[iSet] = v.DateTime;
            values[iSet] = v.AsDouble;
            iSet++;
          }
        }

        Array.Resize<DateTime>(ref times, iSet);
        Array.Resize<double>(ref values, iSet);

        // Appended as one batch rather than one call per value.
        series.Append(times, values);
      }
      finally
      {
        IsRangeManuallyChanging = false;
      }
    }

    /// <summary>
    /// Below this point is generated code that is included
    /// to not cause breaks in the actual scitrend design portion
    /// of the plugin.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
      this.SuspendLayout();
      // 
      // elementHost1
      // 
      this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.elementHost1.Location = new System.Drawing.Point(0, 0);
      this.elementHost1.Name = "elementHost1";
      this.elementHost1.Size = new System.Drawing.Size(771, 483);
      this.elementHost1.TabIndex = 0;
      this.elementHost1.Text = "elementHost1";
      this.elementHost1.Child = null;
      // 
      // ScichartWindow
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(773, 485);
      this.Controls.Add(this.elementHost1);
      this.Name = "ScichartWindow";
      this.Text = "QuickTrend";
      this.ResumeLayout(false);

    }

    #endregion
  }
}
