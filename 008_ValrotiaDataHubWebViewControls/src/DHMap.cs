using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valrotia.Helper;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Controls.Helpers;
using WebView.Stubs.Maps.MapControl;
using WebView.Stubs.Maps.MapControl.Core;


namespace Valrotia.DataHubWebView.Controls
{
	/// <summary>
	/// Represents a Bing map that displays pushpins and hosts child controls at geographic locations.
	/// </summary>
	public class DHMap : Control, IControlContainer, IHostAware, IControlInitialization, IDisposable
	{
		#region Events
		public event EventHandler<PushpinMouseEventArgs> PushpinMouseEnter;
		public event EventHandler<PushpinMouseEventArgs> PushpinMouseLeave;
		public event EventHandler<PushpinMouseEventArgs> PushpinMouseLeftButtonDown;
		public event EventHandler<PushpinMouseEventArgs> PushpinMouseLeftButtonUp;
		#endregion


		#region Dependency Properties
		/// <summary>
		/// Identifies the SizeToFitCanvas dependency property.
		/// </summary>
		public static readonly DependencyProperty SizeToFitCanvasProperty = DependencyProperty.Register(
			"SizeToFitCanvas", typeof(bool), typeof(DHMap), new PropertyMetadata(false, SizeToFitCanvas_Changed));


		//
		// DHMap-specific properties.
		//

		/// <summary>
		/// Identifies the MapMode dependency property.
		/// </summary>
		public static readonly DependencyProperty MapModeProperty = DependencyProperty.Register(
			"MapMode", typeof(MapMode), typeof(DHMap), new PropertyMetadata(MapMode.Aerial, MapMode_Changed));

		/// <summary>
		/// Identifies the FadingLabels dependency property.
		/// </summary>
		public static readonly DependencyProperty FadingLabelsProperty = DependencyProperty.Register(
			"FadingLabels", typeof(bool), typeof(DHMap), new PropertyMetadata(false, MapMode_Changed));

		/// <summary>
		/// Identifies the PushpinPointsFromBindingSource dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinPointsFromBindingSourceProperty = DependencyProperty.Register(
			"PushpinPointsFromBindingSource", typeof(ObservableCollection<IChartablePoint>), typeof(DHMap),
			new PropertyMetadata(null, PushpinPointsFromBindingSource_Changed));

		/// <summary>
		/// Identifies the PushpinsProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinsProperty = DependencyProperty.Register(
			"Pushpins", typeof(string), typeof(DHMap), new PropertyMetadata(string.Empty, Pushpins_Changed));

		/// <summary>
		/// Identifies the PushpinCollectionProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinCollectionProperty = DependencyProperty.Register(
			"PushpinCollection", typeof(ObservableCollection<PushpinItem>), typeof(DHMap),
			new PropertyMetadata(null, PushpinCollection_Changed));

		/// <summary>
		/// Identifies the CenterAroundPushpins dependency property.
		/// </summary>
		public static readonly DependencyProperty CenterAroundPushpinsProperty = DependencyProperty.Register(
			"CenterAroundPushpins", typeof(PushpinCenteringBehavior), typeof(DHMap), new PropertyMetadata(
				PushpinCenteringBehavior.Never, CenterAroundPushpins_Changed));

		/// <summary>
		/// Identifies the InitiallyCenterMapAroundUserLocationProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty InitiallyCenterMapAroundUserLocationProperty = DependencyProperty.Register(
			"InitiallyCenterMapAroundUserLocation", typeof(bool), typeof(DHMap), new PropertyMetadata(false));

		/// <summary>
		/// Identifies the DefaultPushpinColor dependency property.
		/// </summary>
		public static readonly DependencyProperty DefaultPushpinColorProperty = DependencyProperty.Register(
			"DefaultPushpinColor", typeof(Color), typeof(DHMap), new PropertyMetadata(PushpinItem.DefaultColor));

		/// <summary>
		/// Identifies the ShowPushpinToolTips dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowPushpinToolTipsProperty = DependencyProperty.Register(
			"ShowPushpinToolTips", typeof(bool), typeof(DHMap), new PropertyMetadata(true, ShowPushpinToolTips_Changed));

		/// <summary>
		/// Identifies the PreservePushpinHoverValuesUntilChanged dependency property.
		/// </summary>
		public static readonly DependencyProperty PreservePushpinHoverValuesUntilChangedProperty = DependencyProperty.Register(
			"PreservePushpinHoverValuesUntilChanged", typeof(bool), typeof(DHMap),
			new PropertyMetadata(false, PreservePushpinHoverValuesUntilChanged_Changed));

		/// <summary>
		/// Identifies the PushpinItemLastHover dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinItemLastHoverProperty = DependencyProperty.Register(
			"PushpinItemLastHover", typeof(PushpinItem), typeof(DHMap), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the PushpinItemLastClick dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinItemLastClickProperty = DependencyProperty.Register(
			"PushpinItemLastClick", typeof(PushpinItem), typeof(DHMap), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the PushpinHoverToolTip dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinHoverToolTipProperty = DependencyProperty.Register(
			"PushpinHoverToolTip", typeof(string), typeof(DHMap), new PropertyMetadata(null, PushpinHoverToolTip_Changed));

		/// <summary>
		/// Identifies the PushpinHoverChartablePoint dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinHoverChartablePointProperty = DependencyProperty.Register(
			"PushpinHoverChartablePoint", typeof(IChartablePoint), typeof(DHMap),
			new PropertyMetadata(null, PushpinHoverChartablePoint_Changed));

		/// <summary>
		/// Identifies the PushpinHoverPointName dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinHoverPointNameProperty = DependencyProperty.Register(
			"PushpinHoverPointName", typeof(string), typeof(DHMap), new PropertyMetadata(null, PushpinHoverPointName_Changed));

		/// <summary>
		/// Identifies the PushpinHoverDataSourceTypeProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinHoverDataSourceTypeProperty = DependencyProperty.Register(
			"PushpinHoverDataSourceType", typeof(string), typeof(DHMap), new PropertyMetadata(null, PushpinHoverDataSourceType_Changed));

		/// <summary>
		/// Identifies the PushpinHoverDataSourceUrlProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinHoverDataSourceUrlProperty = DependencyProperty.Register(
			"PushpinHoverDataSourceUrl", typeof(string), typeof(DHMap), new PropertyMetadata(null, PushpinHoverDataSourceUrl_Changed));

		/// <summary>
		/// Identifies the PushpinHoverDataSourceIdProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinHoverDataSourceIdProperty = DependencyProperty.Register(
			"PushpinHoverDataSourceId", typeof(string), typeof(DHMap), new PropertyMetadata(null, PushpinHoverDataSourceId_Changed));

		/// <summary>
		/// Identifies the PushpinHoverDataSourceMemberProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinHoverDataSourceMemberProperty = DependencyProperty.Register(
			"PushpinHoverDataSourceMember", typeof(string), typeof(DHMap), new PropertyMetadata(null, PushpinHoverDataSourceMember_Changed));

		/// <summary>
		/// Identifies the MaxZoomLevelWhenCenteringProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty MaxZoomLevelWhenCenteringProperty = DependencyProperty.Register(
			"MaxZoomLevelWhenCentering", typeof(int), typeof(DHMap), new PropertyMetadata(0));

		/// <summary>
		/// Identifies the AllowUserInteraction dependency property.
		/// </summary>
		public static readonly DependencyProperty AllowUserInteractionProperty = DependencyProperty.Register(
			"AllowUserInteraction", typeof(bool), typeof(DHMap), new PropertyMetadata(false, AllowUserInteraction_Changed));

		/// <summary>
		/// Identifies the Scale dependency property.
		/// </summary>
		public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
			"Scale", typeof(double), typeof(DHMap), new PropertyMetadata((double)0));

		/// <summary>
		/// Identifies the ShowPanRectangle dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowPanRectangleProperty = DependencyProperty.Register(
			"ShowPanRectangle", typeof(bool), typeof(DHMap), new PropertyMetadata(false, DependencyProperty_Changed));

		/// <summary>
		/// Identifies the VisibleRectangle dependency property.
		/// </summary>
		public static readonly DependencyProperty VisibleRectangleProperty = DependencyProperty.Register(
			"VisibleRectangle", typeof(LocationRect), typeof(DHMap), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the PanRectangle dependency property.
		/// </summary>
		public static readonly DependencyProperty PanRectangleProperty = DependencyProperty.Register(
			"PanRectangle", typeof(LocationRect), typeof(DHMap), new PropertyMetadata(null, DependencyProperty_Changed));

		//
		// IControlContainer-specific properties.
		//

		/// <summary>
		/// Identifies the CanSelectChild dependency property.
		/// </summary>
		public static readonly DependencyProperty CanSelectChildProperty = DependencyProperty.Register(
			"CanSelectChild", typeof(bool), typeof(DHMap), new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>
		/// Identifies the CanUngroup dependency property.
		/// </summary>
		public static readonly DependencyProperty CanUngroupProperty = DependencyProperty.Register(
			"CanUngroup", typeof(bool), typeof(DHMap), new PropertyMetadata(false, DependencyProperty_Changed));

		/// <summary>
		/// Identifies the CanAddChild dependency property.
		/// </summary>
		public static readonly DependencyProperty CanAddChildProperty = DependencyProperty.Register(
			"CanAddChild", typeof(bool), typeof(DHMap), new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>
		/// Identifies the CanRemoveChild dependency property.
		/// </summary>
		public static readonly DependencyProperty CanRemoveChildProperty = DependencyProperty.Register(
			"CanRemoveChild", typeof(bool), typeof(DHMap), new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>
		/// Identifies the PageElementChildren dependency property.
		/// </summary>
		public static readonly DependencyProperty PageElementChildrenProperty = DependencyProperty.Register(
			"PageElementChildren", typeof(ObservableCollection<IPageElement>), typeof(DHMap),
			new PropertyMetadata(null, PageElementChildren_Changed));

		/// <summary>
		/// Identifies the ChildCount dependency property.
		/// </summary>
		public static readonly DependencyProperty ChildCountProperty = DependencyProperty.Register(
			"ChildCount", typeof(int), typeof(DHMap), new PropertyMetadata(0));

		/// <summary>
		/// Identifies the ChildNames dependency property.
		/// </summary>
		public static readonly DependencyProperty ChildNamesProperty = DependencyProperty.Register(
			"ChildNames", typeof(IEnumerable<string>), typeof(DHMap), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the SelectedChildName dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedChildNameProperty = DependencyProperty.Register(
			"SelectedChildName", typeof(string), typeof(DHMap), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the SelectSelectedChild dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectSelectedChildProperty = DependencyProperty.Register(
			"SelectSelectedChild", typeof(bool), typeof(DHMap), new PropertyMetadata(false));

		/// <summary>
		/// Identifies the RemoveSelectedChild dependency property.
		/// </summary>
		public static readonly DependencyProperty RemoveSelectedChildProperty = DependencyProperty.Register(
			"RemoveSelectedChild", typeof(bool), typeof(DHMap), new PropertyMetadata(false));

		/// <summary>
		/// Identifies the CanPreserveScalingAndAlignmentOnUngroup dependency property.
		/// </summary>
		public static readonly DependencyProperty CanPreserveScalingAndAlignmentOnUngroupProperty = DependencyProperty.Register(
			"CanPreserveScalingAndAlignmentOnUngroup", typeof(bool), typeof(DHMap), new PropertyMetadata(false));

		/// <summary>
		/// Identifies the ShowGrabHandlesOnSelectedChildren dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowGrabHandlesOnSelectedChildrenProperty = DependencyProperty.Register(
			"ShowGrabHandlesOnSelectedChildren", typeof(bool), typeof(DHMap), new PropertyMetadata(false));

		/// <summary>
		/// Identifies the PushpinPositionOrigin dependency property.
		/// </summary>
		public static readonly DependencyProperty PushpinPositionOriginProperty = DependencyProperty.Register(
			"PushpinPositionOrigin", typeof(PushpinPositionOrigin), typeof(DHMap),
			new PropertyMetadata(PushpinPositionOrigin.Center, PushpinCollection_Changed));

		/// <summary>
		/// Identifies the PageElementPositionOrigin dependency property.
		/// </summary>
		public static readonly DependencyProperty PageElementPositionOriginProperty = DependencyProperty.Register(
			"PageElementPositionOrigin", typeof(PushpinPositionOrigin), typeof(DHMap),
			new PropertyMetadata(PushpinPositionOrigin.Center, PageElementChildren_Changed));
		#endregion


		#region Member variables
		private FrameworkElement ControlRoot;
		private WebView.Stubs.Maps.MapControl.Map BingMap;
		private MapLayer m_PushpinLayer;
		private MapLayer m_PageElementLayer;
		private Canvas Cover;

		/// <summary>
		/// Tracks changes to all pushpins when <see cref="DHMap.PushpinPointsFromBindingSource"/> changes.
		/// This is used to aggregate ValueVqt changed events.
		/// </summary>
		private ObservableCollection<IChartablePoint> m_CurrentPushpinPoints = new ObservableCollection<IChartablePoint>();

		/// <summary>
		/// Maps pushpins created from bound points to the chartable point they show.
		/// </summary>
		private Dictionary<Pushpin, IChartablePoint> m_PushpinChartablePoints = new Dictionary<Pushpin, IChartablePoint>();

		private bool m_InitializationComplete;
		private bool m_FirstTime;

		private Point m_PreviousPosition = new Point(0, 0);
		private Size m_PreviousSize = new Size(0, 0);

		private double m_CenterMapAroundPushpins_TargetZoomLevel = 0;

		private MapPolygon m_PanRectangle;

		private string m_ProcessedInitializationString;

		private IApplication m_HostingApplication;
		private IApplicationMappingServices m_MappingServices;
		private IApplicationDiagnostics m_Trace;
		private IPage m_HostingPage;
		private IPageElement m_HostingElement;

		private IPageElementParameter m_CenterParameter;
		private IPageElementParameter m_HeadingParameter;
		private string m_HeadingParameterInitialLabel;
		private IPageElementParameter m_ZoomLevelParameter;
		private string m_ZoomLevelParameterInitialLabel;
		private IPageElementParameter m_PitchParameter;
		private string m_PitchParameterInitialLabel;
		private IPageElementParameter m_LockSizeAndPositionParameter;
		private IPageElementParameter m_MaxZoomLevelWhenCenteringParameter;
		#endregion


		#region Properties
		/// <summary>
		/// Gets the underlying Bing map.
		/// </summary>
		public WebView.Stubs.Maps.MapControl.Map Map
		{
			get { return BingMap; }
		}

		/// <summary>
		/// Gets this control.
		/// </summary>
		public DHMap ThisControl
		{
			get { return this; }
		}

		/// <summary>
		/// Gets/sets whether the control is sized to fit the page.
		/// </summary>
		public bool SizeToFitCanvas
		{
			get { return (bool)GetValue(SizeToFitCanvasProperty); }
			set { SetValue(SizeToFitCanvasProperty, value); }
		}

		private static void SizeToFitCanvas_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).SetSizeToFitPage();
		}

		/// <summary>
		/// Gets/sets the map mode.
		/// </summary>
		public MapMode MapMode
		{
			get { return (MapMode)GetValue(MapModeProperty); }
			set { SetValue(MapModeProperty, value); }
		}

		private static void MapMode_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).UpdateVisualState();
		}

		/// <summary>
		/// Gets/sets whether aerial map labels fade.
		/// </summary>
		public bool FadingLabels
		{
			get { return (bool)GetValue(FadingLabelsProperty); }
			set { SetValue(FadingLabelsProperty, value); }
		}

		/// <summary>
		/// Gets/sets the chartable points shown as pushpins.
		/// </summary>
		public ObservableCollection<IChartablePoint> PushpinPointsFromBindingSource
		{
			get { return (ObservableCollection<IChartablePoint>)GetValue(PushpinPointsFromBindingSourceProperty); }
			set { SetValue(PushpinPointsFromBindingSourceProperty, value); }
		}

		private static void PushpinPointsFromBindingSource_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).UpdatePushpins();
			(sender as DHMap).UpdateVisualState();
		}

		/// <summary>
		/// Gets/sets the encoded pushpin definitions.
		/// </summary>
		public string Pushpins
		{
			get { return (string)GetValue(PushpinsProperty); }
			set { SetValue(PushpinsProperty, value); }
		}

		private static void Pushpins_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).DecodePushpins();
		}

		/// <summary>
		/// Gets the collection of pushpin items.
		/// </summary>
		public ObservableCollection<PushpinItem> PushpinCollection
		{
			get { return (ObservableCollection<PushpinItem>)GetValue(PushpinCollectionProperty); }
		}

		private static void PushpinCollection_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).UpdatePushpins();
			(sender as DHMap).UpdateVisualState();
		}

		/// <summary>
		/// Gets/sets when the map is centered around its pushpins.
		/// </summary>
		public PushpinCenteringBehavior CenterAroundPushpins
		{
			get { return (PushpinCenteringBehavior)GetValue(CenterAroundPushpinsProperty); }
			set { SetValue(CenterAroundPushpinsProperty, value); }
		}

		private static void CenterAroundPushpins_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			DHMap map = sender as DHMap;

			// Only the Always setting re-centers on change. WhenRunModeStarts waits for the editor
			// to enter run mode.
			if ((map != null) && (map.CenterAroundPushpins == PushpinCenteringBehavior.Always))
			{
				map.CenterMapAroundPushpins();
			}
		}

		/// <summary>
		/// Gets/sets whether the map is initially centered around the user's location.
		/// </summary>
		public bool InitiallyCenterMapAroundUserLocation
		{
			get { return (bool)GetValue(InitiallyCenterMapAroundUserLocationProperty); }
			set { SetValue(InitiallyCenterMapAroundUserLocationProperty, value); }
		}

		/// <summary>
		/// Gets/sets the default pushpin color.
		/// </summary>
		public Color DefaultPushpinColor
		{
			get { return (Color)GetValue(DefaultPushpinColorProperty); }
			set { SetValue(DefaultPushpinColorProperty, value); }
		}

		/// <summary>
		/// Gets/sets whether pushpins show tool tips.
		/// </summary>
		public bool ShowPushpinToolTips
		{
			get { return (bool)GetValue(ShowPushpinToolTipsProperty); }
			set { SetValue(ShowPushpinToolTipsProperty, value); }
		}

		private static void ShowPushpinToolTips_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).UpdatePushpins();
		}

		/// <summary>
		/// Gets/sets whether the pushpin hover values are kept after the mouse leaves a pushpin.
		/// </summary>
		public bool PreservePushpinHoverValuesUntilChanged
		{
			get { return (bool)GetValue(PreservePushpinHoverValuesUntilChangedProperty); }
			set { SetValue(PreservePushpinHoverValuesUntilChangedProperty, value); }
		}

		private static void PreservePushpinHoverValuesUntilChanged_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the pushpin item last hovered over.
		/// </summary>
		public PushpinItem PushpinItemLastHover
		{
			get { return (PushpinItem)GetValue(PushpinItemLastHoverProperty); }
			set { SetValue(PushpinItemLastHoverProperty, value); }
		}

		/// <summary>
		/// Gets/sets the pushpin item last clicked.
		/// </summary>
		public PushpinItem PushpinItemLastClick
		{
			get { return (PushpinItem)GetValue(PushpinItemLastClickProperty); }
			set { SetValue(PushpinItemLastClickProperty, value); }
		}

		/// <summary>
		/// Gets/sets the tool tip of the hovered pushpin.
		/// </summary>
		public string PushpinHoverToolTip
		{
			get { return (string)GetValue(PushpinHoverToolTipProperty); }
			set { SetValue(PushpinHoverToolTipProperty, value); }
		}

		private static void PushpinHoverToolTip_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the chartable point of the hovered pushpin.
		/// </summary>
		public IChartablePoint PushpinHoverChartablePoint
		{
			get { return (IChartablePoint)GetValue(PushpinHoverChartablePointProperty); }
			set { SetValue(PushpinHoverChartablePointProperty, value); }
		}

		private static void PushpinHoverChartablePoint_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the point name of the hovered pushpin.
		/// </summary>
		public string PushpinHoverPointName
		{
			get { return (string)GetValue(PushpinHoverPointNameProperty); }
			set { SetValue(PushpinHoverPointNameProperty, value); }
		}

		private static void PushpinHoverPointName_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the data source type of the hovered pushpin.
		/// </summary>
		public string PushpinHoverDataSourceType
		{
			get { return (string)GetValue(PushpinHoverDataSourceTypeProperty); }
			set { SetValue(PushpinHoverDataSourceTypeProperty, value); }
		}

		private static void PushpinHoverDataSourceType_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the data source URL of the hovered pushpin.
		/// </summary>
		public string PushpinHoverDataSourceUrl
		{
			get { return (string)GetValue(PushpinHoverDataSourceUrlProperty); }
			set { SetValue(PushpinHoverDataSourceUrlProperty, value); }
		}

		private static void PushpinHoverDataSourceUrl_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the data source id of the hovered pushpin.
		/// </summary>
		public string PushpinHoverDataSourceId
		{
			get { return (string)GetValue(PushpinHoverDataSourceIdProperty); }
			set { SetValue(PushpinHoverDataSourceIdProperty, value); }
		}

		private static void PushpinHoverDataSourceId_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the data source member of the hovered pushpin.
		/// </summary>
		public string PushpinHoverDataSourceMember
		{
			get { return (string)GetValue(PushpinHoverDataSourceMemberProperty); }
			set { SetValue(PushpinHoverDataSourceMemberProperty, value); }
		}

		private static void PushpinHoverDataSourceMember_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets/sets the maximum zoom level (or, when negative, the offset from the maximum possible zoom level) used when centering.
		/// </summary>
		public int MaxZoomLevelWhenCentering
		{
			get { return (int)GetValue(MaxZoomLevelWhenCenteringProperty); }
			set { SetValue(MaxZoomLevelWhenCenteringProperty, value); }
		}

		/// <summary>
		/// Gets/sets whether the user can interact with the map.
		/// </summary>
		public bool AllowUserInteraction
		{
			get { return (bool)GetValue(AllowUserInteractionProperty); }
			set { SetValue(AllowUserInteractionProperty, value); }
		}

		private static void AllowUserInteraction_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			DHMap map = sender as DHMap;

			if ((map != null) && (map.Cover != null))
			{
				// The cover is visible when interaction is off, which keeps mouse input from
				// reaching the map.
				map.Cover.Visibility = map.AllowUserInteraction ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		/// <summary>
		/// Gets/sets the current map scale.
		/// </summary>
		public double Scale
		{
			get { return (double)GetValue(ScaleProperty); }
			set { SetValue(ScaleProperty, value); }
		}

		/// <summary>
		/// Gets/sets whether the pan rectangle is shown.
		/// </summary>
		public bool ShowPanRectangle
		{
			get { return (bool)GetValue(ShowPanRectangleProperty); }
			set { SetValue(ShowPanRectangleProperty, value); }
		}

		/// <summary>
		/// Gets/sets the visible map rectangle.
		/// </summary>
		public LocationRect VisibleRectangle
		{
			get { return (LocationRect)GetValue(VisibleRectangleProperty); }
			set { SetValue(VisibleRectangleProperty, value); }
		}

		/// <summary>
		/// Gets/sets the pan rectangle.
		/// </summary>
		public LocationRect PanRectangle
		{
			get { return (LocationRect)GetValue(PanRectangleProperty); }
			set { SetValue(PanRectangleProperty, value); }
		}

		private static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).UpdateVisualState();
		}

		/// <summary>
		/// Gets/sets the position origin of pushpins.
		/// </summary>
		public PushpinPositionOrigin PushpinPositionOrigin
		{
			get { return (PushpinPositionOrigin)GetValue(PushpinPositionOriginProperty); }
			set { SetValue(PushpinPositionOriginProperty, value); }
		}

		/// <summary>
		/// Gets/sets the position origin of child controls.
		/// </summary>
		public PushpinPositionOrigin PageElementPositionOrigin
		{
			get { return (PushpinPositionOrigin)GetValue(PageElementPositionOriginProperty); }
			set { SetValue(PageElementPositionOriginProperty, value); }
		}
		#endregion


		#region Control construction and initialization
		/// <summary>
		///     Handles the load event of the UserControl.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
		private void DHMap_Loaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Executes when the template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			ControlRoot = GetTemplateChild("ControlRoot") as FrameworkElement;
			BingMap = GetTemplateChild("Map") as WebView.Stubs.Maps.MapControl.Map;

			Cover = GetTemplateChild("Cover") as Canvas;

			// ModeChanged, ViewChangeEnd and every animation frame all refresh the outputs, so the
			// scale and visible rectangle follow the view while it moves.
			BingMap.ModeChanged += new EventHandler<MapEventArgs>(BingMap_SettingsChanged);
			BingMap.TargetViewChanged += new EventHandler<MapEventArgs>(BingMap_TargetViewChanged);
			BingMap.ViewChangeEnd += new EventHandler<MapEventArgs>(BingMap_SettingsChanged);
			BingMap.ViewChangeOnFrame += BingMap_SettingsChanged;

			// The pushpin layer is added first, so child page elements are drawn above the
			// pushpins.
			m_PushpinLayer = new MapLayer();
			BingMap.Children.Add(m_PushpinLayer);

			m_PageElementLayer = new MapLayer();
			BingMap.Children.Add(m_PageElementLayer);

			// Initialize a render transform
			BingMap.RenderTransform = CompositeTransformExtensions.CreateCompositeTransform();
		}

		/// <summary>
		/// Handles changes to the map settings.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WebView.Stubs.Maps.MapControl.MapEventArgs"/> instance containing the event data.</param>
		private void BingMap_SettingsChanged(object sender, MapEventArgs e)
		{
			UpdateOutputs();
		}

		/// <summary>
		/// Handles changes to the map's target view.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WebView.Stubs.Maps.MapControl.MapEventArgs"/> instance containing the event data.</param>
		private void BingMap_TargetViewChanged(object sender, MapEventArgs e)
		{
			UpdateOutputs();
		}
		#endregion


		#region Updating
		/// <summary>
		/// Rebuilds the pushpins and refreshes the visual state.
		/// </summary>
		public void RefreshPushpins()
		{
			UpdatePushpins();
			UpdateVisualState();
		}

		/// <summary>
		/// Applies the properties of a pushpin item to the pushpin that shows it.
		/// </summary>
		/// <param name="pushpinItem">The pushpin item.</param>
		public void ApplyPushpinItemProperties(PushpinItem pushpinItem)
		{
			if ((pushpinItem != null) && (pushpinItem.Owner is Pushpin))
			{
				SetPushpinPropertiesFromPushpinItem(pushpinItem.Owner as Pushpin);
			}
		}

		/// <summary>
		/// Updates values and visual state based on changes to control properties.
		/// </summary>
		private void UpdateVisualState()
		{
			// Nothing touches BingMap until the host has called InitializationComplete. Property
			// changes made before that are applied by the catch-up call there.
			if (m_InitializationComplete)
			{
				SetMapMode();

				// The user-location and initial centering logic runs only once per control. It
				// relies on m_FirstTime being set to true before initialization completes.
				if (m_FirstTime)
				{
					m_FirstTime = false;

					// An all-zero center is taken to mean that no center has been set yet. Only
					// then is the user location written to the Center parameter, so a configured
					// center is never overwritten.
					if ((BingMap.Center.Latitude == 0.0) && (BingMap.Center.Longitude == 0.0) && (BingMap.Center.Altitude == 0.0) &&
						(m_CenterParameter != null) && (m_MappingServices.UserLocation != null) && InitiallyCenterMapAroundUserLocation)
					{
						m_CenterParameter.Value = m_MappingServices.UserLocation;
					}

					// Centering is deferred to the dispatcher so that it runs after the current
					// layout pass and the mode change above.
					if (CenterAroundPushpins == PushpinCenteringBehavior.Always)
					{
						Dispatcher.BeginInvoke(new Action(delegate { CenterMapAroundPushpins(); }));
					}
				}

				RefreshPanRectangle();

				UpdateOutputs();
			}
		}

		/// <summary>
		/// Resizes the canvas to be sized to fit the map, if <see cref="DHMap.SizeToFitCanvas"/> is true. If <see cref="DHMap.SizeToFitCanvas"/> is false, the previous size and position are restored.
		/// </summary>
		private void SetSizeToFitPage()
		{
			if (m_HostingPage != null)
			{
				if (SizeToFitCanvas)
				{
					// The current size and position are saved before the page size is applied, so
					// turning the option off can restore them.
					m_PreviousSize = m_HostingElement.PageElementSize;
					m_PreviousPosition = m_HostingElement.PageElementPosition;
					m_HostingElement.PageElementPosition = new Point(0, 0);
					m_HostingElement.PageElementSize = m_HostingPage.PageSize;
				}
				else
				{
					// A zero width or height means no size was ever saved, so nothing is restored.
					if (m_PreviousSize.Width == 0)
					{
						// DHMap probably wasn't added to the page in the Editor yet.
					}
					else if (m_PreviousSize.Height == 0)
					{
						// DHMap probably wasn't added to the page in the Editor yet.
					}
					else
					{
						m_HostingElement.PageElementSize = m_PreviousSize;
						m_HostingElement.PageElementPosition = m_PreviousPosition;
					}
				}

				if (m_LockSizeAndPositionParameter != null)
				{
					// The host's lock parameter follows SizeToFitCanvas, so the element cannot be
					// moved or resized while it fills the page.
					m_LockSizeAndPositionParameter.Value = SizeToFitCanvas;
				}
			}
		}

		/// <summary>
		/// Refreshes the visualization of the pan rectangle.
		/// </summary>
		private void RefreshPanRectangle()
		{
			if (PanRectangle != null)
			{
				if (m_PanRectangle == null)
				{
					AddPanRectangle();
				}

				// The corners are listed clockwise from the northwest so the polygon outlines the
				// rectangle.
				m_PanRectangle.Locations = new LocationCollection
				{
					PanRectangle.Northwest,
					PanRectangle.Northeast,
					PanRectangle.Southeast,
					PanRectangle.Southwest
				};

				m_PanRectangle.Visibility = ShowPanRectangle ? Visibility.Visible : Visibility.Collapsed;
			}
		}
		#endregion


		#region Maintaining the Pushpins collection
		/// <summary>
		/// Decodes pushpin definitions in <see cref="DHMap.Pushpins"/> and adds them to <see cref="DHMap.PushpinCollection"/>.
		/// </summary>
		private void DecodePushpins()
		{
			// The collection is cleared and then refilled from the decoded string, so any item
			// added directly to it is dropped when Pushpins changes.
			PushpinCollection.Clear();

			foreach (PushpinItem pushpinitem in PushpinItem.DecodePushpins(Pushpins))
			{
				PushpinCollection.Add(pushpinitem);
			}

			UpdatePushpins();
		}
		
		/// <summary>
		///     Updates the collection of pushpins based on new pushpin definitions.
		/// </summary>
		private void UpdatePushpins()
		{
			if (m_InitializationComplete)
			{
				// Pushpins are always rebuilt from scratch. Old mouse handlers are removed with
				// them, and the new ones are attached only after every pushpin has been added.
				RemoveAllPushpinsFromBingMap();
				// Any property change on a bound point calls UpdatePushpins again. This re-hook
				// moves the subscriptions to the current collection and leaves a single handler on
				// each point.
				HookPropertyChangedEventForAllPushpins();

				// Bound points are added before PushpinCollection items, so manual pushpins are
				// drawn above bound ones.
				if ((PushpinPointsFromBindingSource != null) && (PushpinPointsFromBindingSource.Count > 0))
				{
					foreach (IChartablePoint chartablePoint in PushpinPointsFromBindingSource)
					{
						AddPushpin(chartablePoint);
					}
				}

				if (PushpinCollection.Count > 0)
				{
					foreach (PushpinItem item in PushpinCollection)
					{
						AddPushpin(item);
					}
				}

				HookPushpinMouseEvents();

				if (CenterAroundPushpins == PushpinCenteringBehavior.Always)
				{
					CenterMapAroundPushpins();
				}
			}
		}


		/// <summary>
		///     Adds a pushpin to the pushpin collection.
		/// </summary>
		/// <param name="chartablePoint"> Pushpin to add to collection. </param>
		private void AddPushpin(IChartablePoint chartablePoint)
		{
			// The bound point is copied into a new PushpinItem, so the Tag of this pushpin is a
			// PushpinItem and not the IChartablePoint. Altitude is always 0 for bound points.
			PushpinItem item = new PushpinItem
			{
				Latitude = chartablePoint.Latitude,
				Longitude = chartablePoint.Longitude,
				Altitude = 0,
				Color = chartablePoint.Color,
				Selected = chartablePoint.IsActive,
				ToolTip = chartablePoint.Label
			};

			AddPushpin(item);
			m_PushpinChartablePoints[item.Owner as Pushpin] = chartablePoint;
		}

		/// <summary>
		///     Adds a pushpin to the pushpin collection.
		/// </summary>
		/// <param name="pushpinItem"> Pushpin to add to collection. </param>
		private void AddPushpin(PushpinItem pushpinItem)
		{
			Pushpin pushpin = new Pushpin();

			// Tag and Owner link the pushpin and its item in both directions.
			// ApplyPushpinItemProperties and the mouse handlers depend on this link.
			pushpin.Tag = pushpinItem;
			pushpinItem.Owner = pushpin;

			if (string.IsNullOrEmpty(pushpinItem.ImageSource) == false)
			{
				if (pushpinItem.EmbedImageInPushpin)
				{
					Image image = new Image();

					image.HorizontalAlignment = HorizontalAlignment.Center;
					image.VerticalAlignment = VerticalAlignment.Center;
					image.Margin = new Thickness(2);

					pushpin.Content = image;

					SetImageBitmap(image, pushpinItem.ImageSource);
				}
				else
				{
					// When the image is not embedded, a template from the control's resources is
					// used. ApplyTemplate is called so the template is in place before the pushpin
					// is added to the layer.
					pushpin.Template = ControlRoot.Resources["PushpinImageTemplate"] as ControlTemplate;
					
					pushpin.ApplyTemplate();
				}
			}
			else
			{
				pushpin.Template = null; // Get rid of custom template, if any. It may prevent standard push pin from showing up.
			}

			// The pushpin is placed on the layer before its properties are set. SetPushpinToolTip
			// searches the layer for pushpins at the same location, and this one must already be
			// there.
			m_PushpinLayer.AddChild(pushpin, new WebView.Stubs.Maps.MapControl.Location(pushpinItem.Latitude, pushpinItem.Longitude, pushpinItem.Altitude), ConvertPositionOrigin(PushpinPositionOrigin));

			SetPushpinPropertiesFromPushpinItem(pushpin);
		}

		/// <summary>
		///     Sets pushpin properties from corresponding PushpinItem item.
		/// </summary>
		/// <param name="pushpin"> Pushpin whose properties we would like to set. </param>
		private void SetPushpinPropertiesFromPushpinItem(Pushpin pushpin)
		{
			PushpinItem pushpinItem = pushpin.Tag as PushpinItem;

			if (pushpinItem != null)
			{
				// Only Selected items are shown. Unselected pushpins stay on the layer but
				// collapsed, and they are also left out of centering.
				pushpin.Visibility = pushpinItem.Selected ? Visibility.Visible : Visibility.Collapsed;
				pushpin.Location = new WebView.Stubs.Maps.MapControl.Location(pushpinItem.Latitude, pushpinItem.Longitude, pushpinItem.Altitude);
				pushpin.PositionOrigin = ConvertPositionOrigin(PushpinPositionOrigin);
				pushpin.Background = new SolidColorBrush(pushpinItem.Color);

				SetPushpinToolTip(pushpin);
			}
		}

		/// <summary>
		/// Sets the pushpin tool tip.
		/// </summary>
		/// <param name="pushpin">The target pushpin.</param>
		private void SetPushpinToolTip(Pushpin pushpin)
		{
			if (pushpin != null)
			{
				var chartablePoint = pushpin.Tag as IChartablePoint;
				var pushpinItem = pushpin.Tag as PushpinItem;
				string toolTip = string.Empty;

				//
				// Make tool tip text.
				//

				if (ShowPushpinToolTips == false)
				{
					// A null tool tip removes any tool tip the pushpin had, which is different
					// from setting an empty string.
					toolTip = null;
				}
				else
				{
					if ((pushpinItem != null) && pushpinItem.Selected)
					{
						toolTip = (string.IsNullOrEmpty(pushpinItem.ToolTip) == false) ? pushpinItem.ToolTip : null;
					}
					else if ((chartablePoint != null) && chartablePoint.IsActive)
					{
						toolTip = (string.IsNullOrEmpty(chartablePoint.Label) == false) ? chartablePoint.Label + "\n" : string.Empty;

						if (chartablePoint.ValueVqt != null)
						{
							// The timestamp is an OLE Automation date converted to local time. A
							// quality below 192 adds a " [Bad]" marker.
							toolTip += string.Format("{0}: {1} ({2}){3}", chartablePoint.Id, chartablePoint.Value, DateTime.FromOADate(chartablePoint.ValueVqt.Timestamp).ToLocalTime(), chartablePoint.ValueVqt.Quality >= 192 ? string.Empty : " [Bad]");
						}
						else
						{
							toolTip += string.Format("{0}: {1}", chartablePoint.Id, chartablePoint.Value);
						}
					}

					// Find other pushpins that have the exact same Location as 'pushpin', and (if found) add their tool tip to the tool tip.
					foreach (UIElement uiElement in m_PushpinLayer.Children)
					{
						if (uiElement is Pushpin)
						{
							if (uiElement != pushpin)
							{
								Pushpin otherPushpin = uiElement as Pushpin;

								// Location equality is compared here, not distance, so pins that
								// are close but not at exactly the same position do not share a
								// tool tip.
								if (otherPushpin.Location == pushpin.Location)
								{
									toolTip += "\n\n" + ToolTipService.GetToolTip(otherPushpin);
								}
							}
						}
					}
				}

				ToolTipService.SetToolTip(pushpin, toolTip);
			}
		}

		/// <summary>
		/// Clears an image control's Source and has the application load it from a given URL.
		/// </summary>
		/// <param name="image">The target image.</param>
		/// <param name="url">The URL to download the image from.</param>
		private void SetImageBitmap(Image image, string url)
		{
			if (image != null)
			{
				// The old image is cleared first, so a reused image never shows a stale picture
				// while the new one loads. If no application connection exists, the image stays
				// empty.
				image.Source = null;

				IApplicationConnection applicationConnection = Valrotia.DataHubWebView.AppHelper.GetApplication() as IApplicationConnection;

				if (applicationConnection != null)
				{
					applicationConnection.AsyncLoadImage(image, "Source", url);
				}
			}
		}

		/// <summary>
		/// Removes all pushpins from the pushpin layer.
		/// </summary>
		private void RemoveAllPushpinsFromBingMap()
		{
			HookPushpinMouseEvents(false);
			m_PushpinChartablePoints.Clear();

			// The loop walks backwards, so removing an item does not shift the children that have
			// not been visited yet. Non-pushpin children, such as the pan rectangle polygon, stay
			// on the layer.
			int index = m_PushpinLayer.Children.Count - 1;

			while (index >= 0)
			{
				Pushpin pushpin = m_PushpinLayer.Children[index] as Pushpin;

				if (pushpin != null)
				{
					m_PushpinLayer.Children.Remove(pushpin);
				}

				index--;
			}
		}
		#endregion


		#region Events
		/// <summary>
		/// Hooks pushpin events for all pushpins in the <see cref="DHMap.m_PushpinLayer"/>.
		/// </summary>
		/// <param name="hook">True to hook; false to unhook.</param>
		private void HookPushpinMouseEvents(bool hook = true)
		{
			// Every handler is removed first, so repeated hooking never adds a second subscription
			// to the same pushpin.
			for (int index = m_PushpinLayer.Children.Count - 1; index >= 0; index--)
			{
				Pushpin pushpin = m_PushpinLayer.Children[index] as Pushpin;

				if (pushpin != null)
				{
					pushpin.MouseEnter -= Pushpin_MouseEnter;
					pushpin.MouseLeave -= Pushpin_MouseLeave;
					pushpin.MouseLeftButtonDown -= Pushpin_MouseLeftButtonDown;
					pushpin.MouseLeftButtonUp -= Pushpin_MouseLeftButtonUp;
				}
			}

			if (hook == true)
			{
				for (int index = m_PushpinLayer.Children.Count - 1; index >= 0; index--)
				{
					Pushpin pushpin = m_PushpinLayer.Children[index] as Pushpin;

					if (pushpin != null)
					{
						pushpin.MouseEnter += Pushpin_MouseEnter;
						pushpin.MouseLeave += Pushpin_MouseLeave;
						pushpin.MouseLeftButtonDown += Pushpin_MouseLeftButtonDown;
						pushpin.MouseLeftButtonUp += Pushpin_MouseLeftButtonUp;
					}
				}
			}
		}

		/// <summary>
		///     Mouse enter pushpin event handler.
		/// </summary>
		/// <param name="sender"> Event sender. </param>
		/// <param name="e"> Event args. </param>
		private void Pushpin_MouseEnter(object sender, MouseEventArgs e)
		{
			Pushpin pushpin = sender as Pushpin;

			if (pushpin != null)
			{
				// Pushpins built by this control always have a PushpinItem as their Tag. The bound
				// point of a pushpin built from a chartable point is looked up separately.
				PushpinItemLastHover = pushpin.Tag as PushpinItem;

				IChartablePoint hoverPoint = pushpin.Tag as IChartablePoint;

				if (hoverPoint == null)
				{
					m_PushpinChartablePoints.TryGetValue(pushpin, out hoverPoint);
				}
					
				if (hoverPoint != null)
				{
					PushpinHoverChartablePoint = hoverPoint;
					PushpinHoverPointName = PushpinHoverChartablePoint.OriginalPointName;
					PushpinHoverDataSourceType = PushpinHoverChartablePoint.DataSourceType.ToString();
					PushpinHoverDataSourceUrl = PushpinHoverChartablePoint.DataSourceUrl;
					PushpinHoverDataSourceId = PushpinHoverChartablePoint.DataSourceId;
					PushpinHoverDataSourceMember = PushpinHoverChartablePoint.DataSourceMember;
				}
				else if (pushpin.Tag is PushpinItem)
				{
					PushpinHoverPointName = null;
					PushpinHoverDataSourceType = null;
					PushpinHoverDataSourceUrl = null;
					PushpinHoverDataSourceId = null;
					PushpinHoverDataSourceMember = null;
				}

				if (PushpinMouseEnter != null)
				{
					// The pushpin is refreshed from its item only when a subscriber exists, so
					// that subscriber can change the item and have the change shown.
					PushpinMouseEnter(this, new PushpinMouseEventArgs(e) { PushpinItem = pushpin.Tag as PushpinItem });

					SetPushpinPropertiesFromPushpinItem(pushpin);
				}
			}
		}

		/// <summary>
		///     Mouse leave pushpin event handler.
		/// </summary>
		/// <param name="sender"> Event sender. </param>
		/// <param name="e"> Event args. </param>
		private void Pushpin_MouseLeave(object sender, MouseEventArgs e)
		{
			// When hover values are preserved, leaving a pushpin keeps the last hover details
			// until another pushpin is entered.
			if (PreservePushpinHoverValuesUntilChanged == false)
			{
				PushpinItemLastHover = null;

				PushpinHoverChartablePoint = null;
				PushpinHoverPointName = null;
				PushpinHoverDataSourceType = null;
				PushpinHoverDataSourceUrl = null;
				PushpinHoverDataSourceId = null;
				PushpinHoverDataSourceMember = null;
			}

			Pushpin pushpin = sender as Pushpin;

			if (pushpin != null)
			{
				if (PushpinMouseLeave != null)
				{
					PushpinMouseLeave(this, new PushpinMouseEventArgs(e) { PushpinItem = pushpin.Tag as PushpinItem });

					SetPushpinPropertiesFromPushpinItem(pushpin);
				}
			}
		}

		/// <summary>
		///     Mouse left button down pushpin event handler.
		/// </summary>
		/// <param name="sender"> Event sender. </param>
		/// <param name="e"> Event args. </param>
		private void Pushpin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Pushpin pushpin = sender as Pushpin;

			if (pushpin != null)
			{
				// The clicked item is recorded before the event is raised, whether or not there is
				// a subscriber.
				PushpinItemLastClick = pushpin.Tag as PushpinItem;

				if (PushpinMouseLeftButtonDown != null)
				{
					PushpinMouseLeftButtonDown(this, new PushpinMouseEventArgs(e) { PushpinItem = pushpin.Tag as PushpinItem });

					SetPushpinPropertiesFromPushpinItem(pushpin);
				}
			}
		}

		/// <summary>
		///     Mouse left button up pushpin event handler.
		/// </summary>
		/// <param name="sender"> Event sender. </param>
		/// <param name="e"> Event args. </param>
		private void Pushpin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Pushpin pushpin = sender as Pushpin;

			if (pushpin != null)
			{
				if (PushpinMouseLeftButtonUp != null)
				{
					PushpinMouseLeftButtonUp(this, new PushpinMouseEventArgs(e) { PushpinItem = pushpin.Tag as PushpinItem });

					SetPushpinPropertiesFromPushpinItem(pushpin);
				}
			}
		}
		#endregion


		#region Monitoring PushpinPointsFromBindingSource
		/// <summary>
		///     Unhooks the PropertyChanged event of all pushpin points.
		/// </summary>
		private void UnhookPropertyChangedEventForAllPushpins()
		{
			HookPropertyChangedEventForAllPushpins(false);
		}

		/// <summary>
		///     Hooks/Unhooks PushpinPointsFromBindingSource's PropertyChanged event.
		/// </summary>
		/// <param name="hook"> Whether to hook or unhook. </param>
		private void HookPropertyChangedEventForAllPushpins(bool hook = true)
		{
			// The handler is removed from the previous collection's points before the new ones are
			// hooked. Without this, a replaced collection would keep calling UpdatePushpins.
			if (m_CurrentPushpinPoints != null)
			{
				foreach (var item in m_CurrentPushpinPoints)
				{
					item.PropertyChanged -= ChartablePoint_PropertyChanged;
				}
			}

			if (hook == true)
			{
				if (PushpinPointsFromBindingSource != null)
				{
					foreach (IChartablePoint item in PushpinPointsFromBindingSource)
					{
						// Removing the handler before adding it keeps a single subscription when a
						// point appears in both the old and new collections.
						item.PropertyChanged -= ChartablePoint_PropertyChanged;
						item.PropertyChanged += ChartablePoint_PropertyChanged;
					}
				}
			}

			// The current collection is remembered even when it is null, so the next call unhooks
			// exactly what was hooked.
			m_CurrentPushpinPoints = PushpinPointsFromBindingSource;
		}

		/// <summary>
		///     Handles PushpinPointsFromBindingSource element's PropertyChanged event.
		/// </summary>
		/// <param name="sender"> Event sender. </param>
		/// <param name="e"> Event args. </param>
		private void ChartablePoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdatePushpins();
		}
		#endregion


		#region Setting properties/settings
		/// <summary>
		/// Converts from PushpinPositionOrigin (a value specified as a DependencyProperty on DHMap) to WebView.Stubs.Maps.MapControl.PositionOrigin.
		/// </summary>
		/// <param name="pushpinPositionOrigin">The DependencyProperty value to convert.</param>
		/// <returns>The converted value.</returns>
		private PositionOrigin ConvertPositionOrigin(PushpinPositionOrigin pushpinPositionOrigin)
		{
			switch (pushpinPositionOrigin)
			{
				case PushpinPositionOrigin.BottomCenter:
					{
						return PositionOrigin.BottomCenter;
					}
				case PushpinPositionOrigin.BottomLeft:
					{
						return PositionOrigin.BottomLeft;
					}
				case PushpinPositionOrigin.BottomRight:
					{
						return PositionOrigin.BottomRight;
					}
				case PushpinPositionOrigin.Center:
					{
						return PositionOrigin.Center;
					}
				case PushpinPositionOrigin.CenterLeft:
					{
						return PositionOrigin.CenterLeft;
					}
				case PushpinPositionOrigin.CenterRight:
					{
						return PositionOrigin.CenterRight;
					}
				case PushpinPositionOrigin.TopCenter:
					{
						return PositionOrigin.TopCenter;
					}
				case PushpinPositionOrigin.TopLeft:
					{
						return PositionOrigin.TopLeft;
					}
				case PushpinPositionOrigin.TopRight:
					{
						return PositionOrigin.TopRight;
					}
			}

			// Any value not listed falls back to Center.
			return PositionOrigin.Center;
		}

		/// <summary>
		/// Sets WebView.Stubs.Maps.MapControl.Map.Mode based on the value of <see cref="DHMap.MapMode"/>.
		/// </summary>
		private void SetMapMode()
		{
			switch (MapMode)
			{
				case Valrotia.DataHubWebView.Controls.MapMode.Aerial:
					{
						// The mode is replaced only when its type differs. Switching between
						// Aerial and AerialWithLabels keeps the existing AerialMode, and the label
						// setting is applied afterwards.
						if (!(BingMap.Mode is AerialMode))
						{
							BingMap.Mode = new AerialMode(false);
						}

						break;
					}
				case Valrotia.DataHubWebView.Controls.MapMode.AerialWithLabels:
					{
						if (!(BingMap.Mode is AerialMode))
						{
							BingMap.Mode = new AerialMode(true);
						}

						break;
					}
				case Valrotia.DataHubWebView.Controls.MapMode.Road:
					{
						if (!(BingMap.Mode is RoadMode))
						{
							BingMap.Mode = new RoadMode();
						}
						break;
					}
			}

			// Labels and fading are set on every call, because the branches above do not recreate
			// AerialMode when only the label choice changes.
			if (BingMap.Mode is AerialMode)
			{
				(BingMap.Mode as AerialMode).Labels = (MapMode == MapMode.AerialWithLabels);
				(BingMap.Mode as AerialMode).FadingLabels = FadingLabels;
			}
		}
		#endregion


		#region Centering DHMap

		/// <summary>
		/// Centers the map around all pushpins.
		/// </summary>
		private void CenterMapAroundPushpins()
		{
			if (m_InitializationComplete == false)
			{
				return;
			}

			List<Location> locations = new List<Location>();

			if ((PushpinPointsFromBindingSource != null) && (PushpinPointsFromBindingSource.Count > 0))
			{
				locations.AddRange(PushpinPointsFromBindingSource.Where(item => item.IsActive).Select(item => new Location(item.Latitude, item.Longitude)).ToList());
			}

			if ((PushpinCollection != null) && (PushpinCollection.Count > 0))
			{
				locations.AddRange(PushpinCollection.Where(item => item.Selected).Select(item => new Location(item.Latitude, item.Longitude)).ToList());
			}

			if (locations.Count > 0)
			{
				LocationRect locationRect = new LocationRect(locations);
				LocationRect targetBoundingRectangle = BingMap.TargetBoundingRectangle.Intersection(locationRect);

				// Compares the part of the current target view that overlaps the pushpin bounds
				// with the bounds themselves. All four edges are equal only when every pushpin is
				// already inside the view the map is heading to.
				bool isTargetingSameLocationArea = ((targetBoundingRectangle.East == locationRect.East) && (targetBoundingRectangle.West == locationRect.West) && (targetBoundingRectangle.North == locationRect.North) && ((targetBoundingRectangle.South == locationRect.South)));

				// A positive MaxZoomLevelWhenCentering is an absolute zoom level, and a negative
				// one is an offset from the mode's top zoom level. For example, with a
				// ZoomRange.To of 21 and a setting of -3, the wanted level is 18. Zero never
				// counts as a match, so a setting of 0 always goes on to SetView.
				bool isZoomLevelSameAsWhatWeWant = (MaxZoomLevelWhenCentering > 0 && BingMap.ZoomLevel == MaxZoomLevelWhenCentering) || (MaxZoomLevelWhenCentering < 0 && BingMap.ZoomLevel == BingMap.Mode.ZoomRange.To + MaxZoomLevelWhenCentering);

				// Both the area and the zoom must already match before the method returns early.
				// Otherwise every bound point change would restart the map animation.
				if (isTargetingSameLocationArea && isZoomLevelSameAsWhatWeWant)
				{
					// Targettable location area is identical to the one we're already headed to
					// and the zoom level is the same as what the user has specified using 
					// MaxZoomLevelWhenCentering. We don't need to do anything.
					return;
				}

				// We haven't seen this location yet or it is not at the desired zoom level.
				// Call SetView().
				BingMap.ViewChangeOnFrame -= BingMap_CenterMapAroundPushpins_ViewChangeOnFrame;
				BingMap.ViewChangeEnd -= BingMap_CenterMapAroundPushpins_ViewChangeEnd;

				// When the zoom is already the wanted one, the map first tries to keep that zoom
				// and only move the center. It falls back to fitting the rectangle only if the
				// pushpins would then not all be visible.
				if (isZoomLevelSameAsWhatWeWant)
				{
					BingMap.SetView(locationRect.Center, BingMap.ZoomLevel);

					// TargetBoundingRectangle is read again right after SetView, because it now
					// describes the new target view.
					targetBoundingRectangle = BingMap.TargetBoundingRectangle.Intersection(locationRect);

					isTargetingSameLocationArea = ((targetBoundingRectangle.East == locationRect.East) && (targetBoundingRectangle.West == locationRect.West) && (targetBoundingRectangle.North == locationRect.North) && ((targetBoundingRectangle.South == locationRect.South)));

					if (isTargetingSameLocationArea == false)
					{
						BingMap.SetView(locationRect);
					}
				}
				else
				{
					BingMap.SetView(locationRect);
				}

				// The zoom that fits every pushpin is remembered. The per-frame handler compares
				// against it to tell this centering apart from a later user zoom.
				m_CenterMapAroundPushpins_TargetZoomLevel = BingMap.TargetZoomLevel;

				// A positive limit caps the fitted zoom. For example, with a limit of 12 and a
				// fitted zoom of 15, the view zooms out to 12. A fitted zoom below the limit is
				// left alone.
				if ((MaxZoomLevelWhenCentering > 0) && (MaxZoomLevelWhenCentering < BingMap.TargetZoomLevel))
				{
					BingMap.SetView(BingMap.TargetCenter, MaxZoomLevelWhenCentering);
				}
				else if (MaxZoomLevelWhenCentering < 0)
				{
					BingMap.ViewChangeOnFrame += BingMap_CenterMapAroundPushpins_ViewChangeOnFrame;
					BingMap.ViewChangeEnd += BingMap_CenterMapAroundPushpins_ViewChangeEnd;
				}
			}
		}

		/// <summary>
		/// Handles the ViewChangeOnFrame event while centering the DHMap.
		/// This method limits the zoom level to the offset from the maximum possible zoom level given by <see cref="DHMap.MaxZoomLevelWhenCentering"/>.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WebView.Stubs.Maps.MapControl.MapEventArgs"/> instance containing the event data.</param>
		private void BingMap_CenterMapAroundPushpins_ViewChangeOnFrame(object sender, MapEventArgs e)
		{
			if (MaxZoomLevelWhenCentering < 0)
			{
				// If the mode's top zoom level is still below the fitted zoom, the offset cannot
				// be worked out yet, so this frame is skipped.
				if (BingMap.Mode.ZoomRange.To < m_CenterMapAroundPushpins_TargetZoomLevel)
				{
					return;
				}

				double targetMaxZoomLevel = BingMap.Mode.ZoomRange.To + MaxZoomLevelWhenCentering;

				// The target is still the one this centering set, so the current zoom is only
				// clamped down when it has gone past the limit. For example, with To at 20, an
				// offset of -2 and a zoom of 19, the map is set to 18.
				if (BingMap.TargetZoomLevel == m_CenterMapAroundPushpins_TargetZoomLevel)
				{
					if (targetMaxZoomLevel < BingMap.ZoomLevel)
					{
						BingMap.SetView(BingMap.TargetCenter, targetMaxZoomLevel);
					}
				}
				else if (targetMaxZoomLevel > BingMap.TargetZoomLevel)
				{
					BingMap.SetView(BingMap.TargetCenter, targetMaxZoomLevel);
				}
			}
		}

		/// <summary>
		/// Handles the ViewChangeEnd event while centering the DHMap.
		/// This needs to run even if the user clicks or navigates while the map is in the process of <see cref="DHMap.CenterMapAroundPushpins"/>.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WebView.Stubs.Maps.MapControl.MapEventArgs"/> instance containing the event data.</param>
		private void BingMap_CenterMapAroundPushpins_ViewChangeEnd(object sender, MapEventArgs e)
		{
			// Both handlers are removed at the end of any view change, including one the user
			// started. This makes the negative-limit clamp last for a single animation.
			BingMap.ViewChangeOnFrame -= BingMap_CenterMapAroundPushpins_ViewChangeOnFrame;
			BingMap.ViewChangeEnd -= BingMap_CenterMapAroundPushpins_ViewChangeEnd;
		}

		#endregion


		#region General Utility
		/// <summary>
		/// Updates the outputs of the function.
		/// </summary>
		private void UpdateOutputs()
		{
			if (m_HeadingParameter != null)
			{
				// The labels show the current mode's ranges after the label text captured when the
				// hosting element was first set. Using the stored text keeps the ranges from
				// piling up on repeated updates.
				m_HeadingParameter.Label = string.Format("{0} ({1} to {2})", m_HeadingParameterInitialLabel, BingMap.Mode.HeadingRange.From, BingMap.Mode.HeadingRange.To);
			}

			if (m_ZoomLevelParameter != null)
			{
				m_ZoomLevelParameter.Label = string.Format("{0} ({1} to {2})", m_ZoomLevelParameterInitialLabel, BingMap.Mode.ZoomRange.From, BingMap.Mode.ZoomRange.To);
			}

			if (m_PitchParameter != null)
			{
				m_PitchParameter.Label = string.Format("{0} ({1} to {2})", m_PitchParameterInitialLabel, BingMap.Mode.PitchRange.From, BingMap.Mode.PitchRange.To);
			}

			// The viewport corners are turned into a geographic rectangle. Top-left is northwest
			// and bottom-right is southeast, as long as the map is not rotated.
			Location topLeftLocation = BingMap.ViewportPointToLocation(new Point(0, 0));
			Location bottomRightLocation = BingMap.ViewportPointToLocation(new Point(BingMap.ViewportSize.Width, BingMap.ViewportSize.Height));

			// A 512 by 512 size is passed as the reference when converting the zoom level to a
			// scale at the current center.
			Scale = MercatorUtility.ZoomToScale(new Size(512, 512), BingMap.ZoomLevel, BingMap.Center);

			VisibleRectangle = new LocationRect(topLeftLocation, bottomRightLocation);
		}

		/// <summary>
		/// Adds a map pan rectangle.
		/// </summary>
		private void AddPanRectangle()
		{
			// The starting corners are placeholders until RefreshPanRectangle sets Locations from
			// PanRectangle.
			MapPolygon p = new MapPolygon();
			m_PanRectangle = p;

			p.Locations = new LocationCollection();
			p.Locations.Add(new Location(20, -20));
			p.Locations.Add(new Location(20, 20));
			p.Locations.Add(new Location(-20, 20));
			p.Locations.Add(new Location(-20, -20));

			p.Fill = new SolidColorBrush(Colors.White);
			p.Stroke = new SolidColorBrush(Colors.Gray);
			p.StrokeThickness = 1;
			p.Opacity = 0.2;

			LocationRect pBounds = new LocationRect(p.Locations);
			// The polygon lives on the pushpin layer. The pushpin removal loop skips it because it
			// is not a Pushpin.
			m_PushpinLayer.AddChild(p, pBounds);
		}
		#endregion


		#region Child controls (IControlContainer)
		private static void PageElementChildren_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).ProcessPageElementChildren();
			(sender as DHMap).UpdateVisualState();
		}

		private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ProcessPageElementChildren();
		}

		private void ProcessPageElementChildren()
		{
			if (m_HostingElement != null)
			{
				if (m_HostingElement.PageElementChildren == null)
				{
					SetValue(ChildCountProperty, 0);
					SetValue(ChildNamesProperty, new List<string>());
				}
				else
				{
					ClearPageElementMapLayer();

					// Each child is given this element as its parent and is then placed on the map
					// layer at its own latitude and longitude.
					foreach (PageElement pageElement in m_HostingElement.PageElementChildren)
					{
						pageElement.PageElementParent = m_HostingElement;

						AddToPageElementLayer(pageElement);
					}

					SetValue(ChildCountProperty, m_HostingElement.PageElementChildren.Count());
					// The name list is a deferred query over the live children collection, not a
					// snapshot.
					SetValue(ChildNamesProperty, m_HostingElement.PageElementChildren.Select(elm => elm.PageElementName));
				}
			}
			else
			{
				SetValue(ChildCountProperty, 0);
				SetValue(ChildNamesProperty, new List<string>());
			}
		}

		private void ClearPageElementMapLayer()
		{
			if (m_PageElementLayer != null)
			{
				int index = m_PageElementLayer.Children.Count - 1;

				while (index >= 0)
				{
					// Only PageElement children are removed. Other elements on the layer are left
					// as they are.
					PageElement pe = m_PageElementLayer.Children[index] as PageElement;

					if (pe != null)
					{
						m_PageElementLayer.Children.Remove(pe);
					}

					index--;
				}
			}
		}

		private void AddToPageElementLayer(PageElement pageElement)
		{
			if (m_PageElementLayer != null)
			{
				if (pageElement != null)
				{
					Location location = GetLocationFromLocationHelperProperties(pageElement);

					if (location != null)
					{
						m_PageElementLayer.AddChild(pageElement, location, ConvertPositionOrigin(PageElementPositionOrigin));
					}
					else
					{
						string message = string.Format("Unable to add {0} ({1}) to {2} ({3}) because the control does not include Latitude/Longitude coordinates.", pageElement.PageElementName, pageElement.ControlName, m_HostingElement.PageElementName, m_HostingElement.ControlName);
						m_HostingApplication.RequestMessageDialog(this, message, Severity.Warning);
					}
				}
				else
				{
					m_HostingApplication.RequestMessageDialog(this, string.Format("Unable to add control to {0}. PageElement can not be null.", m_HostingElement.PageElementName), Severity.Error);
				}
			}
		}

        internal void SetPageElementPosition(PageElement pageElement)
        {            
            if (m_PageElementLayer != null)
            {
                if (pageElement != null)
                {
					// The origin is set before the position, so a later change to
					// PageElementPositionOrigin takes effect as soon as the child is repositioned.
					MapLayer.SetPositionOrigin(pageElement, ConvertPositionOrigin(PageElementPositionOrigin));

					Location location = GetLocationFromLocationHelperProperties(pageElement);
					MapLayer.SetPosition(pageElement, location);
                }
            }
        }

		private Location GetLocationFromLocationHelperProperties(PageElement pageElement)
		{
			ContentControl contentControl = null;
			UserControl userControl = null;
			DependencyObject dependencyObject = null;

			if (pageElement != null)
			{
				if (pageElement.Children.Count > 0)
				{
					// Location values are read from the content nested inside the first child,
					// which is expected to be a ContentControl holding a UserControl.
					contentControl = pageElement.Children[0] as ContentControl;
				}

				if (contentControl != null)
				{
					userControl = contentControl.Content as UserControl;
				}

				if (userControl != null)
				{
					dependencyObject = userControl.Content as DependencyObject;
				}

				if (dependencyObject != null)
				{
					object latitudeObj = dependencyObject.GetValue(LocationHelper.LatitudeProperty);
					// A missing or non-double coordinate becomes 0.0, so a child without location
					// values is placed at latitude 0, longitude 0. Null is returned only when the
					// expected content chain is missing.
					double latitude = latitudeObj is double ? (double)latitudeObj : 0.0;

					object longitudeObj = dependencyObject.GetValue(LocationHelper.LongitudeProperty);
					double longitude = longitudeObj is double ? (double)longitudeObj : 0.0;

					object altitudeObj = dependencyObject.GetValue(LocationHelper.AltitudeProperty);
					double altitude = altitudeObj is double ? (double)altitudeObj : 0.0;

					return new Location(latitude, longitude, altitude);
				}
			}

			return null;
		}
		#endregion


		#region Utility functions required by IControlInitialization
		/// <summary>
		/// Processes the initialization string into key-value pairs.
		/// </summary>
		public void ProcessInitializationString()
		{
			m_ProcessedInitializationString = (string)GetValue(InitializationStringProperty);

			try
			{
				// The parsed pairs are not used. Only a parse failure has an effect, as a trace
				// warning.
				IDictionary<string, string> keyValuePairs = new KeyValuePairStringToIDictionaryConverter().Convert(GetValue(InitializationStringProperty), typeof(IDictionary<string, string>), null, null) as IDictionary<string, string>;
			}
			catch (Exception e)
			{
				if (m_Trace != null)
				{
					m_Trace.TraceWarning(e.Message);
				}
			}
		}
		#endregion


		#region IControlContainer
		[Browsable(false)]
		[Category("Common")]
		[Description("Gets/sets whether control can select child controls.")]
		bool IControlContainer.CanSelectChild
		{
			set { SetValue(CanSelectChildProperty, value); }
			get { return (bool)GetValue(CanSelectChildProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets/sets whether child controls can be ungrouped.")]
		bool IControlContainer.CanUngroup
		{
			set { SetValue(CanUngroupProperty, value); }
			get { return (bool)GetValue(CanUngroupProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets/sets whether child controls can be added to this control.")]
		bool IControlContainer.CanAddChild
		{
			set { SetValue(CanAddChildProperty, value); }
			get { return (bool)GetValue(CanAddChildProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets/sets whether child controls can be removed from this control.")]
		bool IControlContainer.CanRemoveChild
		{
			set { SetValue(CanRemoveChildProperty, value); }
			get { return (bool)GetValue(CanRemoveChildProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Returns child controls.")]
		ObservableCollection<IPageElement> IControlContainer.PageElementChildren
		{
			get { return (ObservableCollection<IPageElement>)GetValue(PageElementChildrenProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("The number of child controls.")]
		int IControlContainer.ChildCount
		{
			get { return (int)GetValue(ChildCountProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Returns list of child elment names.")]
		IEnumerable<string> IControlContainer.ChildNames
		{
			get { return (IEnumerable<string>)GetValue(ChildNamesProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets/sets the name of the selected child control.")]
		string IControlContainer.SelectedChildName
		{
			get { return (string)GetValue(SelectedChildNameProperty); }
			set { SetValue(SelectedChildNameProperty, value); } 
		}


		[Browsable(false)]
		[Category("Common")]
		[Description("Gets/sets whether child controls can be selected/highlighted by the DataHub HMI Editor. This property is set to true automatically by the Editor when the user selects a contained control. Once the newly-selected control starts Running, the Editor resets this value to false. This property is not allowed to be set to true when CanSelectChild == false.")]
		bool IControlContainer.SelectSelectedChild
		{
			set { SetValue(SelectSelectedChildProperty, value); }
			get { return (bool)GetValue(SelectSelectedChildProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets/sets whether the Editor should remove the selected child (by setting this property to true when Editor is in 'design' mode). The Editor resets this property back to false after the control it has been removed.")]
		bool IControlContainer.RemoveSelectedChild
		{
			set { SetValue(RemoveSelectedChildProperty, value); }
			get { return (bool)GetValue(RemoveSelectedChildProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets the transform to be applied to child controls, if any.")]
		Transform IControlContainer.GetTransform(bool relativeToHostingPage)
		{
			if (BingMap != null)
			{
				// Get this control's transform if one is defined.
				TransformGroup controlTransform;

				if (BingMap.RenderTransform is TransformGroup)
				{
					// A transform is defined for the child control.
					controlTransform = BingMap.RenderTransform as TransformGroup;

					// If we need to calculate a transform relative to some other ancestor, get it here.
					if (relativeToHostingPage == true)
					{
						if (m_HostingElement != null)
						{
							if (m_HostingElement.PageElementParent != null)
							{
								IControlContainer parent = m_HostingElement.PageElementParent.GetInterface(typeof(IControlContainer)) as IControlContainer;

                                while (parent != null)
								{
									// Only the first ancestor is examined. Both branches leave the
									// loop, so a non-composite parent falls back to this control's
									// own transform.
									if (parent.GetTransform(true) is TransformGroup)
									{
                                        // join is an accumulation of transforms
										TransformGroup join = parent.GetTransform(true) as TransformGroup;

										// Scales are multiplied together, while this control's
										// translation is scaled only by the parent's scale and the
										// parent's own translation is not added.
										TransformGroup combined = CompositeTransformExtensions.CreateCompositeTransform();
										combined.SetScaleX(join.GetScaleX() * controlTransform.GetScaleX());
										combined.SetScaleY(join.GetScaleY() * controlTransform.GetScaleY());
										combined.SetTranslateX(join.GetScaleX() * controlTransform.GetTranslateX());
										combined.SetTranslateY(join.GetScaleY() * controlTransform.GetTranslateY());
										return combined;
									}
									else
									{
                                        break; // "return BingMap.RenderTransform;" below
									}
								}
							}
						}
					}
				}
				else
				{
					// A render transform that is not composite is reported as the identity.
					return CompositeTransformExtensions.CreateCompositeTransform();
				}

				return BingMap.RenderTransform;
			}
			else
			{
				return CompositeTransformExtensions.CreateCompositeTransform();
			}
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets whether this control can be disassembled when disbanded by the user. This setting may be overridden by the parent when the disbanded control is already contained in the parent.")]
		bool IControlContainer.CanPreserveScalingAndAlignmentOnUngroup
		{
			get { return (bool)GetValue(CanPreserveScalingAndAlignmentOnUngroupProperty); }
		}

		[Browsable(false)]
		[Category("Common")]
		[Description("Gets whether the child control should display 'grab handles' when it is selected.")]
		bool IControlContainer.ShowGrabHandlesOnSelectedChildren
		{
			get { return (bool)GetValue(ShowGrabHandlesOnSelectedChildrenProperty); }
		}

		/// <summary>
		/// Called to indicate that a container control has set its Content and has defined a layout such that its child controls can be added to it. At this point the container control can add its child controls to itself programmatically.
		/// </summary>
		void IControlContainer.ReadyToLoadChildren()
		{
			ProcessPageElementChildren();
		}
		#endregion


		#region IControlInitialization
		/// <summary>
		/// Gets/sets a description of how to initialize a control before it is displayed.
		/// </summary>
		string IControlInitialization.InitializationString
		{
			get { return (string)GetValue(InitializationStringProperty); }
			set { SetValue(InitializationStringProperty, value); }
		}

		/// <summary>
		/// Identifies the InitializationStringProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty InitializationStringProperty =
			DependencyProperty.Register("InitializationString", typeof(string), typeof(DHMap),
			new PropertyMetadata(string.Empty, InitializationString_Changed));

		/// <summary>
		/// Identifies the CanInitializeMoreThanOnce dependency property.
		/// </summary>
		public static readonly DependencyProperty CanInitializeMoreThanOnceProperty =
			DependencyProperty.Register("CanInitializeMoreThanOnce", typeof(bool), typeof(DHMap), null);

		private static void InitializationString_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as DHMap).ProcessInitializationString();
		}

		/// <summary>
		/// Gets whether initialization of this control should be done more than once when the editor enters runmode. (It is assumed, then, that the control can initialize itself multiple times without causing errors.)
		/// </summary>
		bool IControlInitialization.CanInitializeMoreThanOnce
		{
			get { return false; }
		}

		/// <summary>
		/// Called when initialization of the control is complete.
		/// </summary>
		/// <param name="initializedFromPrototype">Whether the control was initialized from a prototype.</param>
		void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
		{
			// This flag opens every update path. It is set before the catch-up calls so that those
			// calls run in full.
			m_InitializationComplete = true;

			UpdatePushpins();
			UpdateVisualState();
		}
		#endregion


		#region Implement IHostAware interface (required by IOCable)
		/// <summary>
		///     Sets the HostingApplication property. Called when the control is loaded by HMI.
		/// </summary>
		/// <param name="hostingApplication"> Hosting application. </param>
		void IHostAware.SetHostingApplication(IApplication hostingApplication)
		{
			m_HostingApplication = hostingApplication;
			m_Trace = hostingApplication as IApplicationDiagnostics;

			if (hostingApplication != null)
			{
				// Removing the handler before adding it keeps a single subscription if the host is
				// set more than once.
				m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
				m_HostingApplication.EditorModeChanged += new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
			}

			m_MappingServices = hostingApplication as IApplicationMappingServices;

			if (m_MappingServices != null)
			{
				//
				// Only attempt to set the Credential if it is defined.
				//

				if (string.IsNullOrEmpty(m_MappingServices.Credential) == false)
				{
					try
					{							
						BingMap.CredentialsProvider = new ApplicationIdCredentialsProvider(m_MappingServices.Credential);
					}
					catch (Exception exception)
					{
						hostingApplication.RequestMessageDialog(this, string.Format("Unable to set BingMap credential: {0}", exception.Message), Severity.Warning);
					}
				}
			}
		}

		/// <summary>
		///     Sets the HostingPage property.
		/// </summary>
		/// <param name="hostingPage"> Hosting page. </param>
		void IHostAware.SetHostingPage(IPage hostingPage)
		{
			if (m_HostingPage != null)
			{
				// The handler is removed from the old page before switching, so a page that is no
				// longer the host stops resizing this control.
				m_HostingPage.PageSizeChanged -= HostingPage_PageSizeChanged;
			}

			m_HostingPage = hostingPage;

			if (m_HostingPage != null)
			{
				m_HostingPage.PageSizeChanged -= HostingPage_PageSizeChanged;
				m_HostingPage.PageSizeChanged += HostingPage_PageSizeChanged;
			}
		}

		/// <summary>
		///     Sets the hosting page element. Called when the control is loaded by HMI.
		/// </summary>
		/// <param name="hostingElement"> Hosting page element. </param>
		void IHostAware.SetHostingElement(IPageElement hostingElement)
		{
			if (m_HostingElement != null)
			{
				if (m_HostingElement.PageElementChildren != null)
				{
					// The collection handler is removed from the previous element before another
					// is attached, so child changes on the old element no longer rebuild this map.
					m_HostingElement.PageElementChildren.CollectionChanged -= Children_CollectionChanged;
				}
			}

			m_HostingElement = hostingElement;

			if (m_HostingElement != null)
			{
				m_CenterParameter = m_HostingElement.GetParameter(this, "Map.Center");
				m_HeadingParameter = m_HostingElement.GetParameter(this, "Map.Heading");

				if (m_HeadingParameter != null)
				{
					// Each initial label is captured only once, so later calls with the same
					// element do not capture a label that already includes ranges added by
					// UpdateOutputs.
					if (m_HeadingParameterInitialLabel == null)
					{
						m_HeadingParameterInitialLabel = m_HeadingParameter.Label;
					}
				}

				m_ZoomLevelParameter = m_HostingElement.GetParameter(this, "Map.ZoomLevel");

				if (m_ZoomLevelParameter != null)
				{
					if (m_ZoomLevelParameterInitialLabel == null)
					{
						m_ZoomLevelParameterInitialLabel = m_ZoomLevelParameter.Label;
					}
				}

				m_PitchParameter = m_HostingElement.GetParameter(this, "Map.Pitch");

				if (m_PitchParameter != null)
				{
					if (m_PitchParameterInitialLabel == null)
					{
						m_PitchParameterInitialLabel = m_PitchParameter.Label;
					}
				}

				m_LockSizeAndPositionParameter = m_HostingElement.GetParameter("LockSizeAndPosition");

				m_MaxZoomLevelWhenCenteringParameter = m_HostingElement.GetParameter(this, "MaxZoomLevelWhenCentering");

				if (m_MaxZoomLevelWhenCenteringParameter != null)
				{
					m_MaxZoomLevelWhenCenteringParameter.SetInformationString(string.Format("Enter {0} as follows:\n\t0: no adjustment\n\tA value > 0: maximum zoom level\n\tA value < 0: an offset from the maximum possible zoom level for the target location", m_MaxZoomLevelWhenCenteringParameter.Label), false, true, true);
				}

				m_HostingElement.SetParameterInformationString(this, "PushpinPointsFromBindingSource", "Bind this property to a source of chartable points.", false, true, true);
				m_HostingElement.SetParameterInformationString(this, "Pushpins", "Use this property to manually create Pushpins.", false, true, true);

				if (m_HostingElement.PageElementChildren != null)
				{
					m_HostingElement.PageElementChildren.CollectionChanged += new NotifyCollectionChangedEventHandler(Children_CollectionChanged);
				}
			}
		}
		#endregion


		#region Utility functions
		/// <summary>
		/// Handles the editor transitioning between Design mode and Run mode.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="Valrotia.DataHubWebView.EditorModeChangedEventArgs"/> instance containing the event data.</param>
		private void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
		{
			UpdateVisualState();

			// Centering runs on entering run mode for both Always and WhenRunModeStarts.
			if (e.EditorMode == EditorModes.Run && ((CenterAroundPushpins == PushpinCenteringBehavior.Always) || (CenterAroundPushpins == PushpinCenteringBehavior.WhenRunModeStarts)))
			{
				CenterMapAroundPushpins();
			}
		}

		/// <summary>
		/// Handles a change in the parent page's size.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void HostingPage_PageSizeChanged(object sender, EventArgs e)
		{
			// Page resizes before initialization are ignored. Afterwards only a sized-to-fit
			// element follows the page, and the saved size and position are kept.
			if ((m_InitializationComplete == true) && SizeToFitCanvas)
			{
				m_HostingElement.PageElementPosition = new Point(0, 0);
				m_HostingElement.PageElementSize = m_HostingPage.PageSize;
			}
		}
		#endregion


		#region Dispose
		/// <summary>
		/// Disposes of this object.
		/// </summary>
		public void Dispose()
		{
			// Pushpins and their mouse handlers are removed before the point subscriptions, so no
			// point change can rebuild the pushpins partway through disposal.
			RemoveAllPushpinsFromBingMap();
			UnhookPropertyChangedEventForAllPushpins();

			if (m_HostingApplication != null)
			{
				m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
			}
		}
		#endregion


		#region PushpinMouseEventArgs class
		public class PushpinMouseEventArgs : EventArgs
		{
			public PushpinItem PushpinItem;


			MouseEventArgs MouseEventArgs;

			public PushpinMouseEventArgs(MouseEventArgs mouseEventArgs)
			{
				MouseEventArgs = mouseEventArgs;
			}


			/// <summary>
			/// Gets the current position of the mouse pointer, relative to 'relativeTo'.
			/// </summary>
			/// <param name="relativeTo">The UIElement whose coordinate space must be used to measure the point.</param>
			/// <returns>The point relative to the specified UIElement.</returns>
			public Point GetPosition(UIElement relativeTo)
			{
				// When no mouse data was captured, the position is always (0, 0).
				return MouseEventArgs == null ? new Point(0, 0) : MouseEventArgs.GetPosition(relativeTo);
			}
		}
		#endregion
	}
}
