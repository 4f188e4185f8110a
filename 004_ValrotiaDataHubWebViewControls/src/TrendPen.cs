using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// One line of a TrendChart: the samples of a point (x as an OLE Automation date, y the value)
    /// drawn as a polyline on the chart's drawing canvas, in the chart's relative time. Each timer tick samples Value; history
    /// asked of the chart is merged in; samples older than MaxSpan before the newest are dropped.
    /// </summary>
    public class TrendPen : Canvas
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(TrendPen), new PropertyMetadata(null));
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(string), typeof(TrendPen), new PropertyMetadata(null, Label_Changed));
        public static readonly DependencyProperty PointNameProperty = DependencyProperty.Register(
            "PointName", typeof(string), typeof(TrendPen), new PropertyMetadata(null));
        public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register(
            "IsValid", typeof(bool), typeof(TrendPen), new PropertyMetadata(true, IsValid_Changed));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(TrendPen), new PropertyMetadata(new SolidColorBrush(Colors.Blue), Stroke_Changed));
        public static readonly DependencyProperty MouseValueProperty = DependencyProperty.Register(
            "MouseValue", typeof(double), typeof(TrendPen), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MouseTimeProperty = DependencyProperty.Register(
            "MouseTime", typeof(double), typeof(TrendPen), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MouseValueStringProperty = DependencyProperty.Register(
            "MouseValueString", typeof(string), typeof(TrendPen), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty MouseTimeStringProperty = DependencyProperty.Register(
            "MouseTimeString", typeof(string), typeof(TrendPen), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IsMouseTrackingProperty = DependencyProperty.Register(
            "IsMouseTracking", typeof(bool), typeof(TrendPen), new PropertyMetadata(false));
        public static readonly DependencyProperty VisibilitySelectionVisibilityProperty = DependencyProperty.Register(
            "VisibilitySelectionVisibility", typeof(Visibility), typeof(TrendPen), new PropertyMetadata(Visibility.Collapsed));

        private readonly List<Point> m_Samples = new List<Point>();
        private readonly Polyline m_Line = new Polyline { StrokeThickness = 1 };
        private Point m_XRange = new Point(0, 1);
        private Point m_YRange = new Point(0, 1);
        private double m_ScrollEnd = double.NaN;
        private int m_UpdateDepth;

        public TrendPen()
        {
            MaxSpan = double.NaN;
            MaxPendingX = double.NaN;
            m_Line.Stroke = Stroke;
            Children.Add(m_Line);
        }

        /// <summary>A pen for a chartable point: it is named and labelled after it and follows its value.</summary>
        public TrendPen(TrendChart chart, IChartablePoint point) : this()
        {
            ParentChart = chart;
            PointName = point.OriginalPointName;
            Label = point.Label;
            Stroke = new SolidColorBrush(point.Color);
            System.Windows.Data.BindingOperations.SetBinding(this, ValueProperty, new System.Windows.Data.Binding("Value") { Source = point });
        }

        public event EventHandler DataChanged;
        public event PropertyChangedCallback LabelChanged;
        public event PropertyChangedCallback ValidityChanged;

        public TrendChart ParentChart { get; set; }
        public new bool IsInitialized { get; set; }
        public new bool IsVisible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
        public bool HistoryRequestInProgress { get; set; }

        /// <summary>How far back from the newest sample the pen keeps samples (NaN keeps all).</summary>
        public double MaxSpan { get; set; }

        /// <summary>The end of the history asked for and not yet received.</summary>
        public double MaxPendingX { get; private set; }

        public object Value { get { return GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public string Label { get { return (string)GetValue(LabelProperty); } set { SetValue(LabelProperty, value); } }
        public string PointName { get { return (string)GetValue(PointNameProperty); } set { SetValue(PointNameProperty, value); } }
        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); } }
        public Brush Stroke { get { return (Brush)GetValue(StrokeProperty); } set { SetValue(StrokeProperty, value); } }
        public double MouseValue { get { return (double)GetValue(MouseValueProperty); } set { SetValue(MouseValueProperty, value); } }
        public double MouseTime { get { return (double)GetValue(MouseTimeProperty); } set { SetValue(MouseTimeProperty, value); } }
        public string MouseValueString { get { return (string)GetValue(MouseValueStringProperty); } set { SetValue(MouseValueStringProperty, value); } }
        public string MouseTimeString { get { return (string)GetValue(MouseTimeStringProperty); } set { SetValue(MouseTimeStringProperty, value); } }
        public bool IsMouseTracking { get { return (bool)GetValue(IsMouseTrackingProperty); } set { SetValue(IsMouseTrackingProperty, value); } }
        public Visibility VisibilitySelectionVisibility { get { return (Visibility)GetValue(VisibilitySelectionVisibilityProperty); } set { SetValue(VisibilitySelectionVisibilityProperty, value); } }

        public double MinX { get { return m_Samples.Count == 0 ? double.NaN : m_Samples[0].X; } }
        public double MaxX { get { return m_Samples.Count == 0 ? double.NaN : m_Samples[m_Samples.Count - 1].X; } }

        private static void Label_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendPen pen = (TrendPen)d;
            if (pen.LabelChanged != null)
                pen.LabelChanged(d, e);
        }

        private static void IsValid_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrendPen pen = (TrendPen)d;
            if (pen.ValidityChanged != null)
                pen.ValidityChanged(d, e);
        }

        private static void Stroke_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TrendPen)d).m_Line.Stroke = (Brush)e.NewValue;
        }

        /// <summary>Holds off redrawing until the matching EndUpdate.</summary>
        public void BeginUpdate()
        {
            m_UpdateDepth++;
        }

        public void EndUpdate()
        {
            if (m_UpdateDepth > 0 && --m_UpdateDepth == 0)
                Redraw();
        }

        /// <summary>Takes a sample of the current value at the current time.</summary>
        public void Tick()
        {
            double value;
            if (IsValid && Value != null && double.TryParse(Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                double now = DateTime.UtcNow.ToOADate();
                Append(new Point(ParentChart == null ? now : ParentChart.GetRelativeTime(now), value));
            }
        }

        /// <summary>Carries the newest value forward to time x, so the line reaches it.</summary>
        public void Extend(double x)
        {
            if (m_Samples.Count > 0 && x > MaxX)
                Append(new Point(x, m_Samples[m_Samples.Count - 1].Y));
        }

        /// <summary>Merges received history into the samples, in time order.</summary>
        public void AddHistory(IEnumerable<Point> history)
        {
            foreach (Point p in history)
            {
                if (!m_Samples.Any(s => s.X == p.X))
                    m_Samples.Add(p);
            }
            m_Samples.Sort((a, b) => a.X.CompareTo(b.X));
            MaxPendingX = double.NaN;
            Changed();
        }

        /// <summary>Asks the chart for the history that ends at relativeEndTime (infinity: at the newest sample).</summary>
        public void RequestHistory(double relativeEndTime)
        {
            if (ParentChart == null || HistoryRequestInProgress)
                return;
            HistoryRequestInProgress = true;
            if (!double.IsInfinity(relativeEndTime))
                MaxPendingX = relativeEndTime;
            ParentChart.DeferredRequestHistory(this, PointName, relativeEndTime);
        }

        /// <summary>Drops the samples; with clearValue the value too.</summary>
        public void Clear(bool clearValue)
        {
            m_Samples.Clear();
            if (clearValue)
                ClearValue(ValueProperty);
            Changed();
        }

        /// <summary>The sample nearest to time x, or (NaN, NaN) without samples.</summary>
        public Point GetNearest(double x)
        {
            if (m_Samples.Count == 0)
                return new Point(double.NaN, double.NaN);
            return m_Samples.OrderBy(s => Math.Abs(s.X - x)).First();
        }

        /// <summary>While scrolled back, samples are kept from before the window ending at end.</summary>
        public void ScrollEndTo(double end)
        {
            m_ScrollEnd = end;
        }

        public void ResetScroll()
        {
            m_ScrollEnd = double.NaN;
            Changed();
        }

        /// <summary>Fits the line to a canvas of the given size showing the x and y ranges.</summary>
        public void Rescale(double width, double height, Point xRange, Point yRange)
        {
            Width = width;
            Height = height;
            m_XRange = xRange;
            m_YRange = yRange;
            Redraw();
        }

        private void Append(Point sample)
        {
            m_Samples.Add(sample);
            Changed();
        }

        private void Changed()
        {
            // Samples older than MaxSpan before the newest (or before the scrolled-to end) go.
            double end = double.IsNaN(m_ScrollEnd) ? MaxX : Math.Max(MaxX, m_ScrollEnd);
            if (!double.IsNaN(MaxSpan) && !double.IsNaN(end))
                m_Samples.RemoveAll(s => s.X < end - MaxSpan);
            if (m_UpdateDepth == 0)
                Redraw();
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }

        private void Redraw()
        {
            double xSpan = m_XRange.Y - m_XRange.X;
            double ySpan = m_YRange.Y - m_YRange.X;
            PointCollection points = new PointCollection();
            if (xSpan > 0 && ySpan > 0)
            {
                foreach (Point s in m_Samples)
                    points.Add(new Point((s.X - m_XRange.X) / xSpan * Width, Height - (s.Y - m_YRange.X) / ySpan * Height));
            }
            m_Line.Points = points;
        }
    }
}
