/*
 * Declares the layering constants, state, properties and events for a Canvas whose dynamic
 * elements can be selected, dragged and resized, with optional banner strips along its four edges.
 * The static DrawingSurface field points at one instance. Each static banner setting stores its
 * value and then asks that instance to reapply banners, so a value set while DrawingSurface is
 * null is only stored. Drag, resize, lasso and grab-handle fields carry state from one mouse
 * handler to the next during a gesture. The static mouse-throttle counters are cleared by
 * ResetMouseThrottleMetrics whenever throttling is switched on or off.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Valrotia.DataHubWebView.Controls;
using Scripting.SSharp.Runtime;

#endregion Using Directives



namespace Valrotia.DataHubWebView
{

	/// <summary>
	/// A container Canvas that supports dynamically inserting, removing, and manipulating its children.
	/// </summary>
	[Promote(false)]
	public partial class EditCanvas : Canvas, IPage
	{

		#region Defined Constants

		/// <summary>
		/// Z-order bands: the cover is highest at 32000, with the notification and custom cursor
		/// layers just below it. Ordinary children range from ZINDEX_ChildBottom (0) to
		/// ZINDEX_ChildTop (16000). The adorning canvas and grid container use negative values, so
		/// they draw behind every child.
		/// </summary>
		public const int ZINDEX_Cover = 32000;
		public const int ZINDEX_AdorningCanvas = -16000;
		public const int ZINDEX_GridContainer = -15000;
		public const int ZINDEX_ConnectionFailureNotificationCanvas = 31000;
		public const int ZINDEX_CustomCursorContainer = 31090;
		public const int ZINDEX_CustomCursorImage = 31091;
		public const int ZINDEX_ChildTop = 16000;
		public const int ZINDEX_ChildBottom = 0;

		/// <summary>
		/// Banner layers start at 17000, above ZINDEX_ChildTop, so edge strips draw over page
		/// content. The four edge values 17001, 17002, 17004 and 17008 are all distinct, so no two
		/// edges share a layer.
		/// </summary>
		public const int ZINDEX_Banners = 17000;
		public const int ZINDEX_BannerTop = 17001;
		public const int ZINDEX_BannerBottom = 17002;
		public const int ZINDEX_BannerLeft = 17004;
		public const int ZINDEX_BannerRight = 17008;

		#endregion Defined Constants





		#region Data

		private Canvas m_Cover;

		private Canvas m_AdorningCanvas;
		public Canvas AdorningCanvas { get { return m_AdorningCanvas; } }
		private Canvas m_ConnectionFailureNotificationCanvas;
		public Canvas ConnectionFailureNotificationCanvas { get { return m_ConnectionFailureNotificationCanvas; } }

		private Image m_AdorningCanvasBackgroundImage;

		private Canvas m_GridContainer;
		private Color m_BackgroundColorInDesignMode;

		private RunModeBackground m_RunModeBackground;

		/// <summary>
		/// The banner settings are static and shared by every instance. Each setter stores the
		/// value and, when DrawingSurface is set, calls ApplyBanners on it. There is no equality
		/// check, so assigning the current value still reapplies the banners.
		/// </summary>
		static bool m_AreBannersEnabled;
		public static bool AreBannersEnabled
		{
			get { return m_AreBannersEnabled; }
			set { m_AreBannersEnabled = value;  if (DrawingSurface != null) DrawingSurface.ApplyBanners(); }
		}

		static bool m_AreBannerBackgroundsShowingInDesignMode;
		public static bool AreBannerBackgroundsShowingInDesignMode
		{
			get { return m_AreBannerBackgroundsShowingInDesignMode; }
			set { m_AreBannerBackgroundsShowingInDesignMode = value; if (DrawingSurface != null) DrawingSurface.ApplyBanners(); }
		}

		static bool m_IsBannerContentShowingInDesignMode;
		public static bool IsBannerContentShowingInDesignMode
		{
			get { return m_IsBannerContentShowingInDesignMode; }
			set { m_IsBannerContentShowingInDesignMode = value; if (DrawingSurface != null) DrawingSurface.ApplyBanners(); }
		}

		static bool m_IsBannerContentInteractiveInRunMode;
		public static bool IsBannerContentInteractiveInRunMode
		{
			get { return m_IsBannerContentInteractiveInRunMode; }
			set { m_IsBannerContentInteractiveInRunMode = value; if (DrawingSurface != null) DrawingSurface.ApplyBanners(); }
		}

		static bool m_AreBannerLabelsShowingInDesignMode;
		public static bool AreBannerLabelsShowingInDesignMode
		{
			get { return m_AreBannerLabelsShowingInDesignMode; }
			set { m_AreBannerLabelsShowingInDesignMode = value; if (DrawingSurface != null) DrawingSurface.ApplyBanners(); }
		}

		/// <summary>
		/// Each of top, bottom, left and right has its own layout, a flag for whether that layout
		/// has been applied, and a container, border, banner canvas, label grid, label text box and
		/// cover canvas.
		/// </summary>
		private InterfaceLayout m_BannerInterfaceLayoutTop;
		private InterfaceLayout m_BannerInterfaceLayoutBottom;
		private InterfaceLayout m_BannerInterfaceLayoutLeft;
		private InterfaceLayout m_BannerInterfaceLayoutRight;
		private bool m_BannerInterfaceLayoutAppliedTop;
		private bool m_BannerInterfaceLayoutAppliedBottom;
		private bool m_BannerInterfaceLayoutAppliedLeft;
		private bool m_BannerInterfaceLayoutAppliedRight;

		private Canvas m_BannerContainerTop;
		private Canvas m_BannerContainerBottom;
		private Canvas m_BannerContainerLeft;
		private Canvas m_BannerContainerRight;

		private Border m_BannerBorderTop;
		private Border m_BannerBorderBottom;
		private Border m_BannerBorderLeft;
		private Border m_BannerBorderRight;

		private Canvas m_BannerTop;
		private Canvas m_BannerBottom;
		private Canvas m_BannerLeft;
		private Canvas m_BannerRight;

		private Grid m_BannerLabelContainerTop;
		private Grid m_BannerLabelContainerBottom;
		private Grid m_BannerLabelContainerLeft;
		private Grid m_BannerLabelContainerRight;

		private TextBox m_BannerLabelTop;
		private TextBox m_BannerLabelBottom;
		private TextBox m_BannerLabelLeft;
		private TextBox m_BannerLabelRight;

		private Canvas m_BannerCoverTop;
		private Canvas m_BannerCoverBottom;
		private Canvas m_BannerCoverLeft;
		private Canvas m_BannerCoverRight;





		/// <summary>
		/// These fields carry gesture state between mouse events: the start and origin points of a
		/// drag or resize, the element and handle being dragged, and the grab handle shapes.
		/// </summary>
		private Point m_DragStart;
		private Point m_SizeStart;
		private Point m_SizeOffset;
		private Point m_DragOrigin;
		private DynamicElement m_DragElement;
		private FrameworkElement m_DraggingHandle;
		private Shape[] m_GrabHandles;
		private bool? m_GrabHandlesReflectResizable;
		private Collection<Line> m_GridLines;
		private ICollection<DynamicElement> m_SelectedElements;
		/// <summary>
		/// The lists of all dynamic elements and of top-level dynamic elements are each kept in
		/// both forward and reversed order.
		/// </summary>
		private IOrderedEnumerable<UIElement> m_SortedChildren;
		private IList<DynamicElement> m_AllDynamicElements;
		private IList<DynamicElement> m_AllDynamicElementsReversed;
		private IList<DynamicElement> m_TopLevelDynamicElements;
		private IList<DynamicElement> m_TopLevelDynamicElementsReversed;
		private DynamicElement m_DynamicElementForPossibleCapture;
		private ObservableCollection<DynamicElement> m_DynamicElementsToIgnoreForSelect;
		private MouseEventArgs m_DynamicElementForPossibleCaptureSavedMouseEventArgs;
		private EditableObjectConfig m_TargetControl;


		private bool m_DragTop;

		private bool m_DragLeft;

		private bool m_DragRight;

		private bool m_DragBottom;

		private double m_DragDeadband;

		private bool m_WasDragged;

		private int m_GridSize;

		private Color m_GridLineColor;

		private bool m_SnapToGrid;

		private bool m_DrawGridlinesAsDots;

		private bool m_GrabHandlesEnabled;

		private bool m_IsSelectionMovable;

		private bool m_IsSelectionResizable;

		private bool m_IsCapturingZoomFocalPoint;

		private bool m_IsCapturingNewControlPlacementPoint;

		private bool m_IsCapturingTargetDynamicElement;

		static bool m_EnableMouseThrottling;

		[Option("DesignMode")]
		public static bool UseCustomCursors;

		private bool m_UseLargeGrabHandles;

		/// <summary>
		/// This is the number of 100-nanosecond DateTime ticks in one second, used to turn tick
		/// differences into rates.
		/// </summary>
		private const long TICKS_PER_SECOND = 10000000L;

		/// <summary>
		/// The throttle counters and metrics are static, so all instances share one set.
		/// EnableMouseThrottling resets them through ResetMouseThrottleMetrics.
		/// </summary>
		static long m_MouseThrottle_MoveCounter;
		static long m_MouseThrottle_MoveCounterPreviousPeriod;
		static long m_MouseThrottle_PreviousTicks;
		static long m_MouseThrottle_ConsiderIgnore_TickThreshhold;
		static int m_MouseThrottle_SamplingInterval;
		static long m_MouseThrottle_Metrics_FirstMoveCounter;
		static long m_MouseThrottle_Metrics_MoveIgnoredCounter;
		static long m_MouseThrottle_Metrics_PreviousTicks;
		static long m_MouseThrottle_Metrics_TickThreshhold;
		static double m_MouseThrottle_Metrics_PeakMovesPerSecond;
		private const double m_MouseThrottle_Metrics_TypicalPeakMovesPerSecond = 50d;
		static long m_MouseThrottle_Metrics_AverageMovesPerSecond_SampleCount;
		static double m_MouseThrottle_Metrics_AverageMovesPerSecond;

		private DrawingSurfaceCursor m_CustomCursorType;
		private ContentControl m_CustomCursorContainer;
		private Image m_CustomCursorImage;
		private UIElement m_CustomCursorControl;

		/// <summary>
		/// Both dictionaries are keyed by string: one maps names to element counts, the other maps
		/// names to dynamic elements.
		/// </summary>
		private Dictionary<string, int> m_DynamicElementNameCounters;
		private Dictionary<string, DynamicElement> m_DynamicElements;

		private Rectangle m_Lasso;

		private ThrottledMouseMoveEvent m_MouseMoveThrottle;

		private InterfaceLayout m_CurrentInterfaceLayout;

		/// <summary>
		/// This is the one static reference to a canvas instance. The static banner setters reach
		/// the instance through it and skip the refresh while it is null.
		/// </summary>
		public static EditCanvas DrawingSurface;

		private bool m_ProgressIndicator_IsPageCurrentlyLoading;
		private int m_ProgressIndicator_TotalNumberOfControls;
		private int m_ProgressIndicator_NumberOfControlsLoaded;

		/// <summary>
		/// These fields track a double click across two MouseLeftButton events: whether a first
		/// click has happened, and the time and position of the last click.
		/// </summary>
		private bool m_MouseLeftButtonDoubleClickFirstClickDone;
		private DateTime m_MouseLeftButtonDoubleClickLastClickTime;
		private Point m_MouseLeftButtonDoubleClickLastClickPoint;

		#endregion Data





		#region Properties

		/// <summary>
		/// Only a real change resets the metrics. Assigning the value already in effect leaves the
		/// counters as they are, so they restart only when the mode flips.
		/// </summary>
		[Option("DesignModePerformance")]
		public static bool EnableMouseThrottling
		{
			get { return m_EnableMouseThrottling; }
			set
			{
				if (value != m_EnableMouseThrottling)
				{
					m_EnableMouseThrottling = value;
					ResetMouseThrottleMetrics();
				}
			}
		}

		/// <summary>
		/// Setting this resizes any existing grab handles to 24 by 24 when true or 8 by 8 when
		/// false. Height copies Width to keep each handle square. PlaceGrabHandles(false) then
		/// repositions the handles. When m_GrabHandles is null, only the flag is stored.
		/// </summary>
		public bool UseLargeGrabHandles
		{
			get { return m_UseLargeGrabHandles; }
			set
			{
				m_UseLargeGrabHandles = value;
				if (m_GrabHandles != null)
				{
					foreach (FrameworkElement handle in m_GrabHandles)
					{
						handle.Width = UseLargeGrabHandles ? 24 : 8;
						handle.Height = handle.Width;
					}
					PlaceGrabHandles(false);
				}
			}
		}

		#endregion Properties





		#region Events

		/// <summary>
		/// These events pass the affected element in DynamicElementEventArgs for selection, double
		/// click, modification, sizing and deletion.
		/// </summary>
		public event EventHandler<DynamicElementEventArgs> ElementSelected;

		public event EventHandler<DynamicElementEventArgs> ElementDoubleClicked;

		public event EventHandler<DynamicElementEventArgs> ElementModified;

		public event EventHandler<DynamicElementEventArgs> ElementSized;

		public event EventHandler<DynamicElementEventArgs> ElementDeleted;

		/// <summary>
		/// WantsFocus carries no data; it only signals listeners.
		/// </summary>
		public event EventHandler WantsFocus;

		/// <summary>
		/// NewControlPlaced carries MouseCaptureEventArgs rather than an element.
		/// </summary>
		public event EventHandler<MouseCaptureEventArgs> NewControlPlaced;

		/// <summary>A newly added element became the selection (FireNewElementSelectedEvent).</summary>
		public event EventHandler NewElementSelected;

		/// <summary>A drag of the selection began or ended (the designer records the move for undo).</summary>
		public event EventHandler SelectedElementsStartedMoving;

		/// <summary>
		/// SelectedElementsFinishedMoving closes the drag opened by SelectedElementsStartedMoving,
		/// so listeners can pair the two.
		/// </summary>
		public event EventHandler SelectedElementsFinishedMoving;

		/// <summary>A grab handle was pressed or released (the designer records the resize for undo).</summary>
		public event EventHandler SelectedElementsStartedResizing;

		/// <summary>
		/// SelectedElementsFinishedResizing closes the resize opened by
		/// SelectedElementsStartedResizing, so a listener can take the sizes from both events as
		/// one step.
		/// </summary>
		public event EventHandler SelectedElementsFinishedResizing;

		#endregion Events

	}

}
