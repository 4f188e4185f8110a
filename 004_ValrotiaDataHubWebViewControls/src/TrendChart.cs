/*
 * Declares the pen wiring, the property identifiers and the template-part fields of a WPF trend
 * chart control whose rendering and registration live in other partial pieces of the same class.
 * Pens reach the chart by two routes: a TrendPens collection assigned directly, or a collection of
 * chartable points from which one TrendPen per active point is built into
 * TrendPensFromBindingSource. Whenever either pen collection property receives a new instance,
 * TrendPens_CollectionChanged is moved from the old instance to the new one, so membership changes
 * on the current collection are observed. Pens built from points have their DataChanged,
 * LabelChanged and ValidityChanged events hooked on creation; on rebuild they are invalidated,
 * unhooked and their Value cleared. The unscrolled time window lives in _baseXRange, and XSpan is
 * derived from it on every read.
 */
namespace Valrotia.DataHubWebView.Controls
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
    using System.Collections.ObjectModel;
    using System.Windows.Data;
    using System.Windows.Controls.DataVisualization.Charting;
	using Dependable = System.Windows.DependencyObject;


	public partial class TrendChart : Control, IControlSizing, IHostAware, IDisposable, IControlInitialization
	{
     

        #region Dependency Properties

        // * Pens *
		#region Pens
		public static readonly DependencyProperty TrendPensProperty;
		/// <summary>
		/// Pens supplied directly. Assigning a new collection runs OnTrendPensChanged, which
		/// detaches TrendPens_CollectionChanged from the previous instance and attaches it to the
		/// new one. Because the watcher helpers skip null, setting the property to null or from
		/// null is safe on either side.
		/// </summary>
		public ObservableCollection<TrendPen> TrendPens
		{
			get { return (ObservableCollection<TrendPen>)GetValue( TrendPensProperty ); }
			set { SetValue( TrendPensProperty, value ); }
		}
		// This method is called automatically when TrendPens is changed
		public static void OnTrendPensChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			((TrendChart)d).DetachPenCollectionWatcher((ObservableCollection<TrendPen>)e.OldValue);
			((TrendChart)d).AttachPenCollectionWatcher((ObservableCollection<TrendPen>)e.NewValue);
		}

        /// <summary>
        /// Each DependencyProperty identifier in this class is a static readonly field with no
        /// initializer, so the language allows it to be assigned only in a static constructor;
        /// GetValue and SetValue calls made with an unassigned identifier would fail.
        /// </summary>
        public static readonly DependencyProperty ChartablePointsFromBindingSourceProperty;
        /// <summary>
        /// Replacing this collection rebuilds every pen in TrendPensFromBindingSource from scratch.
        /// Dependency-property change callbacks fire only when the stored instance changes, so
        /// adding or removing points inside the same collection does not trigger a rebuild through
        /// this route.
        /// </summary>
        public ObservableCollection<IChartablePoint> ChartablePointsFromBindingSource
        {
            get { return (ObservableCollection<IChartablePoint>)GetValue(ChartablePointsFromBindingSourceProperty); }
            set { SetValue(ChartablePointsFromBindingSourceProperty, value); }
        }

        // This method is called automatically when ChartablePointsFromBindingSource is changed
        private static void ChartablePointsFromBindingSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((TrendChart)sender).CreateTrendPensFromChartablePoints((ObservableCollection<IChartablePoint>)e.NewValue);
        }

        /// <summary>
        /// Runs in two phases: first every existing generated pen is torn down and the collection
        /// emptied, then new pens are created for active points. Passing null performs only the
        /// teardown, which leaves an empty collection rather than a null one if pens were created
        /// earlier.
        /// </summary>
        private void CreateTrendPensFromChartablePoints(ObservableCollection<IChartablePoint> chartablePoints)
        {
            // Clear out any existing trend pens
            if (TrendPensFromBindingSource != null)
            {
                // For each old pen, IsValid is set to false while its handlers are still attached.
                // Then its three events are unhooked, and ClearValue drops any local value or
                // binding on the pen's ValueProperty, so the discarded pen stops following its old
                // data point.
                foreach (var pen in TrendPensFromBindingSource)
                {
                    pen.IsValid = false;
                    HookTrendPenEvents(pen, false);
                    pen.ClearValue(TrendPen.ValueProperty);
                }

                // Clear keeps the same collection instance, so the CollectionChanged watcher stays
                // attached and receives a Reset notification instead of a property-change
                // callback.
                TrendPensFromBindingSource.Clear();
            }

            // Create new trend pens
            if (chartablePoints != null)
            {
                // The collection is created lazily on the first non-null point set. Assigning it
                // goes through the TrendPensFromBindingSource change callback, which attaches the
                // watcher before any pen is added below, so every Add is observed.
                if (TrendPensFromBindingSource == null)
                {
                    TrendPensFromBindingSource = new ObservableCollection<TrendPen>();
                }

                foreach (var chartablePoint in chartablePoints)
                {
                    // Only points whose IsActive is true get a pen. For example, five points with
                    // two inactive yield three pens, so pen indices need not match point indices.
                    if (chartablePoint.IsActive == true)
                    {
                        // The pen receives this chart and its source point. It is added to the
                        // collection before its events are hooked, so the collection-change
                        // notification for the add happens before this chart listens to the pen
                        // itself.
                        var newTrendPen = new TrendPen(this, chartablePoint);
                        TrendPensFromBindingSource.Add(newTrendPen);
                        HookTrendPenEvents(newTrendPen, true);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes first and then subscribes only when hook is true. Removing a handler that
        /// is not attached does nothing, so calling this with true any number of times leaves
        /// exactly one subscription per event, and calling it with false always leaves none.
        /// </summary>
        private void HookTrendPenEvents(TrendPen pen, bool hook)
        {
            pen.DataChanged -= pen_DataChanged;
            pen.LabelChanged -= pen_LabelChanged;
            pen.ValidityChanged -= pen_ValidityChanged;
            if (hook == true)
            {
                pen.DataChanged += pen_DataChanged;
                pen.LabelChanged += pen_LabelChanged;
                pen.ValidityChanged += pen_ValidityChanged;
            }
        }

        /// <summary>
        /// Holds the pens generated from ChartablePointsFromBindingSource and is filled in place by
        /// CreateTrendPensFromChartablePoints. Assigning a different instance moves the
        /// CollectionChanged watcher through OnTrendPensFromBindingSourceChanged, the same way
        /// TrendPens does.
        /// </summary>
        public ObservableCollection<TrendPen> TrendPensFromBindingSource
        {
            get { return (ObservableCollection<TrendPen>)GetValue(TrendPensFromBindingSourceProperty); }
            set { SetValue(TrendPensFromBindingSourceProperty, value); }
        }
        public static readonly DependencyProperty TrendPensFromBindingSourceProperty;
        // This method is called automatically when TrendPensFromBindingSource is changed
        public static void OnTrendPensFromBindingSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TrendChart)d).DetachPenCollectionWatcher((ObservableCollection<TrendPen>)e.OldValue);
            ((TrendChart)d).AttachPenCollectionWatcher((ObservableCollection<TrendPen>)e.NewValue);
        }

        /// <summary>
        /// Changing this flag, in either direction, reruns CreateTrendPensFromChartablePoints with
        /// the current ChartablePointsFromBindingSource. The flag's new value is not passed to the
        /// rebuild itself.
        /// </summary>
        public bool BindDirectlyToDataPoints
        {
            get { return (bool)GetValue(BindDirectlyToDataPointsProperty); }
            set { SetValue(BindDirectlyToDataPointsProperty, value); }
        }
        public static readonly DependencyProperty BindDirectlyToDataPointsProperty;
        // This method is called automatically when BindDirectlyToDataPoints is changed
        private static void BindDirectlyToDataPoints_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((TrendChart)sender).CreateTrendPensFromChartablePoints(((TrendChart)sender).ChartablePointsFromBindingSource);
        }
		#endregion

        #region Pen Management

        // * Pen Collection Management *
        // This collection holds references to all pens
        private ObservableCollection<TrendPen> m_AllTrendPens = new ObservableCollection<TrendPen>();
        /// <summary>
        /// Returns the single instance created at field initialization. Nothing here replaces it,
        /// so bindings to this property keep pointing at the same collection. Callers can still add
        /// or remove items, because only the reference is read-only.
        /// </summary>
        public ObservableCollection<TrendPen> AllTrendPens
		{
			get { return m_AllTrendPens; }
		}

		/// <summary>
		/// A null collection is ignored. C# events accept duplicate subscriptions, so attaching the
		/// same collection twice makes the handler run twice per change; pair each attach with one
		/// detach, as both change callbacks do.
		/// </summary>
		public void AttachPenCollectionWatcher( ObservableCollection<TrendPen> pens )
		{
			if( pens != null )
			{
				pens.CollectionChanged += TrendPens_CollectionChanged;
			}
		}
		/// <summary>
		/// Removes one subscription of TrendPens_CollectionChanged. A null collection, or one that
		/// was never attached, is left untouched without error.
		/// </summary>
		public void DetachPenCollectionWatcher( ObservableCollection<TrendPen> pens )
		{
			if( pens != null )
			{
				pens.CollectionChanged -= TrendPens_CollectionChanged;
			}
		}

        #endregion

        // * Inner Frame *
        #region InnerMargin
        public static readonly DependencyProperty InnerMarginProperty;

		#endregion
		#region InnerBackground
		/// <summary>
		/// Appearance identifiers such as this one have no instance wrapper in the code below, so
		/// their values are read and written through GetValue and SetValue with the identifier
		/// itself.
		/// </summary>
		public static readonly DependencyProperty InnerBackgroundProperty;

		#endregion
		#region CornerRadius
		public static readonly DependencyProperty CornerRadiusProperty;

		#endregion
        #region ScaleLabelStyleX
        public static readonly DependencyProperty ScaleLabelStyleXProperty;

        #endregion

        #region ScaleLabelStyleY
        public static readonly DependencyProperty ScaleLabelStyleYProperty;

        #endregion

        #region TitleStyle
        public static readonly DependencyProperty TitleStyleProperty;

        #endregion

        #region LabelStyleX
        public static readonly DependencyProperty LabelStyleXProperty;

        #endregion

        #region LabelStyleY
        public static readonly DependencyProperty LabelStyleYProperty;

        #endregion
        // * XAxis Behavior *
        #region XAxisSeconds
        public static readonly DependencyProperty XAxisSecondsProperty;
        /// <summary>
        /// Declared next to XAxisSecondsProperty as a separate identifier, so the effective X-axis
        /// span can be read or bound independently of the requested one.
        /// </summary>
        public static readonly DependencyProperty XAxisSecondsEffectiveProperty;

        /// <summary>
        /// Starts false. It is a plain instance field, not a dependency property, so it cannot be
        /// bound or styled.
        /// </summary>
        private bool XAxisIsConstrained = false;
        #endregion
        #region XAxisMaxSeconds
        /// <summary>
        /// Registered, with its default and change callback, in the static constructor (TrendChart.PropertyRegistration.cs).
        /// </summary>
        public static readonly DependencyProperty XAxisMaxSecondsProperty;
        // The following variables are used to recall the non-scrolled state
        private System.Windows.Point _baseXRange;

        #endregion
        #region XRange
        /// <summary>
        /// X is the start and Y is the end of the visible time window. Registered, with its default and change callback, in the static constructor (TrendChart.PropertyRegistration.cs).
        /// </summary>
        public static readonly DependencyProperty XRangeProperty;
        #endregion
        #region YRange
        /// <summary>
        /// Shares the Point-shaped pattern used by XRange only if registered with that type; the
        /// identifier alone fixes no value type, so check its registration before assuming X and Y
        /// meanings.
        /// </summary>
        public static readonly DependencyProperty YRangeProperty;

        #endregion

        // Chart Coloring
        #region AxisColor
        public static readonly DependencyProperty AxisColorProperty;

        #endregion
        #region AxisBackground
        public static readonly DependencyProperty AxisBackgroundProperty;

        #endregion
        #region LabelBackground
        public static readonly DependencyProperty LabelBackgroundProperty;

        #endregion
        #region LabelForeground
        public static readonly DependencyProperty LabelForegroundProperty;

        #endregion
        #region LegendBackground
        public static readonly DependencyProperty LegendBackgroundProperty;

        #endregion
        #region TitleBackground
        public static readonly DependencyProperty TitleBackgroundProperty;

        #endregion
        #region TitleColor
        public static readonly DependencyProperty TitleColorProperty;

        #endregion
        #region TitleAlignment
        public static readonly DependencyProperty TitleAlignmentProperty;

        #endregion
        #region TitleTextAlignment
        public static readonly DependencyProperty TitleTextAlignmentProperty;

        #endregion
        #region PlotBackground
        public static readonly DependencyProperty PlotBackgroundProperty;

        #endregion
        #region Title
        public static readonly DependencyProperty TitleProperty;

        #endregion
        #region LabelY
        public static readonly DependencyProperty LabelYProperty;

        #endregion
        #region LabelX
        public static readonly DependencyProperty LabelXProperty;

        #endregion
        #region LegendValueFormat
        public static readonly DependencyProperty LegendValueFormatProperty;

        #endregion
        #region LegendTimeFormat
        public static readonly DependencyProperty LegendTimeFormatProperty;

        #endregion
        #region LegendWidth
        public static readonly DependencyProperty LegendWidthProperty;

        #endregion
        #region AxisLabelFormatX
        /// <summary>
        /// Registered, with its default and change callback, in the static constructor (TrendChart.PropertyRegistration.cs).
        /// </summary>
        public static readonly DependencyProperty AxisLabelFormatXProperty;

        #endregion
        #region AxisLabelFormatY
        public static readonly DependencyProperty AxisLabelFormatYProperty;

        #endregion

        // Axis Appearance
        #region MajorTickLengthX
        public static readonly DependencyProperty MajorTickLengthXProperty;

        #endregion
        #region MajorTickLengthY
        /// <summary>
        /// Major and minor tick settings come in X and Y pairs, so a change made for one axis
        /// usually needs its counterpart checked on the other axis.
        /// </summary>
        public static readonly DependencyProperty MajorTickLengthYProperty;

        #endregion
        #region MajorTickX
        public static readonly DependencyProperty MajorTickXProperty;

        #endregion
#region MajorTickSeconds
/// <summary>
/// Registered, with its default and change callback, in the static constructor (TrendChart.PropertyRegistration.cs).
/// </summary>
public static readonly DependencyProperty MajorTickSecondsProperty;
        #endregion
        #region MinorTickSeconds
        /// <summary>
        /// Registered, with its default and change callback, in the static constructor (TrendChart.PropertyRegistration.cs).
        /// </summary>
        public static readonly DependencyProperty MinorTickSecondsProperty;
        #endregion
        #region MajorTickY
        public static readonly DependencyProperty MajorTickYProperty;

        #endregion
        #region MinorTickLengthX
        public static readonly DependencyProperty MinorTickLengthXProperty;

        #endregion
        #region MinorTickLengthY
        public static readonly DependencyProperty MinorTickLengthYProperty;

        #endregion
        #region MinorTickX
        public static readonly DependencyProperty MinorTickXProperty;

        #endregion
        #region MinorTickY
        public static readonly DependencyProperty MinorTickYProperty;

        #endregion

        // Appearance/Sizing
        #region LineThickness
        public static readonly DependencyProperty LineThicknessProperty;
        #endregion
        #region ConstantLineThickness
        /// <summary>
        /// Kept separate from LineThicknessProperty, so constant lines and pen lines can be given
        /// different stroke widths.
        /// </summary>
        public static readonly DependencyProperty ConstantLineThicknessProperty;

        #endregion
        #region AxisThickness
        public static readonly DependencyProperty AxisThicknessProperty;

        #endregion
        #region OffsetX
        public static readonly DependencyProperty OffsetXProperty;

        #endregion
        #region OffsetY
        public static readonly DependencyProperty OffsetYProperty;

        #endregion

        #region UpdateRateMs
        /// <summary>
        /// The refresh period is in milliseconds. Registered, with its default and change callback, in the static constructor (TrendChart.PropertyRegistration.cs).
        /// </summary>
        public static readonly DependencyProperty UpdateRateMsProperty;


        #endregion
        #region CanHidePens
        /// <summary>
        /// Like the other identifiers, this one only names the property; its default value and any
        /// change callback come from its registration.
        /// </summary>
        public static readonly DependencyProperty CanHidePensProperty;

        #endregion
        #region SetPenLabelOnPointBinding
        /// <summary>
        /// Registered, with its default and change callback, in the static constructor (TrendChart.PropertyRegistration.cs).
        /// </summary>
        public static readonly DependencyProperty SetPenLabelOnPointBindingProperty;

        #endregion
		#region IsRejectBadQuality
		public static readonly DependencyProperty IsRejectBadQualityProperty;

		#endregion

        // Using a DependencyProperty as the backing store for MouseTrackHelpMessage.  This enables animation, styling, binding, etc...
        #region MouseTrackHelpMessage
        public static readonly DependencyProperty MouseTrackHelpMessageProperty;
        #endregion

        #region ShowTimeSpanPicker
        public static readonly DependencyProperty ShowTimeSpanPickerProperty;
        #endregion

        #region ShowTimeSpanVisibilityButton
        public static readonly DependencyProperty ShowTimeSpanVisibilityButtonProperty;
        #endregion
        #endregion

        /// <summary>
        /// A public mutable field that starts null, so any code reading it must allow for null.
        /// </summary>
        public IApplicationData ApplicationDataHelper = null;

        public const double DAYS_TO_UNIX_TIME = 25569.0;
        /// <summary>
        /// 24 × 60 × 60 = 86400 seconds in a day. For example, a 90-second span is 90 / 86400 ≈
        /// 0.00104 days.
        /// </summary>
        public const double SECS_PER_DAY = 86400.0;

        #region UI Variables
        /// <summary>
        /// Template-part references. Each m_ field backs a private wrapper property below whose
        /// accessors carry NoInlining, which makes the JIT keep every get and set as a real method
        /// call; otherwise each accessor is a plain field read or write.
        /// </summary>
        private System.Windows.Controls.Canvas m_drawCanvas;
        private LinearAxis m_xAxis;
        private LinearAxis m_yAxis;
        private System.Windows.Controls.Primitives.ScrollBar m_xScroll;
        private System.Windows.Controls.Button m_bScrollStart;
        private System.Windows.Controls.Button m_bScrollEnd;
        private System.Windows.Controls.Button m_bScrollBackward;
        private System.Windows.Controls.Button m_bScrollForward;
        private System.Windows.Controls.Button m_bShowTimePicker;
        private System.Windows.Controls.DatePicker m_DatePicker;
        private System.Windows.Controls.Image m_TimelineIcon;
        private System.Windows.Controls.TimePicker m_TimePicker;
        private System.Windows.Controls.ComboBox m_CBTimeSpanUnits;
        private System.Windows.Controls.TextBox m_TBTimeSpan;
        private System.Windows.Controls.TextBlock m_TBTitle;
        private System.Windows.Controls.TextBlock m_TBLabelX;
        private System.Windows.Controls.TextBlock m_TBLabelY;
        private System.Windows.Controls.Grid m_TimeSelection;
        /// <summary>
        /// System.Threading.Timer invokes its callback on a thread-pool thread, not the UI thread,
        /// so any WPF element touched from that callback must be reached through the Dispatcher.
        /// The timer is also disposable and keeps running until disposed.
        /// </summary>
        private System.Threading.Timer tickTimer;
        /// <summary>
        /// Backs IsScrolled, whose setter is private, so only this class changes the scrolled
        /// state.
        /// </summary>
        private bool m_IsScrolled;
        private System.Windows.Controls.ListBox m_legend;
        private bool m_IsControlInitialized;
        private bool m_IsLeftButtonDown;

        #region drawCanvas
        private System.Windows.Controls.Canvas drawCanvas
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_drawCanvas;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_drawCanvas = value;
            }
        }

        #endregion
        #region xAxis
        private LinearAxis xAxis
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_xAxis;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_xAxis = value;
            }
        }

        #endregion
        #region yAxis
        private LinearAxis yAxis
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_yAxis;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_yAxis = value;
            }
        }

        #endregion
        #region xScroll
        private System.Windows.Controls.Primitives.ScrollBar xScroll
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_xScroll;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_xScroll = value;
            }
        }

        #endregion
        #region bScrollStart
        private System.Windows.Controls.Button bScrollStart
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_bScrollStart;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_bScrollStart = value;
            }
        }

        #endregion
        #region bScrollEnd
        private System.Windows.Controls.Button bScrollEnd
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_bScrollEnd;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_bScrollEnd = value;
            }
        }

        #endregion
        #region bScrollBackward
        private System.Windows.Controls.Button bScrollBackward
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_bScrollBackward;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_bScrollBackward = value;
            }
        }

        #endregion
        #region bScrollForward
        private System.Windows.Controls.Button bScrollForward
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_bScrollForward;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_bScrollForward = value;
            }
        }

        #endregion
        #region bShowTimePicker
        private System.Windows.Controls.Button bShowTimePicker
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_bShowTimePicker;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_bShowTimePicker = value;
            }
        }

        #endregion
        #region DatePicker
        private System.Windows.Controls.DatePicker DatePicker
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_DatePicker;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_DatePicker = value;
            }
        }

        #endregion
        #region TimelineIcon
        private System.Windows.Controls.Image TimelineIcon
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_TimelineIcon;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_TimelineIcon = value;
            }
        }

        #endregion
        #region TimePicker
        private System.Windows.Controls.TimePicker TimePicker
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_TimePicker;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_TimePicker = value;
            }
        }

        #endregion
        #region CBTimeSpanUnits
        private System.Windows.Controls.ComboBox CBTimeSpanUnits
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_CBTimeSpanUnits;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_CBTimeSpanUnits = value;
            }
        }

        #endregion
        #region TBTimeSpan
        private System.Windows.Controls.TextBox TBTimeSpan
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_TBTimeSpan;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_TBTimeSpan = value;
            }
        }

        #endregion
        #region TBTitle
        private System.Windows.Controls.TextBlock TBTitle
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_TBTitle;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_TBTitle = value;
            }
        }

        #endregion
        #region TBLabelX
        private System.Windows.Controls.TextBlock TBLabelX
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_TBLabelX;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_TBLabelX = value;
            }
        }

        #endregion
        #region TBLabelY
        private System.Windows.Controls.TextBlock TBLabelY
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_TBLabelY;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_TBLabelY = value;
            }
        }

        #endregion

        
        #region TimeSelection
        private System.Windows.Controls.Grid TimeSelection
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_TimeSelection;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_TimeSelection = value;
            }
        }
        #endregion
        #endregion

        #region Synchronization Helpers
        /// <summary>
        /// Starts null; as a delegate field it can hold one handler or a combined list, and
        /// invoking it while null would throw.
        /// </summary>
        private EventHandler m_Tick = null;
        #endregion
        #region XSpan
        /// <summary>
        /// Computed from _baseXRange on every read, with no caching and no guard. For example, a
        /// base range of (100, 160) gives 60, and a base range whose Y is below its X gives a
        /// negative span.
        /// </summary>
        private double XSpan
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return (_baseXRange.Y - _baseXRange.X);
            }
        }

        #endregion
        #region XMin
        /// <summary>
        /// Unlike XSpan, this value is not read from _baseXRange directly. Each read calls GetXMin
        /// afresh, so repeated reads repeat that work.
        /// </summary>
        private double XMin
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return GetXMin();
            }
        }

        #endregion
        #region XMax
        private double XMax
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return GetXMax();
            }
        }

        #endregion

        /// <summary>
        /// Public readers see the flag, but only this class can set it through the private setter.
        /// </summary>
        public bool IsScrolled
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_IsScrolled;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private set
            {
                m_IsScrolled = value;
            }
        }

        private System.Windows.Controls.ListBox legend
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_legend;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_legend = value;
            }
        }

        #region IsControlInitialized
        /// <summary>
        /// Both accessors are public, so code outside the class can set or clear this flag too.
        /// </summary>
        public bool IsControlInitialized
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_IsControlInitialized;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_IsControlInitialized = value;
            }
        }

        #endregion

        /// <summary>
        /// A private flag with no event attached. Writing it only stores the value; anything that
        /// depends on it must read it again.
        /// </summary>
        private bool IsLeftButtonDown
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return m_IsLeftButtonDown;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                m_IsLeftButtonDown = value;
            }
        }

        #region UI Initialization
        /// <summary>
        /// A CollectionViewSource exposes a view with its own sorting, filtering and grouping over
        /// a source collection without reordering the source itself.
        /// </summary>
        private System.Windows.Data.CollectionViewSource m_PenCollectionView;
        #endregion

        #region IHostAware Pattern
		/// <summary>
        /// The application engine associated with this control
        /// </summary>
		IApplication m_HostingApplication = null;
		/// <summary>
        /// The webpage associated with this control
        /// </summary>
		IPage m_HostingPage = null;
		/// <summary>
        /// The PageElement associated with this control
        /// </summary>
		IPageElement m_HostingElement = null;
		#endregion   
	}
}
