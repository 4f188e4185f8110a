using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls.Symbol;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>Symbol Control represents a dynamic symbol on a DataHub View</summary>
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        #region DEPENDENCY PROPERTIES

        /// <summary>Identifies the StyleName dependency property</summary> 
        public static readonly DependencyProperty StyleNameProperty = DependencyProperty.Register(DP_StyleName, typeof(string), typeof(DHSymbol),null);

        /// <summary>Identifies the StyleDescription dependency property</summary> 
        public static readonly DependencyProperty StyleDescriptionProperty = DependencyProperty.Register(DP_StyleDescription, typeof(string), typeof(DHSymbol),null);

        /// <summary>Identifies the SupportedBehavior dependency property</summary> 
        public static readonly DependencyProperty SupportedBehaviorProperty = DependencyProperty.Register(DP_SupportedBehavior, typeof(string), typeof(DHSymbol),null);

        /// <summary>Identifies the UpgradeFromXamlFilename dependency property</summary>
        public static readonly DependencyProperty UpgradeFromXamlFilenameProperty = DependencyProperty.Register("UpgradeFromXamlFilename", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, null));

        /// <summary>Identifies the UpgradeFromXamlStyle dependency property</summary>
        public static readonly DependencyProperty UpgradeFromXamlStyleProperty = DependencyProperty.Register("UpgradeFromXamlStyle", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, null));

        /// <summary>Identifies the UpgradeInstructions dependency property</summary>
        public static readonly DependencyProperty UpgradeInstructionsProperty = DependencyProperty.Register("UpgradeInstructions", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, null));

        /// <summary>Identifies the XamlStyleFilename dependency property</summary>
        public static readonly DependencyProperty XamlStyleFilenameProperty = DependencyProperty.Register(DP_XamlStyleFilename, typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, XamlStyleFilename_Changed));

        /// <summary>Identifies the XamlStyleKey dependency property</summary>
        public static readonly DependencyProperty XamlStyleKeyProperty = DependencyProperty.Register(DP_XamlStyleKey, typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, XamlStyleKey_Changed));

        /// <summary>Identifies the ConditionText dependency property</summary>
        public static readonly DependencyProperty ConditionTextProperty = DependencyProperty.Register(DP_ConditionText, typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, DependencyProperty_Changed));

        /// <summary>Identifies the ConditionTextForSymbolDisplay dependency property</summary>
        public static readonly DependencyProperty ConditionTextForSymbolDisplayProperty = DependencyProperty.Register(DP_ConditionTextForSymbolDisplay, typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, DependencyProperty_Changed));

        /// <summary>Identifies the BlinkColor dependency property</summary>
        public static readonly DependencyProperty BlinkColorProperty = DependencyProperty.Register(DP_BlinkColor, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Transparent, BlinkStoryboardCharacteristic_Changed));

        /// <summary>Identifies the BlinkAutoReverse dependency property</summary>
        public static readonly DependencyProperty BlinkAutoReverseProperty = DependencyProperty.Register(DP_BlinkAutoReverse, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the BlinkDashArray dependency property</summary>
        public static readonly DependencyProperty BlinkDashArrayProperty = DependencyProperty.Register(DP_BlinkDashArray, typeof(DoubleCollection), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserValue2 dependency property</summary>
        public static readonly DependencyProperty UserValue2Property = DependencyProperty.Register("UserValue2", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0, DependencyProperty_Changed));

        /// <summary>Identifies the UserValue1 dependency property</summary>
        public static readonly DependencyProperty UserValue1Property = DependencyProperty.Register("UserValue1", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0, DependencyProperty_Changed));

        /// <summary>Identifies the UserObject2Table dependency property</summary>
        public static readonly DependencyProperty UserObject2TableProperty = DependencyProperty.Register("UserObject2Table", typeof(ObservableCollection<object>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserObject1Table dependency property</summary>
        public static readonly DependencyProperty UserObject1TableProperty = DependencyProperty.Register("UserObject1Table", typeof(ObservableCollection<object>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserBoolean1 dependency property</summary>
        public static readonly DependencyProperty UserBoolean1Property = DependencyProperty.Register("UserBoolean1", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the UserBoolean2 dependency property</summary>
        public static readonly DependencyProperty UserBoolean2Property = DependencyProperty.Register("UserBoolean2", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the UserObject2 dependency property</summary>
        public static readonly DependencyProperty UserObject2Property = DependencyProperty.Register("UserObject2", typeof(object), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserObject1 dependency property</summary>
        public static readonly DependencyProperty UserObject1Property = DependencyProperty.Register("UserObject1", typeof(object), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserText1 dependency property</summary>
        public static readonly DependencyProperty UserText1Property = DependencyProperty.Register("UserText1", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, DependencyProperty_Changed));

        /// <summary>Identifies the UserText2 dependency property</summary>
        public static readonly DependencyProperty UserText2Property = DependencyProperty.Register("UserText2", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, DependencyProperty_Changed));

        /// <summary>Identifies the CanInitializeMoreThanOnce dependency property</summary>
        public static readonly DependencyProperty CanInitializeMoreThanOnceProperty = DependencyProperty.Register("CanInitializeMoreThanOnce", typeof(bool), typeof(DHSymbol), null);

        /// <summary>Identifies the InitializationString dependency property</summary>
        public static readonly DependencyProperty InitializationStringProperty = DependencyProperty.Register("InitializationString", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, InitializationString_Changed));

        /// <summary>Identifies the MoveRateAsDuration dependency property</summary>
        public static readonly DependencyProperty MoveRateAsDurationProperty = DependencyProperty.Register("MoveRateAsDuration", typeof(Duration), typeof(DHSymbol), new PropertyMetadata(new Duration(new TimeSpan(0)), DependencyProperty_Changed));

        /// <summary>Identifies the IsShowingProgress dependency property</summary>
        public static readonly DependencyProperty IsShowingProgressProperty = DependencyProperty.Register("IsShowingProgress", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the ProgressPercentage dependency property</summary>
        public static readonly DependencyProperty ProgressPercentageProperty = DependencyProperty.Register(DP_ProgressPercentage, typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0, DependencyProperty_Changed));

        /// <summary>Identifies the BlinkRateAsDuration dependency property</summary>
        public static readonly DependencyProperty BlinkRateAsDurationProperty = DependencyProperty.Register(DP_BlinkRateAsDuration, typeof(Duration), typeof(DHSymbol), new PropertyMetadata(new Duration(new TimeSpan(0)), DependencyProperty_Changed));

        /// <summary>Identifies the SymbolIDFilter dependency property</summary>
        public static readonly DependencyProperty SymbolIDFilterProperty = DependencyProperty.Register("SymbolIDFilter", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, SymbolFilterProperty_Changed));

        /// <summary>Identifies the DescriptionFilter dependency property</summary>
        public static readonly DependencyProperty DescriptionFilterProperty = DependencyProperty.Register("DescriptionFilter", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, SymbolFilterProperty_Changed));

        /// <summary>Identifies the CategoryFilter dependency property</summary>
        public static readonly DependencyProperty CategoryFilterProperty = DependencyProperty.Register("CategoryFilter", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, SymbolFilterProperty_Changed));

        /// <summary>Identifies the NameFilter dependency property</summary>
        public static readonly DependencyProperty NameFilterProperty = DependencyProperty.Register("NameFilter", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, SymbolFilterProperty_Changed));

        /// <summary>Identifies the RotationRateAsDuration dependency property</summary>
        public static readonly DependencyProperty RotationRateAsDurationProperty = DependencyProperty.Register("RotationRateAsDuration", typeof(Duration), typeof(DHSymbol), new PropertyMetadata(new Duration(new TimeSpan(0)), DependencyProperty_Changed));

        /// <summary>Identifies the IsMoving dependency property</summary>
        public static readonly DependencyProperty IsMovingProperty = DependencyProperty.Register("IsMoving", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the MoveRate dependency property</summary>
        public static readonly DependencyProperty MoveRateProperty = DependencyProperty.Register("MoveRate", typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0, DependencyProperty_Changed));

        /// <summary>Identifies the ShadowColor dependency property</summary>
        public static readonly DependencyProperty ShadowColorProperty = DependencyProperty.Register(DP_ShadowColor, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Transparent, DependencyProperty_Changed));

        /// <summary>Identifies the AccentColor2 dependency property</summary>
        public static readonly DependencyProperty AccentColor2Property = DependencyProperty.Register(DP_AccentColor2, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Magenta, DependencyProperty_Changed));

        /// <summary>Identifies the Glassiness dependency property</summary>
        public static readonly DependencyProperty GlassinessProperty = DependencyProperty.Register(DP_Glassiness, typeof(double), typeof(DHSymbol), new PropertyMetadata(.5, DependencyProperty_Changed));

        /// <summary>Identifies the UserColor2 dependency property</summary>
        public static readonly DependencyProperty UserColor2Property = DependencyProperty.Register("UserColor2", typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Transparent, DependencyProperty_Changed));

        /// <summary>Identifies the UserColor1 dependency property</summary>
        public static readonly DependencyProperty UserColor1Property = DependencyProperty.Register("UserColor1", typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Transparent, DependencyProperty_Changed));

        /// <summary>Identifies the BaseColor dependency property</summary> 
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register(DP_BaseColor, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.LightGray, DependencyProperty_Changed));

        /// <summary>Identifies the AccentColor1 dependency property</summary> 
        public static readonly DependencyProperty AccentColor1Property = DependencyProperty.Register(DP_AccentColor1, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Black, DependencyProperty_Changed));

        /// <summary>Identifies the TextMatchKeysTable dependency property</summary>
        public static readonly DependencyProperty TextMatchKeysTableProperty = DependencyProperty.Register("TextMatchKeysTable", typeof(ObservableCollection<string>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the ColorTable dependency property</summary>
        public static readonly DependencyProperty ColorTableProperty = DependencyProperty.Register(DP_ColorTable, typeof(ObservableCollection<Color>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the TextTable dependency property</summary>
        public static readonly DependencyProperty TextTableProperty = DependencyProperty.Register(DP_TextTable, typeof(ObservableCollection<string>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the LookupTableMatchType dependency property</summary>
        public static readonly DependencyProperty LookupTableMatchTypeProperty = DependencyProperty.Register(DP_LookupTableMatchType, typeof(LookupTableMatchType), typeof(DHSymbol), new PropertyMetadata(LookupTableMatchType.NumericValueRange, DependencyProperty_Changed));

        /// <summary>Identifies the MaximumConditions dependency property</summary>
        public static readonly DependencyProperty MaximumConditionsProperty = DependencyProperty.Register(DP_MaximumConditions, typeof(int), typeof(DHSymbol), new PropertyMetadata(1, DependencyProperty_Changed));

        /// <summary>Identifies the NumericValueRangeTable dependency property</summary>
        public static readonly DependencyProperty NumericValueRangeTableProperty = DependencyProperty.Register(DP_NumericValueRangeTable, typeof(ObservableCollection<double>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the SelectedSymbolID dependency property</summary> 
        public static readonly DependencyProperty SelectedSymbolIDProperty = DependencyProperty.Register("SelectedSymbolID", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, SelectedSymbolID_Changed));

        /// <summary>Identifies the SelectedSymbolVersion dependency property</summary> 
        public static readonly DependencyProperty SelectedSymbolVersionProperty = DependencyProperty.Register("SelectedSymbolVersion", typeof(double?), typeof(DHSymbol), new PropertyMetadata(null, SelectedSymbolVersion_Changed));

        /// <summary>Identifies the SelectedSymbols dependency property</summary> 
        public static readonly DependencyProperty SelectedSymbolsProperty = DependencyProperty.Register("SelectedSymbols", typeof(IList<Valrotia.DataHubWebView.Symbol>), typeof(DHSymbol), null);

        /// <summary>Identifies the SymbolMapSymbol dependency property</summary> 
        public static readonly DependencyProperty SymbolMapSymbolProperty = DependencyProperty.Register("SymbolMapSymbol", typeof(Valrotia.DataHubWebView.Symbol), typeof(DHSymbol), new PropertyMetadata(null, null));

        /// <summary>Identifies the MatchingSymbols dependency property</summary> 
        public static readonly DependencyProperty MatchingSymbolsProperty = DependencyProperty.Register("MatchingSymbols", typeof(IEnumerable<ItemPickerItem>), typeof(DHSymbol), null);

        /// <summary>Identifies the AvailableSymbolSets dependency property</summary>
        public static readonly DependencyProperty AvailableSymbolSetsProperty = DependencyProperty.Register("AvailableSymbolSets", typeof(IEnumerable<ItemPickerItem>), typeof(DHSymbol), null);

        /// <summary>Identifies the AvailableSymbolCategories dependency property</summary>
        public static readonly DependencyProperty AvailableSymbolCategoriesProperty = DependencyProperty.Register("AvailableSymbolCategories", typeof(IEnumerable<ItemPickerItem>), typeof(DHSymbol), null);

        /// <summary>Identifies the MatchingSymbolVersions dependency property</summary>
        public static readonly DependencyProperty MatchingSymbolVersionsProperty = DependencyProperty.Register("MatchingSymbolVersions", typeof(IEnumerable<ItemPickerItem>), typeof(DHSymbol), null);

        /// <summary>Identifies the AutoUpgradeSymbolVersion dependency property</summary>
        public static readonly DependencyProperty AutoUpgradeSymbolVersionProperty = DependencyProperty.Register("AutoUpgradeSymbolVersion", typeof(bool), typeof(DHSymbol), null);

        /// <summary>Identifies the PreferredSymbolVersion dependency property</summary> 
        public static readonly DependencyProperty PreferredSymbolVersionProperty = DependencyProperty.Register("PreferredSymbolVersion", typeof(double?), typeof(DHSymbol), new PropertyMetadata(null, PreferredSymbolVersion_Changed));

        /// <summary>Identifies the SymbolSet dependency property</summary> 
        public static readonly DependencyProperty SymbolSetProperty = DependencyProperty.Register("SymbolSet", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, SymbolSet_Changed));

        /// <summary>Identifies the SymbolID dependency property</summary> 
        public static readonly DependencyProperty SymbolIDProperty = DependencyProperty.Register("SymbolID", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, SymbolID_Changed));

        /// <summary>Identifies the SymbolVersion dependency property</summary> 
        public static readonly DependencyProperty SymbolVersionProperty = DependencyProperty.Register("SymbolVersion", typeof(double?), typeof(DHSymbol), new PropertyMetadata(null, SymbolVersion_Changed));

        /// <summary>Identifies the UseBlinkOverride dependency property</summary>
        public static readonly DependencyProperty UseBlinkOverrideProperty = DependencyProperty.Register(DP_UseBlinkOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the IsBlinkingOverride dependency property</summary>
        public static readonly DependencyProperty IsBlinkingOverrideProperty = DependencyProperty.Register(DP_IsBlinkingOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the UseRotationOverride dependency property</summary>
        public static readonly DependencyProperty UseRotationOverrideProperty = DependencyProperty.Register(DP_UseRotationOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the IsRotatingOverride dependency property</summary>
        public static readonly DependencyProperty IsRotatingOverrideProperty = DependencyProperty.Register(DP_IsRotatingOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the RotationRateOverride dependency property</summary>
        public static readonly DependencyProperty RotationRateOverrideProperty = DependencyProperty.Register(DP_RotationRateOverride, typeof(double), typeof(DHSymbol), new PropertyMetadata(15.0, DependencyProperty_Changed));

        /// <summary>Identifies the RotationAutoReverse dependency property</summary>
        public static readonly DependencyProperty RotationAutoReverseProperty = DependencyProperty.Register(DP_RotationAutoReverse, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the UseMoveOverride dependency property</summary>
        public static readonly DependencyProperty UseMoveOverrideProperty = DependencyProperty.Register(DP_UseMoveOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the IsMovingOverride dependency property</summary>
        public static readonly DependencyProperty IsMovingOverrideProperty = DependencyProperty.Register(DP_IsMovingOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the MoveRateOverride dependency property</summary>
        public static readonly DependencyProperty MoveRateOverrideProperty = DependencyProperty.Register(DP_MoveRateOverride, typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0, DependencyProperty_Changed));

        /// <summary>Identifies the MoveAutoReverse dependency property</summary>
        public static readonly DependencyProperty MoveAutoReverseProperty = DependencyProperty.Register(DP_MoveAutoReverse, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the UseProgressOverride dependency property</summary>
        public static readonly DependencyProperty UseProgressOverrideProperty = DependencyProperty.Register(DP_UseProgressOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the IsShowingProgressOverride dependency property</summary>
        public static readonly DependencyProperty IsShowingProgressOverrideProperty = DependencyProperty.Register(DP_IsShowingProgressOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the ProgressValueOverride dependency property</summary>
        public static readonly DependencyProperty ProgressValueOverrideProperty = DependencyProperty.Register(DP_ProgressValueOverride, typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0, DependencyProperty_Changed));

        /// <summary>Identifies the ProgressMin dependency property</summary>
        public static readonly DependencyProperty ProgressMinProperty = DependencyProperty.Register(DP_ProgressMin, typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0, DependencyProperty_Changed));

        /// <summary>Identifies the ProgressMax dependency property</summary>
        public static readonly DependencyProperty ProgressMaxProperty = DependencyProperty.Register(DP_ProgressMax, typeof(double), typeof(DHSymbol), new PropertyMetadata(100.0, DependencyProperty_Changed));

        /// <summary>Identifies the UseConditionTextOverride dependency property</summary>
        public static readonly DependencyProperty UseConditionTextOverrideProperty = DependencyProperty.Register(DP_UseConditionTextOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the RotationRateTable dependency property</summary>
        public static readonly DependencyProperty RotationRateTableProperty = DependencyProperty.Register(DP_RotationRateTable, typeof(ObservableCollection<double>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the IsMovingTable dependency property</summary>
        public static readonly DependencyProperty IsMovingTableProperty = DependencyProperty.Register(DP_IsMovingTable, typeof(ObservableCollection<bool>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the MoveRateTable dependency property</summary>
        public static readonly DependencyProperty MoveRateTableProperty = DependencyProperty.Register(DP_MoveRateTable, typeof(ObservableCollection<double>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the ProgressValueTable dependency property</summary>
        public static readonly DependencyProperty ProgressValueTableProperty = DependencyProperty.Register(DP_ProgressValueTable, typeof(ObservableCollection<double>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserText1Table dependency property</summary> 
        public static readonly DependencyProperty UserText1TableProperty = DependencyProperty.Register("UserText1Table", typeof(ObservableCollection<string>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserText2Table dependency property</summary> 
        public static readonly DependencyProperty UserText2TableProperty = DependencyProperty.Register("UserText2Table", typeof(ObservableCollection<string>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserValue1Table dependency property</summary> 
        public static readonly DependencyProperty UserValue1TableProperty = DependencyProperty.Register("UserValue1Table", typeof(ObservableCollection<double>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserValue2Table dependency property</summary> 
        public static readonly DependencyProperty UserValue2TableProperty = DependencyProperty.Register("UserValue2Table", typeof(ObservableCollection<double>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserBoolean1Table dependency property</summary> 
        public static readonly DependencyProperty UserBoolean1TableProperty = DependencyProperty.Register("UserBoolean1Table", typeof(ObservableCollection<bool>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserBoolean2Table dependency property</summary> 
        public static readonly DependencyProperty UserBoolean2TableProperty = DependencyProperty.Register("UserBoolean2Table", typeof(ObservableCollection<bool>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserColor1Table dependency property</summary> 
        public static readonly DependencyProperty UserColor1TableProperty = DependencyProperty.Register("UserColor1Table", typeof(ObservableCollection<Color>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the UserColor2Table dependency property</summary> 
        public static readonly DependencyProperty UserColor2TableProperty = DependencyProperty.Register("UserColor2Table", typeof(ObservableCollection<Color>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the ProgressColor dependency property</summary> 
        public static readonly DependencyProperty ProgressColorProperty = DependencyProperty.Register(DP_ProgressColor, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Transparent, DependencyProperty_Changed));

        /// <summary>Identifies the ProgressColorTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty ProgressColorTargetPropertyProperty = DependencyProperty.RegisterAttached("ProgressColorTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the ProgressPercentageTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty ProgressPercentageTargetPropertyProperty = DependencyProperty.RegisterAttached("ProgressPercentageTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the IsBlinkingTable dependency property</summary>
        public static readonly DependencyProperty IsBlinkingTableProperty = DependencyProperty.Register(DP_IsBlinkingTable, typeof(ObservableCollection<bool>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the IsShowingProgressTable dependency property</summary>
        public static readonly DependencyProperty IsShowingProgressTableProperty = DependencyProperty.Register(DP_IsShowingProgressTable, typeof(ObservableCollection<bool>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the BlinkRateTable dependency property</summary>
        public static readonly DependencyProperty BlinkRateTableProperty = DependencyProperty.Register(DP_BlinkRateTable, typeof(ObservableCollection<double>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the BlinkTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty BlinkTargetPropertyProperty = DependencyProperty.RegisterAttached("BlinkTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the BlinkRate dependency property</summary>
        public static readonly DependencyProperty BlinkRateProperty = DependencyProperty.Register(DP_BlinkRate, typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0, DependencyProperty_Changed));

        /// <summary>Identifies the IsRotatingTable dependency property</summary>
        public static readonly DependencyProperty IsRotatingTableProperty = DependencyProperty.Register(DP_IsRotatingTable, typeof(ObservableCollection<bool>), typeof(DHSymbol), new PropertyMetadata(null, DependencyProperty_Changed));

        /// <summary>Identifies the IsBlinking dependency property</summary>
        public static readonly DependencyProperty IsBlinkingProperty = DependencyProperty.Register(DP_IsBlinking, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the IsRotating dependency property</summary>
        public static readonly DependencyProperty IsRotatingProperty = DependencyProperty.Register("IsRotating", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the IsConditionBoolean dependency property</summary>
        public static readonly DependencyProperty IsConditionBooleanProperty = DependencyProperty.Register(DP_IsConditionBoolean, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the ConditionIsValid dependency property</summary>
        public static readonly DependencyProperty ConditionIsValidProperty = DependencyProperty.Register(DP_ConditionIsValid, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the ShowConditionText dependency property</summary> 
        public static readonly DependencyProperty ShowConditionTextProperty = DependencyProperty.Register("ShowConditionText", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the ConditionTextTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty ConditionTextTargetPropertyProperty = DependencyProperty.RegisterAttached("ConditionTextTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the ConditionFormatString dependency property</summary> 
        public static readonly DependencyProperty ConditionFormatStringProperty = DependencyProperty.Register("ConditionFormatString", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the GlassinessTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty GlassinessTargetPropertyProperty = DependencyProperty.RegisterAttached("GlassinessTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the Condition dependency property</summary>
        public static readonly DependencyProperty ConditionProperty = DependencyProperty.Register(DP_Condition, typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, Condition_Changed));

        /// <summary>Identifies the CurrentTableIndexString dependency property</summary>
        public static readonly DependencyProperty CurrentTableIndexStringProperty = DependencyProperty.Register("CurrentTableIndexString", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the CurrentTableIndex dependency property</summary>
        public static readonly DependencyProperty CurrentTableIndexProperty = DependencyProperty.Register("CurrentTableIndex", typeof(int), typeof(DHSymbol), new PropertyMetadata(0, CurrentTableIndex_Changed));

        /// <summary>Identifies the BlinkColorTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty BlinkColorTargetPropertyProperty = DependencyProperty.RegisterAttached("BlinkColorTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the ShadowColorTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty ShadowColorTargetPropertyProperty = DependencyProperty.RegisterAttached("ShadowColorTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the BaseColorTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty BaseColorTargetPropertyProperty = DependencyProperty.RegisterAttached("BaseColorTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the AccentColor1TargetProperty attached dependency property</summary>
        public static readonly DependencyProperty AccentColor1TargetPropertyProperty = DependencyProperty.RegisterAttached("AccentColor1TargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the AccentColor2TargetProperty attached dependency property</summary>
        public static readonly DependencyProperty AccentColor2TargetPropertyProperty = DependencyProperty.RegisterAttached("AccentColor2TargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the ConditionColorTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty ConditionColorTargetPropertyProperty = DependencyProperty.RegisterAttached("ConditionColorTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the ConditionColorOpacityTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty ConditionColorOpacityTargetPropertyProperty = DependencyProperty.RegisterAttached("ConditionColorOpacityTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the ConditionColor dependency property</summary>
        public static readonly DependencyProperty ConditionColorProperty = DependencyProperty.Register(DP_ConditionColor, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Transparent, DependencyProperty_Changed));

        /// <summary>Identifies the UseConditionColorOverride dependency property</summary>
        public static readonly DependencyProperty UseConditionColorOverrideProperty = DependencyProperty.Register(DP_UseConditionColorOverride, typeof(bool), typeof(DHSymbol), new PropertyMetadata(false, DependencyProperty_Changed));

        /// <summary>Identifies the ConditionColorOpacity dependency property</summary>
        public static readonly DependencyProperty ConditionColorOpacityProperty = DependencyProperty.Register(DP_ConditionColorOpacity, typeof(double), typeof(DHSymbol), new PropertyMetadata(.75, DependencyProperty_Changed));

        /// <summary>Identifies the ConditionColorOverride dependency property</summary>
        public static readonly DependencyProperty ConditionColorOverrideProperty = DependencyProperty.Register(DP_ConditionColorOverride, typeof(Color), typeof(DHSymbol), new PropertyMetadata(Colors.Transparent, DependencyProperty_Changed));

        /// <summary>Identifies the ConditionTextOverride dependency property</summary>
        public static readonly DependencyProperty ConditionTextOverrideProperty = DependencyProperty.Register(DP_ConditionTextOverride, typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty, DependencyProperty_Changed));

        /// <summary>Identifies the BlinkRateOverride dependency property</summary>
        public static readonly DependencyProperty BlinkRateOverrideProperty = DependencyProperty.Register(DP_BlinkRateOverride, typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0, BlinkStoryboardCharacteristic_Changed));

        /// <summary>Identifies the BlinkType dependency property</summary>
        public static readonly DependencyProperty BlinkTypeProperty = DependencyProperty.Register(DP_BlinkType, typeof(BlinkType), typeof(DHSymbol), new PropertyMetadata(BlinkType.OnOff, BlinkStoryboardCharacteristic_Changed));

        /// <summary>Identifies the BlinkFillBehavior attached dependency property</summary>
        public static readonly DependencyProperty BlinkFillBehaviorProperty = DependencyProperty.RegisterAttached("BlinkFillBehavior", typeof(FillBehavior), typeof(DHSymbol), new PropertyMetadata(FillBehavior.HoldEnd));

        /// <summary>Identifies the BlinkSpeedRatio attached dependency property</summary>
        public static readonly DependencyProperty BlinkSpeedRatioProperty = DependencyProperty.RegisterAttached("BlinkSpeedRatio", typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0));

        /// <summary>Identifies the BlinkEasingArg1 attached dependency property</summary>
        public static readonly DependencyProperty BlinkEasingArg1Property = DependencyProperty.RegisterAttached("BlinkEasingArg1", typeof(int), typeof(DHSymbol), new PropertyMetadata(0));

        /// <summary>Identifies the BlinkEasingArg2 attached dependency property</summary>
        public static readonly DependencyProperty BlinkEasingArg2Property = DependencyProperty.RegisterAttached("BlinkEasingArg2", typeof(int), typeof(DHSymbol), new PropertyMetadata(0));

        /// <summary>Identifies the BlinkEasingMode attached dependency property</summary>
        public static readonly DependencyProperty BlinkEasingModeProperty = DependencyProperty.RegisterAttached("BlinkEasingMode", typeof(EasingMode), typeof(DHSymbol), new PropertyMetadata(EasingMode.EaseOut));

        /// <summary>Identifies the BlinkEasingFunction attached dependency property</summary>
        public static readonly DependencyProperty BlinkEasingFunctionProperty = DependencyProperty.RegisterAttached("BlinkEasingFunction", typeof(EasingFunction), typeof(DHSymbol), new PropertyMetadata(EasingFunction.None));

        /// <summary>Identifies the BlinkTo attached dependency property</summary>
        public static readonly DependencyProperty BlinkToProperty = DependencyProperty.RegisterAttached("BlinkTo", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0));

        /// <summary>Identifies the BlinkFrom attached dependency property</summary>
        public static readonly DependencyProperty BlinkFromProperty = DependencyProperty.RegisterAttached("BlinkFrom", typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0));

        /// <summary>Identifies the BlinkBy attached dependency property</summary>
        public static readonly DependencyProperty BlinkByProperty = DependencyProperty.RegisterAttached("BlinkBy", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0));

        /// <summary>Identifies the BlinkInverse attached dependency property</summary>
        public static readonly DependencyProperty BlinkInverseProperty = DependencyProperty.RegisterAttached("BlinkInverse", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false));

        /// <summary>Identifies the RotationRate dependency property</summary>
        public static readonly DependencyProperty RotationRateProperty = DependencyProperty.Register("RotationRate", typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0, DependencyProperty_Changed));

        /// <summary>Identifies the RotationType attached dependency property</summary>
        public static readonly DependencyProperty RotationTypeProperty = DependencyProperty.RegisterAttached("RotationType", typeof(RotationType), typeof(DHSymbol), new PropertyMetadata(RotationType.None));

        /// <summary>Identifies the RotationFillBehavior attached dependency property</summary>
        public static readonly DependencyProperty RotationFillBehaviorProperty = DependencyProperty.RegisterAttached("RotationFillBehavior", typeof(FillBehavior), typeof(DHSymbol), new PropertyMetadata(FillBehavior.HoldEnd));

        /// <summary>Identifies the RotationSpeedRatio attached dependency property</summary>
        public static readonly DependencyProperty RotationSpeedRatioProperty = DependencyProperty.RegisterAttached("RotationSpeedRatio", typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0));

        /// <summary>Identifies the RotationEasingArg1 attached dependency property</summary>
        public static readonly DependencyProperty RotationEasingArg1Property = DependencyProperty.RegisterAttached("RotationEasingArg1", typeof(int), typeof(DHSymbol), new PropertyMetadata(0));

        /// <summary>Identifies the RotationEasingArg2 attached dependency property</summary>
        public static readonly DependencyProperty RotationEasingArg2Property = DependencyProperty.RegisterAttached("RotationEasingArg2", typeof(int), typeof(DHSymbol), new PropertyMetadata(0));

        /// <summary>Identifies the RotationEasingMode attached dependency property</summary>
        public static readonly DependencyProperty RotationEasingModeProperty = DependencyProperty.RegisterAttached("RotationEasingMode", typeof(EasingMode), typeof(DHSymbol), new PropertyMetadata(EasingMode.EaseOut));

        /// <summary>Identifies the RotationEasingFunction attached dependency property</summary>
        public static readonly DependencyProperty RotationEasingFunctionProperty = DependencyProperty.RegisterAttached("RotationEasingFunction", typeof(EasingFunction), typeof(DHSymbol), new PropertyMetadata(EasingFunction.None));

        /// <summary>Identifies the RotationTo attached dependency property</summary>
        public static readonly DependencyProperty RotationToProperty = DependencyProperty.RegisterAttached("RotationTo", typeof(double), typeof(DHSymbol), new PropertyMetadata(360.0));

        /// <summary>Identifies the RotationFrom attached dependency property</summary>
        public static readonly DependencyProperty RotationFromProperty = DependencyProperty.RegisterAttached("RotationFrom", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0));

        /// <summary>Identifies the RotationBy attached dependency property</summary>
        public static readonly DependencyProperty RotationByProperty = DependencyProperty.RegisterAttached("RotationBy", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0));

        /// <summary>Identifies the RotationInverse attached dependency property</summary>
        public static readonly DependencyProperty RotationInverseProperty = DependencyProperty.RegisterAttached("RotationInverse", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false));

        /// <summary>Identifies the MoveType attached dependency property</summary>
        public static readonly DependencyProperty MoveTypeProperty = DependencyProperty.RegisterAttached("MoveType", typeof(MoveType), typeof(DHSymbol), new PropertyMetadata(MoveType.None));

        /// <summary>Identifies the MoveTargetProperty attached dependency property</summary>
        public static readonly DependencyProperty MoveTargetPropertyProperty = DependencyProperty.RegisterAttached("MoveTargetProperty", typeof(string), typeof(DHSymbol), new PropertyMetadata(String.Empty));

        /// <summary>Identifies the MoveFillBehavior attached dependency property</summary>
        public static readonly DependencyProperty MoveFillBehaviorProperty = DependencyProperty.RegisterAttached("MoveFillBehavior", typeof(FillBehavior), typeof(DHSymbol), new PropertyMetadata(FillBehavior.HoldEnd));

        /// <summary>Identifies the MoveSpeedRatio attached dependency property</summary>
        public static readonly DependencyProperty MoveSpeedRatioProperty = DependencyProperty.RegisterAttached("MoveSpeedRatio", typeof(double), typeof(DHSymbol), new PropertyMetadata(1.0));

        /// <summary>Identifies the MoveEasingArg1 attached dependency property</summary>
        public static readonly DependencyProperty MoveEasingArg1Property = DependencyProperty.RegisterAttached("MoveEasingArg1", typeof(int), typeof(DHSymbol), new PropertyMetadata(0));

        /// <summary>Identifies the MoveEasingArg2 attached dependency property</summary>
        public static readonly DependencyProperty MoveEasingArg2Property = DependencyProperty.RegisterAttached("MoveEasingArg2", typeof(int), typeof(DHSymbol), new PropertyMetadata(0));

        /// <summary>Identifies the MoveEasingMode attached dependency property</summary>
        public static readonly DependencyProperty MoveEasingModeProperty = DependencyProperty.RegisterAttached("MoveEasingMode", typeof(EasingMode), typeof(DHSymbol), new PropertyMetadata(EasingMode.EaseOut));

        /// <summary>Identifies the MoveEasingFunction attached dependency property</summary>
        public static readonly DependencyProperty MoveEasingFunctionProperty = DependencyProperty.RegisterAttached("MoveEasingFunction", typeof(EasingFunction), typeof(DHSymbol), new PropertyMetadata(EasingFunction.None));

        /// <summary>Identifies the MoveTo attached dependency property</summary>
        public static readonly DependencyProperty MoveToProperty = DependencyProperty.RegisterAttached("MoveTo", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0));

        /// <summary>Identifies the MoveFrom attached dependency property</summary>
        public static readonly DependencyProperty MoveFromProperty = DependencyProperty.RegisterAttached("MoveFrom", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0));

        /// <summary>Identifies the MoveBy attached dependency property</summary>
        public static readonly DependencyProperty MoveByProperty = DependencyProperty.RegisterAttached("MoveBy", typeof(double), typeof(DHSymbol), new PropertyMetadata(0.0));

        /// <summary>Identifies the MoveInverse attached dependency property</summary>
        public static readonly DependencyProperty MoveInverseProperty = DependencyProperty.RegisterAttached("MoveInverse", typeof(bool), typeof(DHSymbol), new PropertyMetadata(false));

        /// <summary>Identifies the MoveStartPoint dependency property</summary>
        public static readonly DependencyProperty MoveStartPointProperty = DependencyProperty.Register(DP_MoveStartPoint, typeof(Point), typeof(DHSymbol), new PropertyMetadata(new Point(0, 0), DependencyProperty_Changed));

        /// <summary>Identifies the MoveEndPoint dependency property</summary>
        public static readonly DependencyProperty MoveEndPointProperty = DependencyProperty.Register(DP_MoveEndPoint, typeof(Point), typeof(DHSymbol), new PropertyMetadata(new Point(1, 0), DependencyProperty_Changed));

        #endregion DEPENDENCY PROPERTIES

        /// <summary>Loaded XAML style files, keyed by file name</summary>
        private static Dictionary<string, XamlStyleFile> m_XamlStyleFiles = new Dictionary<string, XamlStyleFile>();
    }
}
