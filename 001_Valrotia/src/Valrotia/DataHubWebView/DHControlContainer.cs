namespace Valrotia.DataHubWebView
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using System.Windows.Media.Imaging;
	using System.Text.RegularExpressions;
	using System.Windows.Interop;
	using System.Windows.Input;
	using System.Windows.Browser;
	using System.Windows.Controls.Primitives;
	using Valrotia.DataHubWebView.Controls;
	using Valrotia.DataHubWebView.Literals;
	using Scripting.SSharp.Runtime;

	/// <summary> Implements a content control with the visual parts: PART_ContainerGrid(Grid), PART_ContainerBorder(Border), PART_ContainerInnerBorder(Border), PART_BackgroundBorder(Border), PART_BackgroundImage(Image), PART_ContentPresenter(ContentPresenter),PART_ContentRotationStoryboard(Storyboard), PART_ContentRotationDoubleAnimation(DoubleAnimation), PART_ContentStaticRotationLayoutTransformStoryboard(Storyboard), PART_ContentStaticRotationLayoutTransformDoubleAnimation(DoubleAnimation), PART_ContentStaticRotationRenderTransformStoryboard(Storyboard), PART_ContentStaticRotationRenderTransformDoubleAnimation(DoubleAnimation), PART_BackgroundImageStaticRotationRenderTransformStoryboard(Storyboard), PART_BackgroundImageStaticRotationRenderTransformDoubleAnimation(DoubleAnimation), PART_ContentPresenterRotateTransform(RotateTransform), PART_ContentPresenterScaleTransform(ScaleTransform), PART_BackgroundImageRotateTransform(RotateTransform), PART_BackgroundImageScaleTransform(ScaleTransform).</summary>
	
	[PromoteAttribute(false)]

	public class DHControlContainer : ContentControl, IHostAware, IDisposable
	{
		#region BackgroundImageSource

		/// <summary> Gets or sets a value that optionally specifies a background image using a URI. If this value is not set, no background image is used. Note that shared resources are not available for use; use '/DataHubWebView;component/GardeBex/DataHubWebViewResources/DataHubWebViewIcons/yourPicture.png' to show an image from the shared resources. </summary>
		public string BackgroundImageSource
		{
			get { return (string)GetValue(BackgroundImageSourceProperty); }
			set { SetValue(BackgroundImageSourceProperty, value); }
		}

		/// <summary> Identifies the BackgroundImageSource dependency property. </summary>
		public static readonly DependencyProperty BackgroundImageSourceProperty = DependencyProperty.Register("BackgroundImageSource", typeof(string), typeof(DHControlContainer), new PropertyMetadata(String.Empty, new PropertyChangedCallback(BackgroundImageSource_Changed)));

		private static void BackgroundImageSource_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateBackgroundImage();
		}
		#endregion BackgroundImageSource

		#region ContentStaticRotation

		/// <summary> Gets or sets a value that is used to rotate the root element contained in this control, in degrees, in a clockwise direction, relative to the bottom left corner of this control. This setting is ignored if the contained root element is already static, or if there is or will be a ContentRotationStoryboardRPM setting. </summary>
		public double ContentStaticRotationAngle
		{
			get { return (double)GetValue(ContentStaticRotationAngleProperty); }
			set { SetValue(ContentStaticRotationAngleProperty, value); }
		}

		/// <summary> Identifies the ContentStaticRotationAngle dependency property. </summary>
		public static readonly DependencyProperty ContentStaticRotationAngleProperty = DependencyProperty.Register("ContentStaticRotationAngle", typeof(double), typeof(DHControlContainer), new PropertyMetadata(0.0, new PropertyChangedCallback(ContentStaticRotation_Changed)));

		private static void ContentStaticRotation_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateStaticRotationAngle(ControlContainerContent.Content);
		}

		#endregion ContentStaticRotation

		#region ContentXAxisFlip

		/// <summary> Gets or sets a value that indicates whether the root element contained in this control is flipped, or mirrored, along the horizontal axis. </summary>
		public bool ContentXAxisFlip
		{
			get { return (bool)GetValue(ContentXAxisFlipProperty); }
			set { SetValue(ContentXAxisFlipProperty, value); }
		}

		/// <summary> Identifies the ContentXAxisFlip dependency property. </summary>

		public static readonly DependencyProperty ContentXAxisFlipProperty = DependencyProperty.Register("ContentXAxisFlip", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(false, new PropertyChangedCallback(ContentXAxisFlip_Changed)));

		private static void ContentXAxisFlip_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateXAxisFlip(ControlContainerContent.Content);
		}

		#endregion ContentXAxisFlip

		#region ContentYAxisFlip

		/// <summary> Gets or sets a value that indicates whether the root element contained in this control is flipped, or mirrored, along the vertical axis. </summary>
		public bool ContentYAxisFlip
		{
			get { return (bool)GetValue(ContentYAxisFlipProperty); }
			set { SetValue(ContentYAxisFlipProperty, value); }
		}

		/// <summary> Identifies the ContentYAxisFlip dependency property. </summary>
		public static readonly DependencyProperty ContentYAxisFlipProperty = DependencyProperty.Register("ContentYAxisFlip", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(false, new PropertyChangedCallback(ContentYAxisFlip_Changed)));

		private static void ContentYAxisFlip_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateYAxisFlip(ControlContainerContent.Content);
		}

		#endregion ContentYAxisFlip

		#region BackgroundImageStaticRotationAngle

		/// <summary> Gets or sets a value that is used to rotate BackgroundImage, if results in a static BackgroundImage, in degrees, in a clockwise direction, relative to the bottom left corner of the BackgroundImage. This setting is ignored if the BackgroundImage is already static. </summary>
		public double BackgroundImageStaticRotationAngle
		{
			get { return (double)GetValue(BackgroundImageStaticRotationAngleProperty); }
			set { SetValue(BackgroundImageStaticRotationAngleProperty, value); }
		}

		// Using a DependencyProperty as the backing store for BackgroundImageStaticRotationAngle.  This enables animation, styling, binding, etc...
		/// <summary> Identifies the BackgroundImageStaticRotationAngle dependency property. </summary>
		public static readonly DependencyProperty BackgroundImageStaticRotationAngleProperty = DependencyProperty.Register("BackgroundImageStaticRotationAngle", typeof(double), typeof(DHControlContainer), new PropertyMetadata(0.0, new PropertyChangedCallback(BackgroundImageStaticRotation_Changed)));

		private static void BackgroundImageStaticRotation_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateStaticRotationAngle(ControlContainerContent.BackgroundImage);
		}

		#endregion BackgroundImageStaticRotationAngle

		#region BackgroundImageXAxisFlip

		/// <summary> Gets or sets a value that is used to flip the BackgroundImage along the horizontal axis. </summary>
		public bool BackgroundImageXAxisFlip
		{
			get { return (bool)GetValue(BackgroundImageXAxisFlipProperty); }
			set { SetValue(BackgroundImageXAxisFlipProperty, value); }
		}

		/// <summary> Identifies the BackgroundImageXAxisFlip dependency property. </summary>
		public static readonly DependencyProperty BackgroundImageXAxisFlipProperty = DependencyProperty.Register("BackgroundImageXAxisFlip", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(false, new PropertyChangedCallback(BackgroundImageXAxisFlip_Changed)));

		private static void BackgroundImageXAxisFlip_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateXAxisFlip(ControlContainerContent.BackgroundImage);
		}

		#endregion BackgroundImageXAxisFlip

		#region BackgroundImageYAxisFlip

		/// <summary> Gets or sets a value that is used to flip the BackgroundImage along the vertical axis. </summary>
		public bool BackgroundImageYAxisFlip
		{
			get { return (bool)GetValue(BackgroundImageYAxisFlipProperty); }
			set { SetValue(BackgroundImageYAxisFlipProperty, value); }
		}

		/// <summary> Identifies the BackgroundImageYAxisFlip dependency property. </summary>
		public static readonly DependencyProperty BackgroundImageYAxisFlipProperty = DependencyProperty.Register("BackgroundImageYAxisFlip", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(false, new PropertyChangedCallback(BackgroundImageYAxisFlip_Changed)));

		private static void BackgroundImageYAxisFlip_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateYAxisFlip(ControlContainerContent.BackgroundImage);
		}

		#endregion BackgroundImageYAxisFlip

		#region UseRenderTransformForStaticRotation

		/// <summary> Gets and sets whether to use the render transform to statically rotate element, rather than the layout transform.  This is an advanced property for rendering experts only, and we do not expect users to USE IT. </summary>
		public bool UseRenderTransformForStaticRotation
		{
			get { return (bool)GetValue(UseRenderTransformForStaticRotationProperty); }
			set { SetValue(UseRenderTransformForStaticRotationProperty, value); }
		}

		/// <summary> Identifies the UseRenderTransformForStaticRotation dependency property. </summary>
		public static readonly DependencyProperty UseRenderTransformForStaticRotationProperty = DependencyProperty.Register("UseRenderTransformForStaticRotation", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(true, new PropertyChangedCallback(ContentStaticRotation_Changed)));
		
		#endregion UseRenderTransformForStaticRotation

		#region ClipContent

		/// <summary> Gets and sets whether to clip the exceess display from the root element rendered within this control. </summary>
		public bool ClipContent
		{
			get { return (bool)(GetValue(ClipContentProperty)); }
			set { SetValue(ClipContentProperty, value); }
		}

		/// <summary> Identifies the ClipContent dependency property. </summary>
		public static readonly DependencyProperty ClipContentProperty = DependencyProperty.Register("ClipContent", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(true, new PropertyChangedCallback(ClipContent_Changed)));

		private static void ClipContent_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).SetClippingRegion();
		}

		#endregion ClipContent

		#region ContentRotationStoryboardRPM

		/// <summary> Gets or sets a value that is used to continuously rotate the root element contained in this control, in a clockwise direction, relative to the bottom left corner of this control.The speed of rotation is set in terms of Rotations Per Minute (RPM). A positive value is used for clockwise rotation, a negative value for counter-clockwise rotation, and a value of zero will either result in no rotation or in the root element where it was left the last time ContentRotationStoryboard was animated. This setting is ignored if the contained root element is already continuously rotating to some degree. </summary>
		public double ContentRotationStoryboardRPM
		{
			get { return (double)GetValue(ContentRotationStoryboardRPMProperty); }
			set { SetValue(ContentRotationStoryboardRPMProperty, value); }
		}

		/// <summary> Identifies the ContentRotationStoryboardRPM dependency property. </summary>
		public static readonly DependencyProperty ContentRotationStoryboardRPMProperty = DependencyProperty.Register("ContentRotationStoryboardRPM", typeof(double), typeof(DHControlContainer), new PropertyMetadata(0.0, new PropertyChangedCallback(ContentRotationStoryboard_Changed)));

		#endregion ContentRotationStoryboardRPM

		#region ContentRotationStoryboardIsRunning

		/// <summary> Gets or sets a value that determines whether this control is currently continuously rotating the contained control, based on ContentRotationStoryboardRPM. </summary>
		public bool ContentRotationStoryboardIsRunning
		{
			get { return (bool)(GetValue(ContentRotationStoryboardIsRunningProperty)); }
			set { SetValue(ContentRotationStoryboardIsRunningProperty, value); }
		}

		/// <summary> Identifies the ContentRotationStoryboardIsRunning dependency property. </summary>
		public static readonly DependencyProperty ContentRotationStoryboardIsRunningProperty = DependencyProperty.Register("ContentRotationStoryboardIsRunning", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(true, new PropertyChangedCallback(ContentRotationStoryboard_Changed)));

		private static void ContentRotationStoryboard_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateContentRotationStoryboard();
		}

		#endregion ContentRotationStoryboardIsRunning

		#region ToolTipText

		/// <summary> Gets or sets a string that is shown as a textual popup, whenever the user hovers the mouse over this element in run mode. </summary>
		public string ToolTipText
		{
			get { return (string)(GetValue(ToolTipTextProperty)); }
			set { SetValue(ToolTipTextProperty, value); }
		}

		/// <summary> Identifies the ToolTipText dependency property. </summary>
		public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(DHControlContainer), new PropertyMetadata(String.Empty, new PropertyChangedCallback(DependencyProperty_Changed)));

		#endregion ToolTipText

		#region VisibleInRunMode

		/// <summary> Gets or sets a value that determines whether this control is visible when the system is in Run mode. It is true by default. </summary>
		public bool VisibleInRunMode
		{
			get { return (bool)(GetValue(VisibleInRunModeProperty)); }
			set { SetValue(VisibleInRunModeProperty, value); }
		}

		/// <summary> Identifies the VisibleInRunMode dependency property. </summary>
		public static readonly DependencyProperty VisibleInRunModeProperty = DependencyProperty.Register("VisibleInRunMode", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(true, new PropertyChangedCallback(DependencyProperty_Changed)));

		#endregion VisibleInRunMode

		#region ContentOpacity

		/// <summary> Gets or sets a value that descibes the opacity of the contained content control under most conditions. Values should range from a minimum of zero (transparent) to a maximum of one (opaque). </summary>
		public double ContentOpacity
		{
			get { return (double)(GetValue(ContentOpacityProperty)); }
			set { SetValue(ContentOpacityProperty, value); }
		}

		/// <summary> Identifies the ContentOpacity dependency property. </summary>
		public static readonly DependencyProperty ContentOpacityProperty = DependencyProperty.Register("ContentOpacity", typeof(double), typeof(DHControlContainer), new PropertyMetadata(1.0, new PropertyChangedCallback(ContentOpacity_Changed)));

		private static void ContentOpacity_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).SetContentOpacity((sender as DHControlContainer).ContentOpacity);
		}

		#endregion ContentOpacity

		#region ShowOpaqueOnHoverInRunMode

		/// <summary> Gets or sets a value that determines whether this control shows the content control based on ContentOpacity rather than the transparent state, when the system is in run mode and the mouse hovers over this control. </summary>
		public bool ShowOpaqueOnHoverInRunMode
		{
			get { return (bool)(GetValue(ShowOpaqueOnHoverInRunModeProperty)); }
			set { SetValue(ShowOpaqueOnHoverInRunModeProperty, value); }
		}

		/// <summary> Identifies the ShowOpaqueOnHoverInRunMode dependency property. </summary>
		public static readonly DependencyProperty ShowOpaqueOnHoverInRunModeProperty = DependencyProperty.Register("ShowOpaqueOnHoverInRunMode", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(false));

		#endregion ShowOpaqueOnHoverInRunMode

		#region SizeAndPositionAreLocked

		/// <summary> Gets or sets whether this control will prevent adjustment its size and position when the system is in edit mode and the user attempts to do so.  It is false by default. </summary>
		public bool SizeAndPositionAreLocked
		{
			get { return (bool)(GetValue(SizeAndPositionAreLockedProperty)); }
			set { SetValue(SizeAndPositionAreLockedProperty, value); }
		}

		/// <summary> Identifies the SizeAndPositionAreLocked dependency property. </summary>
		public static readonly DependencyProperty SizeAndPositionAreLockedProperty = DependencyProperty.Register("SizeAndPositionAreLocked", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(false, new PropertyChangedCallback(SizeAndPositionAreLocked_Changed)));

		private static void SizeAndPositionAreLocked_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			DHControlContainer dhControlContainer = sender as DHControlContainer;
			if (dhControlContainer != null)
			{
				DynamicElement dynamicElement = dhControlContainer.Parent as DynamicElement;
				if (dynamicElement != null && dynamicElement.EditableObjectConfig != null)
				{
					// The lock is pushed into the parent's editor config, which applies the lock
					// in edit mode. It has no effect when the container is not hosted directly in
					// a DynamicElement.
					dynamicElement.EditableObjectConfig.IsLocked = dhControlContainer.SizeAndPositionAreLocked;
				}
			}
		}

		#endregion SizeAndPositionAreLocked

		#region FitPage

		/// <summary> Gets or sets whether the parent of this control will fit the entire curernt page size. </summary>
		public bool FitPage
		{
			get { return (bool)(GetValue(FitPageProperty)); }
			set { SetValue(FitPageProperty, value); }
		}

		/// <summary> Identifies the FitPage dependency property. </summary>
		public static readonly DependencyProperty FitPageProperty = DependencyProperty.Register("FitPage", typeof(bool), typeof(DHControlContainer), new PropertyMetadata(false, new PropertyChangedCallback(FitPage_Changed)));

		private static void FitPage_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			DHControlContainer dhControlContainer = sender as DHControlContainer;
			if (dhControlContainer == null)
			{
				return;
			}
			DynamicElement dynamicElement = dhControlContainer.Parent as DynamicElement;
			if (dynamicElement != null && dynamicElement.EditableObjectConfig != null)
			{
				if (dhControlContainer.FitPage)
				{
					// The previous position and size are saved only when the element is not
					// already filling the page. Otherwise, turning FitPage on a second time would
					// overwrite the saved geometry with the page geometry.
					if (!(dynamicElement.PageElementPosition == new Point(0, 0) 
						&& dynamicElement.PageElementSize == dynamicElement.HostingPage.PageSize))
					{
						dynamicElement.EditableObjectConfig.PreviousPosition = dynamicElement.PageElementPosition;
						dynamicElement.EditableObjectConfig.PreviousSize = dynamicElement.PageElementSize;
					}
					// Fitting the page moves the element to the page origin and sizes it to the
					// page, then sends it to the back so it behaves as a backdrop behind the other
					// elements.
					dynamicElement.PageElementPosition = new System.Windows.Point(0, 0);
					dynamicElement.PageElementSize = dynamicElement.HostingPage.PageSize;
					EditCanvas editCanvas = dynamicElement.EditableObjectConfig.GetParentEditCanvas();
					if (editCanvas != null)
					{
						editCanvas.SendToBack(dynamicElement);
					}
				}
				else
				{
					// A zero width or height means no geometry was ever saved, so the element
					// keeps its current page size instead of collapsing.
					if (dynamicElement.EditableObjectConfig.PreviousSize.Width != 0
						&& dynamicElement.EditableObjectConfig.PreviousSize.Height != 0)
					{
						dynamicElement.PageElementPosition = dynamicElement.EditableObjectConfig.PreviousPosition;
						dynamicElement.PageElementSize = dynamicElement.EditableObjectConfig.PreviousSize;
					}
				}
				// The editor config mirrors FitPage, and a fitted page is locked. Turning FitPage
				// off also unlocks the element, even if it had been locked by hand.
				dynamicElement.EditableObjectConfig.FitPage = dhControlContainer.FitPage;
				dhControlContainer.SizeAndPositionAreLocked = dhControlContainer.FitPage;
			}
		}

		#endregion FitPage

		#region ImageAlignment

		/// <summary> Gets or sets the alignment of the background image. </summary>
		public ControlContainerImageAlignment ImageAlignment
		{
			get { return (ControlContainerImageAlignment)GetValue(ImageAlignmentProperty); }
			set { SetValue(ImageAlignmentProperty, value); }
		}

		/// <summary> Identifies the ImageAlignment dependency property. </summary>
		public static readonly DependencyProperty ImageAlignmentProperty = DependencyProperty.Register("ImageAlignment", typeof(ControlContainerImageAlignment), typeof(DHControlContainer), new PropertyMetadata(ControlContainerImageAlignment.Center, new PropertyChangedCallback(DependencyProperty_Changed)));

		#endregion ImageAlignment

		#region ShortcutKeyPatternHandledHere

		/// <summary> Gets or sets a comma-separated list of patterns that can be matched to recognize keystrokes that are handled from within this control. </summary>
		public string ShortcutKeyPatternHandledHere
		{
			get { return (string)(GetValue(ShortcutKeyPatternHandledHereProperty)); }
			set { SetValue(ShortcutKeyPatternHandledHereProperty, value); }
		}

		/// <summary> Identifies the ShortcutKeyPatternHandledHere dependency property. </summary>
		public static readonly DependencyProperty ShortcutKeyPatternHandledHereProperty = DependencyProperty.Register("ShortcutKeyPatternHandledHere", typeof(string), typeof(DHControlContainer), new PropertyMetadata(String.Empty, new PropertyChangedCallback(DependencyProperty_Changed)));

		#endregion ShortcutKeyPatternHandledHere

		private static void DependencyProperty_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			(sender as DHControlContainer).UpdateStates(true);
		}

		private bool m_TemplateApplied = false;

		/// <summary>
		/// These two options are static, so a change applies to every container that loads an image
		/// after it.
		/// </summary>
		private static bool m_UseBackgroundImageOriginalSize = false;

		private static int m_DefaultBackgroundImageSize = 50;

		/// <summary> Gets and sets whether a newly loaded BackgroundImage is given the pixel size of its source image. </summary>
		[OptionAttribute("ControlsCommonProperties")]
		public static bool UseBackgroundImageOriginalSize
		{
			get { return m_UseBackgroundImageOriginalSize; }
			set { m_UseBackgroundImageOriginalSize = value; }
		}

		/// <summary> Gets and sets the default BackgroundImage size, used as the initial Width and Height of the Image part when the original image size is not used. </summary>
		[OptionAttribute("ControlsCommonProperties")]
		public static int DefaultBackgroundImageSize
		{
			get { return m_DefaultBackgroundImageSize; }
			set { m_DefaultBackgroundImageSize = value; }
		}

		# region Visual Part Private Members

		Border m_ContainerBorder;
		Border m_ContainerInnerBorder;
		Grid m_ContainerGrid;
		Border m_BackgroundBorder;
		Image m_BackgroundImage;

		Storyboard m_ContainerStoryboard;
		ContentPresenter m_ContentPresenter;
		Storyboard m_ContentRotationStoryboard;
		DoubleAnimation m_ContentRotationDoubleAnimation;
		Storyboard m_ContentStaticRotationLayoutTransformStoryboard;
		DoubleAnimation m_ContentStaticRotationLayoutTransformDoubleAnimation;
		Storyboard m_ContentStaticRotationRenderTransformStoryboard;
		DoubleAnimation m_ContentStaticRotationRenderTransformDoubleAnimation;
		RotateTransform m_ContentRotateTransform;
		ScaleTransform m_ContentScaleTransform;
		Storyboard m_BackgroundImageStaticRotationRenderTransformStoryboard;
		DoubleAnimation m_BackgroundImageStaticRotationRenderTransformDoubleAnimation;
		RotateTransform m_BackgroundImageRotateTransform;
		ScaleTransform m_BackgroundImageScaleTransform;

		# endregion Visual Part Private Members

		private double m_SavedImageWidth;
		private double m_SavedImageHeight;

		/// <summary>This event is raised when the control has been completely initialized.</summary>
		public event EventHandler ControlInitialized;
		/// <summary>This event is raised when the control has been disposed.</summary>
		public event EventHandler ControlDisposed;

		/// <summary> Performs common initialization for the constructors, at this time causing the load event handler to be called. </summary>
		void DHControlContainer_Loaded(object sender, RoutedEventArgs e)
		{
			// The clip is set once on load because RenderSize has no value before layout.
			SetClippingRegion();
			UpdateStates(false);
		}

		internal void OnControlInitialized()
		{
			if (ControlInitialized != null)
			{
				ControlInitialized(this, EventArgs.Empty);
			}
		}

		/// <summary>This event is raised when a keyboard shortcut key combination is pressed in run mode.</summary>
		public event EventHandler ShortcutKeyPressed;
		internal void OnShortcutKeyPressed(ShortcutKeyEventArgs e)
		{
			if (ShortcutKeyPressed != null)
			{
				// An empty pattern passes every shortcut through. Otherwise the pattern is a
				// regular expression matched case-insensitively, with pattern whitespace ignored,
				// so spaces in it do not count. A comma in the pattern is a literal character, not
				// a separator.
				if (!String.IsNullOrEmpty(ShortcutKeyPatternHandledHere))
				{
					if (Regex.IsMatch(e.ShortcutKey, ShortcutKeyPatternHandledHere, RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase))
					{
						ShortcutKeyPressed(this, e);
					}
				}
				else
				{
					ShortcutKeyPressed(this, e);
				}
			}
		}

		/// <summary> Performs common initialization for the constructors, causing the size changed event handler. </summary>
		void DHControlContainer_SizeChanged(object sender, RoutedEventArgs e)
		{
			// When clipping is off, a resize does not need the redraw toggle.
			if (ClipContent)
			{
				SetClippingRegion();
			}

		}

		/// <summary> Performs common initialization for the constructors, at this time causing the image size changed event handler to be called. </summary>
		void BackgroundImage_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateStates(false);
		}

		/// <summary> Gets a list of parameter categories associated with this control and the provided configuration options. </summary>
		/// <param name="includeLifeCycleEvents"> If set to true then this method will populate life cycle events into the returned parameter category list. </param>
		/// <param name="includeMouseEvents"> If set to true then this method will populate mouse events into the returned parameter category list. </param>
		/// <param name="includeKeyEvents"> If set to true then this method will populate key events into the returned parameter category list. </param>
		/// <param name="includeParameters"> If set to true then this method will populate parameters into the returned parameter category list. </param>
		/// <param name="containedControlIsEmpty"> If set to true then this method will include the BackgroundBrush data bindings under the parameter list. </param>
		public static IList<ParameterCategory> GetCommonParameterCategories(bool includeLifeCycleEvents, 
			bool includeMouseEvents,
			bool includeKeyEvents,
			bool includeParameters,
			bool containedControlIsEmpty)
		{
			IList<ParameterCategory> returnList = new List<ParameterCategory>();

			// An empty container gets a faintly visible white background and a 3-pixel border, so
			// it can be seen and selected in the editor. A container with content defaults to
			// fully transparent with no border.
			String defaultBackBrushString  =  (containedControlIsEmpty)? "#40FFFFFF" : "#00FFFFFF";
			String defaultBorderThicknessString  =  (containedControlIsEmpty)? "3,3,3,3" : "0,0,0,0";

			String category = null;
			ParameterCategory paramCategory;

			if (includeLifeCycleEvents)
			{
				category = "CommonEvents";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_" + category + "_ToolTip");
				paramCategory.IsEventHandlerDefault = true;
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("ControlInitialized", false));
				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("ControlDisposed", false));
			}

			if (includeMouseEvents)
			{
				category = "CommonEvents";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_" + category + "_ToolTip");
				paramCategory.IsEventHandlerDefault = true;
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("MouseEnter", false));
				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("MouseLeave", false));
				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("MouseMove", false));
				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("MouseLeftButtonDown", false));
				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("MouseLeftButtonUp", false));
				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("MouseWheel", false));
			}

			if (includeKeyEvents)
			{
				category = "CommonEvents";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_" + category + "_ToolTip");
				paramCategory.IsEventHandlerDefault = true;
				returnList.Add(paramCategory);

				// This parameter is a value, not a handler, so IsEventHandler is cleared on it,
				// while the category still defaults to event handlers.
				paramCategory.Add(Parameter.CreateCommonControlParameter("ShortcutKeyPatternHandledHere", "general", "", "", "DHControlContainer.ShortcutKeyPatternHandledHere")).IsEventHandler = false;
				paramCategory.Add(Parameter.CreateCommonScriptEventHandler("ShortcutKeyPressed", false));
			}

			if (includeParameters)
			{
				category = "BackgroundAndBorder";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundBrush", "brush", "", defaultBackBrushString, "DHControlContainer_Border.Background"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BorderBrush", "brush", "", "#FF000000", "DHControlContainer_Border.BorderBrush"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BorderThickness", "general", "", defaultBorderThicknessString, "DHControlContainer_Border.BorderThickness"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BorderCornerRadius", "general", "", "0,0,0,0", "DHControlContainer_Border.CornerRadius"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("InnerBorderBrush", "brush", "", "#00FFFFFF", "DHControlContainer_InnerBorder.BorderBrush"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("InnerBorderThickness", "general", "", "0,0,0,0", "DHControlContainer_InnerBorder.BorderThickness"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("InnerBorderCornerRadius", "general", "", "0,0,0,0", "DHControlContainer_InnerBorder.CornerRadius"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ContentMargin", "general", "", "0,0,0,0", "DHControlContainer_Content.Margin"));

				category = "BackgroundImage";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageSource", "imageuri", "", "", "DHControlContainer.BackgroundImageSource"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageWidth", "general", "", Double.NaN.ToString(), "DHControlContainer_Image.Width"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageHeight", "general", "", Double.NaN.ToString(), "DHControlContainer_Image.Height"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageAlignment", "enum", "ControlContainerImageAlignment", "Stretch", "DHControlContainer.ImageAlignment"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageOpacity", "general", "", "1", "DHControlContainer_Image.Opacity"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageMargin", "general", "", "0,0,0,0", "DHControlContainer_Image.Margin"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageStaticRotation", "general", "", "0", "DHControlContainer.BackgroundImageStaticRotationAngle"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageXAxisFlip", "bool", "", "False", "DHControlContainer.BackgroundImageXAxisFlip"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BackgroundImageYAxisFlip", "bool", "", "False", "DHControlContainer.BackgroundImageYAxisFlip"));

				category = "ContentRendering";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonControlParameter("VisibleInRunMode", "bool", "", "True", "DHControlContainer.VisibleInRunMode"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ContentOpacity", "general", "", "1", "DHControlContainer.ContentOpacity"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ShowOpaqueOnHoverInRunMode", "bool", "", "False", "DHControlContainer.ShowOpaqueOnHoverInRunMode"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("Cursor", "enum", "SilverlightHtml5CompatibleCursorType", null, "DHControlContainer.Cursor"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ContentStaticRotation", "general", "", "0", "DHControlContainer.ContentStaticRotationAngle"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("UseRenderTransformForStaticRotation", "bool", "", "True", "DHControlContainer.UseRenderTransformForStaticRotation"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ClipContent", "bool", "", "False", "DHControlContainer.ClipContent"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ContentXAxisFlip", "bool", "", "False", "DHControlContainer.ContentXAxisFlip"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ContentYAxisFlip", "bool", "", "False", "DHControlContainer.ContentYAxisFlip"));

				category = "ContentPositionAndSize";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				Parameter param;

				// Position and size are written to the hosting DynamicElement, and only when they
				// are bound, not when the binding type is none.
				param = paramCategory.Add(Parameter.CreateCommonControlParameter("ContentX", "general", "", "0.0", "DynamicElement(Canvas.Left)", true, false));
				param.WriteWhenBindingTypeIsNone = false;
				param = paramCategory.Add(Parameter.CreateCommonControlParameter("ContentY", "general", "", "0.0", "DynamicElement(Canvas.Top)", true, false));
				param.WriteWhenBindingTypeIsNone = false;
				param = paramCategory.Add(Parameter.CreateCommonControlParameter("ContentWidth", "general", "", "0.0", "DynamicElement.Width", true, false));
				param.WriteWhenBindingTypeIsNone = false;
				param = paramCategory.Add(Parameter.CreateCommonControlParameter("ContentHeight", "general", "", "0.0", "DynamicElement.Height", true, false));
				param.WriteWhenBindingTypeIsNone = false;
				paramCategory.Add(Parameter.CreateCommonControlParameter("LockSizeAndPosition", "bool", "", "False", "DHControlContainer.SizeAndPositionAreLocked"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("FitPage", "bool", "", "False", "DHControlContainer.FitPage"));

				category = "ContentAnimation";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonControlParameter("ContentRotationStoryboardIsRunning", "bool", "", "False", "DHControlContainer.ContentRotationStoryboardIsRunning"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("ContentRotationStoryboardRPM", "general", "", "15", "DHControlContainer.ContentRotationStoryboardRPM"));

				category = "DataBinding";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonControlParameter("DataBindingSummary", "general", "", "", "DynamicElement.DataBindingSummary", true, true));
				paramCategory.Add(Parameter.CreateCommonControlParameter("DataBindingUnauthorizedData", "general", "", "", "DynamicElement.DataBindingUnauthorizedData", true, true));
				paramCategory.Add(Parameter.CreateCommonControlParameter("DataBindingQualityString", "general", "", "", "DynamicElement.DataBindingQualityString", true, true));
				paramCategory.Add(Parameter.CreateCommonControlParameter("SomeDataIsUnauthorized", "bool", "", "False", "DynamicElement.SomeDataIsUnauthorized", true, true));
				paramCategory.Add(Parameter.CreateCommonControlParameter("SomeDataIsBad", "bool", "", "False", "DynamicElement.SomeDataIsBad", true, true));
				paramCategory.Add(Parameter.CreateCommonControlParameter("BadDataAdornment", "enum", "BadDataAdornmentType", "PageDefault", "DynamicElement.BadDataAdornment"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("DataBindingIconAlignment", "enum", "ContentAlignment", "BottomRight", "DynamicElement.DataBindingIconAlignment"));

				category = "ToolTipAndTags";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				paramCategory.Add(Parameter.CreateCommonControlParameter("ToolTipText", "general", "", "", "DHControlContainer.ToolTipText"));
				paramCategory.Add(Parameter.CreateCommonControlParameter("Tags", "general", "", "", "")).IgnoreBindingErrors = true;

				category = "PlatformSupport";
				paramCategory = new ParameterCategory(category);
				paramCategory.Label = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category);
				paramCategory.HelpInfo = ResourceManagerHelper.GetResourceTextString("EDITORPARAMETERCATEGORY_Common" + category + "_ToolTip");
				returnList.Add(paramCategory);

				Parameter targetPlatformsParamter = paramCategory.Add(Parameter.CreateCommonControlParameter("TargetPlatforms", "general", "", "", "DynamicElement.TargetPlatforms", true, true));
				// The TargetPlatforms parameter stays in the list but is hidden from users without
				// this permission.
				if (!PermissionManagement.HasDataHubPermission("WebView_DesignMode_HTML5"))  // here we hide the parameter if we don't have this permission
					targetPlatformsParamter.HideParameter = true;

			}
			return returnList;
		}

		/// <summary> Applies the Silverlight template used when the element is present on the page. </summary>
		public override void OnApplyTemplate()
		{
			m_ContainerBorder = GetTemplateChild("PART_ContainerBorder") as Border;
			m_ContainerInnerBorder = GetTemplateChild("PART_ContainerInnerBorder") as Border;
			m_ContainerGrid = GetTemplateChild("PART_ContainerGrid") as Grid;
			m_BackgroundImage = GetTemplateChild("PART_BackgroundImage") as Image;
			m_ContentPresenter = GetTemplateChild("PART_ContentPresenter") as ContentPresenter;

			// Without the grid the method returns early, so m_TemplateApplied stays false and
			// every Update method does nothing.
			if (m_ContainerGrid == null)
			{
				return;
			}

			// Once the grid exists, the storyboards below must be present in its resources and
			// must each have a DoubleAnimation as their first child. A template without them fails
			// here.
			m_ContentRotationStoryboard = m_ContainerGrid.Resources["PART_ContentRotationStoryboard"] as Storyboard;
			m_ContentRotationDoubleAnimation = m_ContentRotationStoryboard.Children[0] as DoubleAnimation;
			m_ContentStaticRotationLayoutTransformStoryboard = m_ContainerGrid.Resources["PART_ContentStaticRotationLayoutTransformStoryboard"] as Storyboard;
			m_ContentStaticRotationLayoutTransformDoubleAnimation = m_ContentStaticRotationLayoutTransformStoryboard.Children[0] as DoubleAnimation;
			m_ContentStaticRotationRenderTransformStoryboard = m_ContainerGrid.Resources["PART_ContentStaticRotationRenderTransformStoryboard"] as Storyboard;
			m_ContentStaticRotationRenderTransformDoubleAnimation = m_ContentStaticRotationRenderTransformStoryboard.Children[0] as DoubleAnimation;
			m_ContentRotateTransform = GetTemplateChild("PART_ContentPresenterRotateTransform") as RotateTransform;
			m_ContentScaleTransform = GetTemplateChild("PART_ContentPresenterScaleTransform") as ScaleTransform;
			m_BackgroundImageStaticRotationRenderTransformStoryboard = m_ContainerGrid.Resources["PART_BackgroundImageStaticRotationRenderTransformStoryboard"] as Storyboard;
			m_BackgroundImageStaticRotationRenderTransformDoubleAnimation = m_BackgroundImageStaticRotationRenderTransformStoryboard.Children[0] as DoubleAnimation;
			m_BackgroundImageRotateTransform = GetTemplateChild("PART_BackgroundImageRotateTransform") as RotateTransform;
			m_BackgroundImageScaleTransform = GetTemplateChild("PART_BackgroundImageScaleTransform") as ScaleTransform;
			m_ContainerStoryboard = FindStoryboard(m_ContainerGrid, "EditorModes", "RunMode");

			m_BackgroundImage.SizeChanged += new SizeChangedEventHandler(BackgroundImage_SizeChanged);
			// This flag is set last, so the Update methods run only after all parts have been
			// looked up.
			m_TemplateApplied = true;
			if (!String.IsNullOrEmpty(BackgroundImageSource))
			{
				UpdateBackgroundImage();
			}
		}

		#region UpdateStates
		void UpdateStates(bool useTransitions)
		{
			// The state methods can be called by property callbacks before the template exists, so
			// they do nothing until then.
			if (!m_TemplateApplied)
			{
				return;
			}

			// The image:
			if (ImageAlignment == ControlContainerImageAlignment.Stretch)
			{
				if (!double.IsNaN(m_BackgroundImage.Width))
				{
					m_SavedImageWidth = m_BackgroundImage.Width;
				}
				if (!double.IsNaN(m_BackgroundImage.Height))
				{
					m_SavedImageHeight = m_BackgroundImage.Height;
				}
			}
			else
			{
				if (double.IsNaN(m_BackgroundImage.Width))
				{
					// The saved size starts at 0, so leaving Stretch before any explicit size was
					// seen gives the image a zero size.
					m_BackgroundImage.Width = m_SavedImageWidth;
				}
				if (double.IsNaN(m_BackgroundImage.Height))
				{
					m_BackgroundImage.Height = m_SavedImageHeight;
				}
			}
			switch (ImageAlignment)
			{
				case ControlContainerImageAlignment.Stretch:
					m_BackgroundImage.Width = Double.NaN;
					m_BackgroundImage.Height = Double.NaN;
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Stretch;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Stretch;
					break;
				case ControlContainerImageAlignment.Center:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Center;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Center;
					break;
				case ControlContainerImageAlignment.BottomCenter:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Center;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Bottom;
					break;
				case ControlContainerImageAlignment.BottomLeft:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Left;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Bottom;
					break;
				case ControlContainerImageAlignment.BottomRight:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Right;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Bottom;
					break;
				case ControlContainerImageAlignment.MiddleLeft:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Left;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Center;
					break;
				case ControlContainerImageAlignment.MiddleRight:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Right;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Center;
					break;
				case ControlContainerImageAlignment.TopCenter:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Center;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Top;
					break;
				case ControlContainerImageAlignment.TopLeft:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Left;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Top;
					break;
				case ControlContainerImageAlignment.TopRight:
					m_BackgroundImage.HorizontalAlignment = HorizontalAlignment.Right;
					m_BackgroundImage.VerticalAlignment = VerticalAlignment.Top;
					break;
				default:
					// This throws for any alignment value the switch does not handle, so a new
					// enum member needs its own case here.
					throw new Exception(String.Format("EX_UnexpectedSwitchValue", ImageAlignment.ToString()));
			}

			if (String.IsNullOrEmpty(ToolTipText))
			{
				ToolTipService.SetToolTip(this, null);
			}
			else
			{
				ToolTipService.SetToolTip(this, ToolTipText);
			}

			// In run mode, hide the container for design-time-only elements and for elements not visible in run mode:
			Visibility containerVisibility = Visibility.Visible;
			DynamicElement parent = this.Parent as DynamicElement;
			// Only run mode hides the container, and only when the element is design-time only or
			// VisibleInRunMode is false. In edit mode everything stays visible so it can be
			// edited.
			if (parent != null && m_HostingApplication != null && m_HostingApplication.EditorMode == Controls.EditorModes.Run)
			{
				if (parent.EditableObjectConfig != null && parent.EditableObjectConfig.IsDTC)
					containerVisibility = Visibility.Collapsed;
				else if (!VisibleInRunMode)
					containerVisibility = Visibility.Collapsed;
			}
			// Set visibility:
			m_ContainerBorder.Opacity = (containerVisibility == Visibility.Visible) ? 1.0 : 0.0;
			m_ContainerBorder.IsHitTestVisible = (containerVisibility == Visibility.Visible) ? true : false;

			// Also set the opacity:
			if (m_HostingApplication != null)
			{
				// The content opacity is reapplied only in edit mode. In run mode it is left to
				// the RunMode visual state and to SetContentOpacity.
				if (m_HostingApplication.EditorMode == Controls.EditorModes.Design)
				{
					m_ContentPresenter.Opacity = ContentOpacity;
				}
			}

			// The run mode state takes priority; every other editor mode, and having no host,
			// falls back to Normal.
			if ((m_HostingApplication != null) && (m_HostingApplication.EditorMode == Controls.EditorModes.Run))
			{
				VisualStateManager.GoToState(this, "RunMode", useTransitions);
				return;
			}
			// otherwise get to normal...
			VisualStateManager.GoToState(this, "Normal", useTransitions);
		}
		#endregion UpdateStates
		
		#region UpdateBackgroundImage
		void UpdateBackgroundImage()
		{
			if (m_BackgroundImage == null)
			{
				return;
			}
			if (!String.IsNullOrEmpty(BackgroundImageSource))
			{
				// A changing query value is appended so each change of the source requests the
				// image again instead of reusing a cached copy.
				string backgroundImageSource = BackgroundImageSource + "?Timestamp=" + DateTime.Now;
				m_BackgroundImage.Source = ImageHelper.CreateBitmapImage(m_BackgroundImage, UriHelper.CreateUri(backgroundImageSource));
				if (m_BackgroundImage.Source is BitmapImage)
				{
					BitmapImage bitmapImage = m_BackgroundImage.Source as BitmapImage;
                    // When the source is a bitmap, the image gets either its pixel size or the
                    // square default size, for example 50 by 50. UpdateStates later clears this
                    // size to NaN if the alignment is Stretch.
                    if (UseBackgroundImageOriginalSize)
                    {
                        m_BackgroundImage.Width = bitmapImage.PixelWidth;
                        m_BackgroundImage.Height = bitmapImage.PixelHeight;
                        bitmapImage.DownloadCompleted += new EventHandler(BackgroundBitmapImage_DownloadCompleted);
                    }
                    else
                    {
                        m_BackgroundImage.Width = DefaultBackgroundImageSize;
                        m_BackgroundImage.Height = DefaultBackgroundImageSize;
                    }
					return;	
				}
			}
			else
			{
				// Clearing the source releases the current bitmap through ImageHelper.
				ImageHelper.ReleaseBitmapImage(m_BackgroundImage, m_BackgroundImage.Source);
			}
		}
		private void BackgroundBitmapImage_DownloadCompleted(object sender, EventArgs e)
		{
			BitmapImage bitmapImage = sender as BitmapImage;
			if (bitmapImage == null)
			{
				return;
			}
			bitmapImage.DownloadCompleted -= new EventHandler(BackgroundBitmapImage_DownloadCompleted);
			if (m_BackgroundImage != null && m_BackgroundImage.Source == bitmapImage)
			{
				m_BackgroundImage.Width = bitmapImage.PixelWidth;
				m_BackgroundImage.Height = bitmapImage.PixelHeight;
			}
		}
		#endregion UpdateBackgroundImage

		#region Various "Update"...
		void UpdateContentRotationStoryboard()
		{
			if (!m_TemplateApplied)
			{
				return;
			}
			bool counterClockwise = ContentRotationStoryboardRPM < 0;
			int timeMS = 0;
			// A zero RPM keeps timeMS at 0, which yields a zero duration, so the storyboard is
			// stopped below rather than begun; this avoids dividing by zero.
			if (ContentRotationStoryboardRPM != 0)
			{
				// One full turn lasts 60 / RPM seconds, taken as absolute because the direction is
				// carried by the sign of By. For example, 15 RPM gives 4000 ms and -0.7 RPM gives
				// about 85714 ms.
				timeMS = Convert.ToInt32(Math.Abs(60 / ContentRotationStoryboardRPM * 1000));
			}
			// The millisecond total is split into whole seconds and a remainder because the
			// TimeSpan constructor used takes them separately. For example, 85714 ms becomes 85 s
			// and 714 ms.
			int millisecondsOfDuration = Convert.ToInt32(timeMS % 1000);
			int secondsOfDuration = Convert.ToInt32((timeMS - millisecondsOfDuration) / 1000);
			Duration duration = new Duration(new TimeSpan(0, 0, 0, secondsOfDuration, millisecondsOfDuration));
			// The duration is written only when it differs, so an unchanged rate does not reassign
			// the running animation.
			if (m_ContentRotationDoubleAnimation.Duration != duration)
			{
				m_ContentRotationDoubleAnimation.Duration = duration;
			}
			// By is a relative amount of one full turn, and its sign gives the direction. Without
			// this, a negative RPM would still spin clockwise.
			m_ContentRotationDoubleAnimation.By = counterClockwise ? -360 : 360;
			// The rotation starts only when it is switched on and the duration is positive.
			// Otherwise the storyboard is stopped and the static angle is reapplied, so the
			// content returns to its static rotation.
			if (ContentRotationStoryboardIsRunning
				&& m_ContentRotationDoubleAnimation.Duration.HasTimeSpan
				&& m_ContentRotationDoubleAnimation.Duration.TimeSpan > new TimeSpan(0))
			{
				m_ContentRotationStoryboard.Begin();
				return;
			}
			m_ContentRotationStoryboard.Stop();
			UpdateStaticRotationAngle(ControlContainerContent.Content);
		}

		void UpdateStaticRotationAngle(ControlContainerContent element)
		{
			if (!m_TemplateApplied)
			{
				return;
			}

			bool useTransitions = false;

			if (m_HostingApplication != null)
			{
				if (m_HostingApplication.EditorMode == Controls.EditorModes.Design)
				{
					useTransitions = Literals.Configuration.UI.DataHubWebViewMain.PlayAnimationsInDesignMode;
				}
				else if (m_HostingApplication.EditorMode == Controls.EditorModes.Run)
				{
					useTransitions = Literals.Configuration.UI.DataHubWebViewMain.PlayEnhancedAnimationsInRunMode;
				}
			}

			Duration resetDuration = new Duration(new TimeSpan(0));
			Duration rotationDuration = useTransitions ? new Duration(new TimeSpan(0, 0, 0, 0, 500)) : new Duration(new TimeSpan(0));

			// A bound rotation value is applied without a transition:
			if (element == ControlContainerContent.Content
				&& m_ContentStaticRotationParameter != null
				&& m_ContentStaticRotationParameter.IsValueBound)
			{
				rotationDuration = new Duration(new TimeSpan(0));
			}
			else if (element == ControlContainerContent.BackgroundImage
				&& m_BackgroundImageStaticRotationParameter != null
				&& m_BackgroundImageStaticRotationParameter.IsValueBound)
			{
				rotationDuration = new Duration(new TimeSpan(0));
			}

			if (element == ControlContainerContent.Content)
			{
				// While a continuous rotation is running with transitions on, the static angle is
				// left alone so the two animations do not fight over the transform.
				if (ContentRotationStoryboardIsRunning && ContentRotationStoryboardRPM != 0 && useTransitions)
				{
					return;
				}
				// Only one of the two transforms holds the angle at a time. The other is first
				// reset to 0 with a zero duration, so switching
				// UseRenderTransformForStaticRotation never leaves both rotated and the angles do
				// not add up.
				if (UseRenderTransformForStaticRotation)
				{
					m_ContentStaticRotationLayoutTransformDoubleAnimation.To = 0.0;
					m_ContentStaticRotationLayoutTransformDoubleAnimation.Duration = resetDuration;
					m_ContentStaticRotationLayoutTransformStoryboard.Begin();
					m_ContentStaticRotationRenderTransformDoubleAnimation.To = ContentStaticRotationAngle;
					m_ContentStaticRotationRenderTransformDoubleAnimation.Duration = rotationDuration;
					m_ContentStaticRotationRenderTransformStoryboard.Begin();
				}
				else
				{
					m_ContentStaticRotationRenderTransformDoubleAnimation.To = 0.0;
					m_ContentStaticRotationRenderTransformDoubleAnimation.Duration = resetDuration;
					m_ContentStaticRotationRenderTransformStoryboard.Begin();
					m_ContentStaticRotationLayoutTransformDoubleAnimation.To = ContentStaticRotationAngle;
					m_ContentStaticRotationLayoutTransformDoubleAnimation.Duration = rotationDuration;
					m_ContentStaticRotationLayoutTransformStoryboard.Begin();
				}
			}
			else if (element == ControlContainerContent.BackgroundImage)
			{
				m_BackgroundImageStaticRotationRenderTransformDoubleAnimation.To = BackgroundImageStaticRotationAngle;
				m_BackgroundImageStaticRotationRenderTransformDoubleAnimation.Duration = rotationDuration;
				m_BackgroundImageStaticRotationRenderTransformStoryboard.Begin();
			}
		}

		void UpdateXAxisFlip(ControlContainerContent element)
		{
			if (!m_TemplateApplied)
			{
				return;
			}
			if (element == ControlContainerContent.Content)
			{
				// Flipping along the horizontal axis mirrors top to bottom, so the X-axis flip
				// drives ScaleY and the Y-axis flip drives ScaleX.
				m_ContentScaleTransform.ScaleY = (ContentXAxisFlip) ? -1 : 1;
				return;
			}
			if (element == ControlContainerContent.BackgroundImage)
			{
				m_BackgroundImageScaleTransform.ScaleY = (BackgroundImageXAxisFlip) ? -1 : 1;
			}
		}

		void UpdateYAxisFlip(ControlContainerContent element)
		{
			if (m_TemplateApplied)
			{
				if (element == ControlContainerContent.Content)
				{
					// The Y-axis flip mirrors left to right, so it drives ScaleX.
					m_ContentScaleTransform.ScaleX = (ContentYAxisFlip) ? -1 : 1;
				}
				else if (element == ControlContainerContent.BackgroundImage)
				{
					m_BackgroundImageScaleTransform.ScaleX = (BackgroundImageYAxisFlip) ? -1 : 1;
				}
			}
		}
		void SetClippingRegion()
		{
			if(ClipContent)
			{
				RectangleGeometry rectGeo = new RectangleGeometry();
				// The clip rectangle is built from the current RenderSize. The SizeChanged handler
				// calls this again so the clip follows resizing.
				rectGeo.Rect = new Rect(0, 0, base.RenderSize.Width, base.RenderSize.Height); 
				Clip = rectGeo;
			}
			else
			{
				// Setting Clip to null alone does not redraw at once. Toggling ContentXAxisFlip
				// twice leaves its value unchanged but triggers the flip callback twice, which
				// forces the redraw.
				Clip = null;

				// just fliping causes an immediate redraw...
				ContentXAxisFlip = !ContentXAxisFlip;
				ContentXAxisFlip = !ContentXAxisFlip;
			}
		}
		#endregion Various "Update"...
		#region ContentOpacity
		/// <summary> Sets the content opacity to the provided value depending of the editor's current mode. </summary>
		/// <param name="opacity"> Sets the control's opacity to the given value. </param>
		public void SetContentOpacity(double opacity)
		{
			if (m_ContentPresenter != null)
			{
				m_ContentPresenter.Opacity = opacity;
			}
		}
		#endregion ContentOpacity

		#region GetTopLeftOffsetToContent
		/// <summary> Gets the top left content area for aligning the content area over the control when creating background scenarios. </summary>
		public Point GetTopLeftOffsetToContent()
		{
			// The offset is the outer border, inner border and content margin added together on
			// each side. For example, borders of 3 and 1 with a margin of 2 give an offset of 6.
			return new Point(m_ContainerBorder.BorderThickness.Left
					+ m_ContainerInnerBorder.BorderThickness.Left
					+ m_ContentPresenter.Margin.Left,
				m_ContainerBorder.BorderThickness.Top
					+ m_ContainerInnerBorder.BorderThickness.Top
					+ m_ContentPresenter.Margin.Top);
		}
		#endregion GetTopLeftOffsetToContent

		#region IHostAware implementation
		/// <summary> Finds a specific state storyboard and the named object within a specific storyboard. </summary>
		/// <param name="parent"> Contains the parent this function will search through. </param>
		/// <param name="groupName"> Contains the name of the group that the provided storyboard should be located within. </param>
		/// <param name="stateName"> Contains the name of the storyboard that this function will attempt to find and return to the caller function. </param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static System.Windows.Media.Animation.Storyboard FindStoryboard(System.Windows.FrameworkElement parent, String groupName, String stateName)
		{
			// Only the visual state groups attached to the given element are searched. Null is
			// returned when the group or state is not found.
			foreach (VisualStateGroup group in VisualStateManager.GetVisualStateGroups(parent))
			{
				if (group.Name == groupName)
				{
					foreach (VisualState state in group.States)
					{
						if (state.Name == stateName)
						{
							return state.Storyboard;
						}
					}
				}
			}

			// return the result we found:
			return null;
		}

		void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
		{
			UpdateStates(true);
		}

		/// <summary> Allows the interface implementer to set the hosting application. </summary>
		/// <param name="hostingApplication"> Represents the hosting integration framework implementing the interface. </param>
		public void SetHostingApplication(IApplication hostingApplication)
		{
			// The handler is unsubscribed from the old host before the switch, so the container
			// never listens to two hosts.
			if (m_HostingApplication != null)
			{
				m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
			}
			m_HostingApplication = hostingApplication;
			if (m_HostingApplication != null)
			{
				m_HostingApplication.EditorModeChanged += new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
			}
		}
		/// <summary> Allows the interface implementer to set the hosting page. </summary>
		/// <param name="hostingPage"> Represents the hosting integration framework implementing the interface. </param>
		public void SetHostingPage(IPage hostingPage)
		{
			m_HostingPage = hostingPage;
		}

		/// <summary> Allows the interface implementer to set the hosting element. </summary>
		/// <param name="hostingElement"> Represents the hosting integration framework implementing the interface. </param>
		public void SetHostingElement(IPageElement hostingElement)
		{
			m_HostingElement = hostingElement;
			if (m_HostingElement != null)
			{
				// The rotation parameters are cached here so UpdateStaticRotationAngle can tell
				// whether a bound value drives the angle.
				m_ContentStaticRotationParameter = m_HostingElement.GetParameter("ContentStaticRotation");
				m_BackgroundImageStaticRotationParameter = m_HostingElement.GetParameter("BackgroundImageStaticRotation");
			}
		}

		private IApplication m_HostingApplication = null;
		private IPage m_HostingPage = null;
		private IPageElement m_HostingElement = null;
		private IPageElementParameter m_ContentStaticRotationParameter = null;
		private IPageElementParameter m_BackgroundImageStaticRotationParameter = null;

		/// <summary>
		/// Containers built and disposed so far, shown next to the element counts by the
		/// troubleshooting indicator.
		/// </summary>
		public static int DHControlContainerConstructed;
		public static int DHControlContainerDisposed;

		public DHControlContainer()
		{
			System.Threading.Interlocked.Increment(ref DHControlContainerConstructed);
		}

		/// <summary> Disposes the object. Useful when overriding the base Dispose function. </summary>
		public void Dispose()
		{
			System.Threading.Interlocked.Increment(ref DHControlContainerDisposed);
			// The disposed event is raised before the host subscription is dropped.
			if (ControlDisposed != null)
			{
				ControlDisposed(this, EventArgs.Empty);
			}
			if (m_HostingApplication != null)
			{
				m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
			}
		}
		#endregion IHostAware implementation
	}
}
