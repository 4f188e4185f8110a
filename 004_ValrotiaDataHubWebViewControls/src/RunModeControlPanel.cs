namespace Valrotia.DataHubWebView.Controls
{
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

	public partial class RunModeControlPanel : Control, IControlInitialization, IControlSizing, IHostAware, IDisposable
	{

		#region CultureChanged Event

		/// <summary>
		/// Raised after the host reports a UI culture change, once the language combo box selection
		/// and the current-language properties have been brought in line with it.
		/// </summary>
		public event EventHandler<CultureEventArgs> CultureChanged;
		private void FireCultureChanged(CultureInfo culture)
		{
			if (CultureChanged != null)
				CultureChanged(this, new CultureEventArgs(culture));
		}

		#endregion
		#region RunModeChanged Event

		/// <summary>
		/// Payload of RunModeChanged: whether the host is now in run mode, and whether kiosk view
		/// is on as the host reports it.
		/// </summary>
		public class RunModeChangedEventArgs : EventArgs
		{
			public bool IsRunMode;
			public bool IsKioskView;
		}

		/// <summary>
		/// Raised on every host editor-mode change, after UpdateStates has refreshed the panel.
		/// </summary>
		public event EventHandler<RunModeChangedEventArgs> RunModeChanged;
		private void FireRunModeChanged(bool isRunMode, bool isKioskView)
		{
			if (RunModeChanged != null)
			{
				RunModeChanged(this, new RunModeChangedEventArgs
				{
					IsRunMode = isRunMode,
					IsKioskView = isKioskView,
				});
			}
		}

		#endregion

		#region Control Properties

		/// <summary>ShowControlPanel dependency property.</summary>
		/// <seealso cref="ShowControlPanel"/>
		public static readonly DependencyProperty ShowControlPanelProperty = DependencyProperty.Register(
			"ShowControlPanel",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the display state of the control.</summary>
		/// <remarks>True to show the control panel, otherwise false to use the collapsed display.</remarks>
		public bool ShowControlPanel
		{
			get { return (bool)GetValue(ShowControlPanelProperty); }
			set { SetValue(ShowControlPanelProperty, value); }
		}

		/// <summary>AutoSize dependency property.</summary>
		/// <seealso cref="AutoSize"/>
		public static readonly DependencyProperty AutoSizeProperty = DependencyProperty.Register(
			"AutoSize",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether the control panel should be automatically sized to toggle between expanded and collapsed display.</summary>
		/// <remarks>True to automatically size the control panel, otherwise false to leave all sizing to the designer.</remarks>
		public bool AutoSize
		{
			get { return (bool)GetValue(AutoSizeProperty); }
			set { SetValue(AutoSizeProperty, value); }
		}

		/// <summary>CollapsedSize dependency property.</summary>
		/// <seealso cref="CollapsedSize"/>
		public static readonly DependencyProperty CollapsedSizeProperty = DependencyProperty.Register(
			"CollapsedSize",
			typeof(Size),
			typeof(RunModeControlPanel),
			new PropertyMetadata(Size.Empty, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the size of the control panel when collapsed.</summary>
		/// <remarks>Only used when the AutoSize property is set to True.</remarks>
		public Size CollapsedSize
		{
			get { return (Size)GetValue(CollapsedSizeProperty); }
			set { SetValue(CollapsedSizeProperty, value); }
		}

		/// <summary>SizeAnimationDuration dependency property.</summary>
		/// <seealso cref="SizeAnimationDuration"/>
		public static readonly DependencyProperty SizeAnimationDurationProperty = DependencyProperty.Register(
			"SizeAnimationDuration",
			typeof(double),
			typeof(RunModeControlPanel),
			new PropertyMetadata(0d));

		/// <summary>[Required] Gets or sets the duration (in seconds) of the animation used to toggle between the control panel's collapsed and expanded display.</summary>
		public double SizeAnimationDuration
		{
			get { return (double)GetValue(SizeAnimationDurationProperty); }
			set { SetValue(SizeAnimationDurationProperty, value); }
		}

		#endregion
		#region BackgroundColor Property

		/// <summary>BackgroundColor dependency property.</summary>
		/// <seealso cref="BackgroundColor"/>
		public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register(
			"BackgroundColor",
			typeof(Color),
			typeof(RunModeControlPanel),
			new PropertyMetadata(Colors.LightGray, DependencyProperty_Changed));

		public Color BackgroundColor
		{
			get { return (Color)GetValue(BackgroundColorProperty); }
			set { SetValue(BackgroundColorProperty, value); }
		}

		#endregion

		#region Zoom Properties

		/// <summary>ShowZoomMenu dependency property.</summary>
		/// <seealso cref="ShowZoomMenu"/>
		public static readonly DependencyProperty ShowZoomMenuProperty = DependencyProperty.Register(
			"ShowZoomMenu",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to show the Zoom label and combobox in the expanded display.</summary>
		public bool ShowZoomMenu
		{
			get { return (bool)GetValue(ShowZoomMenuProperty); }
			set { SetValue(ShowZoomMenuProperty, value); }
		}

		/// <summary>ZoomLabelText dependency property.</summary>
		/// <seealso cref="ZoomLabelText"/>
		public static readonly DependencyProperty ZoomLabelTextProperty = DependencyProperty.Register(
			"ZoomLabelText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the Zoom label in the expanded display.</summary>
		public string ZoomLabelText
		{
			get { return (string)GetValue(ZoomLabelTextProperty); }
			set { SetValue(ZoomLabelTextProperty, value); }
		}

		/// <summary>IncludeZoomIn dependency property.</summary>
		/// <seealso cref="IncludeZoomIn"/>
		public static readonly DependencyProperty IncludeZoomInProperty = DependencyProperty.Register(
			"IncludeZoomIn",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to include a "Zoom In" entry in the Zoom menu.</summary>
		/// <remarks>Selecting "Zoom In" from the menu will increment the document zoom by one step.</remarks>
		public bool IncludeZoomIn
		{
			get { return (bool)GetValue(IncludeZoomInProperty); }
			set { SetValue(IncludeZoomInProperty, value); }
		}

		/// <summary>IncludeZoomOut dependency property.</summary>
		/// <seealso cref="IncludeZoomOut"/>
		public static readonly DependencyProperty IncludeZoomOutProperty = DependencyProperty.Register(
			"IncludeZoomOut",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to include a "Zoom Out" entry in the Zoom menu.</summary>
		/// <remarks>Selecting "Zoom Out" from the menu will decrement the document zoom by one step.</remarks>
		public bool IncludeZoomOut
		{
			get { return (bool)GetValue(IncludeZoomOutProperty); }
			set { SetValue(IncludeZoomOutProperty, value); }
		}

		/// <summary>IncludeZoomBestFit dependency property.</summary>
		/// <seealso cref="IncludeZoomBestFit"/>
		public static readonly DependencyProperty IncludeZoomBestFitProperty = DependencyProperty.Register(
			"IncludeZoomBestFit",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to include a "Best Fit" entry in the Zoom menu.</summary>
		/// <remarks>Selecting "Best Fit" from the menu will size the zoom factor to fit the entire page inside the viewer.</remarks>
		public bool IncludeZoomBestFit
		{
			get { return (bool)GetValue(IncludeZoomBestFitProperty); }
			set { SetValue(IncludeZoomBestFitProperty, value); }
		}

		/// <summary>IncludeZoomPercentValues dependency property.</summary>
		/// <seealso cref="IncludeZoomPercentValues"/>
		public static readonly DependencyProperty IncludeZoomPercentValuesProperty = DependencyProperty.Register(
			"IncludeZoomPercentValues",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to include preselected zoom percent entries in the Zoom menu (based on the <see cref="ZoomPercentValues"/> property).</summary>
		public bool IncludeZoomPercentValues
		{
			get { return (bool)GetValue(IncludeZoomPercentValuesProperty); }
			set { SetValue(IncludeZoomPercentValuesProperty, value); }
		}

		/// <summary>ZoomInText dependency property.</summary>
		/// <seealso cref="ZoomInText"/>
		public static readonly DependencyProperty ZoomInTextProperty = DependencyProperty.Register(
			"ZoomInText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the "Zoom In" menu item.</summary>
		/// <remarks>Only used when the <see cref="IncludeZoomIn"/> property is set to True.</remarks>
		public string ZoomInText
		{
			get { return (string)GetValue(ZoomInTextProperty); }
			set { SetValue(ZoomInTextProperty, value); }
		}

		/// <summary>ZoomOutText dependency property.</summary>
		/// <seealso cref="ZoomOutText"/>
		public static readonly DependencyProperty ZoomOutTextProperty = DependencyProperty.Register(
			"ZoomOutText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the "Zoom Out" menu item.</summary>
		/// <remarks>Only used when the <see cref="IncludeZoomOut"/> property is set to True.</remarks>
		public string ZoomOutText
		{
			get { return (string)GetValue(ZoomOutTextProperty); }
			set { SetValue(ZoomOutTextProperty, value); }
		}

		/// <summary>ZoomBestFitText dependency property.</summary>
		/// <seealso cref="ZoomBestFitText"/>
		public static readonly DependencyProperty ZoomBestFitTextProperty = DependencyProperty.Register(
			"ZoomBestFitText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the "Best Fit" menu item.</summary>
		/// <remarks>Only used when the <see cref="IncludeZoomBestFit"/> property is set to True.</remarks>
		public string ZoomBestFitText
		{
			get { return (string)GetValue(ZoomBestFitTextProperty); }
			set { SetValue(ZoomBestFitTextProperty, value); }
		}

		/// <summary>ZoomPercentValues dependency property.</summary>
		/// <seealso cref="ZoomPercentValues"/>
		public static readonly DependencyProperty ZoomPercentValuesProperty = DependencyProperty.Register(
			"ZoomPercentValues",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata("25,50,100,200", ZoomItemDependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the list of preselected zoom percent entries included in the Zoom menu.</summary>
		/// <remarks>
		/// Only used when the <see cref="IncludeZoomPercentValues"/> property is set to True.  This property is essentially a
		/// comma-delimited list of integers that flow into the menu as zoom percent entries.
		/// </remarks>
		public string ZoomPercentValues
		{
			get { return (string)GetValue(ZoomPercentValuesProperty); }
			set { SetValue(ZoomPercentValuesProperty, value); }
		}

		/// <summary>CurrentZoomPercent dependency property.</summary>
		/// <seealso cref="CurrentZoomPercent"/>
		public static readonly DependencyProperty CurrentZoomPercentProperty = DependencyProperty.Register(
			"CurrentZoomPercent",
			typeof(double),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null));

		/// <summary>Gets the current zoom percent factor.</summary>
		/// <remarks>Check the <see cref="CurrentZoomIsBestFit"/> property before using this value.</remarks>
		public double CurrentZoomPercent
		{
			get { return (double)GetValue(CurrentZoomPercentProperty); }
			set { SetValue(CurrentZoomPercentProperty, value); }
		}

		/// <summary>CurrentZoomIsBestFit dependency property.</summary>
		/// <seealso cref="CurrentZoomIsBestFit"/>
		public static readonly DependencyProperty CurrentZoomIsBestFitProperty = DependencyProperty.Register(
			"CurrentZoomIsBestFit",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null));

		/// <summary>Gets whether the zoom factor is set to "Best Fit".</summary>
		/// <remarks>True if the zoom factor is set to "Best Fit", otherwise false.</remarks>
		public bool CurrentZoomIsBestFit
		{
			get { return (bool)GetValue(CurrentZoomIsBestFitProperty); }
			set { SetValue(CurrentZoomIsBestFitProperty, value); }
		}

		private static void ZoomItemDependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as RunModeControlPanel).PopulateZoomComboBox();
		}

		#endregion
		#region Language Properties

		/// <summary>ShowLanguageMenu dependency property.</summary>
		/// <seealso cref="ShowLanguageMenu"/>
		public static readonly DependencyProperty ShowLanguageMenuProperty = DependencyProperty.Register(
			"ShowLanguageMenu",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to show the Language label and combobox in the expanded display.</summary>
		public bool ShowLanguageMenu
		{
			get { return (bool)GetValue(ShowLanguageMenuProperty); }
			set { SetValue(ShowLanguageMenuProperty, value); }
		}

		/// <summary>LanguageLabelText dependency property.</summary>
		/// <seealso cref="LanguageLabelText"/>
		public static readonly DependencyProperty LanguageLabelTextProperty = DependencyProperty.Register(
			"LanguageLabelText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the Language label in the expanded display.</summary>
		public string LanguageLabelText
		{
			get { return (string)GetValue(LanguageLabelTextProperty); }
			set { SetValue(LanguageLabelTextProperty, value); }
		}

		/// <summary>CurrentLanguageName dependency property.</summary>
		/// <seealso cref="CurrentLanguageName"/>
		public static readonly DependencyProperty CurrentLanguageNameProperty = DependencyProperty.Register(
			"CurrentLanguageName",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null));

		/// <summary>Gets the current language culture name, such as "en-US".</summary>
		public string CurrentLanguageName
		{
			get { return (string)GetValue(CurrentLanguageNameProperty); }
			set { SetValue(CurrentLanguageNameProperty, value); }
		}

		/// <summary>CurrentLanguageNativeName dependency property.</summary>
		/// <seealso cref="CurrentLanguageNativeName"/>
		public static readonly DependencyProperty CurrentLanguageNativeNameProperty = DependencyProperty.Register(
			"CurrentLanguageNativeName",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null));

		/// <summary>Gets the current language culture native name, such as "English (United States)".</summary>
		/// <remarks>May contain non-Latin characters.</remarks>
		public string CurrentLanguageNativeName
		{
			get { return (string)GetValue(CurrentLanguageNativeNameProperty); }
			set { SetValue(CurrentLanguageNativeNameProperty, value); }
		}

		/// <summary>CurrentLanguageEnglishName dependency property.</summary>
		/// <seealso cref="CurrentLanguageEnglishName"/>
		public static readonly DependencyProperty CurrentLanguageEnglishNameProperty = DependencyProperty.Register(
			"CurrentLanguageEnglishName",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null));

		/// <summary>Gets the current language culture English name, such as "English (United States)".</summary>
		public string CurrentLanguageEnglishName
		{
			get { return (string)GetValue(CurrentLanguageEnglishNameProperty); }
			set { SetValue(CurrentLanguageEnglishNameProperty, value); }
		}

		#endregion
		#region Kiosk View Properties

		/// <summary>ShowKioskViewCheckBox dependency property.</summary>
		/// <seealso cref="ShowKioskViewCheckBox"/>
		public static readonly DependencyProperty ShowKioskViewCheckBoxProperty = DependencyProperty.Register(
			"ShowKioskViewCheckBox",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to show the Kiosk View check box in the expanded display.</summary>
		public bool ShowKioskViewCheckBox
		{
			get { return (bool)GetValue(ShowKioskViewCheckBoxProperty); }
			set { SetValue(ShowKioskViewCheckBoxProperty, value); }
		}

		/// <summary>KioskViewLabelText dependency property.</summary>
		/// <seealso cref="KioskViewLabelText"/>
		public static readonly DependencyProperty KioskViewLabelTextProperty = DependencyProperty.Register(
			"KioskViewLabelText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the Kiosk View check box in the expanded display.</summary>
		public string KioskViewLabelText
		{
			get { return (string)GetValue(KioskViewLabelTextProperty); }
			set { SetValue(KioskViewLabelTextProperty, value); }
		}

		/// <summary>IsKioskView dependency property.</summary>
		/// <seealso cref="IsKioskView"/>
		public static readonly DependencyProperty IsKioskViewProperty = DependencyProperty.Register(
			"IsKioskView",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null));

		/// <summary>[Required] Gets or sets a value indicating whether kiosk mode is enabled.</summary>
		public bool IsKioskView
		{
			get { return (bool)GetValue(IsKioskViewProperty); }
			set { SetValue(IsKioskViewProperty, value); }
		}

		#endregion
		#region Logout and Exit Properties

		/// <summary>ShowLogoutButton dependency property.</summary>
		/// <seealso cref="ShowLogoutButton"/>
		public static readonly DependencyProperty ShowLogoutButtonProperty = DependencyProperty.Register(
			"ShowLogoutButton",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to show the Logout button in the expanded display.</summary>
		public bool ShowLogoutButton
		{
			get { return (bool)GetValue(ShowLogoutButtonProperty); }
			set { SetValue(ShowLogoutButtonProperty, value); }
		}

		/// <summary>ShowExitButton dependency property.</summary>
		/// <seealso cref="ShowExitButton"/>
		public static readonly DependencyProperty ShowExitButtonProperty = DependencyProperty.Register(
			"ShowExitButton",
			typeof(bool),
			typeof(RunModeControlPanel),
			new PropertyMetadata(true, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets whether to show the Exit button in the expanded display.</summary>
		public bool ShowExitButton
		{
			get { return (bool)GetValue(ShowExitButtonProperty); }
			set { SetValue(ShowExitButtonProperty, value); }
		}

		/// <summary>LogoutLabelText dependency property.</summary>
		/// <seealso cref="LogoutLabelText"/>
		public static readonly DependencyProperty LogoutLabelTextProperty = DependencyProperty.Register(
			"LogoutLabelText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the Logout button in the expanded display.</summary>
		public string LogoutLabelText
		{
			get { return (string)GetValue(LogoutLabelTextProperty); }
			set { SetValue(LogoutLabelTextProperty, value); }
		}

		/// <summary>ExitLabelText dependency property.</summary>
		/// <seealso cref="ExitLabelText"/>
		public static readonly DependencyProperty ExitLabelTextProperty = DependencyProperty.Register(
			"ExitLabelText",
			typeof(string),
			typeof(RunModeControlPanel),
			new PropertyMetadata(null, DependencyProperty_Changed));

		/// <summary>[Required] Gets or sets the literal text to display in the Exit button in the expanded display.</summary>
		public string ExitLabelText
		{
			get { return (string)GetValue(ExitLabelTextProperty); }
			set { SetValue(ExitLabelTextProperty, value); }
		}

		/// <summary>PromptToConfirmLogout dependency property.</summary>
		/// <seealso cref="PromptToConfirmLogout"/>
		public static readonly DependencyProperty PromptToConfirmLogoutProperty = DependencyProperty.Register(
			"PromptToConfirmLogout",
			typeof(LogoutConfirmationPrompt),
			typeof(RunModeControlPanel),
			new PropertyMetadata(LogoutConfirmationPrompt.WhenDraft));

		/// <summary>Gets or sets whether to display a prompt before logging out or exiting the document.</summary>
		public LogoutConfirmationPrompt PromptToConfirmLogout
		{
			get { return (LogoutConfirmationPrompt)GetValue(PromptToConfirmLogoutProperty); }
			set { SetValue(PromptToConfirmLogoutProperty, value); }
		}

		#endregion
		#region Font Properties

		/// <summary>
		/// Private mirror of FontFamily, bound in OnApplyTemplate, so that a font change reaches
		/// FontSourceDependencyProperty_Changed and the combo box widths are measured again.
		/// </summary>
		private static readonly DependencyProperty FontFamilySourceProperty = DependencyProperty.Register(
			"FontFamilySource",
			typeof(FontFamily),
			typeof(RunModeControlPanel),
			new PropertyMetadata(new FontFamily("Georgia"), FontSourceDependencyProperty_Changed));

		private FontFamily FontFamilySource
		{
			get { return (FontFamily)GetValue(FontFamilySourceProperty); }
			set { SetValue(FontFamilySourceProperty, value); }
		}

		private static readonly DependencyProperty FontSizeSourceProperty = DependencyProperty.Register(
			"FontSizeSource",
			typeof(double),
			typeof(RunModeControlPanel),
			new PropertyMetadata(0.0, FontSourceDependencyProperty_Changed));

		private double FontSizeSource
		{
			get { return (double)GetValue(FontSizeSourceProperty); }
			set { SetValue(FontSizeSourceProperty, value); }
		}

		private static readonly DependencyProperty FontStyleSourceProperty = DependencyProperty.Register(
			"FontStyleSource",
			typeof(FontStyle),
			typeof(RunModeControlPanel),
			new PropertyMetadata(FontStyles.Normal, FontSourceDependencyProperty_Changed));

		private FontStyle FontStyleSource
		{
			get { return (FontStyle)GetValue(FontStyleSourceProperty); }
			set { SetValue(FontStyleSourceProperty, value); }
		}

		private static readonly DependencyProperty FontWeightSourceProperty = DependencyProperty.Register(
			"FontWeightSource",
			typeof(FontWeight),
			typeof(RunModeControlPanel),
			new PropertyMetadata(FontWeights.Normal, FontSourceDependencyProperty_Changed));

		private FontWeight FontWeightSource
		{
			get { return (FontWeight)GetValue(FontWeightSourceProperty); }
			set { SetValue(FontWeightSourceProperty, value); }
		}

		/// <summary>
		/// Shared change callback for the four font mirrors; any font change triggers a fresh width
		/// measurement.
		/// </summary>
		private static void FontSourceDependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as RunModeControlPanel).UpdateComboBoxWidths();
		}

		private Grid ControlPanelGrid;
		private TextBlock ZoomLabel;
		private ComboBox ZoomComboBox;
		private TextBlock LanguageLabel;
		private ComboBox LanguageComboBox;
		private TextBlock LanguageHiddenTextBlock;
		private CheckBox KioskViewCheckBox;
		private Button LogoutButton;
		private Button ExitButton;
		private ScriptExpression m_IsKioskViewScriptExpression;
		/// <summary>
		/// Reused off-screen text block for measuring item text. It is added to the grid only for
		/// the duration of a measurement.
		/// </summary>
		private TextBlock tempTextBlock;
		private DispatcherTimer m_UpdateGridSizeTimer;
		private SizeAnimation m_AutoSizeAnimation;
		private IApplication m_HostingApplication;
		private IPageElement m_HostingElement;
		/// <summary>
		/// While set, selection changes on the language combo box come from the host or from setup,
		/// and are not sent back to the host as commands. This stops a feedback loop.
		/// </summary>
		private bool m_SuspendLanguageChangeRequests;
		/// <summary>
		/// While set, selection changes on the zoom combo box are not sent to the host as zoom
		/// commands. It is set while the menu is rebuilt and while it follows a host zoom change.
		/// </summary>
		private bool m_SuspendZoomChangeRequests;
		private string m_InitializationString;
		private bool m_InitializationComplete;
		private ReadOnlyObservableCollection<CultureInfo> m_AvailableCultures;
		/// <summary>
		/// The text before the first comma of the assembly full name, which is the simple assembly
		/// name.
		/// </summary>
		private static readonly string AssemblyShortName = typeof(RunModeControlPanel).Assembly.FullName.Split(',')[0];

		#endregion

		#region OnApplyTemplate

		/// <summary>
		/// Fetches the template parts and wires their events. Every part found here is used later
		/// without a null check, so the template must supply all of them under these names.
		/// </summary>
		public override void OnApplyTemplate()
		{
			ControlPanelGrid = GetTemplateChild("RunModeControlPanelGrid") as Grid;
			ZoomLabel = GetTemplateChild("RunModeControlPanelZoomLabel") as TextBlock;
			ZoomComboBox = GetTemplateChild("RunModeControlPanelZoomComboBox") as ComboBox;
			LanguageLabel = GetTemplateChild("RunModeControlPanelLanguageLabel") as TextBlock;
			LanguageComboBox = GetTemplateChild("RunModeControlPanelLanguageComboBox") as ComboBox;
			KioskViewCheckBox = GetTemplateChild("RunModeControlPanelKioskViewCheckBox") as CheckBox;
			LogoutButton = GetTemplateChild("RunModeControlPanelLogoutButton") as Button;
			ExitButton = GetTemplateChild("RunModeControlPanelExitButton") as Button;
			LanguageHiddenTextBlock = GetTemplateChild("RunModeControlPanelLanguageHiddenTextBlock") as TextBlock;

			//
			// Bind the font properties of this control to their source counterparts so that a font change
			// updates the combo box widths.
			//

			Binding fontFamilyBinding = new Binding("FontFamily");
			fontFamilyBinding.Source = this;
			BindingOperations.SetBinding(this, FontFamilySourceProperty, fontFamilyBinding);

			Binding fontSizeBinding = new Binding("FontSize");
			fontSizeBinding.Source = this;
			BindingOperations.SetBinding(this, FontSizeSourceProperty, fontSizeBinding);

			Binding fontStyleBinding = new Binding("FontStyle");
			fontStyleBinding.Source = this;
			BindingOperations.SetBinding(this, FontStyleSourceProperty, fontStyleBinding);

			Binding fontWeightBinding = new Binding("FontWeight");
			fontWeightBinding.Source = this;
			BindingOperations.SetBinding(this, FontWeightSourceProperty, fontWeightBinding);

			// Script expression named IsKioskView. UpdateStates reads its Result to set the kiosk
			// check box state.
			m_IsKioskViewScriptExpression = ScriptHelper.CreateScript(
				this,
				"IsKioskView",
				"VAL(\"WV.IsKioskView\");",
				true);

			LanguageComboBox.Loaded += LanguageComboBox_Loaded;
			LanguageComboBox.SelectionChanged += LanguageComboBox_SelectionChanged;
			ZoomComboBox.Loaded += ZoomComboBox_Loaded;
			ZoomComboBox.SelectionChanged += ZoomComboBox_SelectionChanged;
			KioskViewCheckBox.Click += KioskViewCheckBox_Click;
			LogoutButton.Click += LogoutButton_Click;
			ExitButton.Click += ExitButton_Click;
			ControlPanelGrid.MouseLeftButtonUp += ControlPanelIcon_MouseUp;
			ControlPanelGrid.MouseRightButtonUp += ControlPanelIcon_MouseUp;
		}

		/// <summary>
		/// Sizes both combo boxes to the widest text either one holds, plus 30. The width comes
		/// from zoom option texts and culture names. It returns early until both combo boxes exist
		/// and have items. It always ends by calling UpdateStates.
		/// </summary>
		private void UpdateComboBoxWidths()
		{
			if (ZoomComboBox == null || LanguageComboBox == null || ZoomComboBox.Items.Count <= 0 || LanguageComboBox.Items.Count <= 0)
				return;

			if (tempTextBlock == null)
				tempTextBlock = new TextBlock();

			tempTextBlock.FontFamily = FontFamily;
			tempTextBlock.FontSize = FontSize;
			tempTextBlock.FontStyle = FontStyle;
			tempTextBlock.FontWeight = FontWeight;

			tempTextBlock.Visibility = Visibility.Visible;
			// Add the block to the grid before measuring, so it is measured inside the visual
			// tree.
			ControlPanelGrid.Children.Add(tempTextBlock);

			Size labelSize = Size.Empty;
			foreach (ZoomOption option in ZoomComboBox.Items)
			{
				tempTextBlock.Text = option.Text;
				// Measure with no size limit to get the natural width and height of each item's
				// text.
				tempTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				if (tempTextBlock.DesiredSize.Width > labelSize.Width)
					labelSize.Width = tempTextBlock.DesiredSize.Width;
				if (tempTextBlock.DesiredSize.Height > labelSize.Height)
					labelSize.Height = tempTextBlock.DesiredSize.Height;
			}

			// The language combo box items are measured by culture name, such as "en-US". The
			// hidden text block is sized from the widest of these.
			Size hiddenLabelSize = Size.Empty;
			foreach (CultureInfo culture in LanguageComboBox.Items)
			{
				tempTextBlock.Text = culture.Name;
				tempTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				if (tempTextBlock.DesiredSize.Width > hiddenLabelSize.Width)
					hiddenLabelSize.Width = tempTextBlock.DesiredSize.Width;
				if (tempTextBlock.DesiredSize.Height > hiddenLabelSize.Height)
					hiddenLabelSize.Height = tempTextBlock.DesiredSize.Height;
			}

			// Take the measuring text block off the panel again.
			ControlPanelGrid.Children.Remove(tempTextBlock);

			// Widths are set only when both measurements produced a size. For example, with widths
			// of 60 and 40, both combo boxes become 90 wide.
			if (!labelSize.IsEmpty && !hiddenLabelSize.IsEmpty)
			{
				ZoomComboBox.Width = Math.Max(labelSize.Width, hiddenLabelSize.Width) + 30;
				LanguageComboBox.Width = ZoomComboBox.Width;
				LanguageHiddenTextBlock.Width = hiddenLabelSize.Width;
			}

			UpdateStates();
		}

		/// <summary>
		/// Copies host state and property values onto the template parts, then schedules a resize.
		/// It does nothing until initialization is complete, because it reads the host and template
		/// parts without null checks.
		/// </summary>
		private void UpdateStates()
		{
			if (!m_InitializationComplete)
				return;

			CurrentZoomPercent = m_HostingApplication.CurrentZoom.Percent;
			CurrentZoomIsBestFit = m_HostingApplication.CurrentZoom.IsBestFit;
			CurrentLanguageName = m_HostingApplication.CurrentUICulture.Name;
			CurrentLanguageNativeName = m_HostingApplication.CurrentUICulture.NativeName;
			CurrentLanguageEnglishName = m_HostingApplication.CurrentUICulture.EnglishName;

			KioskViewCheckBox.IsChecked = Convert.ToBoolean(m_IsKioskViewScriptExpression.Result);
			// A null IsChecked counts as not kiosk.
			IsKioskView = KioskViewCheckBox.IsChecked.HasValue ? KioskViewCheckBox.IsChecked.Value : false;

			ZoomLabel.Text = ZoomLabelText;
			LanguageLabel.Text = LanguageLabelText;
			KioskViewCheckBox.Content = KioskViewLabelText;
			LogoutButton.Content = LogoutLabelText;
			ExitButton.Content = ExitLabelText;

			Visibility visibility1;
			// Each item shows only when the panel is expanded and its own Show flag is set. When
			// collapsed, every item is hidden.
			ZoomLabel.Visibility = visibility1 = ShowControlPanel && ShowZoomMenu ? Visibility.Visible : Visibility.Collapsed;
			ZoomComboBox.Visibility = visibility1;
			Visibility visibility2;
			LanguageLabel.Visibility = visibility2 = ShowControlPanel && ShowLanguageMenu ? Visibility.Visible : Visibility.Collapsed;
			LanguageComboBox.Visibility = visibility2;
			KioskViewCheckBox.Visibility = ShowControlPanel && ShowKioskViewCheckBox ? Visibility.Visible : Visibility.Collapsed;
			LogoutButton.Visibility = ShowControlPanel && ShowLogoutButton ? Visibility.Visible : Visibility.Collapsed;
			ExitButton.Visibility = ShowControlPanel && ShowExitButton ? Visibility.Visible : Visibility.Collapsed;

			// The zoom combo box is enabled by the permission for COMMAND_Zoom100, which stands in
			// for all zoom commands.
			ZoomComboBox.IsEnabled = m_HostingApplication.IsCommandPermitted(this, new CommandRequestedEventArgs("COMMAND_Zoom100", null));
			LanguageComboBox.IsEnabled = m_HostingApplication.IsCommandPermitted(this, new CommandRequestedEventArgs("COMMAND_ChangeLanguage", null));
			KioskViewCheckBox.IsEnabled = m_HostingApplication.IsCommandPermitted(this, new CommandRequestedEventArgs("COMMAND_ToggleKioskView", null));
			LogoutButton.IsEnabled = m_HostingApplication.IsCommandPermitted(this, new CommandRequestedEventArgs("COMMAND_SecurityLogout", null));
			ExitButton.IsEnabled = m_HostingApplication.IsCommandPermitted(this, new CommandRequestedEventArgs("COMMAND_Exit", null));

			// A collapsed panel gets a transparent background.
			ControlPanelGrid.Background = new SolidColorBrush(ShowControlPanel ? BackgroundColor : Colors.Transparent);

			// Top margins of 15 separate groups, and a margin of 2 is used when nothing sits
			// above. The exit button takes the larger gap only when the logout button is hidden.
			bool menusVisible = ZoomComboBox.Visibility == Visibility.Visible || LanguageComboBox.Visibility == Visibility.Visible;
			bool upperItemsVisible = menusVisible || KioskViewCheckBox.Visibility == Visibility.Visible;
			KioskViewCheckBox.Margin = new Thickness(KioskViewCheckBox.Margin.Left, menusVisible ? 15.0 : 2.0, KioskViewCheckBox.Margin.Right, KioskViewCheckBox.Margin.Bottom);
			LogoutButton.Margin = new Thickness(LogoutButton.Margin.Left, upperItemsVisible ? 15.0 : 2.0, LogoutButton.Margin.Right, LogoutButton.Margin.Bottom);
			ExitButton.Margin = new Thickness(ExitButton.Margin.Left, upperItemsVisible && LogoutButton.Visibility == Visibility.Collapsed ? 15.0 : 2.0, ExitButton.Margin.Right, ExitButton.Margin.Bottom);

			// A negative duration is clamped to zero before the timer interval and animation are
			// derived from it.
			if (SizeAnimationDuration < 0.0)
				SizeAnimationDuration = 0.0;

			StartUpdateGridSizeCallback();
		}

		/// <summary>
		/// Runs the resize after a delay, and restarts the delay on each call so that a burst of
		/// updates resizes only once. The interval is fixed when the timer is created. For example,
		/// a duration of 0.5 s gives 550 ms, and a later duration change does not alter it.
		/// </summary>
		private void StartUpdateGridSizeCallback()
		{
			if (m_UpdateGridSizeTimer != null)
			{
				m_UpdateGridSizeTimer.Stop();
				m_UpdateGridSizeTimer.Start();
			}
			else
			{
				m_UpdateGridSizeTimer = new DispatcherTimer();

				TimeSpan timerInterval = new TimeSpan(0, 0, 0, 0, Convert.ToInt32((SizeAnimationDuration * 1000) + 50));
				m_UpdateGridSizeTimer.Interval = timerInterval;
				m_UpdateGridSizeTimer.Tick += UpdateGridSize_Tick;
				m_UpdateGridSizeTimer.Start();
			}
		}

		private void UpdateGridSize_Tick(object sender, EventArgs e)
		{
			UpdateGridSize();
		}

		/// <summary>
		/// Skips resizing until the host element reports a positive content size. When AutoSize is
		/// on, the element fits the grid's natural size, plus the element's chrome, and is never
		/// smaller than CollapsedSize.
		/// </summary>
		private void UpdateGridSize()
		{
			if (m_InitializationComplete && m_HostingElement != null && m_HostingElement.PageElementContentSize.Width > 0 && m_HostingElement.PageElementContentSize.Height > 0)
			{
				if (AutoSize)
				{
					if (ShowControlPanel)
					{
						ControlPanelGrid.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

						// The chrome is the gap between the element size and its content size. For
						// example, an element 220 wide with content 200 wide adds 20 to the grid
						// width.
						double newWidth = ControlPanelGrid.DesiredSize.Width + (m_HostingElement.PageElementSize.Width - m_HostingElement.PageElementContentSize.Width);
						double newHeight = ControlPanelGrid.DesiredSize.Height + (m_HostingElement.PageElementSize.Height - m_HostingElement.PageElementContentSize.Height);
						Size newSize = new Size(newWidth, newHeight);

						if (newSize.Width < CollapsedSize.Width)
							newSize.Width = CollapsedSize.Width;

						if (newSize.Height < CollapsedSize.Height)
							newSize.Height = CollapsedSize.Height;

						AnimatePageElementSize(newSize);
					}
					else
						AnimatePageElementSize(CollapsedSize);
				}
				else
				{
					ControlPanelGrid.InvalidateMeasure();
					ControlPanelGrid.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// The change is measured relative to the current size. For example, going from 200 to 203
		/// is 1.5%, which does not animate. Going from 200 to 210 is 5%, which does. A zero current
		/// size divides by zero and gives Infinity or NaN.
		/// </summary>
		private void AnimatePageElementSize(Size newSize)
		{
			double deltaWidthInPercentage = Math.Abs(newSize.Width - m_HostingElement.PageElementSize.Width) / m_HostingElement.PageElementSize.Width;
			double deltaHeightInPercentage = Math.Abs(newSize.Height - m_HostingElement.PageElementSize.Height) / m_HostingElement.PageElementSize.Height;

			// Check if the difference is greater than 2% so that we don't animate vanishingly tiny changes in size. Over
			// the durations used by this control, a 2% difference is typically very small so we shouldn't be losing any
			// value from skipping them.
			if (deltaWidthInPercentage > 0.02 || deltaHeightInPercentage > 0.02)
			{
				TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(SizeAnimationDuration * 1000));

				// A single animation instance is reused. The running one is stopped before new
				// targets are set.
				if (m_AutoSizeAnimation == null)
					m_AutoSizeAnimation = new SizeAnimation(newSize.Width, newSize.Height, timeSpan);
				else
				{
					m_AutoSizeAnimation.Stop();
					m_AutoSizeAnimation.Width = newSize.Width;
					m_AutoSizeAnimation.Height = newSize.Height;
				}

				m_AutoSizeAnimation.Apply(m_HostingElement as FrameworkElement);
			}
		}

		/// <summary>
		/// The state is refreshed before RunModeChanged fires, so listeners see the updated panel.
		/// </summary>
		private void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
		{
			UpdateStates();

			FireRunModeChanged(e.EditorMode == EditorModes.Run, e.IsKioskView);
		}

		private void HostingApplication_UICultureChanged(object sender, CultureEventArgs e)
		{
			m_SuspendLanguageChangeRequests = true;

			// A culture that is not in the list clears the current selection. When nothing is
			// selected yet, the culture is assigned directly.
			if (LanguageComboBox.SelectedItem != null && !LanguageComboBox.Items.Contains(e.CultureInfo))
				LanguageComboBox.SelectedItem = null;
			else
				LanguageComboBox.SelectedItem = e.CultureInfo;

			m_SuspendLanguageChangeRequests = false;

			UpdateStates();

			FireCultureChanged(e.CultureInfo);
		}

		/// <summary>
		/// Follows a host zoom change by selecting the option whose text matches. Best Fit is
		/// matched by ZoomBestFitText. If nothing matches, the selection is cleared, and no command
		/// is sent back.
		/// </summary>
		private void HostingApplication_ZoomChanged(object sender, ZoomEventArgs e)
		{
			m_SuspendZoomChangeRequests = true;

			string zoomLabel = e.Text;

			if (e.IsBestFit)
				zoomLabel = ZoomBestFitText;

			bool match = false;
			foreach (ZoomOption option in ZoomComboBox.Items)
			{
				if (option.Text == zoomLabel)
				{
					ZoomComboBox.SelectedItem = option;
					match = true;
					break;
				}
			}

			if (!match)
				ZoomComboBox.SelectedItem = null;

			m_SuspendZoomChangeRequests = false;

			UpdateStates();
		}

		#endregion

		#region Animation Classes

		/// <summary>Base class for all animations.</summary>
		public abstract class AnimationBase
		{
			#region AnimationCompleted Event

			public event EventHandler AnimationCompleted;
			protected virtual void OnAnimationCompleted(EventArgs e)
			{
				if (AnimationCompleted != null)
					AnimationCompleted(this, e);
			}

			#endregion

			#region Apply

			/// <summary>
			/// The key under which the storyboard is cached in the element resources. One
			/// storyboard is kept per animation type and element.
			/// </summary>
			protected virtual string ResourceKey
			{
				get { return GetType().FullName; }
			}

			/// <summary>Applies the animation effect to the specified element.</summary>
			/// <param name="element">The element to animate.</param>
			public virtual void Apply(FrameworkElement element)
			{
				if (element == null)
					throw new ArgumentNullException("element");

				Storyboard storyboard = null;
				// The first Apply builds the storyboard, caches it and targets it at the element.
				// Later calls pause the cached one and retarget its values.
				if (!element.Resources.Contains(ResourceKey))
				{
					storyboard = CreateStoryboard();
					element.Resources.Add(ResourceKey, storyboard);

					// Set target on all the animations.
					foreach (var animation in storyboard.Children)
						Storyboard.SetTarget(animation, element);
				}
				else
				{
					storyboard = element.Resources[ResourceKey] as Storyboard;
					storyboard.Pause();
				}

				ApplyValues(storyboard);

				storyboard.Completed += OnStoryboardCompleted;
				storyboard.Begin();

				m_RunningStoryboard = storyboard;
			}

			protected abstract Storyboard CreateStoryboard();
			protected abstract void ApplyValues(Storyboard storyboard);

			#endregion
			#region Stop

			/// <summary>Stop the running animation if it has been applied already.</summary>
			public void Stop()
			{
				// Stops only an active storyboard. A completed storyboard has already been
				// released in OnStoryboardCompleted.
				if (m_RunningStoryboard != null && m_RunningStoryboard.GetCurrentState() == ClockState.Active)
					m_RunningStoryboard.Stop();
			}

			#endregion

			#region OnStoryboardCompleted

			/// <summary>
			/// Raises AnimationCompleted, then unhooks the handler. Without this, Apply would add
			/// another Completed subscription each time.
			/// </summary>
			protected virtual void OnStoryboardCompleted(object sender, EventArgs e)
			{
				OnAnimationCompleted(EventArgs.Empty);

				if (m_RunningStoryboard != null)
				{
					m_RunningStoryboard.Completed -= OnStoryboardCompleted;
					m_RunningStoryboard = null;
				}
			}

			private Storyboard m_RunningStoryboard;

			#endregion
		}

		/// <summary>Implements a simple width/height resizing animation.</summary>
		public partial class SizeAnimation : AnimationBase
		{
			public static TimeSpan DefaultDuration = TimeSpan.FromMilliseconds(750);

			private double m_width;
			private double m_height;
			private TimeSpan m_duration;

			public SizeAnimation(double width, double height, TimeSpan duration)
			{
				m_width = width;
				m_height = height;
				m_duration = duration;
			}

			#region Properties

			public double Width
			{
				get { return m_width; }
				set { m_width = value; }
			}

			public double Height
			{
				get { return m_height; }
				set { m_height = value; }
			}

			public TimeSpan Duration
			{
				get { return m_duration; }
				set { m_duration = value; }
			}

			#endregion

			#region CreateStoryboard

			/// <summary>
			/// Builds one single-keyframe spline animation each for Width and Height. ApplyValues
			/// relies on Width being at index 0 and Height at index 1.
			/// </summary>
			protected override Storyboard CreateStoryboard()
			{
				Storyboard storyboard = new Storyboard();

				// Width animation.
				DoubleAnimationUsingKeyFrames widthAnimation = new DoubleAnimationUsingKeyFrames();
				widthAnimation.KeyFrames.Add(new SplineDoubleKeyFrame()
				{
					KeySpline = new KeySpline()
					{
						ControlPoint1 = new Point(0.528, 0.0),
						ControlPoint2 = new Point(0.142, 0.847),
					},
				});
				Storyboard.SetTargetProperty(widthAnimation, new PropertyPath("(FrameworkElement.Width)"));
				storyboard.Children.Add(widthAnimation);

				// Height animation.
				DoubleAnimationUsingKeyFrames heightAnimation = new DoubleAnimationUsingKeyFrames();
				heightAnimation.KeyFrames.Add(new SplineDoubleKeyFrame()
				{
					KeySpline = new KeySpline()
					{
						ControlPoint1 = new Point(0.528, 0.0),
						ControlPoint2 = new Point(0.142, 0.847),
					},
				});
				Storyboard.SetTargetProperty(heightAnimation, new PropertyPath("(FrameworkElement.Height)"));
				storyboard.Children.Add(heightAnimation);

				return storyboard;
			}

			/// <summary>
			/// Sets each keyframe's target value and end time. Both dimensions finish together
			/// after Duration.
			/// </summary>
			protected override void ApplyValues(Storyboard storyboard)
			{
				if (storyboard == null)
					throw new ArgumentNullException("storyboard");

				// Width.
				DoubleAnimationUsingKeyFrames widthAnimation = storyboard.Children[0] as DoubleAnimationUsingKeyFrames;
				widthAnimation.KeyFrames[0].Value = Width;
				widthAnimation.KeyFrames[0].KeyTime = KeyTime.FromTimeSpan(Duration);

				// Height.
				DoubleAnimationUsingKeyFrames heightAnimation = storyboard.Children[1] as DoubleAnimationUsingKeyFrames;
				heightAnimation.KeyFrames[0].Value = Height;
				heightAnimation.KeyFrames[0].KeyTime = KeyTime.FromTimeSpan(Duration);
			}

			#endregion
		}

		/// <summary>
		/// One zoom menu entry. Its Text is also what HostingApplication_ZoomChanged matches
		/// against.
		/// </summary>
		private class ZoomOption
		{
			public string Text { get; set; }
			public string CommandName { get; set; }
			public object CommandParameter { get; set; }

			public override string ToString()
			{
				return Text;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Shared callback for most display properties. An AutoSize change also refreshes the host
		/// grab handles, because resizability follows AutoSize. That call needs the hosting element
		/// to be set.
		/// </summary>
		private static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			RunModeControlPanel instance = sender as RunModeControlPanel;

			if (e.Property == AutoSizeProperty)
			{
				if (e.OldValue != e.NewValue)
					instance.m_HostingElement.RefreshPageElementGrabHandles();
			}

			instance.UpdateStates();
		}

		/// <summary>
		/// Fills the language list with the host's specific cultures, sorted by name and with
		/// neutral cultures filtered out, then selects the current culture without sending a
		/// command back.
		/// </summary>
		private void LanguageComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			m_SuspendLanguageChangeRequests = true;

			m_AvailableCultures = m_HostingApplication.AvailableCultures;

			CollectionViewSource cultureItemSource = new CollectionViewSource();
			cultureItemSource.Source = m_AvailableCultures;
			cultureItemSource.View.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
			cultureItemSource.View.Filter = c => c is CultureInfo ? ((CultureInfo)c).IsNeutralCulture == false : false;

			LanguageComboBox.ItemsSource = cultureItemSource.View;

			m_SuspendLanguageChangeRequests = true;
			UpdateComboBoxWidths();

			HostingApplication_UICultureChanged(this, new CultureEventArgs(m_HostingApplication.CurrentUICulture));
		}

		private void LanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			CultureInfo culture;
			if (!m_SuspendLanguageChangeRequests && e.AddedItems.Count > 0 && (culture = e.AddedItems[0] as CultureInfo) != null)
			{
				// Defer the request so that this event handler can return first.
				StaticDispatcher.BeginInvoke(() => m_HostingApplication.RequestCommand(this, new CommandRequestedEventArgs("COMMAND_ChangeLanguage", culture)));
			}
		}

		private void ZoomComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			PopulateZoomComboBox();
			HostingApplication_ZoomChanged(this, m_HostingApplication.CurrentZoom);
		}

		/// <summary>
		/// Rebuilds the zoom menu in this order: In, Out, Best Fit, then the percent values.
		/// Entries that are not integers, or are zero or less, are skipped. For example,
		/// "25,abc,-5,150" yields 25% and 150%.
		/// </summary>
		private void PopulateZoomComboBox()
		{
			if (ZoomComboBox == null)
				return;

			m_SuspendZoomChangeRequests = true;

			ZoomComboBox.Items.Clear();

			if (IncludeZoomIn)
				ZoomComboBox.Items.Add(new ZoomOption { Text = ZoomInText, CommandName = "COMMAND_ZoomIn" });

			if (IncludeZoomOut)
				ZoomComboBox.Items.Add(new ZoomOption { Text = ZoomOutText, CommandName = "COMMAND_ZoomOut" });

			if (IncludeZoomBestFit)
				ZoomComboBox.Items.Add(new ZoomOption { Text = ZoomBestFitText, CommandName = "COMMAND_ZoomBestFit" });

			if (IncludeZoomPercentValues)
			{
				string[] zoomValueList = ZoomPercentValues.Split(',');
				for (int i = 0; i < zoomValueList.Length; i++)
				{
					string zoomValue = zoomValueList[i];
					int zoomValueAsInteger;
					if (!Int32.TryParse(zoomValue, out zoomValueAsInteger))
						continue;

					// The parameter is a fraction. For example, 150 gives 1.5, which is shown as
					// "150%".
					if (zoomValueAsInteger > 0)
						ZoomComboBox.Items.Add(new ZoomOption { Text = String.Format("{0:0%}", zoomValueAsInteger / 100d), CommandName = "COMMAND_ZoomPercent", CommandParameter = (zoomValueAsInteger / 100d) });
				}
			}

			m_SuspendZoomChangeRequests = false;

			UpdateComboBoxWidths();
			UpdateStates();
		}

		private void ZoomComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ZoomOption zoomOption;
			if (!m_SuspendZoomChangeRequests && e.AddedItems.Count > 0 && (zoomOption = e.AddedItems[0] as ZoomOption) != null)
			{
				// Defer the request so that this event handler can return first.
				StaticDispatcher.BeginInvoke(() => m_HostingApplication.RequestCommand(this, new CommandRequestedEventArgs(zoomOption.CommandName, zoomOption.CommandParameter)));
			}
		}

		private void KioskViewCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// Sends the check state after the click has toggled it. The host decides the result,
			// and the box is resynced from the script in UpdateStates.
			StaticDispatcher.BeginInvoke(() => m_HostingApplication.RequestCommand(this, new CommandRequestedEventArgs("COMMAND_ToggleKioskView", KioskViewCheckBox.IsChecked)));
		}

		private void LogoutButton_Click(object sender, RoutedEventArgs e)
		{
			StaticDispatcher.BeginInvoke(() => m_HostingApplication.RequestCommand(this, new CommandRequestedEventArgs("COMMAND_SecurityLogout", PromptToConfirmLogout)));
		}

		private void ExitButton_Click(object sender, RoutedEventArgs e)
		{
			StaticDispatcher.BeginInvoke(() => m_HostingApplication.RequestCommand(this, new CommandRequestedEventArgs("COMMAND_Exit", PromptToConfirmLogout)));
		}

		/// <summary>
		/// Any left or right click on the grid toggles between the expanded and collapsed display.
		/// </summary>
		private void ControlPanelIcon_MouseUp(object sender, MouseButtonEventArgs e)
		{
			ShowControlPanel = !ShowControlPanel;

			UpdateStates();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (m_HostingApplication != null)
			{
				m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
				m_HostingApplication.UICultureChanged -= HostingApplication_UICultureChanged;
				m_HostingApplication.ZoomChanged -= HostingApplication_ZoomChanged;
			}

			if (m_IsKioskViewScriptExpression != null)
				m_IsKioskViewScriptExpression.Dispose();

			if (m_UpdateGridSizeTimer != null)
			{
				m_UpdateGridSizeTimer.Stop();
				m_UpdateGridSizeTimer.Tick -= UpdateGridSize_Tick;
			}
		}

		#endregion

	}
}
