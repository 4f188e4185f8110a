/*
 * Registers the trend chart's dependency properties, giving each a typed default and, for most, a
 * static change callback, all inside one static constructor. The change callbacks it names are the
 * path by which a new value, whether set directly, by style or by binding, reaches the chart's
 * handlers. A nested SimplePen control carries a Label and a Stroke of its own. Two private
 * helpers form a filter-and-project pair over IVqt history samples: answerQueryHistory keeps only
 * usable double values, optionally tested against a quality mask, and selectHistory turns a kept
 * sample into a chart Point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Controls.DataVisualization.Charting;
using Valrotia.DHSilverlightAPI;
using System.Windows.Controls.DataVisualization;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class TrendChart : Control, IControlSizing, IHostAware, IDisposable, IControlInitialization
    {
        #region Dependency Properties

        /// <summary>
        /// Runs once, before the first TrendChart is created or any static member is used, so every
        /// property field is assigned before any instance calls GetValue or SetValue. Each
        /// default's boxed type must match the registered type exactly. For example, writing 0
        /// instead of 0.0 for a double property boxes an int, and registration throws. Each
        /// callback runs only when the effective value really changes, not when the same value is
        /// set again.
        /// </summary>
        static TrendChart()
        {
            // Defaults to false, so an instance that never sets BindDirectlyToDataPoints runs
            // BindDirectlyToDataPoints_Changed only on its first real change to true.
            BindDirectlyToDataPointsProperty = DependencyProperty.Register(
                "BindDirectlyToDataPoints",
                typeof(bool),
                typeof(TrendChart),
                new PropertyMetadata(
                    false,
                    new PropertyChangedCallback(BindDirectlyToDataPoints_Changed)
                    )
                );

            // The default is an enum value, Center, and it must stay a HorizontalAlignment. A
            // TextAlignment value here would fail the type check at registration.
            TitleAlignmentProperty = DependencyProperty.Register(
                "TitleAlignment",
                typeof(HorizontalAlignment),
                typeof(TrendChart),
                new PropertyMetadata(
                    HorizontalAlignment.Center,
                    new PropertyChangedCallback(TitleAlignmentChangedCallback)
                    )
                );

            // new Thickness(0.0) sets all four sides to zero. A uniform margin only needs the
            // single-argument form.
            InnerMarginProperty = DependencyProperty.Register(
                "InnerMargin",
                typeof(Thickness),
                typeof(TrendChart),
                new PropertyMetadata(
                    new Thickness(0.0),
                   new PropertyChangedCallback(OnInnerMarginChanged)
                    )
                );

            LabelStyleXProperty = DependencyProperty.Register(
                "LabelStyleX",
                typeof(Style),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnLabelStyleXChanged)
                    )
                );

            LabelStyleYProperty = DependencyProperty.Register(
                "LabelStyleY",
                typeof(Style),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnLabelStyleYChanged)
                    )
                );

            // Every double tick and offset property below uses the literal 0.0, not 0, so that its
            // default is a boxed double that matches typeof(double).
            MajorTickLengthYProperty = DependencyProperty.Register(
                "MajorTickLengthY",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnMajorTickLengthYChanged)
                    )
                );

            MinorTickLengthYProperty = DependencyProperty.Register(
                "MinorTickLengthY",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnMinorTickLengthYChanged)
                    )
                );

            OffsetXProperty = DependencyProperty.Register(
                "OffsetX",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnOffsetXChanged)
                    )
                );

            OffsetYProperty = DependencyProperty.Register(
                "OffsetY",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnOffsetYChanged)
                    )
                );

            // This is one of the few bool properties here whose default is true. Setting it to
            // false is the first change that reaches OnShowTimeSpanVisibilityButtonChanged.
            ShowTimeSpanVisibilityButtonProperty = DependencyProperty.Register(
                "ShowTimeSpanVisibilityButton",
                typeof(bool),
                typeof(TrendChart),
                new PropertyMetadata(
                    true,
                    new PropertyChangedCallback(OnShowTimeSpanVisibilityButtonChanged)
                    )
                );

            // Brush defaults are Transparent SolidColorBrush objects, so an unset background draws
            // nothing but is still a non-null Brush.
            InnerBackgroundProperty = DependencyProperty.Register(
                "InnerBackground",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Transparent),
                    new PropertyChangedCallback(OnInnerBackgroundChanged)
                    )
                );

            LabelForegroundProperty = DependencyProperty.Register(
                "LabelForeground",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Transparent),
                    new PropertyChangedCallback(OnLabelForegroundChanged)
                    )
                );

            // An int property in milliseconds with a default of 100. Assigning a double such as
            // 100.0 through SetValue fails the type check, so callers and bindings must supply an
            // int.
            UpdateRateMsProperty = DependencyProperty.Register(
                "UpdateRateMs",
                typeof(int),
                typeof(TrendChart),
                new PropertyMetadata(
                    100,
                    new PropertyChangedCallback(OnUpdateRateMsChanged)
                    )
                );

            // XAxisSeconds and XAxisSecondsEffective are separate properties, each with its own
            // callback and a default of 0.0. Setting one does not set the other here.
            XAxisSecondsProperty = DependencyProperty.Register(
                "XAxisSeconds",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                     0.0,
                   new PropertyChangedCallback(OnXAxisSecondsChanged)
                    )
                );

            XAxisSecondsEffectiveProperty = DependencyProperty.Register(
                "XAxisSecondsEffective",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                     0.0,
                   new PropertyChangedCallback(OnXAxisSecondsEffectiveChanged)
                    )
                );

            // The default is null. The callback fires only when a different collection instance is
            // assigned. Adding or removing items inside the same ObservableCollection does not
            // invoke ChartablePointsFromBindingSource_Changed.
            ChartablePointsFromBindingSourceProperty = DependencyProperty.Register(
                "ChartablePointsFromBindingSource",
                typeof(ObservableCollection<IChartablePoint>),
                typeof(TrendChart),
                    new PropertyMetadata(
                   null,
                   new PropertyChangedCallback(ChartablePointsFromBindingSource_Changed)
                    )
                );

            // OnTrendPensChanged, like the collection callback above, reacts to a new collection
            // reference being assigned, not to pens being added to or removed from the existing
            // collection.
            TrendPensProperty = DependencyProperty.Register(
                    "TrendPens",
                    typeof(ObservableCollection<TrendPen>),
                    typeof(TrendChart),
                    new PropertyMetadata(
                        new ObservableCollection<TrendPen>(),
                        new PropertyChangedCallback(OnTrendPensChanged)
                    )
                );

            AxisLabelFormatXProperty = DependencyProperty.Register(
                "AxisLabelFormatX",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnAxisLabelFormatXChanged)
                    )
                );

            // answerQueryHistory reads IsRejectBadQuality on each call. While it is false, any
            // double-valued sample passes regardless of its quality bits.
            IsRejectBadQualityProperty = DependencyProperty.Register(
                "IsRejectBadQuality",
                typeof(bool),
                typeof(TrendChart),
                new PropertyMetadata(
                    false,
                    new PropertyChangedCallback(OnIsRejectBadQualityChanged)
                    )
                );

            // The default is a non-null display string, so code that reads MouseTrackHelpMessage
            // on an unconfigured chart gets text rather than null.
            MouseTrackHelpMessageProperty = DependencyProperty.Register(
                "MouseTrackHelpMessage",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    "Click in Chart",
                    new PropertyChangedCallback(MouseTrackHelpMessageChanged)
                    )
                );

            ShowTimeSpanPickerProperty = DependencyProperty.Register(
                "ShowTimeSpanPicker",
                typeof(bool),
                typeof(TrendChart),
                new PropertyMetadata(
                    false,
                    new PropertyChangedCallback(OnShowTimeSpanPickerChanged)
                    )
                );

            MinorTickXProperty = DependencyProperty.Register(
                "MinorTickX",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnMinorTickXChanged)
                    )
                );

            // A custom DateTime pattern with 24-hour time and milliseconds. For example,
            // 2:05:09.25 PM formats as "14:05:09.250".
            LegendTimeFormatProperty = DependencyProperty.Register(
                "LegendTimeFormat",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    "HH:mm:ss.fff",
                    new PropertyChangedCallback(OnLegendTimeFormatChanged)
                    )
                );

            // The default of 600.0 seconds is ten minutes. It is a double like the other
            // seconds-based properties, so 600 without the decimal point would fail registration.
            XAxisMaxSecondsProperty = DependencyProperty.Register(
                "XAxisMaxSeconds",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    600.0,
                    new PropertyChangedCallback(OnXAxisMaxSecondsChanged)
                    )
                );

            AxisBackgroundProperty = DependencyProperty.Register(
                "AxisBackground",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Transparent),
                    new PropertyChangedCallback(OnAxisBackgroundChanged)
                    )
                );

            LabelBackgroundProperty = DependencyProperty.Register(
                "LabelBackground",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Transparent),
                    new PropertyChangedCallback(OnLabelBackgroundChanged)
                    )
                );

            // The Point packs two numbers into one value, defaulting to 0 and 100. Replacing
            // either number means assigning a whole new Point, which is what triggers
            // OnYRangeChanged.
            YRangeProperty = DependencyProperty.Register(
                "YRange",
                typeof(Point),
                typeof(TrendChart),
                new PropertyMetadata(
                    new Point(0, 100),
                    new PropertyChangedCallback(OnYRangeChanged)
                    )
                );

            CornerRadiusProperty = DependencyProperty.Register(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(TrendChart),
                new PropertyMetadata(
                    new CornerRadius(0.0),
                    new PropertyChangedCallback(OnCornerRadiusChanged)
                    )
                );

            ScaleLabelStyleXProperty = DependencyProperty.Register(
                "ScaleLabelStyleX",
                typeof(Style),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnScaleLabelStyleXChanged)
                    )
                );

            TitleStyleProperty = DependencyProperty.Register(
                "TitleStyle",
                typeof(Style),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnTitleStyleChanged)
                    )
                );

            MinorTickLengthXProperty = DependencyProperty.Register(
                "MinorTickLengthX",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                    new PropertyChangedCallback(OnMinorTickLengthXChanged)
                    )
                );

            // No change callback is registered, so a new TitleColor triggers no handler in
            // TrendChart. It takes effect only where it is read through GetValue or through a
            // template binding.
            TitleColorProperty = DependencyProperty.Register(
                    "TitleColor",
                    typeof(Brush),
                    typeof(TrendChart),
                    new PropertyMetadata(
                        new SolidColorBrush(Colors.Black)
                        )
                );

            // The default width is 100.0 device-independent units. As a double, it must keep the
            // decimal form.
            LegendWidthProperty = DependencyProperty.Register(
                "LegendWidth",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    100.0,
                    new PropertyChangedCallback(OnLegendWidthChanged)
                    )
                );

            // Title, LabelY and LabelX default to strings equal to their own names, so an
            // unconfigured chart shows those literal words.
            TitleProperty = DependencyProperty.Register(
                "Title",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    "Title",
                    new PropertyChangedCallback(OnTitleChanged)
                    )
                );

            LabelYProperty = DependencyProperty.Register(
                "LabelY",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    "LabelY",
                    new PropertyChangedCallback(OnLabelYChanged)
                    )
                );

            LabelXProperty = DependencyProperty.Register(
                "LabelX",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    "LabelX",
                    new PropertyChangedCallback(OnLabelXChanged)
                    )
                );

            // The default is null, and OnTrendPensFromBindingSourceChanged fires when a bound
            // collection instance arrives or is swapped.
            TrendPensFromBindingSourceProperty = DependencyProperty.Register(
                "TrendPensFromBindingSource",
                typeof(ObservableCollection<TrendPen>),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnTrendPensFromBindingSourceChanged)
                    )
                );

            // A custom numeric pattern with three fixed decimals. For example, 3.14159 becomes
            // "3.142" and 2 becomes "2.000".
            LegendValueFormatProperty = DependencyProperty.Register(
                "LegendValueFormat",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    "0.000",
                    new PropertyChangedCallback(OnLegendValueFormatChanged)
                    )
                );

            MinorTickSecondsProperty = DependencyProperty.Register(
                "MinorTickSeconds",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                    new PropertyChangedCallback(OnMinorTickSecondsChanged)
                    )
                );

            MajorTickYProperty = DependencyProperty.Register(
                "MajorTickY",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                    new PropertyChangedCallback(OnMajorTickYChanged)
                    )
                );

            TitleBackgroundProperty = DependencyProperty.Register(
                "TitleBackground",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Transparent),
                    new PropertyChangedCallback(OnTitleBackgroundChanged)
                    )
                );

            // Registered with a default only and no callback, so changes to TitleTextAlignment run
            // no handler here.
            TitleTextAlignmentProperty = DependencyProperty.Register(
                "TitleTextAlignment",
                typeof(TextAlignment),
                typeof(TrendChart),
                new PropertyMetadata(
                    TextAlignment.Center
                    )
                );

            PlotBackgroundProperty = DependencyProperty.Register(
                "PlotBackground",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Transparent),
                    new PropertyChangedCallback(OnPlotBackgroundChanged)
                    )
                );

            // Has the same Point form and default as YRange, with its own callback,
            // OnXRangeChanged.
            XRangeProperty = DependencyProperty.Register(
                "XRange",
                typeof(Point),
                typeof(TrendChart),
                new PropertyMetadata(
                    new Point(0, 100),
                    new PropertyChangedCallback(OnXRangeChanged)
                    )
                );

            LegendBackgroundProperty = DependencyProperty.Register(
                "LegendBackground",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                    new SolidColorBrush(Colors.Transparent),
                    new PropertyChangedCallback(OnLegendBackgroundChanged)
                    )
                );

            AxisLabelFormatYProperty = DependencyProperty.Register(
                "AxisLabelFormatY",
                typeof(string),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnAxisLabelFormatYChanged)
                    )
                );

             ScaleLabelStyleYProperty = DependencyProperty.Register(
                "ScaleLabelStyleY",
                typeof(Style),
                typeof(TrendChart),
                new PropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnScaleLabelStyleYChanged)
                    )
                );

            MajorTickXProperty = DependencyProperty.Register(
                "MajorTickX",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnMajorTickXChanged)
                    )
                );

             // As with the other double properties, 0.0 is the default, and the change reaches
             // OnMajorTickSecondsChanged only when a different value is set.
             MajorTickSecondsProperty = DependencyProperty.Register(
                "MajorTickSeconds",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                    new PropertyChangedCallback(OnMajorTickSecondsChanged)
                    )
                );

            MajorTickLengthXProperty = DependencyProperty.Register(
                "MajorTickLengthX",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnMajorTickLengthXChanged)
                    )
                );

            CanHidePensProperty = DependencyProperty.Register(
                "CanHidePens",
                typeof(bool),
                typeof(TrendChart),
                new PropertyMetadata(
                    false,
                    new PropertyChangedCallback(OnCanHidePensChanged)
                    )
                );

            // Registered with no callback, so SetPenLabelOnPointBinding is only a stored flag that
            // other code reads through GetValue.
            SetPenLabelOnPointBindingProperty = DependencyProperty.Register(
                "SetPenLabelOnPointBinding",
                typeof(bool),
                typeof(TrendChart),
                new PropertyMetadata(
                    false
                    )
                );

            MinorTickYProperty = DependencyProperty.Register(
                "MinorTickY",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    0.0,
                   new PropertyChangedCallback(OnMinorTickYChanged)
                    )
                );

            // LineThickness, ConstantLineThickness and AxisThickness all default to 1.0, and each
            // has its own change callback.
            LineThicknessProperty = DependencyProperty.Register(
                "LineThickness",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    1.0,
                    new PropertyChangedCallback(OnLineThicknessChanged)
                    )
                );

            ConstantLineThicknessProperty = DependencyProperty.Register(
                "ConstantLineThickness",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    1.0,
                    new PropertyChangedCallback(OnConstantLineThicknessChanged)
                    )
                );

            AxisThicknessProperty = DependencyProperty.Register(
                "AxisThickness",
                typeof(double),
                typeof(TrendChart),
                new PropertyMetadata(
                    1.0,
                    new PropertyChangedCallback(OnAxisThicknessChanged)
                    )
                );

            // AxisColor defaults to a black brush, while most other brush properties here default
            // to Transparent.
            AxisColorProperty = DependencyProperty.Register(
                "AxisColor",
                typeof(Brush),
                typeof(TrendChart),
                new PropertyMetadata(
                        new SolidColorBrush(Colors.Black),
                        new PropertyChangedCallback(OnAxisColorChanged)
                        )
                );
        }
        /// <summary>
        /// A lightweight control that exposes a Label string and a Stroke brush as dependency
        /// properties, so both can be bound or styled.
        /// </summary>
        public class SimplePen : UserControl
        {

            /// <summary>
            /// The owner type is SimplePen, not TrendChart, so this Label property belongs only to
            /// pen instances.
            /// </summary>
            public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label",
            typeof(string),
            typeof(SimplePen),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(OnLabelChanged)
                )
            );

            /// <summary>
            /// The wrapper only forwards to GetValue and SetValue. Bindings and styles write to
            /// LabelProperty directly and skip this setter, so any logic placed in the setter would
            /// not run for them.
            /// </summary>
            public string Label
            {
                get
                {
                    return (string)GetValue(LabelProperty);
                }
                set
                {
                    SetValue(LabelProperty, value);
                }
            }


            public static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {

            }

            /// <summary>
            /// The default stroke is black. The property is typed as Brush, so any brush kind, not
            /// only solid colors, can be assigned.
            /// </summary>
            public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
                "Stroke",
                typeof(Brush),
                typeof(SimplePen),
                new PropertyMetadata(
                        new SolidColorBrush(Colors.Black),
                        new PropertyChangedCallback(OnStrokeChanged)
                        )
                    );

            public Brush Stroke
            {
                get
                {
                    return (Brush)GetValue(StrokeProperty);
                }
                set
                {
                    SetValue(StrokeProperty, value);
                }
            }

            public static void OnStrokeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {

            }
        }
        /// <summary>
        /// A delegate type whose handlers take just the sender object, with no event-args
        /// parameter.
        /// </summary>
        public delegate void TimerTickDelegate(object sender);



        #endregion

        #region Callbacks
        /// <summary>
        /// Adapts RefreshLegend to a parameterless void method, so it can be handed to anything
        /// that expects a no-argument callback.
        /// </summary>
        private void RefreshLegendCallback()
        {
            RefreshLegend();
        }
        #endregion


        /// <summary>
        /// Filter predicate for history samples that returns true to keep a sample. It runs in
        /// three steps: reject non-double values, accept everything left if quality filtering is
        /// off, and otherwise test the quality bits. selectHistory assumes its input already passed
        /// this check.
        /// </summary>
        bool answerQueryHistory(IVqt x)
        {
            // This check guarantees that x.Value is a boxed double, which the unguarded (double)
            // cast in selectHistory needs. A boxed int such as 5 fails here, because unboxing it
            // as double would throw InvalidCastException.
            if (x.Value == null || !(x.Value is double))
            {
                return false;
            }
            // With quality filtering off, the Quality field is never looked at.
            if (!IsRejectBadQuality)
            {
                return true;
            }
            // Keeps the sample when either bit of the 0xC0 mask is set. For example, Quality 0x40
            // gives 0x40 & 0xC0 = 0x40, which is kept. Quality 0x1C gives 0x1C & 0xC0 = 0, which
            // is rejected.
            return (x.Quality & 0xC0) != 0;
        }

        /// <summary>
        /// Projects a sample to a chart point, with the time from GetRelativeTime as X and the
        /// numeric value as Y. For example, a value of 42.5 becomes a Point whose Y is 42.5.
        /// </summary>
        Point selectHistory(IVqt x)
        {
            // The unboxing cast throws unless Value is a boxed double, so callers must pass only
            // samples that answerQueryHistory has accepted.
            return new Point(GetRelativeTime(x.Timestamp), (double)x.Value);
        }
    }
}
