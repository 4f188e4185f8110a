using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Axis with configurable tics and labels, Resizing the axis automatically redraws the axis with appropriate
    /// label and tic spacing. Do not resize the inner control, only the surrounding Control.
    /// </summary>
    public class LinearAxis : Control
    {
        public LinearAxis()
        {
            DefaultStyleKey = typeof(LinearAxis);
            Loaded += LinearAxis_Loaded;
            SizeChanged += LinearAxis_SizeChanged;
        }

        /// <summary>
        /// Upper bound on ticks drawn per pass. A finer spacing is widened to Span / 100, so a
        /// 0..1000 range with a tick of 1 is drawn every 10.
        /// </summary>
        private const int MAX_TICKS_TO_DRAW = 100;

        /// <summary>
        /// Callback used to notify object when properies have changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void OnRangeChangedDelegate(object sender, DependencyPropertyChangedEventArgs e);

        /// <summary>
        /// Orientation in which the axis runs
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Callback to update the linear axis when its ortientation changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).InnerOrientation = ( (d as LinearAxis).Orientation == Orientation.Horizontal ? 
                Orientation.Vertical : Orientation.Horizontal );
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The alignment of the tics in the axis. 
        /// </summary>
        public AlignmentX Alignment
        {
            get { return (AlignmentX)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the alignment changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The inner orientation of the axis (the one perpendicular to the 'Orientation') the 
        /// axis runs along.
        /// </summary>
        public Orientation InnerOrientation
        {
            get { return (Orientation)GetValue(InnerOrientationProperty); }
            set { SetValue(InnerOrientationProperty, value); }
        }

        /// <summary>
        /// Callback to update the linear axis when its ortientation changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnInnerOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Color of the axis lines
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the stroke changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnStrokeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
           "Orientation",
           typeof(Orientation),
           typeof(LinearAxis),
           new PropertyMetadata(Orientation.Horizontal, new PropertyChangedCallback(OnOrientationChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty AlignmentProperty = DependencyProperty.Register(
           "Alignment",
           typeof(AlignmentX),
           typeof(LinearAxis),
           new PropertyMetadata(AlignmentX.Right, new PropertyChangedCallback(OnAlignmentChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty InnerOrientationProperty = DependencyProperty.Register(
           "InnerOrientation",
           typeof(Orientation),
           typeof(LinearAxis),
           new PropertyMetadata(Orientation.Vertical, new PropertyChangedCallback(OnInnerOrientationChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
           "Stroke",
           typeof(Brush),
           typeof(LinearAxis),
           new PropertyMetadata(new SolidColorBrush(Colors.Black), new PropertyChangedCallback(OnStrokeChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty TextBrushProperty = DependencyProperty.Register(
           "TextBrush",
           typeof(Brush),
           typeof(LinearAxis),
           new PropertyMetadata(new SolidColorBrush(Colors.Black), new PropertyChangedCallback(OnTextBrushChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty RangeProperty = DependencyProperty.Register(
           "Range",
           typeof(Point),
           typeof(LinearAxis),
           new PropertyMetadata(new Point(0, 100), new PropertyChangedCallback(OnRangeChanged)));

        /// <summary>
        /// Text brush for the axis labels
        /// </summary>
        public Brush TextBrush
        {
            get { return (Brush)GetValue(TextBrushProperty); }
            set { SetValue(TextBrushProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the text brush changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnTextBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }
        
        /// <summary>
        /// If the axis is horizontal, Range.X corresponds to the left axis limit and Range.Y to the right.
        /// If the axis is vertical, Range.X corresponds to the bottom axis limit and Range.Y to the top.
        /// </summary>
        public Point Range
        {
            get { return (Point)GetValue(RangeProperty); }
            set 
            {
                SetValue(RangeProperty, value);
            }
        }

        /// <summary>
        /// Callback to update the axis when the range changes
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Maximum is synced before Minimum. When Maximum changes, OnMaximumChanged writes a
            // Range that already holds the same Y, so no further Range change follows.
            if ((d as LinearAxis).Maximum != (d as LinearAxis).Range.Y)
                (d as LinearAxis).Maximum = (d as LinearAxis).Range.Y;
            if ((d as LinearAxis).Minimum != (d as LinearAxis).Range.X)
                (d as LinearAxis).Minimum = (d as LinearAxis).Range.X;
            // Subscribers are told before the redraw, so they see the new Range but not the new
            // tick layout.
            if ((d as LinearAxis).RangeChanged != null)
                (d as LinearAxis).RangeChanged(d, e);
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The lower limit to allow drawing from.
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the minimum changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearAxis myAxis = d as LinearAxis;
            if ((double)e.NewValue != myAxis.Range.X)
                myAxis.Range = new Point((double)e.NewValue, myAxis.Range.Y);
        }

        /// <summary>
        /// The upper limit to allow drawing to
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the maximum changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearAxis myAxis = d as LinearAxis;
            if ((double)e.NewValue != myAxis.Range.Y)
                myAxis.Range = new Point(myAxis.Range.X, (double)e.NewValue);
        }

        /// <summary>
        /// The separation of tics.
        /// </summary>
        public double MajorTick
        {
            get { return (double)GetValue(MajorTickProperty); }
            set { SetValue(MajorTickProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the tick separation changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMajorTickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The length of major ticks.
        /// </summary>
        public double MajorTickLength
        {
            get { return (double)GetValue(MajorTickLengthProperty); }
            set { SetValue(MajorTickLengthProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the tick length changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMajorTickLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The separation of minor ticks.
        /// </summary>
        public double MinorTick
        {
            get { return (double)GetValue(MinorTickProperty); }
            set { SetValue(MinorTickProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the tick separation changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMinorTickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The length of minor ticks.
        /// </summary>
        public double MinorTickLength
        {
            get { return (double)GetValue(MinorTickLengthProperty); }
            set { SetValue(MinorTickLengthProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the minor tick length changes
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMinorTickLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The width of the axis lines.
        /// </summary>
        public double AxisThickness
        {
            get { return (double)GetValue(AxisThicknessProperty); }
            set { SetValue(AxisThicknessProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the axis thickness changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnAxisThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The thickness of the major tick lines.
        /// </summary>
        public double MajorTickThickness
        {
            get { return (double)GetValue(MajorTickThicknessProperty); }
            set { SetValue(MajorTickThicknessProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the major tick thickness changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMajorTickThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// The thickness of the minor tick lines.
        /// </summary>
        public double MinorTickThickness
        {
            get { return (double)GetValue(MinorTickThicknessProperty); }
            set { SetValue(MinorTickThicknessProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the minor tick thickness changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnMinorTickThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// Indicates whether the axis is tracking time. If true, the min and max are interpreted as OATime, and the tick labels
        /// will display local time.
        /// </summary>
        public bool IsOATime
        {
            get { return (bool)GetValue(IsOATimeProperty); }
            set { SetValue(IsOATimeProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when time tracking changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnIsOATimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// Indicates whether the axis should be drawn left-to-right (false) or right-to-left(true) for horizontally drawn
        /// axes, top-to-bottom (false) or bottom-to-top (true) for vertically drawn axes.
        /// </summary>
        public bool IsReversed
        {
            get { return (bool)GetValue(IsReversedProperty); }
            set { SetValue(IsReversedProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when its reversal changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnIsReversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// If the ticks are offset from the minimum by a fractional amount, specify that fractional amount here.
        /// </summary>
        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the offest changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// Indicates ticks will be dropped if the axis becomes too short to permit them to stay distinct.
        /// </summary>
        public bool ClipLabels
        {
            get { return (bool)GetValue(ClipLabelsProperty); }
            set { SetValue(ClipLabelsProperty, value); }
        }

        /// <summary>
        /// Callback to redraw the axis when the label clipping changes.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnClipLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum",
            typeof(double),
            typeof(LinearAxis),
            new PropertyMetadata((double)0, new PropertyChangedCallback(OnMinimumChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum",
            typeof(double),
            typeof(LinearAxis),
            new PropertyMetadata((double)100, new PropertyChangedCallback(OnMaximumChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MajorTickProperty = DependencyProperty.Register(
            "MajorTick",
            typeof(double),
            typeof(LinearAxis),
            new PropertyMetadata((double)0, new PropertyChangedCallback(OnMajorTickChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MajorTickLengthProperty = DependencyProperty.Register(
           "MajorTickLength",
           typeof(double),
           typeof(LinearAxis),
           new PropertyMetadata((double)0, new PropertyChangedCallback(OnMajorTickLengthChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MinorTickProperty = DependencyProperty.Register(
           "MinorTick",
           typeof(double),
           typeof(LinearAxis),
           new PropertyMetadata((double)0, new PropertyChangedCallback(OnMinorTickChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MinorTickLengthProperty = DependencyProperty.Register(
           "MinorTickLength",
           typeof(double),
           typeof(LinearAxis),
           new PropertyMetadata((double)0, new PropertyChangedCallback(OnMinorTickLengthChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty AxisThicknessProperty = DependencyProperty.Register(
           "AxisThickness",
           typeof(double),
           typeof(LinearAxis),
           new PropertyMetadata((double)1, new PropertyChangedCallback(OnAxisThicknessChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MajorTickThicknessProperty = DependencyProperty.Register(
           "MajorTickThickness",
           typeof(double),
           typeof(LinearAxis),
           new PropertyMetadata((double)1, new PropertyChangedCallback(OnMajorTickThicknessChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty MinorTickThicknessProperty = DependencyProperty.Register(
           "MinorTickThickness",
           typeof(double),
           typeof(LinearAxis),
           new PropertyMetadata((double)1, new PropertyChangedCallback(OnMinorTickThicknessChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty IsOATimeProperty = DependencyProperty.Register(
            "IsOATime",
            typeof(bool),
            typeof(LinearAxis),
            new PropertyMetadata(false, new PropertyChangedCallback(OnIsOATimeChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReversedProperty = DependencyProperty.Register(
            "IsReversed",
            typeof(bool),
            typeof(LinearAxis),
            new PropertyMetadata(false, new PropertyChangedCallback(OnIsReversedChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(
           "Offset",
           typeof(double),
           typeof(LinearAxis),
           new PropertyMetadata((double)0, new PropertyChangedCallback(OnOffsetChanged)));

        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty ClipLabelsProperty = DependencyProperty.Register(
           "ClipLabels",
           typeof(bool),
           typeof(LinearAxis),
           new PropertyMetadata(true, new PropertyChangedCallback(OnClipLabelsChanged)));

        /// <summary>
        /// These properties exist only to carry change callbacks for font values. Each one calls
        /// OnFontPropertyChanged, which redraws the labels.
        /// </summary>
        private static readonly DependencyProperty FontFamilyChangeNotifierProperty;
        private static readonly DependencyProperty FontSizeChangeNotifierProperty;
        private static readonly DependencyProperty FontStyleChangeNotifierProperty;
        private static readonly DependencyProperty FontWeightChangeNotifierProperty;
        private static readonly DependencyProperty ForegroundChangeNotifierProperty;

        /// <summary>
        /// Add to handle font changes
        /// </summary>
        static LinearAxis()
        {
            // Add handlers below in the order of the properties from the base class

            #region Handle font change events
            // FontFamily,           
            FontFamilyChangeNotifierProperty = DependencyProperty.Register("FontFamilyChangeNotifier", typeof(FontFamily), typeof(LinearAxis),
                new PropertyMetadata(new FontFamily("Arial"), OnFontPropertyChanged));
            // FontSize, 
            FontSizeChangeNotifierProperty = DependencyProperty.Register("FontSizeChangeNotifier", typeof(double), typeof(LinearAxis),
                new PropertyMetadata((double)10, OnFontPropertyChanged));
            // FontStyle, 
            FontStyleChangeNotifierProperty = DependencyProperty.Register("FontStyleChangeNotifier", typeof(FontStyle), typeof(LinearAxis),
                new PropertyMetadata((FontStyle)FontStyles.Normal, OnFontPropertyChanged));
            // FontWeight,
            FontWeightChangeNotifierProperty = DependencyProperty.Register("FontWeightChangeNotifier", typeof(FontWeight), typeof(LinearAxis),
                new PropertyMetadata((FontWeight)FontWeights.Normal, OnFontPropertyChanged));
            // Foreground,
            ForegroundChangeNotifierProperty = DependencyProperty.Register("ForegroundChangeNotifier", typeof(Brush), typeof(LinearAxis),
                new PropertyMetadata(new SolidColorBrush(Colors.Black), OnFontPropertyChanged));
            #endregion
        }

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty LabelFormatProperty = DependencyProperty.Register(
            "LabelFormat",
            typeof(string),
            typeof(LinearAxis),
            new PropertyMetadata(null, new PropertyChangedCallback(OnLabelFormatChanged)));

        /// <summary>
        /// A string to use explicitly when constructing labels. Supersedes all other formatting
        /// critera. The format will be used as the first argument to a 
        /// string.Format(format, value) statement. Label formatting per the instructions at
        /// http://msdn.microsoft.com/en-us/library/fbxft59x.aspx
        /// </summary>
        public string LabelFormat
        {
            get { return (string)GetValue(LabelFormatProperty); }
            set { SetValue(LabelFormatProperty, value); }
        }

        /// <summary>
        /// Callback to update the axis when the label format string changes
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnLabelFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// Callback to update the axis when font properties change.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnFontPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinearAxis).Redraw();
        }

        /// <summary>
        /// Returns the total run of the axis; Range.Y - Range.X
        /// </summary>
        public double Span
        {
            // Negative when Range.X > Range.Y and zero for an empty range. Drawing code skips
            // ticks and labels in both cases.
            get
            {
                return Range.Y - Range.X;
            }
        }

        private Line axisLine = null;
        private Canvas tickCanvas = null;
        private Canvas labelCanvas = null;

        /// <summary>
        /// Raises when the range of values covered by the axis changes. This includes
        /// when the range of values being displayed changes, the size of the axis window changes, 
        /// or the graphical scale is changed.
        /// </summary>
        public event OnRangeChangedDelegate RangeChanged;

        /// <summary>
        /// Overrides OnApplyTemplate to ensure reference to the TickCanvas.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            axisLine = GetTemplateChild("AxisLine") as Line;
            tickCanvas = GetTemplateChild("TickCanvas") as Canvas;
            labelCanvas = GetTemplateChild("LabelCanvas") as Canvas;
        }

        /// <summary>
        /// Binds a FrameworkElement's dependency property to another FrameworkElement's property with a 1-way binding.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="dp"></param>
        /// <param name="source"></param>
        /// <param name="path"></param>
        private void BindFrameworkElementProperty(FrameworkElement target, DependencyProperty dp, FrameworkElement source, string path)
        {
            Binding b = new Binding(path);
            b.Mode = BindingMode.OneWay;
            b.Source = source;
            target.SetBinding(dp, b);
        }
        
        private void LinearAxis_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Maps an axis value linearly onto the target size. In Vertical orientation the position
        /// runs along the width and counts from the left, or from the right when reversed.
        /// Otherwise it runs along the height and counts from the bottom, or from the top when
        /// reversed. For example, with Range 0..100, height 200 and not reversed, the value 25 maps
        /// to 200 - 50 = 150. When Range.X equals Range.Y the division is by zero, so callers check
        /// the range first.
        /// </summary>
        private double ConvertToPixels(double x, Size targetsize, bool reversed)
        {
            double pixels = ((x - Range.X) / (Range.Y - Range.X)) * targetsize.Height;
            if (Orientation == Orientation.Vertical)
                pixels = ((x - Range.X) / (Range.Y - Range.X)) * targetsize.Width;

            if (Orientation == Orientation.Vertical)
            {
                if (reversed)
                    pixels = targetsize.Width - pixels;
            }
            else if (!reversed)
                pixels = targetsize.Height - pixels;
            return pixels;
        }

        /// <summary>
        /// Places the label canvas, tick canvas and axis line in cells of a three-cell grid strip.
        /// Left alignment gives axis line, then ticks, then labels. Right alignment gives labels,
        /// then ticks, then axis line. Ticks always use the middle cell, 1. Vertical orientation
        /// lays the parts out by row, and horizontal orientation by column.
        /// </summary>
        private void RepositionTicksAndLines()
        {
            if (Orientation == Orientation.Vertical)
            {
                if (labelCanvas != null)
                {
                    Grid.SetRow(labelCanvas, (Alignment == AlignmentX.Left ? 2 : 0));
                    Grid.SetColumn(labelCanvas, 0);
                    Grid.SetColumnSpan(labelCanvas, 2);
                    Grid.SetRowSpan(labelCanvas, 1);
                }
                if (tickCanvas != null)
                {
                    Grid.SetRow(tickCanvas, (Alignment == AlignmentX.Left ? 1 : 1));
                    Grid.SetColumn(tickCanvas, 0);
                    Grid.SetColumnSpan(tickCanvas, 2);
                    Grid.SetRowSpan(tickCanvas, 1);
                }
                // Returns early without the axis line, but the canvases above are already placed.
                if (axisLine == null)
                    return;
                Grid.SetRow(axisLine, (Alignment == AlignmentX.Left ? 0 : 2));
                Grid.SetColumn(axisLine, 0);
                
                Grid.SetColumnSpan(axisLine, 2);
                Grid.SetRowSpan(axisLine, 1);
            }
            else
            {
                if (labelCanvas != null)
                {
                    Grid.SetColumn(labelCanvas, (Alignment == AlignmentX.Left ? 2 : 0));
                    Grid.SetRow(labelCanvas, 0);
                    Grid.SetRowSpan(labelCanvas, 2);
                    Grid.SetColumnSpan(labelCanvas, 1);
                }
                if (tickCanvas != null)
                {
                    Grid.SetColumn(tickCanvas, (Alignment == AlignmentX.Left ? 1 : 1));
                    Grid.SetRow(tickCanvas, 0);
                    Grid.SetRowSpan(tickCanvas, 2);
                    Grid.SetColumnSpan(tickCanvas, 1);
                }
                if (axisLine == null)
                    return;
                Grid.SetColumn(axisLine, (Alignment == AlignmentX.Left ? 0 : 2));
                Grid.SetRow(axisLine, 0);
                
                Grid.SetRowSpan(axisLine, 2);
                Grid.SetColumnSpan(axisLine, 1);
            }
        }

        /// <summary>
        /// Draws one set of evenly spaced ticks. A tick lands on every value of the form Offset + k
        /// * tick that falls inside Range, with both ends included. A length of zero or less draws
        /// nothing.
        /// </summary>
        private void DrawTicks(double tick, double length, Brush brush, Size targetsize, double thickness)
        {
            if (tickCanvas == null || length <= 0)
                return;
            if (Range.X < Range.Y)
            {
                double ticklocation;
                if (Orientation == Orientation.Vertical)
                {
                    // Snaps the start to the tick grid shifted by Offset. C# % keeps the sign of
                    // the dividend, so this rounds toward zero. For Range.X = 7 and tick 5: 7 % 5
                    // = 2, so 5, which is below 7 and moves up to 10. For Range.X = -7: -7 % 5 =
                    // -2, so -5, which is already inside the range.
                    ticklocation = Range.X - Offset;
                    ticklocation -= ticklocation % tick;
                    ticklocation += Offset;
                    if (ticklocation < Range.X)
                        ticklocation += tick;
                    // Ticks are drawn from y = 0 down to the tick length. Right alignment later
                    // shifts shorter ticks so they end at the far edge.
                    for (double cur = ticklocation; cur <= Range.Y; cur += tick)
                    {
                        Line myTick = new Line();
                        myTick.X1 = ConvertToPixels(cur, targetsize, IsReversed);
                        myTick.Y1 = 0;
                        myTick.X2 = myTick.X1;
                        myTick.Y2 = myTick.Y1 + length;
                        myTick.Stroke = brush;
                        myTick.StrokeThickness = thickness;
                        tickCanvas.Children.Add(myTick);
                    }
                }
                else
                {
                    // Uses the same grid snapping as the vertical branch, so major ticks and
                    // labels share positions.
                    ticklocation = Range.X - Offset;
                    ticklocation -= ticklocation % tick;
                    ticklocation += Offset;
                    if (ticklocation < Range.X)
                        ticklocation += tick;
                    // Ticks are drawn from x = 0 out to the tick length. Right alignment later
                    // shifts shorter ticks so they end at the far edge.
                    for (double cur = ticklocation; cur <= Range.Y; cur += tick)
                    {
                        Line myTick = new Line();
                        myTick.Y1 = ConvertToPixels(cur, targetsize, IsReversed);
                        myTick.X1 = 0;
                        myTick.Y2 = myTick.Y1;
                        myTick.X2 = length;
                        myTick.Stroke = brush;
                        myTick.StrokeThickness = thickness;
                        tickCanvas.Children.Add(myTick);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one label per major tick position, using the same grid as DrawTicks. The label
        /// canvas is then sized to the largest label across the axis: label height in Vertical
        /// orientation, label width otherwise.
        /// </summary>
        private void DrawLabels(double tick, string format, Size targetsize)
        {
            if (labelCanvas == null || Range.X >= Range.Y)
                return;
            double maxwidth = 0;
            List<TextBlock> blocks = new List<TextBlock>();
            // Same start snapping as DrawTicks. See the worked example there.
            double labellocation = Range.X - Offset;
            labellocation -= labellocation % tick;
            labellocation += Offset;
            if (labellocation < Range.X)
                labellocation += tick;
            for (double cur = labellocation; cur <= Range.Y; cur += tick)
            {
                double curppos = ConvertToPixels(cur, targetsize, IsReversed);
                TextBlock textBlock = new TextBlock();
                
                textBlock.FontFamily = FontFamily;
                textBlock.FontSize = FontSize;
                textBlock.FontStyle = FontStyle;
                textBlock.FontWeight = FontWeight;
                textBlock.Foreground = Foreground;
                if (Orientation == Orientation.Vertical)
                    textBlock.TextAlignment = TextAlignment.Center;
                else if (Alignment == AlignmentX.Right)
                    textBlock.TextAlignment = TextAlignment.Right;
                else
                    textBlock.TextAlignment = TextAlignment.Left;
                // The label shows cur - Offset, the value before the Offset shift, not the tick
                // position.
                if (IsOATime)
                {
                    // In time mode the value is read as an OLE Automation date and shown in local
                    // time. Without a format, the label spans two lines: date, then time.
                    DateTime dtval = DateTime.FromOADate(cur - Offset).ToLocalTime();
                    if (string.IsNullOrEmpty(format))
                        textBlock.Text = dtval.ToString("MMM dd yyyy\nHH:mm:ss");
                    else
                        textBlock.Text = dtval.ToString(format);
                }
                else
                {
                    // An empty or null format uses the default ToString of double. Otherwise the
                    // format is passed as a numeric format string.
                    if (string.IsNullOrEmpty(format))
                        textBlock.Text = (cur - Offset).ToString();
                    else
                        textBlock.Text = (cur - Offset).ToString(format);
                }
                // Measures the label against the whole target size so its size is known before it
                // is placed. The width and height read from it are used to centre the label on its
                // tick.
                textBlock.Measure(targetsize);
                double labelwidth = textBlock.ActualWidth;
                double labelheight = textBlock.ActualHeight;
                double labelx = 0;
                double labely;

                // Vertical orientation centres the label horizontally on the tick and pins it to
                // the top. The other orientation centres it vertically and leaves x at 0.
                if (Orientation == Orientation.Vertical)
                {
                    labelx = curppos - labelwidth / 2;
                    labely = 0;
                    // The label height is tracked here because this orientation sizes the label
                    // canvas by height.
                    maxwidth = labelheight > maxwidth ? labelheight : maxwidth;
                }
                else
                {
                    labely = curppos - labelheight / 2;
                    maxwidth = labelwidth > maxwidth ? labelwidth : maxwidth;
                }
                // With clipping on, a label that would stick out past any edge of the target size
                // is left out entirely, not cut. The end labels are usually the ones dropped.
                if (ClipLabels)
                {
                    if (labely < 0)
                        continue;
                    if (labely + labelheight > targetsize.Height)
                        continue;
                    
                    if (labelx < 0)
                        continue;
                    if (labelx + labelwidth > targetsize.Width)
                        continue;
                }
                Canvas.SetTop(textBlock, labely);
                Canvas.SetLeft(textBlock, labelx);
                labelCanvas.Children.Add(textBlock);
                // Only labels actually placed are kept, for the right-alignment pass below.
                blocks.Add(textBlock);
            }
            // Vertical labels need no right-justification, so the method returns after sizing the
            // canvas.
            if (Orientation == Orientation.Vertical)
            {
                labelCanvas.Height = maxwidth;
                return;
            }
            labelCanvas.Width = maxwidth;

            // Right-justifies each label against the widest one, so all labels end flush at the
            // tick side.
            if (Alignment == AlignmentX.Right)
            {
                foreach (TextBlock block in blocks)
                {
                    Canvas.SetLeft(block, maxwidth - block.ActualWidth);
                }
            }
        }

        /// <summary>
        /// Nesting depth of BeginUpdate calls. While it is above zero, Redraw only records the
        /// size.
        /// </summary>
        private int UpdateCount = 0;
        /// <summary>
        /// Last size reported during a batched update, applied by the redraw that ends the batch.
        /// </summary>
        private Size? UpdateSize = null;

        /// <summary>
        /// Suspends redrawing until the matching EndUpdate call.
        /// </summary>
        /// <returns>True if an update was already in progress.</returns>
        public bool BeginUpdate()
        {
            UpdateCount++;
            return UpdateCount > 1;
        }

        /// <summary>
        /// Ends one level of updating and redraws once no update remains in progress.
        /// </summary>
        /// <returns>True if no update remains in progress.</returns>
        public bool EndUpdate()
        {
            if (UpdateCount > 0)
                UpdateCount--;
            if (UpdateCount == 0) // Redraw on the last leaving
                Redraw();

            return UpdateCount == 0;
        }

        /// <summary>
        /// Rebuilds every tick and label from scratch. A null size means the current ActualWidth
        /// and ActualHeight are used, unless a size was held during a batched update.
        /// </summary>
        private void Redraw(Size? newsize = null)
        {
            if (UpdateCount > 0)
            {
                // Sizes that arrive during an update are held, with later ones replacing earlier
                // ones, so the final redraw uses the newest size.
                if (newsize != null) UpdateSize = newsize; // Hold the size to use when Update is complete.
                return;
            }

            if (newsize == null)
            {
                if (UpdateSize != null)
                    newsize = UpdateSize; // Use the size from any updates that happened while updating.
            }

            // Grid placement comes first so the canvases sit in their cells before children are
            // added.
            RepositionTicksAndLines();
            // Old ticks and labels are removed each time. Without this, every redraw would stack
            // new children on the old ones.
            if (tickCanvas != null)
                tickCanvas.Children.Clear();
            if (labelCanvas != null)
                labelCanvas.Children.Clear();
            Size targetsize;
            if (newsize == null)
                targetsize = new Size(ActualWidth, ActualHeight);
            else
                targetsize = (Size)newsize;
            

            if (axisLine != null)
            {
                // The axis line is drawn centred within its own thickness, at AxisThickness / 2,
                // so a thick line is not half cut off at the cell edge.
                if (Orientation == Orientation.Horizontal)
                {
                    Canvas.SetTop(axisLine, 0);
                    axisLine.Height = targetsize.Height;
                    axisLine.Y1 = 0;
                    axisLine.Y2 = targetsize.Height;
                    axisLine.Width = AxisThickness;
                    axisLine.X1 = AxisThickness / 2;
                    axisLine.X2 = axisLine.X1;
                }
                else
                {
                    Canvas.SetLeft(axisLine, 0);
                    axisLine.Width = targetsize.Width;
                    axisLine.X1 = 0;
                    axisLine.X2 = targetsize.Width;
                    axisLine.Height = AxisThickness;
                    axisLine.Y1 = AxisThickness / 2;
                    axisLine.Y2 = axisLine.Y1;
                }
            }
            // The tick canvas is sized to the longest tick that will actually be drawn. A tick set
            // with zero spacing does not count.
            double maxlength = 0;
            if (MinorTick != 0 && MinorTickLength > maxlength)
                maxlength = MinorTickLength;
            if (MajorTick != 0 && MajorTickLength > maxlength)
                maxlength = MajorTickLength;
            if (tickCanvas != null)
            {
                if (Orientation == Orientation.Vertical)
                    tickCanvas.Height = maxlength;
                else
                    tickCanvas.Width = maxlength;
            }
            // Minor ticks go first, so major ticks are added later and are painted on top where
            // they overlap.
            if (MinorTick != 0 && MinorTickLength != 0)
            {
                double minortickwidth = MinorTick;
                // A negative spacing gives a count of 0, so no cap is applied.
                double minortickcount = minortickwidth > 0 ? (Range.Y - Range.X) / minortickwidth : 0;
                if (minortickcount > MAX_TICKS_TO_DRAW)
                    minortickwidth = (Range.Y - Range.X) / MAX_TICKS_TO_DRAW;
                DrawTicks(minortickwidth, MinorTickLength, Stroke, targetsize, MinorTickThickness);
            }
            // Labels follow major ticks only. With MajorTick at 0, no labels are drawn at all.
            if (MajorTick != 0)
            {
                double majortickwidth = MajorTick;
                // Labels use the same capped spacing as the major ticks, so each label stays on
                // its tick.
                double majortickcount = majortickwidth > 0 ? (Range.Y - Range.X) / majortickwidth : 0;
                if (majortickcount > MAX_TICKS_TO_DRAW)
                    majortickwidth = (Range.Y - Range.X) / MAX_TICKS_TO_DRAW;

                DrawTicks(majortickwidth, MajorTickLength, Stroke, targetsize, MajorTickThickness);
                DrawLabels(majortickwidth, LabelFormat, targetsize);
            }
            // With right alignment, ticks shorter than the canvas are moved so their ends touch
            // the far edge, next to the axis line. This uses the canvas size from the last layout
            // pass.
            if (Alignment == AlignmentX.Right && tickCanvas != null)
            {
                if (Orientation == Orientation.Vertical)
                {
                    foreach (Line tick in tickCanvas.Children)
                        if (tick.Y2 < tickCanvas.ActualHeight)
                        {
                            double shiftdown = tickCanvas.ActualHeight - tick.Y2;
                            tick.Y1 += shiftdown;
                            tick.Y2 += shiftdown;
                        }
                }
                else
                {
                    foreach (Line tick in tickCanvas.Children)
                        if (tick.X2 < tickCanvas.ActualWidth)
                        {
                            double shiftdown = tickCanvas.ActualWidth - tick.X2;
                            tick.X1 += shiftdown;
                            tick.X2 += shiftdown;
                        }
                }
            }
            // The held size is used once. Later redraws fall back to the actual size.
            UpdateSize = null;
        }

        /// <summary>
        /// A resize redraws at the new size at once, or holds that size while an update is in
        /// progress.
        /// </summary>
        private void LinearAxis_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Redraw(e.NewSize);
        }
    }
}
