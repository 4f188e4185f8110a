/*
 * Exposes the symbol control's settings as CLR properties that read and write backing dependency
 * properties declared elsewhere in the partial class. The properties fall into groups by name
 * prefix: user values, condition color and text overrides, blink, rotation, move and progress
 * overrides, and per-condition tables held in ObservableCollection instances. One static change
 * handler rebuilds the blink storyboard and then refreshes the visual state. Static Get/Set pairs
 * at the end read and write string-valued attached properties on any DependencyObject.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls.Symbol;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        /// <summary>
        /// The getter unboxes the stored value with a direct cast, so the value held by the
        /// dependency property must be a Color. Until a value is set, GetValue returns the
        /// registered default.
        /// </summary>
        public Color UserColor2
        {
            get { return (Color)GetValue(UserColor2Property); }
            set { SetValue(UserColor2Property, value); }
        }

        /// <summary>
        /// The value is typed as object and passes through without a cast, so any value, null
        /// included, is stored and returned unchanged.
        /// </summary>
        public object UserObject1
        {
            get { return GetValue(UserObject1Property); }
            set { SetValue(UserObject1Property, value); }
        }

        public object UserObject2
        {
            get { return GetValue(UserObject2Property); }
            set { SetValue(UserObject2Property, value); }
        }

        /// <summary>
        /// XAML and bindings call SetValue on the dependency property directly and skip this
        /// setter. Validation or side effects written into a wrapper setter would therefore not run
        /// for them; such logic belongs in the property's metadata callbacks.
        /// </summary>
        public bool UseConditionColorOverride
        {
            get { return (bool)GetValue(UseConditionColorOverrideProperty); }
            set { SetValue(UseConditionColorOverrideProperty, value); }
        }

        public bool UseConditionTextOverride
        {
            get { return (bool)GetValue(UseConditionTextOverrideProperty); }
            set { SetValue(UseConditionTextOverrideProperty, value); }
        }

        /// <summary>
        /// Color is a struct, so the getter returns a copy. Changing a channel on the returned
        /// value leaves the stored color as it was until the whole color is assigned back through
        /// the setter.
        /// </summary>
        public Color ConditionColorOverride
        {
            get { return (Color)GetValue(ConditionColorOverrideProperty); }
            set { SetValue(ConditionColorOverrideProperty, value); }
        }

        /// <summary>
        /// Double and double are the same type. Unboxing requires that exact type, so a boxed int
        /// stored in this property would make the getter throw InvalidCastException.
        /// </summary>
        public double ConditionColorOpacity
        {
            get { return (Double)GetValue(ConditionColorOpacityProperty); }
            set { SetValue(ConditionColorOpacityProperty, value); }
        }

        /// <summary>
        /// The cast to string returns null when the stored value is null; it does not substitute an
        /// empty string.
        /// </summary>
        public string ConditionTextOverride
        {
            get { return (string)GetValue(ConditionTextOverrideProperty); }
            set { SetValue(ConditionTextOverrideProperty, value); }
        }

        public bool ShowConditionText
        {
            get { return (bool)GetValue(ShowConditionTextProperty); }
            set { SetValue(ShowConditionTextProperty, value); }
        }

        /// <summary>
        /// The same bool wrapper pattern as the condition flags. Setting the flag only stores the
        /// value; any reaction to it runs in code attached to the dependency property.
        /// </summary>
        public bool UseBlinkOverride
        {
            get { return (bool)GetValue(UseBlinkOverrideProperty); }
            set { SetValue(UseBlinkOverrideProperty, value); }
        }

        public bool IsBlinkingOverride
        {
            get { return (bool)GetValue(IsBlinkingOverrideProperty); }
            set { SetValue(IsBlinkingOverrideProperty, value); }
        }

        /// <summary>
        /// As with the other double properties, the stored value must be a boxed double for the
        /// getter's cast to succeed.
        /// </summary>
        public double BlinkRateOverride
        {
            get { return (double)GetValue(BlinkRateOverrideProperty); }
            set { SetValue(BlinkRateOverrideProperty, value); }
        }

        /// <summary>
        /// Unboxing to an enum requires the stored object to be that enum type or its underlying
        /// integral type. A value of another enum type fails the cast.
        /// </summary>
        public BlinkType BlinkType
        {
            get { return (BlinkType)GetValue(BlinkTypeProperty); }
            set { SetValue(BlinkTypeProperty, value); }
        }

        /// <summary>
        /// Its signature matches PropertyChangedCallback. The event args are not read, and
        /// BuildBlinkStoryboard takes no arguments, so the rebuild does not depend on which
        /// property changed. The rebuild runs before UpdateVisualState, so the refresh that follows
        /// happens after the storyboard is rebuilt.
        /// </summary>
        private static void BlinkStoryboardCharacteristic_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHSymbol).BuildBlinkStoryboard();
            (sender as DHSymbol).UpdateVisualState();
        }

        public Color BlinkColor
        {
            get { return (Color)GetValue(BlinkColorProperty); }
            set { SetValue(BlinkColorProperty, value); }
        }
        public bool BlinkAutoReverse
        {
            get { return (bool)GetValue(BlinkAutoReverseProperty); }
            set { SetValue(BlinkAutoReverseProperty, value); }
        }
        /// <summary>
        /// The getter returns the stored DoubleCollection instance itself. Editing that instance in
        /// place does not go through SetValue, so it raises no dependency-property change for this
        /// property; assigning a different collection does.
        /// </summary>
        public DoubleCollection BlinkDashArray
        {
            get { return (DoubleCollection)GetValue(BlinkDashArrayProperty); }
            set { SetValue(BlinkDashArrayProperty, value); }
        }

        /// <summary>
        /// The rotation group uses the same pattern as the blink group: a flag, an on/off value, a
        /// rate and an auto-reverse setting, each a plain wrapper over its own dependency property.
        /// </summary>
        public bool UseRotationOverride
        {
            get { return (bool)GetValue(UseRotationOverrideProperty); }
            set { SetValue(UseRotationOverrideProperty, value); }
        }

        public bool IsRotatingOverride
        {
            get { return (bool)GetValue(IsRotatingOverrideProperty); }
            set { SetValue(IsRotatingOverrideProperty, value); }
        }

        public double RotationRateOverride
        {
            get { return (double)GetValue(RotationRateOverrideProperty); }
            set { SetValue(RotationRateOverrideProperty, value); }
        }

        public bool RotationAutoReverse
        {
            get { return (bool)GetValue(RotationAutoReverseProperty); }
            set { SetValue(RotationAutoReverseProperty, value); }
        }

        /// <summary>
        /// The move group adds start and end points to the same flag, on/off, rate and auto-reverse
        /// pattern used for blink and rotation.
        /// </summary>
        public bool UseMoveOverride
        {
            get { return (bool)GetValue(UseMoveOverrideProperty); }
            set { SetValue(UseMoveOverrideProperty, value); }
        }

        public bool IsMovingOverride
        {
            get { return (bool)GetValue(IsMovingOverrideProperty); }
            set { SetValue(IsMovingOverrideProperty, value); }
        }

        public double MoveRateOverride
        {
            get { return (double)GetValue(MoveRateOverrideProperty); }
            set { SetValue(MoveRateOverrideProperty, value); }
        }

        /// <summary>
        /// Point is a struct, so changing X or Y on the returned copy does not update the property;
        /// assign a new Point through the setter.
        /// </summary>
        public Point MoveStartPoint
        {
            get { return (Point)GetValue(MoveStartPointProperty); }
            set { SetValue(MoveStartPointProperty, value); }
        }
        public Point MoveEndPoint
        {
            get { return (Point)GetValue(MoveEndPointProperty); }
            set { SetValue(MoveEndPointProperty, value); }
        }
        public bool MoveAutoReverse
        {
            get { return (bool)GetValue(MoveAutoReverseProperty); }
            set { SetValue(MoveAutoReverseProperty, value); }
        }
        
        /// <summary>
        /// The progress group pairs its flags with a value, a color and the Min/Max bounds declared
        /// below.
        /// </summary>
        public bool UseProgressOverride
        {
            get { return (bool)GetValue(UseProgressOverrideProperty); }
            set { SetValue(UseProgressOverrideProperty, value); }
        }

        public bool IsShowingProgressOverride
        {
            get { return (bool)GetValue(IsShowingProgressOverrideProperty); }
            set { SetValue(IsShowingProgressOverrideProperty, value); }
        }

        public double ProgressValueOverride
        {
            get { return (double)GetValue(ProgressValueOverrideProperty); }
            set { SetValue(ProgressValueOverrideProperty, value); }
        }

        public Color ProgressColor
        {
            get { return (Color)GetValue(ProgressColorProperty); }
            set { SetValue(ProgressColorProperty, value); }
        }

        /// <summary>
        /// These setters enforce no ordering between ProgressMin and ProgressMax. Any pair of
        /// doubles is stored as given, including Min greater than Max.
        /// </summary>
        public double ProgressMin
        {
            get { return (double)GetValue(ProgressMinProperty); }
            set { SetValue(ProgressMinProperty, value); }
        }

        public Double ProgressMax
        {
            get { return (double)GetValue(ProgressMaxProperty); }
            set { SetValue(ProgressMaxProperty, value); }
        }
      
       
        /// <summary>
        /// The getter casts to int, so the stored value must be a boxed int; a boxed long or double
        /// fails the cast.
        /// </summary>
        public int MaximumConditions
        {
            get { return (int)GetValue(MaximumConditionsProperty); }
            set { SetValue(MaximumConditionsProperty, value); }
        }
        /// <summary>
        /// Adding or removing items raises the collection's own CollectionChanged event. That event
        /// is separate from the dependency property's change notification, which fires only when a
        /// different collection instance is assigned through SetValue.
        /// </summary>
        public ObservableCollection<double> NumericValueRangeTable
        {
            get { return (ObservableCollection<double>)GetValue(NumericValueRangeTableProperty); }
            set { SetValue(NumericValueRangeTableProperty, value); }
        }

        /// <summary>
        /// The getter returns the stored collection, or null if the property holds null. Callers
        /// must check for null before enumerating it.
        /// </summary>
        public ObservableCollection<string> TextMatchKeysTable
        {
            get { return (ObservableCollection<string>)GetValue(TextMatchKeysTableProperty); }
            set { SetValue(TextMatchKeysTableProperty, value); }
        }
        /// <summary>
        /// Color items are structs stored by value in the collection. Changing a color means
        /// replacing the item at its index, which raises CollectionChanged with a Replace action.
        /// </summary>
        public ObservableCollection<Color> ColorTable
        {
            get { return (ObservableCollection<Color>)GetValue(ColorTableProperty); }
            set { SetValue(ColorTableProperty, value); }
        }
        public ObservableCollection<string> TextTable
        {
            get { return (ObservableCollection<string>)GetValue(TextTableProperty); }
            set { SetValue(TextTableProperty, value); }
        }
        /// <summary>
        /// The bool and double tables below follow the same wrapper pattern. Each holds its own
        /// collection, and none of these accessors checks that the tables have matching lengths.
        /// </summary>
        public ObservableCollection<bool> IsBlinkingTable
        {
            get { return (ObservableCollection<bool>)GetValue(IsBlinkingTableProperty); }
            set { SetValue(IsBlinkingTableProperty, value); }
        }
        public ObservableCollection<double> BlinkRateTable
        {
            get { return (ObservableCollection<double>)GetValue(BlinkRateTableProperty); }
            set { SetValue(BlinkRateTableProperty, value); }
        }
        public ObservableCollection<bool> IsRotatingTable
        {
            get { return (ObservableCollection<bool>)GetValue(IsRotatingTableProperty); }
            set { SetValue(IsRotatingTableProperty, value); }
        }
        public ObservableCollection<double> RotationRateTable
        {
            get { return (ObservableCollection<double>)GetValue(RotationRateTableProperty); }
            set { SetValue(RotationRateTableProperty, value); }
        }
        public ObservableCollection<bool> IsMovingTable
        {
            get { return (ObservableCollection<bool>)GetValue(IsMovingTableProperty); }
            set { SetValue(IsMovingTableProperty, value); }
        }
        public ObservableCollection<double> MoveRateTable
        {
            get { return (ObservableCollection<double>)GetValue(MoveRateTableProperty); }
            set { SetValue(MoveRateTableProperty, value); }
        }
        public ObservableCollection<bool> IsShowingProgressTable
        {
            get { return (ObservableCollection<bool>)GetValue(IsShowingProgressTableProperty); }
            set { SetValue(IsShowingProgressTableProperty, value); }
        }
        public ObservableCollection<double> ProgressValueTable
        {
            get { return (ObservableCollection<double>)GetValue(ProgressValueTableProperty); }
            set { SetValue(ProgressValueTableProperty, value); }
        }

        /// <summary>
        /// The user tables mirror the single UserColor and UserObject properties above, with one
        /// collection per user slot.
        /// </summary>
        public ObservableCollection<string> UserText1Table
        {
            get { return (ObservableCollection<string>)GetValue(UserText1TableProperty); }
            set { SetValue(UserText1TableProperty, value); }
        }

        public ObservableCollection<string> UserText2Table
        {
            get { return (ObservableCollection<string>)GetValue(UserText2TableProperty); }
            set { SetValue(UserText2TableProperty, value); }
        }
        
        public ObservableCollection<double> UserValue1Table
        {
            get { return (ObservableCollection<double>)GetValue(UserValue1TableProperty); }
            set { SetValue(UserValue1TableProperty, value); }
        }
        public ObservableCollection<double> UserValue2Table
        {
            get { return (ObservableCollection<double>)GetValue(UserValue2TableProperty); }
            set { SetValue(UserValue2TableProperty, value); }
        }

        public ObservableCollection<bool> UserBoolean1Table
        {
            get { return (ObservableCollection<bool>)GetValue(UserBoolean1TableProperty); }
            set { SetValue(UserBoolean1TableProperty, value); }
        }
        public ObservableCollection<bool> UserBoolean2Table
        {
            get { return (ObservableCollection<bool>)GetValue(UserBoolean2TableProperty); }
            set { SetValue(UserBoolean2TableProperty, value); }
        }
        public ObservableCollection<Color> UserColor1Table
        {
            get { return (ObservableCollection<Color>)GetValue(UserColor1TableProperty); }
            set { SetValue(UserColor1TableProperty, value); }
        }
        public ObservableCollection<Color> UserColor2Table
        {
            get { return (ObservableCollection<Color>)GetValue(UserColor2TableProperty); }
            set { SetValue(UserColor2TableProperty, value); }
        }
        /// <summary>
        /// The items are typed as object, so the collection accepts mixed types and null items.
        /// </summary>
        public ObservableCollection<object> UserObject1Table
        {
            get { return (ObservableCollection<object>)GetValue(UserObject1TableProperty); }
            set { SetValue(UserObject1TableProperty, value); }
        }

        public ObservableCollection<object> UserObject2Table
        {
            get { return (ObservableCollection<object>)GetValue(UserObject2TableProperty); }
            set { SetValue(UserObject2TableProperty, value); }
        }

        /// <summary>
        /// A static Set/Get pair named after the property is the accessor pattern XAML uses for
        /// attached properties. It takes any DependencyObject, not only a DHSymbol, and stores the
        /// string on that element.
        /// </summary>
        public static void SetBaseColorTargetProperty(DependencyObject element, string value)
        {
            element.SetValue(BaseColorTargetPropertyProperty, value);
        }
        public static string GetBaseColorTargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(BaseColorTargetPropertyProperty);
        }

        /// <summary>
        /// The same attached-property pattern applies, here storing a string on the element passed
        /// in.
        /// </summary>
        public static void SetAccentColor1TargetProperty(DependencyObject element, string value)
        {
            element.SetValue(AccentColor1TargetPropertyProperty, value);
        }
        public static string GetAccentColor1TargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(AccentColor1TargetPropertyProperty);
        }
        public static void SetAccentColor2TargetProperty(DependencyObject element, string value)
        {
            element.SetValue(AccentColor2TargetPropertyProperty, value);
        }
        public static string GetAccentColor2TargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(AccentColor2TargetPropertyProperty);
        }
        /// <summary>
        /// The same pattern again, for the shadow color's target string.
        /// </summary>
        public static void SetShadowColorTargetProperty(DependencyObject element, string value)
        {
            element.SetValue(ShadowColorTargetPropertyProperty, value);
        }
        public static string GetShadowColorTargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(ShadowColorTargetPropertyProperty);
        }
        /// <summary>
        /// The pattern repeats for the glassiness target string. Like the others, it writes to the
        /// element passed in rather than to the symbol.
        /// </summary>
        public static void SetGlassinessTargetProperty(DependencyObject element, string value)
        {
            element.SetValue(GlassinessTargetPropertyProperty, value);
        }
    }
}
