/*
 * Connects the chart's control template to its state and keeps the legend in step with the trend
 * pens. OnApplyTemplate looks up the named template parts, rescales each pen to the draw canvas,
 * and hooks up axis range changes, the date and time pickers, the scroll buttons, the time-span
 * box and the canvas mouse events. A timer tick moves itself onto the dispatcher thread. It then
 * keeps every pen between BeginUpdate and EndUpdate while it ticks the pens, extends them to the
 * newest sample time, raises Tick and scrolls to the end. Pressing or dragging the left button on
 * the canvas maps the pointer's x position to a time, reads each pen's nearest point and formats
 * the value and time strings that the filtered legend view shows.
 */
namespace Valrotia.DataHubWebView.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Data;
  using System.Windows.Documents;
  using System.Windows.Ink;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Windows.Threading;
  using System.ComponentModel;
  using System.Windows.Markup;
  using System.Runtime.CompilerServices;
  using Valrotia.DataHubWebView;

  public partial class TrendChart : Control, IControlSizing, IHostAware, IDisposable, IControlInitialization
  {
    public TrendChart()
    {
        // Setting DefaultStyleKey makes WPF pick the default style keyed by this type, and the
        // named parts that OnApplyTemplate reads come from that style's template.
        DefaultStyleKey = typeof(TrendChart);
        SizeChanged += TrendChart_SizeChanged;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnTimerTick(object sender) {

      // A call from a thread that is not the dispatcher's queues the same call with the same
      // sender and returns, so the rest of the method runs only on the dispatcher thread.
      if (!StaticDispatcher.CheckAccess())
      {
        StaticDispatcher.BeginInvoke(new TimerTickDelegate(OnTimerTick), new object[] { sender });
        return;
      }

      double ut = Double.NaN;
      // Every pen enters BeginUpdate here and leaves through EndUpdate only after extending, the
      // Tick event and scrolling have run.
      foreach (var pen in AllTrendPens)
      {
        pen.BeginUpdate();
        pen.Tick();
      }
      UpdateTimeIndicators(false);

      ut = GetXMax(); // is equivalent to NOW, (well it is the last sample taken that is at most as recent as now)
      // When GetXMax gives NaN, no pen is extended, but the Tick event, scrolling and EndUpdate
      // still run.
      if (!Double.IsNaN(ut))
      {
        foreach (var pen in AllTrendPens)
          pen.Extend(ut);
      }

      // Handlers run after the pens are ticked and extended but before EndUpdate is called on
      // them.
      if (m_Tick != null)
        m_Tick(this, new EventArgs());

      // scroll to end if not already there
      if (IsScrolled == false)
        ScrollToEnd();

      foreach (var pen in AllTrendPens)
      {
        pen.EndUpdate();
      }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void TrendChart_SizeChanged(object sender, SizeChangedEventArgs e) {
      // Clipping to the control's own size keeps pen drawing that falls outside its bounds from
      // showing. The clip is rebuilt on every size change.
      RectangleGeometry clipRect = new RectangleGeometry();
      clipRect.Rect = new Rect(0, 0, ActualWidth, ActualHeight);
      Clip = clipRect;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();

      // A part fetched with as is null when the template has no element of that name. The canvas,
      // both axes, the legend, the four hooked buttons and TBTimeSpan are used below without a
      // null check, so the template must supply them.
      drawCanvas = GetTemplateChild("DrawCanvas") as Canvas;
      drawCanvas.SizeChanged += drawCanvas_SizeChanged;

      xAxis = GetTemplateChild("XAxis") as LinearAxis;
      yAxis = GetTemplateChild("YAxis") as LinearAxis;

      xScroll = GetTemplateChild("ScrollX") as ScrollBar;

      legend = GetTemplateChild("LegendList") as ListBox;

      DatePicker = GetTemplateChild("DPDate") as DatePicker;
      TimePicker = GetTemplateChild("TPTime") as TimePicker;

      bScrollStart = GetTemplateChild("BScrollStart") as Button;
      bScrollEnd = GetTemplateChild("BScrollEnd") as Button;
      bScrollBackward = GetTemplateChild("BScrollBackward") as Button;
      bScrollForward = GetTemplateChild("BScrollForward") as Button;

      bShowTimePicker = GetTemplateChild("BShowTimePicker") as Button;
      TimeSelection = GetTemplateChild("TimeSelection") as Grid;

      TBTimeSpan = GetTemplateChild("TBTimeSpan") as TextBox;
      CBTimeSpanUnits = GetTemplateChild("CBTimeSpanUnits") as ComboBox;

      TBTitle = GetTemplateChild("Title") as TextBlock;
      TBLabelX = GetTemplateChild("LabelX") as TextBlock;
      TBLabelY = GetTemplateChild("LabelY") as TextBlock;

      TimelineIcon = GetTemplateChild("TimelineIcon") as Image;
      if (TimelineIcon != null)
        TimelineIcon.Source = Valrotia.DataHubWebView.ImageHelper.CreateBitmapImage(TimelineIcon, new Uri("/DataHubWebViewControlsNew;component/Icons/TrendChart/MiniClock.png", UriKind.Relative));

      // These four unit names are the choices offered by the time-span units combo box, in this
      // order.
      List<String> spanunits = new List<String>();
      spanunits.Add("secs");
      spanunits.Add("mins");
      spanunits.Add("hours");
      spanunits.Add("days");
      if (CBTimeSpanUnits != null)
        CBTimeSpanUnits.ItemsSource = spanunits;

      // Each pen is set up and then rescaled to the canvas's pixel size with the current XRange
      // and YRange before the axis range handlers are attached.
      foreach (TrendPen pen in AllTrendPens) {
        InitializeTrendPen(pen);
        pen.Rescale(drawCanvas.ActualWidth, drawCanvas.ActualHeight, XRange, YRange);
      }

      if (xAxis != null)
        xAxis.RangeChanged += xAxis_RangeChanged;
      if (yAxis != null)
        yAxis.RangeChanged += yAxis_RangeChanged;

      UpdateTimeIndicators(true);

      if (DatePicker != null)
      {
        // The date is set before SelectedDateChanged is hooked, so this first assignment never
        // reaches DatePicker_SelectedDateChanged.
        DatePicker.SelectedDate = DateTime.Now;

        DatePicker.SelectedDateChanged += DatePicker_SelectedDateChanged;
      }


      if (TimePicker != null)
        TimePicker.ValueChanged += TimePicker_ValueChanged;

      bScrollEnd.Click += bScrollEnd_Click;
      bShowTimePicker.Click += bShowTimePicker_Click;
      bScrollBackward.Click += bScrollBackward_Click;
      bScrollForward.Click += bScrollForward_Click;
      TBTimeSpan.KeyDown += TBTimeSpan_KeyDown;

      if (CBTimeSpanUnits != null)
        CBTimeSpanUnits.SelectionChanged += CBTimeSpanUnits_SelectionChanged;
      UpdateLabelVisibilities();

      ResetTrendLineBufferSize();

      drawCanvas.MouseMove += drawCanvas_MouseMove;
      drawCanvas.MouseLeftButtonDown += drawCanvas_MouseLeftButtonDown;
      drawCanvas.MouseLeftButtonUp += drawCanvas_MouseLeftButtonUp;

      legend.SelectionChanged += legend_SelectionChanged;

      //don't typically need to supply defaults, but these are available if specified
      xAxis.MinorTick = MinorTickX;
      xAxis.MajorTick = MajorTickX;
      yAxis.MinorTick = MinorTickY;
      yAxis.MajorTick = MajorTickY;

      //Make sure that the time indicators are set righht
      StaticDispatcher.BeginInvoke(new Action(() => UpdateTimeIndicators(true)));
    }

    private void RefreshLegend()
    {
      if (legend != null)
      {
        // The view and its filter are created once. Later refreshes only replace the source with
        // new TrendPenReference wrappers, one for each pen.
        if (m_PenCollectionView == null)
        {
          m_PenCollectionView = new CollectionViewSource();
          m_PenCollectionView.Filter += LegendPenFilter;
        }

        m_PenCollectionView.Source = from pen in AllTrendPens
                                     select new TrendPenReference(pen);

        // Binding the legend to the view, rather than to the source, makes LegendPenFilter decide
        // which pens appear.
        legend.ItemsSource = m_PenCollectionView.View;
        UpdateLegendValueStrings();
      }

    }

    /// <summary>
    /// Validity and label are inputs to LegendPenFilter, so a change to either refreshes the view
    /// and runs the filter again.
    /// </summary>
    private void pen_ValidityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      if (legend != null && legend.ItemsSource != null)
        (legend.ItemsSource as ICollectionView).Refresh();
    }
    private void pen_LabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      if (legend != null && legend.ItemsSource != null)
        (legend.ItemsSource as ICollectionView).Refresh();
    }

    /// <summary>
    /// A pen is listed only if it has a non-empty label and is either valid or has a binding on
    /// Value. For example, a pen labelled "Flow" that is not valid and has no Value binding is
    /// hidden.
    /// </summary>
    private void LegendPenFilter(object sender, FilterEventArgs e)
    {
      TrendPen pen = (e.Item as TrendPenReference).TrendPen; ;
      BindingExpression binding = pen.GetBindingExpression(TrendPen.ValueProperty);
      e.Accepted = !String.IsNullOrEmpty(pen.Label) && (pen.IsValid || binding != null);
    }

    void drawCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      IsLeftButtonDown = false;
      (sender as Canvas).ReleaseMouseCapture();
    }
    /// <summary>
    /// The values at the click point are shown first. Capturing the mouse then keeps MouseMove and
    /// MouseLeftButtonUp coming to the canvas while dragging, even when the pointer leaves it.
    /// </summary>
    void drawCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      ShowValuesByMousePos(e);
      (sender as Canvas).CaptureMouse();
      IsLeftButtonDown = true;
    }

    /// <summary>
    /// Selecting a legend entry turns mouse tracking on for its pen, and deselecting it turns
    /// tracking off.
    /// </summary>
    private void legend_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      foreach (var item in e.AddedItems)
      {
        (item as TrendPenReference).TrendPen.IsMouseTracking = true;
      }

      foreach (var item in e.RemovedItems)
      {
        (item as TrendPenReference).TrendPen.IsMouseTracking = false;
      }
    }

    private void ShowValuesByMousePos(System.Windows.Input.MouseEventArgs e)
    {

      //Simply obtain the relative x-position of the mouse and determine the times of each trendline based upon that point
      double width = drawCanvas.ActualWidth;
      double xpos = e.GetPosition(drawCanvas).X;

      // Only positions in [0, width) are used; outside that range the pens keep their old values.
      // The time is a linear map onto the axis. For example, width 400, xpos 100, XSpan 1.0 and an
      // x range start of 45000 give 45000.25.
      if ((xpos >= 0) && (xpos < width))
      {

        // Add x range start-value to mouse-track-value on x-axis
        double MouseTime = xpos / width * XSpan + xAxis.Range.X;

        // Processing
        foreach (TrendPen pen in AllTrendPens)
        {
          // The nearest point's Y becomes the shown value. Its X, less OffsetX, becomes the shown
          // time.
          Point mousepoint = pen.GetNearest(MouseTime);
          pen.MouseValue = mousepoint.Y;
          pen.MouseTime = mousepoint.X - OffsetX;
        }

        UpdateLegendValueStrings();
      }
    }

    private void UpdateLegendValueStrings()
    {
      foreach (var pen in AllTrendPens)
      {
        // A NaN value gives an empty string. Otherwise the value is formatted with
        // LegendValueFormat using invariant number formatting.
        if (Double.IsNaN(pen.MouseValue))
        {
          pen.MouseValueString = string.Empty;
        }
        else
        {
          // Formatting for UI
          pen.MouseValueString = pen.MouseValue.ToString(LegendValueFormat, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        if (Double.IsNaN(pen.MouseTime))
        {
          // A NaN time, meaning no tracked point, shows the help message in place of a time.
          pen.MouseTimeString = MouseTrackHelpMessage;
        }
        else
        {
          // FromOADate gives an Unspecified kind, and ToLocalTime treats Unspecified as UTC, so
          // the stored time is shown converted to local time.
          DateTime datetime = DateTime.FromOADate(pen.MouseTime); // pen.MouseTime is never local
          DateTime dt = datetime.ToLocalTime();

          pen.MouseTimeString = dt.ToString(LegendTimeFormat, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
        }
      }
    }

    /// <summary>
    /// Dragging updates the legend values only while the left button is held.
    /// </summary>
    private void drawCanvas_MouseMove (object sender, System.Windows.Input.MouseEventArgs e) {
      if (IsLeftButtonDown) {
        ShowValuesByMousePos(e);
      }
    }

    /// <summary>
    /// A null argument means the label's current text is checked instead. Null or empty text
    /// collapses the label so it takes no layout space.
    /// </summary>
    private void UpdateXAxisLabelVisibility(string newvalue)
    {
      // Not using binding to visibility since it required the visibility be set otherwise,converter on the text...(inverse of)
      if (TBLabelX != null)
      {
        if (newvalue == null)
          newvalue = TBLabelX.Text;
        TBLabelX.Visibility = (newvalue == null || newvalue.Length == 0) ? Visibility.Collapsed : Visibility.Visible;
      }
    }
    private void UpdateYAxisLabelVisibility(string newvalue)
    {
      // Not using binding to visibility since it required the visibility be set otherwise,converter on the text...(inverse of)
      if (TBLabelY != null)
      {
        if (newvalue == null)
          newvalue = TBLabelY.Text;
        TBLabelY.Visibility = (newvalue == null || newvalue.Length == 0) ? Visibility.Collapsed : Visibility.Visible;
      }
    }
    private void UpdateTitleVisibility(string newvalue)
    {
      // Not using binding to visibility since it required the visibility be set otherwise,converter on the text...(inverse of)
      if (TBTitle != null)
      {
        if (newvalue == null)
          newvalue = TBTitle.Text;
        TBTitle.Visibility = (newvalue == null || newvalue.Length == 0) ? Visibility.Collapsed : Visibility.Visible;
      }
    }
  }
}
