using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls.Helpers;

namespace Valrotia.DataHubWebView.Controls
{
	///<summary>
	/// The DHSymbol control displays a data driacum symbol (aka animated graphic) on a DataHubWebView page
	///</summary>
	///
	public partial class DHSymbol : ToggleButton,
		IControlInitialization,
		IControlSupportedBehavior,
		IHostAware,
		IDisposable
	{

		#region fields

		private XamlStyleFile m_ControlTemplateFile;
		private IDictionary<string, ObservableCollection<XamlElementBinding>> m_XamlElementBindings;
		/// <summary>
		/// Together with m_InitializationComplete and m_ProcessedInitializationString, this records
		/// how far initialization has progressed. Clearing these flags out of order can make a step
		/// run twice or be skipped.
		/// </summary>
		private bool m_HaveTablesBeenInitialized;
		private string m_ProcessedInitializationString;
		private bool m_InitializationComplete;
		private List<Storyboard> m_Storyboards;
		/// <summary>
		/// This map records, for each animation timeline, which element it animates, so a
		/// storyboard can be re-pointed after it is rebuilt.
		/// </summary>
		private IDictionary<Timeline, UIElement> m_AnimationTargets;
		private TextBlock SymbolPlaceholderTitleTextBlock;
		private TextBlock SymbolPlaceholderTextBlock;

		private bool m_SupportsBaseColor;
		private bool m_SupportsAccentColor1;
		private bool m_SupportsAccentColor2;
		private bool m_SupportsShadowColor;
		private bool m_SupportsGlassiness;
		private bool m_SupportsConditionColor;
		private bool m_SupportsConditionColorOpacity;
		private bool m_SupportsConditionText;
		private bool m_SupportsBlink;
		private bool m_SupportsRotation;
		private bool m_SupportsMove;
		private bool m_SupportsProgress;
		private bool m_SupportsProgressColor;
		/// <summary>
		/// This works with m_SymbolNeedsUpgradeFromBeta: once set, it records that the upgrade
		/// check has run for this control.
		/// </summary>
		private bool m_AlreadyCheckedForSymbolVersionUpgrade;
		/// <summary>
		/// This is a nullable bool, so null is a separate state from false; tests must handle all
		/// three values.
		/// </summary>
		private bool? m_SymbolNeedsUpgradeFromBeta;
		private bool m_LoadingSymbolInProgress;
		private bool m_MissingXamlStyle;

		/// <summary>
		/// The storyboard names are plain strings, so a rename in the XAML template is not caught
		/// by the compiler; the lookup would just find nothing.
		/// </summary>
		private const string STORYBOARD_Blink = "BlinkStoryboard";
		private const string STORYBOARD_Rotation = "RotationStoryboard";
		private const string STORYBOARD_Move = "MoveStoryboard";
		/// <summary>
		/// These DP_ strings repeat dependency property names as text. Each must be spelled exactly
		/// like its property, because a mismatch compiles without error.
		/// </summary>
		private const string DP_XamlStyleFilename = "XamlStyleFilename";
		private const string DP_XamlStyleKey = "XamlStyleKey";
		private const string DP_AvailableXamlStyles = "AvailableXamlStyles";
		private const string DP_StyleName = "StyleName";
		private const string DP_StyleDescription = "StyleDescription";
		private const string DP_SupportedBehavior = "SupportedBehavior";
		private const string DP_BaseColor = "BaseColor";
		private const string DP_AccentColor1 = "AccentColor1";
		private const string DP_AccentColor2 = "AccentColor2";
		private const string DP_ShadowColor = "ShadowColor";
		private const string DP_Glassiness = "Glassiness";
		private const string DP_Condition = "Condition";
		private const string DP_IsConditionBoolean = "IsConditionBoolean";
		private const string DP_LookupTableMatchType = "LookupTableMatchType";
		private const string DP_ConditionIsValid = "ConditionIsValid";
		private const string DP_ConditionColor = "ConditionColor";
		private const string DP_ConditionColorOpacity = "ConditionColorOpacity";
		private const string DP_ConditionText = "ConditionText";
		private const string DP_ConditionTextForSymbolDisplay = "ConditionTextForSymbolDisplay";
		private const string DP_UseConditionColorOverride = "UseConditionColorOverride";
		private const string DP_ConditionColorOverride = "ConditionColorOverride";
		private const string DP_UseConditionTextOverride = "UseConditionTextOverride";
		private const string DP_ConditionTextOverride = "ConditionTextOverride";
		private const string DP_IsBlinking = "IsBlinking";
		private const string DP_BlinkRate = "BlinkRate";
		private const string DP_BlinkRateAsDuration = "BlinkRateAsDuration";
		private const string DP_UseBlinkOverride = "UseBlinkOverride";
		private const string DP_IsBlinkingOverride = "IsBlinkingOverride";
		private const string DP_BlinkRateOverride = "BlinkRateOverride";
		private const string DP_BlinkType = "BlinkType";
		private const string DP_BlinkColor = "BlinkColor";
		private const string DP_BlinkAutoReverse = "BlinkAutoReverse";
		private const string DP_BlinkDashArray = "BlinkDashArray";
		private const string DP_UseRotationOverride = "UseRotationOverride";
		private const string DP_IsRotatingOverride = "IsRotatingOverride";
		private const string DP_RotationRateOverride = "RotationRateOverride";
		private const string DP_RotationAutoReverse = "RotationAutoReverse";
		private const string DP_UseMoveOverride = "UseMoveOverride";
		private const string DP_IsMovingOverride = "IsMovingOverride";
		private const string DP_MoveRateOverride = "MoveRateOverride";
		private const string DP_MoveStartPoint = "MoveStartPoint";
		private const string DP_MoveEndPoint = "MoveEndPoint";
		private const string DP_MoveAutoReverse = "MoveAutoReverse";
		private const string DP_UseProgressOverride = "UseProgressOverride";
		private const string DP_IsShowingProgressOverride = "IsShowingProgressOverride";
		private const string DP_ProgressValueOverride = "ProgressValueOverride";
		private const string DP_ProgressPercentage = "ProgressPercentage";
		private const string DP_ProgressColor = "ProgressColor";
		private const string DP_ProgressMin = "ProgressMin";
		private const string DP_ProgressMax = "ProgressMax";
		private const string DP_ProgressDirection = "ProgressDirection";
		private const string DP_MaximumConditions = "MaximumConditions";
		private const string DP_NumericValueRangeTable = "NumericValueRangeTable";
		private const string DP_ColorTable = "ColorTable";
		private const string DP_TextTable = "TextTable";
		private const string DP_IsBlinkingTable = "IsBlinkingTable";
		private const string DP_BlinkRateTable = "BlinkRateTable";
		private const string DP_IsRotatingTable = "IsRotatingTable";
		private const string DP_RotationRateTable = "RotationRateTable";
		private const string DP_IsMovingTable = "IsMovingTable";
		private const string DP_MoveRateTable = "MoveRateTable";
		private const string DP_IsShowingProgressTable = "IsShowingProgressTable";
		private const string DP_ProgressValueTable = "ProgressValueTable";

		/// <summary>
		/// Each HasChanged, Rebuilt and RateSignHasChanged flag records a change so that follow-up
		/// work such as events or storyboard restarts can be handled together.
		/// </summary>
		private bool m_SuspendUpdates;
		/// <summary>
		/// This is the index of the lookup-table row currently in effect; every per-condition table
		/// is read at this same index.
		/// </summary>
		private int m_LookupTableIndex;
		private bool m_BlinkStoryboardRebuilt;
		private bool m_RotationStoryboardRebuilt;
		private bool m_MoveStoryboardRebuilt;
		private bool m_ConditionHasChanged;
		private bool m_BlinkHasChanged;
		private bool m_RotationHasChanged;
		private bool m_MoveHasChanged;
		private bool m_ProgressHasChanged;
		private bool m_BlinkRateSignHasChanged;
		private bool m_RotationRateSignHasChanged;
		private bool m_MoveRateSignHasChanged;

		private IApplication m_HostingApplication;
		/// <summary>
		/// These two static fields are shared by all instances, unlike m_HostingApplication, which
		/// is set per control. Assigning them from one control affects every other control.
		/// </summary>
		private static IApplication m_StaticHostingApplication;
		private static IApplicationConnection m_HostingApplicationConnection;
		private IApplicationDiagnostics m_Trace;
		private IPage m_HostingPage;
		private IPageElement m_HostingElement;

		#endregion

		#region event declaration and firing

		/// <summary>
		/// SymbolIDChanged event is fired whenever the SymbolID changes from one valid value
		/// to another valid value that differs from the old value.
		/// </summary>
		public event RoutedPropertyChangedEventHandler<string> SymbolIDChanged;

		/// <summary>
		/// ConditionChanged event is fired whenever the Condition changes from one valid value
		/// to another valid value that differs from the previous valid value.
		/// </summary>
		public event RoutedPropertyChangedEventHandler<string> ConditionChanged;

		/// <summary>
		/// StateChanged event is fired whenever the ControlState changes from one valid value
		/// to another valid value that differs from the previous valid value.
		/// </summary>
		public event RoutedPropertyChangedEventHandler<int> StateChanged;

		/// <summary>
		/// SupportedBehaviorChanged event is fired whenever the value of SupportedBehavior
		/// changes from one valid value to another valid value that differs from the previous
		/// valid value.
		/// </summary>
		public event EventHandler SupportedBehaviorChanged;

		/// <summary>
		/// The SymbolIDChanged summary promises that old and new values differ; this method does
		/// not compare them, so callers must only call it on a real change.
		/// </summary>
		private void FireSymbolIDChanged(string oldSymbolId, string newSymbolId)
		{
			// The handler list is null when nothing has subscribed, and invoking a null delegate
			// throws NullReferenceException. The same guard appears in every Fire method below.
			if (null != SymbolIDChanged)
			{
				SymbolIDChanged(this, new RoutedPropertyChangedEventArgs<string>(oldSymbolId, newSymbolId));
			}
		}

		private void FireConditionChanged(string oldCondition, string newCondition)
		{
			if (null != ConditionChanged)
			{
				ConditionChanged(this, new RoutedPropertyChangedEventArgs<string>(oldCondition, newCondition));
			}
		}

		/// <summary>
		/// StateChanged carries int states. As with the other Fire methods, no check is made here
		/// that oldState differs from newState.
		/// </summary>
		private void FireStateChanged(int oldState, int newState)
		{
			if (null != StateChanged)
			{
				StateChanged(this, new RoutedPropertyChangedEventArgs<int>(oldState, newState));
			}
		}

		/// <summary>
		/// EventArgs.Empty is used because subscribers re-read SupportedBehavior from the control
		/// rather than getting the new value in the event.
		/// </summary>
		private void FireSupportedBehaviorChanged()
		{
			if (null != SupportedBehaviorChanged)
			{
				SupportedBehaviorChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		#region static property change handlers

		public DHSymbol()
		{
			DefaultStyleKey = typeof(DHSymbol);
			m_Storyboards = new List<Storyboard>();
			m_AnimationTargets = new Dictionary<Timeline, UIElement>();
			Loaded += DHSymbol_Loaded;
		}

		/// <summary>
		/// Unhooks the control's own event handlers (Dispose releases the rest).
		/// </summary>
		private void DetachEvents()
		{
			Loaded -= DHSymbol_Loaded;
		}

		private void DHSymbol_Loaded(object sender, RoutedEventArgs e)
		{
			// This event handler is provided for the case where a host application provides a value
			// for the SymbolIDProperty before the control has finished loading. In that case, the
			// symbol data cannot be retrieved until the control is loaded. As a side effect, we get
			// the application title at that time to see if this is DataHub or DataHubWebView.
			if ((null != m_HostingApplication) && (null != SymbolPlaceholderTitleTextBlock))
			{
				// Contains is an ordinal, case-sensitive match, so the placeholder title shows
				// only when the host title holds "DataHub" with exactly that casing; any other
				// title collapses it.
				SymbolPlaceholderTitleTextBlock.Visibility = m_HostingApplication.ApplicationTitle.Contains("DataHub") ? Visibility.Visible : Visibility.Collapsed;
			}
			// This runs after the title visibility is set, so the first visual state applied after
			// loading already reflects the placeholder layout.
			UpdateVisualState();
		}

		/// <summary>
		/// This handler is static, as dependency property callbacks must be, so the owning instance
		/// is recovered from sender. The "as" casts give null if the property is ever registered on
		/// another type, and the following call would then throw.
		/// </summary>
		private static void SymbolSet_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// A null value and a value whose ToString() is empty are handled the same way: the
			// list of available sets is rebuilt, and the set information string and category list
			// are left untouched.
			if ((null == e.NewValue) || string.IsNullOrEmpty(e.NewValue.ToString()))
			{
				(sender as DHSymbol).SetAvailableSymbolSets();
				// The return is needed because the calls below expect a named symbol set; with no
				// name, there is nothing to describe or categorise.
				return;
			}

			(sender as DHSymbol).SetSymbolSetInformationString();
			(sender as DHSymbol).SetAvailableSymbolCategories();
		}

		#endregion

		#region properties exposed to scripting API

		/// <summary>
		/// Identifies the SymbolSet dependency property that allows the caller to
		/// specify which symbol set to use when retrieving symbols to display.
		/// </summary>
		public string SymbolSet
		{
			// The cast throws InvalidCastException if something other than a string is stored in
			// the property; a null value comes back as null.
			get { return (string)GetValue(SymbolSetProperty); }
			set { SetValue(SymbolSetProperty, value); }
		}

		/// <summary>
		/// Identifies the SymbolID dependency property which the scripting API uses to set
		/// or retrieve the current symbol ID value.
		/// </summary>
		public string SymbolID
		{
			// SymbolID reads and writes the SymbolIDProperty value directly; reacting to a new
			// symbol is left to that property's change handling, not to this setter.
			get { return (string)GetValue(SymbolIDProperty); }
			set { SetValue(SymbolIDProperty, value); }
		}
		#endregion
	}
}
