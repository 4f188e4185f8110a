namespace Valrotia.DataHubWebView.Controls {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Linq.Expressions;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Runtime.CompilerServices;
    using Valrotia.DataHubWebView.Controls.Helpers;

    using System.Windows.Browser;

    /// <summary>
    /// Represents a Symbol control.  This is a content control with custom
    /// styling and logic, that can optionally be data-bound to a <see cref="DHTag"/>.
    /// </summary>
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable {

        #region Dependency Properties
        #region Blink
        #region GlassinessTargetProperty
        /// <summary>
        /// Gets Glassiness Target property for the specified DependencyObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetGlassinessTargetProperty(DependencyObject element)
        {
            // Each attached-property accessor works on the element passed in, not on this
            // instance. The cast requires the stored value to be a string or null.
            return (string)element.GetValue(GlassinessTargetPropertyProperty);
        }
        #endregion

        #region ConditionColorTargetProperty
        /// <summary>
        /// Sets Condition color target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the condition color target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetConditionColorTargetProperty(DependencyObject element, string value)
        {
            // The value is stored on the given element. A null element throws before anything is
            // set.
            element.SetValue(ConditionColorTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Condition color target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the condition color target property value.</param>
        /// <returns>target property for condition color value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetConditionColorTargetProperty(DependencyObject element)
        {
            // A value never set on the element returns the property's registered default.
            return (string)element.GetValue(ConditionColorTargetPropertyProperty);
        }
        #endregion

        #region ConditionColorOpacityTarget
        /// <summary>
        /// Sets Condition color opacity target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the condition color opacity target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetConditionColorOpacityTargetProperty(DependencyObject element, string value)
        {
            // Any string is accepted here, and nothing is checked when it is stored.
            element.SetValue(ConditionColorOpacityTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Condition color opacity target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the condition color opacity target property value.</param>
        /// <returns>target property for condition color opacity value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetConditionColorOpacityTargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(ConditionColorOpacityTargetPropertyProperty);
        }
        #endregion

        #region ConditionTextTargetProperty
        /// <summary>
        /// Sets Condition text target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the condition text target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetConditionTextTargetProperty(DependencyObject element, string value)
        {
            element.SetValue(ConditionTextTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Condition text target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the condition text target property value.</param>
        /// <returns>target property for condition text value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetConditionTextTargetProperty(DependencyObject element)
        {
            // The cast to string fails only if a non-string value was stored through SetValue
            // directly.
            return (string)element.GetValue(ConditionTextTargetPropertyProperty);
        }
        #endregion

        #region BlinkTargetProperty
        /// <summary>
        /// Sets Blink target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the blink target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkTargetProperty(DependencyObject element, string value)
        {
            // Like the other target setters, this only stores the text and does not validate it.
            element.SetValue(BlinkTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Blink target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the blink target property value.</param>
        /// <returns>target property for blink target value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBlinkTargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(BlinkTargetPropertyProperty);
        }
        #endregion

        #region BlinkColorTragetProperty
        /// <summary>
        /// Sets Blink color target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the blink color target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkColorTargetProperty(DependencyObject element, string value)
        {
            element.SetValue(BlinkColorTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Blink color target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the blink color target property value.</param>
        /// <returns>target property for blink color target value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBlinkColorTargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(BlinkColorTargetPropertyProperty);
        }
        #endregion

        #region BlinkFrom
        /// <summary>
        /// The double getters unbox, so the stored value must be exactly a double. An int stored
        /// through SetValue directly would make the getter throw InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkFrom(DependencyObject element, double value)
        {
            element.SetValue(BlinkFromProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBlinkFrom(DependencyObject element)
        {
            // This unboxes to double. The registered default must also be a double, or reading an
            // unset element throws.
            return (double)element.GetValue(BlinkFromProperty);
        }
        #endregion

        #region BlinkTo
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkTo(DependencyObject element, double value)
        {
            element.SetValue(BlinkToProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBlinkTo(DependencyObject element)
        {
            return (double)element.GetValue(BlinkToProperty);
        }
        #endregion

        #region BlinkBy
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkBy(DependencyObject element, double value)
        {
            element.SetValue(BlinkByProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBlinkBy(DependencyObject element)
        {
            return (double)element.GetValue(BlinkByProperty);
        }
        #endregion

        #region BlinkInverse
        /// <summary>
        /// The bool getter unboxes, so a stored value of another type throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkInverse(DependencyObject element, bool value)
        {
            element.SetValue(BlinkInverseProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBlinkInverse(DependencyObject element)
        {
            // An element with no value set returns the registered default, which must be a bool.
            return (bool)element.GetValue(BlinkInverseProperty);
        }
        #endregion

        #region BlinkSpeedRatio
        /// <summary>
        /// The speed ratio is stored as given. Zero or negative values are not rejected here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkSpeedRatio(DependencyObject element, double value)
        {
            element.SetValue(BlinkSpeedRatioProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBlinkSpeedRatio(DependencyObject element)
        {
            return (double)element.GetValue(BlinkSpeedRatioProperty);
        }
        #endregion

        #region BlinkFillBehavior
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkFillBehavior(DependencyObject element, FillBehavior value)
        {
            element.SetValue(BlinkFillBehaviorProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FillBehavior GetBlinkFillBehavior(DependencyObject element)
        {
            // Unboxing to the enum requires the stored value to be of type FillBehavior, not a
            // plain int.
            return (FillBehavior)element.GetValue(BlinkFillBehaviorProperty);
        }
        #endregion

        #region BlinkEasingFunction
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkEasingFunction(DependencyObject element, Symbol.EasingFunction value)
        {
            element.SetValue(BlinkEasingFunctionProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Symbol.EasingFunction GetBlinkEasingFunction(DependencyObject element)
        {
            // Unboxing requires the stored value to be of type Symbol.EasingFunction.
            return (Symbol.EasingFunction)element.GetValue(BlinkEasingFunctionProperty);
        }
        #endregion

        #region BlinkEasingMode
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkEasingMode(DependencyObject element, EasingMode value)
        {
            element.SetValue(BlinkEasingModeProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EasingMode GetBlinkEasingMode(DependencyObject element)
        {
            // Unboxing requires the stored value to be of type EasingMode.
            return (EasingMode)element.GetValue(BlinkEasingModeProperty);
        }
        #endregion

        #region BlinkEasingArg1
        /// <summary>
        /// The easing arguments are ints. A double stored through SetValue directly would make the
        /// getter throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkEasingArg1(DependencyObject element, int value)
        {
            element.SetValue(BlinkEasingArg1Property, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBlinkEasingArg1(DependencyObject element)
        {
            // This unboxes to int, so the registered default must be an int.
            return (int)element.GetValue(BlinkEasingArg1Property);
        }
        #endregion

        #region BlinkEasingArg2
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlinkEasingArg2(DependencyObject element, int value)
        {
            element.SetValue(BlinkEasingArg2Property, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBlinkEasingArg2(DependencyObject element)
        {
            return (int)element.GetValue(BlinkEasingArg2Property);
        }
        #endregion
        #endregion

        #region Rotate
        #region RotationType
        /// <summary>
        /// Sets Rotation type for specific dependency object.
        /// </summary>
        /// <param name="element">To set the Rotation Type property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationType(DependencyObject element, Symbol.RotationType value)
        {
            // The rotation type is stored as given. Any value of the enum type, including ones
            // with no name, is accepted.
            element.SetValue(RotationTypeProperty, value);
        }

        /// <summary>
        /// Gets Rotation type for specific dependency object
        /// </summary>
        /// <param name="element">To get the Rotation Type property value.</param>
        /// <returns>target property for rotation type value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Symbol.RotationType GetRotationType(DependencyObject element)
        {
            // Unboxing requires the stored value to be of type Symbol.RotationType.
            return (Symbol.RotationType)element.GetValue(RotationTypeProperty);
        }
        #endregion

        #region RotationFrom
        /// <summary>
        /// The rotation doubles follow the same unboxing rule as the blink doubles and are stored
        /// without range checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationFrom(DependencyObject element, double value)
        {
            element.SetValue(RotationFromProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRotationFrom(DependencyObject element)
        {
            return (double)element.GetValue(RotationFromProperty);
        }
        #endregion

        #region RotationTo
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationTo(DependencyObject element, double value)
        {
            element.SetValue(RotationToProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRotationTo(DependencyObject element)
        {
            return (double)element.GetValue(RotationToProperty);
        }
        #endregion

        #region RotationBy
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationBy(DependencyObject element, double value)
        {
            element.SetValue(RotationByProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRotationBy(DependencyObject element)
        {
            return (double)element.GetValue(RotationByProperty);
        }
        #endregion

        #region RotationInverse
        /// <summary>
        /// The bool getter unboxes, so a stored value of another type throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationInverse(DependencyObject element, bool value)
        {
            element.SetValue(RotationInverseProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetRotationInverse(DependencyObject element)
        {
            return (bool)element.GetValue(RotationInverseProperty);
        }
        #endregion

        #region RotationSpeedRatio
        /// <summary>
        /// The speed ratio is stored unchecked, just as for blink.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationSpeedRatio(DependencyObject element, double value)
        {
            element.SetValue(RotationSpeedRatioProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRotationSpeedRatio(DependencyObject element)
        {
            return (double)element.GetValue(RotationSpeedRatioProperty);
        }
        #endregion

        #region RotationFillBehavior
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationFillBehavior(DependencyObject element, FillBehavior value)
        {
            element.SetValue(RotationFillBehaviorProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FillBehavior GetRotationFillBehavior(DependencyObject element)
        {
            return (FillBehavior)element.GetValue(RotationFillBehaviorProperty);
        }
        #endregion

        #region RotationEasingFunction
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationEasingFunction(DependencyObject element, Symbol.EasingFunction value)
        {
            element.SetValue(RotationEasingFunctionProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Symbol.EasingFunction GetRotationEasingFunction(DependencyObject element)
        {
            return (Symbol.EasingFunction)element.GetValue(RotationEasingFunctionProperty);
        }
        #endregion

        #region RotationEasingMode
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationEasingMode(DependencyObject element, EasingMode value)
        {
            element.SetValue(RotationEasingModeProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EasingMode GetRotationEasingMode(DependencyObject element)
        {
            return (EasingMode)element.GetValue(RotationEasingModeProperty);
        }
        #endregion

        #region RotationEasingArg1
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationEasingArg1(DependencyObject element, int value)
        {
            element.SetValue(RotationEasingArg1Property, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetRotationEasingArg1(DependencyObject element)
        {
            return (int)element.GetValue(RotationEasingArg1Property);
        }
        #endregion

        #region RotationEasingArg2
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRotationEasingArg2(DependencyObject element, int value)
        {
            element.SetValue(RotationEasingArg2Property, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetRotationEasingArg2(DependencyObject element)
        {
            return (int)element.GetValue(RotationEasingArg2Property);
        }
        #endregion
        #endregion

        #region Move
        #region MoveType
        /// <summary>
        /// Sets Move type for specific dependency object.
        /// </summary>
        /// <param name="element">To set the Move Type property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveType(DependencyObject element, Symbol.MoveType value)
        {
            // The move type is stored as given, without validation.
            element.SetValue(MoveTypeProperty, value);
        }

        /// <summary>
        /// Gets Move type for specific dependency object
        /// </summary>
        /// <param name="element">To get the Move Type property value.</param>
        /// <returns>target property for Move type value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Symbol.MoveType GetMoveType(DependencyObject element)
        {
            // Unboxing requires the stored value to be of type Symbol.MoveType.
            return (Symbol.MoveType)element.GetValue(MoveTypeProperty);
        }
        #endregion

        #region MoveTargetProperty
        /// <summary>
        /// Sets Move target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the Move target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveTargetProperty(DependencyObject element, string value)
        {
            // The move target is kept as plain text with no validation, like the other target
            // properties.
            element.SetValue(MoveTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Move target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the Move target property value.</param>
        /// <returns>target property for Move target property value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMoveTargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(MoveTargetPropertyProperty);
        }
        #endregion

        #region MoveFrom
        /// <summary>
        /// The move doubles follow the same unboxing rule and are stored without range checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveFrom(DependencyObject element, double value)
        {
            element.SetValue(MoveFromProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetMoveFrom(DependencyObject element)
        {
            return (double)element.GetValue(MoveFromProperty);
        }
        #endregion

        #region MoveTo
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveTo(DependencyObject element, double value)
        {
            element.SetValue(MoveToProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetMoveTo(DependencyObject element)
        {
            return (double)element.GetValue(MoveToProperty);
        }
        #endregion

        #region MoveBy
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveBy(DependencyObject element, double value)
        {
            element.SetValue(MoveByProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetMoveBy(DependencyObject element)
        {
            return (double)element.GetValue(MoveByProperty);
        }
        #endregion

        #region MoveInverse
        /// <summary>
        /// The bool getter unboxes, so a stored value of another type throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveInverse(DependencyObject element, bool value)
        {
            element.SetValue(MoveInverseProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetMoveInverse(DependencyObject element)
        {
            return (bool)element.GetValue(MoveInverseProperty);
        }
        #endregion

        #region MoveSpeedRatio
        /// <summary>
        /// The move speed ratio is stored unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveSpeedRatio(DependencyObject element, double value)
        {
            element.SetValue(MoveSpeedRatioProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetMoveSpeedRatio(DependencyObject element)
        {
            return (double)element.GetValue(MoveSpeedRatioProperty);
        }
        #endregion

        #region MoveFillBehavior
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveFillBehavior(DependencyObject element, FillBehavior value)
        {
            element.SetValue(MoveFillBehaviorProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FillBehavior GetMoveFillBehavior(DependencyObject element)
        {
            return (FillBehavior)element.GetValue(MoveFillBehaviorProperty);
        }
        #endregion

        #region MoveEasingFunction
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveEasingFunction(DependencyObject element, Symbol.EasingFunction value)
        {
            element.SetValue(MoveEasingFunctionProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Symbol.EasingFunction GetMoveEasingFunction(DependencyObject element)
        {
            return (Symbol.EasingFunction)element.GetValue(MoveEasingFunctionProperty);
        }
        #endregion

        #region MoveEasingMode
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveEasingMode(DependencyObject element, EasingMode value)
        {
            element.SetValue(MoveEasingModeProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EasingMode GetMoveEasingMode(DependencyObject element)
        {
            return (EasingMode)element.GetValue(MoveEasingModeProperty);
        }
        #endregion

        #region MoveEasingArg1
        /// <summary>
        /// The move easing arguments are ints and follow the same unboxing rule as the blink
        /// arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveEasingArg1(DependencyObject element, int value)
        {
            element.SetValue(MoveEasingArg1Property, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetMoveEasingArg1(DependencyObject element)
        {
            return (int)element.GetValue(MoveEasingArg1Property);
        }
        #endregion

        #region MoveEasingArg2
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveEasingArg2(DependencyObject element, int value)
        {
            element.SetValue(MoveEasingArg2Property, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetMoveEasingArg2(DependencyObject element)
        {
            return (int)element.GetValue(MoveEasingArg2Property);
        }
        #endregion
        #endregion

        #region Progress
        #region ProgressPercentageTargetPropertyProperty
        /// <summary>
        /// Sets Progress Percentage target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the progress percentage target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProgressPercentageTargetProperty(DependencyObject element, string value)
        {
            // The progress percentage target is stored as text with no check.
            element.SetValue(ProgressPercentageTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Progress Percentage target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the progress percentage target property value.</param>
        /// <returns>target property for progress percentage value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetProgressPercentageTargetProperty(DependencyObject element)
        {
            return (string)element.GetValue(ProgressPercentageTargetPropertyProperty);
        }
        #endregion

        #region ProgressColorTarget
        /// <summary>
        /// Sets Progress color target property for specific dependency object.
        /// </summary>
        /// <param name="element">To set the progress color target property value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProgressColorTargetProperty(DependencyObject element, string value)
        {
            // The progress colour target is stored as text with no check.
            element.SetValue(ProgressColorTargetPropertyProperty, value);
        }

        /// <summary>
        /// Gets Progress color target property for specific dependency object
        /// </summary>
        /// <param name="element">To get the progress color target property value.</param>
        /// <returns>target property for progress color value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetProgressColorTargetProperty(DependencyObject element)
        {
            // The cast requires a string or null. An unset element returns the registered default.
            return (string)element.GetValue(ProgressColorTargetPropertyProperty);
        }
        #endregion
        #endregion
        #endregion

        #region Update Visual Properties Helpers

        /// <summary>
        /// Handles the DependencyPropertyChanged to update the various visual states.
        /// </summary>
        /// <param name="sender">The sender. Expected to be a DHSymbol</param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // This is the change callback for properties that affect appearance. The sender is the
            // symbol whose property changed, and every such change recalculates its visual state.
            DHSymbol symbol = sender as DHSymbol;
            symbol.UpdateVisualState();
        }

        #endregion

        /// <summary>
        /// Gets/sets all the Available Symbol Sets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetAvailableSymbolSets()
        {
            IEnumerable<string> symbolSetCollection = SymbolMapHelper.GetSymbolSets();
            // When the helper returns null, the current list and SymbolSet are left as they are.
            // An empty collection is not null: it replaces the list with an empty one, and the
            // fallback name below is then always chosen.
            if (symbolSetCollection != null)
            {
                string savedSymbolSet = SymbolSet;
                // This builds a new list on every call, with one ItemPickerItem per name in the
                // order the helper yields them. Duplicate names become separate items with the
                // same Key.
                SetValue(AvailableSymbolSetsProperty, symbolSetCollection.Select(i => new ItemPickerItem(i)).ToList());
                // SymbolSet is read before the available list is replaced, so the check below
                // tests the value held before the replacement. Assigning it again afterwards puts
                // that value back, or moves to the fallback name if the new list has no such
                // key.
                if (AvailableSymbolSets.Any(i => i.Key == savedSymbolSet))
                {
                    this.SymbolSet = savedSymbolSet;
                }

                else
                {
                    // The fallback is used whenever the saved value matches no label, including
                    // when it is null or empty. It is not checked against the new list.
                    this.SymbolSet = "Symbol Factory";
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSymbolSetInformationString()
        {
            // The builder is local, so each call produces text for the current SymbolSet only.
            var stringBuilder = new StringBuilder();
            var symbolMap = SymbolMapHelper.GetSymbolMapBySymbolSet(this.SymbolSet, null);
            // With no map for the current SymbolSet the builder stays empty, and an empty text is
            // what gets sent.
            if (symbolMap != null)
            {
                // The five fields are joined by "\n" with no trailing newline. For example, fields
                // A, B, C, D and E give "A\nB\nC\nD\nE". A null field appends nothing, but its
                // separator stays, so the line positions never shift.
                stringBuilder.Append(symbolMap.SymbolSet);
                stringBuilder.Append("\n");
                stringBuilder.Append(symbolMap.Manufacturer);
                stringBuilder.Append("\n");
                stringBuilder.Append(symbolMap.Copyright);
                stringBuilder.Append("\n");
                stringBuilder.Append(symbolMap.License);
                stringBuilder.Append("\n");
                stringBuilder.Append(symbolMap.Description);
            }

            // The text is sent as non-error information that is kept on rebind and kept until the
            // value changes. The text is always sent, even when no map was found, so it replaces
            // whatever was shown for an earlier set.
            this.SetParameterInformationString("SymbolSet", stringBuilder.ToStringCultureInvariant(), false, true, true);
        }

        /// <summary>
        /// Sets the parameter information string.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="informationString">The information string.</param>
        /// <param name="isError">if set to <c>true</c> [is error].</param>
        /// <param name="preserveOnRebind">if set to <c>true</c> [preserve on rebind].</param>
        /// <param name="preserveUntilValueChange">if set to <c>true</c> [preserve until value change].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetParameterInformationString(string propertyName, string informationString, bool isError, bool preserveOnRebind, bool preserveUntilValueChange)
        {
            // Without a hosting element the information is dropped and nothing is raised, so
            // callers cannot tell whether it was shown.
            if (m_HostingElement != null)
                m_HostingElement.SetParameterInformationString(this, propertyName, informationString, isError, preserveOnRebind, preserveUntilValueChange);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetAvailableSymbolCategories()
        {
            // A null or empty SymbolSet returns early. The category and matching-symbol lists then
            // keep whatever values they had before.
            if (!string.IsNullOrEmpty(SymbolSet))
            {
                IEnumerable<string> symbolCategoryCollection = SymbolMapHelper.GetSymbolCategoriesBySymbolSet(SymbolSet);
                if (symbolCategoryCollection != null)
                {
                    SetValue(AvailableSymbolCategoriesProperty, symbolCategoryCollection.Select(i => new ItemPickerItem(i)).ToList());
                    // Matching symbols are refreshed only after the category list has been
                    // replaced, so the refresh runs against the new set's categories.
                    SetMatchingSymbols();
                }
                
                else
                {
                    // Categories and matches are cleared together, so matches are never left over
                    // from the categories of a previous set.
                    SetValue(AvailableSymbolCategoriesProperty, null);
                    SetValue(MatchingSymbolsProperty, null);
                }
            }
        }
    }
}
