/*
 * Builds the per-condition lookup tables of the DHSymbol toggle button from its initialization
 * string, and supplies the easing and duration helpers its animations use. When
 * ProcessInitializationString runs, it parses the string into key/value pairs, applies an optional
 * maximum-conditions count, and then rebuilds every table. Each table gets one default entry per
 * condition. Each table's CollectionChanged is wired to UpdateVisualState only after filling, so
 * the default entries themselves raise no refresh. Storyboards and behavior are initialized last,
 * once the tables exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Resources;


using Valrotia.DataHubWebView.Controls.Helpers;
using System.Windows.Media;
namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        /// <summary>
        /// Turns an enum choice into a WPF easing object by building its type name from
        /// BounceEase's assembly-qualified name. For example, Elastic swaps "BounceEase" for
        /// "ElasticEase", so the type is looked up in the same namespace and assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EasingFunctionBase CreateEasingFunctionBase(
            Symbol.EasingFunction function,
            EasingMode mode,
            int arg1,
            int arg2
            )
        {
            // Stays null when the function is NotSpecified or no matching type is found, and the
            // caller then gets null back.
            EasingFunctionBase result = null;

            if (function != Symbol.EasingFunction.NotSpecified)
            {
                Type templateType = typeof(BounceEase);
                // With throwOnError false and ignoreCase true, an unknown name yields null rather
                // than an exception.
                Type type = Type.GetType(templateType.AssemblyQualifiedName.Replace(templateType.Name, function.ToString() + "Ease"), false, true);
                // The "as" cast also yields null if the resolved type is not an
                // EasingFunctionBase.
                if (type != null)
                    result = Activator.CreateInstance(type) as EasingFunctionBase;
            }
            if (result != null)
            {
                // Every created function gets the mode, even those that take no extra arguments.
                result.EasingMode = mode;
                // Only Elastic, Bounce, Back, Exponential and Power read the integer arguments. A
                // value of zero or less leaves that property at its default, so a caller cannot
                // set, for example, Springiness to 0 this way.
                if (function == Symbol.EasingFunction.Elastic)
                {
                    if (arg1 > 0)
                        (result as ElasticEase).Oscillations = arg1;
                    if (arg2 > 0)
                        (result as ElasticEase).Springiness = arg2;
                }
                else if (function == Symbol.EasingFunction.Bounce)
                {
                    if (arg1 > 0)
                        (result as BounceEase).Bounces = arg1;
                    if (arg2 > 0)
                        (result as BounceEase).Bounciness = arg2;
                }
                else if (function == Symbol.EasingFunction.Back)
                {
                    // Back and the two single-argument cases below ignore arg2.
                    if (arg1 > 0)
                        (result as BackEase).Amplitude = arg1;
                }
                else if (function == Symbol.EasingFunction.Exponential)
                {
                    if (arg1 > 0)
                        (result as ExponentialEase).Exponent = arg1;
                }
                else if (function == Symbol.EasingFunction.Power)
                {
                    if (arg1 > 0)
                        (result as PowerEase).Power = arg1;
                }
            }
            return (result);
        }
        #region IControlInitZation
        /// <summary>
        /// Stores the raw string in m_ProcessedInitializationString before parsing. A converter
        /// exception is only logged as a warning, and the tables are still rebuilt using the
        /// current MaximumConditions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessInitializationString()
        {
            m_ProcessedInitializationString = (string)GetValue(InitializationStringProperty);
            IDictionary<string, string> converted = null;
            try
            {
                converted = new KeyValuePairStringToIDictionaryConverter().Convert(GetValue(InitializationStringProperty), typeof(IDictionary<string, string>), null, null) as IDictionary<string, string>;
            }
            catch (Exception ex)
            {
                if (m_Trace != null)
                    m_Trace.TraceWarning(ex.Message);
            }
            // Only the maximum-conditions key is read here. A missing key or a value that is not
            // an integer leaves MaximumConditions unchanged.
            if (converted != null && converted.ContainsKey(DP_MaximumConditions))
            {
                int max;
                if (int.TryParse(converted[DP_MaximumConditions], out max))
                    SetValue(MaximumConditionsProperty, max);
            }
            // Runs on every call, even when the string was empty or unparsable, so all table
            // contents are reset to defaults each time.
            InitializeTables();
        }

        /// <summary>
        /// Replaces all twenty-two lookup tables with fresh collections holding MaximumConditions
        /// default entries each, then hands over to InitializeStoryboardsAndBehavior.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeTables()
        {
            // m_SuspendUpdates is held true while the table properties are reassigned and cleared
            // again before the default entries are added.
            m_SuspendUpdates = true;
            // On a repeat call, the handler is detached from the old collections so that tables
            // being discarded stop calling UpdateVisualState.
            if (m_HaveTablesBeenInitialized)
            {
                m_Trace.TraceVerbose("InitializeTables() has already been called!");

                TextMatchKeysTable.CollectionChanged -= LookupTable_CollectionChanged;
                NumericValueRangeTable.CollectionChanged -= LookupTable_CollectionChanged;
                ColorTable.CollectionChanged -= LookupTable_CollectionChanged;
                TextTable.CollectionChanged -= LookupTable_CollectionChanged;
                IsBlinkingTable.CollectionChanged -= LookupTable_CollectionChanged;
                BlinkRateTable.CollectionChanged -= LookupTable_CollectionChanged;
                IsRotatingTable.CollectionChanged -= LookupTable_CollectionChanged;
                RotationRateTable.CollectionChanged -= LookupTable_CollectionChanged;
                IsMovingTable.CollectionChanged -= LookupTable_CollectionChanged;
                MoveRateTable.CollectionChanged -= LookupTable_CollectionChanged;
                IsShowingProgressTable.CollectionChanged -= LookupTable_CollectionChanged;
                ProgressValueTable.CollectionChanged -= LookupTable_CollectionChanged;
                UserText1Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserText2Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserValue1Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserValue2Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserBoolean1Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserBoolean2Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserColor1Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserColor2Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserObject1Table.CollectionChanged -= LookupTable_CollectionChanged;
                UserObject2Table.CollectionChanged -= LookupTable_CollectionChanged;
            }

            // New instances are created rather than cleared, so anything still holding an old
            // collection keeps the old contents.
            TextMatchKeysTable = new ObservableCollection<string>();
            NumericValueRangeTable = new ObservableCollection<double>();
            ColorTable = new ObservableCollection<Color>();
            TextTable = new ObservableCollection<string>();
            IsBlinkingTable = new ObservableCollection<bool>();
            BlinkRateTable = new ObservableCollection<double>();
            IsRotatingTable = new ObservableCollection<bool>();
            RotationRateTable = new ObservableCollection<double>();
            IsMovingTable = new ObservableCollection<bool>();
            MoveRateTable = new ObservableCollection<double>();
            IsShowingProgressTable = new ObservableCollection<bool>();
            ProgressValueTable = new ObservableCollection<double>();
            UserText1Table = new ObservableCollection<string>();
            UserText2Table = new ObservableCollection<string>();
            UserValue1Table = new ObservableCollection<double>();
            UserValue2Table = new ObservableCollection<double>();
            UserBoolean1Table = new ObservableCollection<bool>();
            UserBoolean2Table = new ObservableCollection<bool>();
            UserColor1Table = new ObservableCollection<Color>();
            UserColor2Table = new ObservableCollection<Color>();
            UserObject1Table = new ObservableCollection<object>();
            UserObject2Table = new ObservableCollection<object>();
            m_SuspendUpdates = false;
            // Index i in every table belongs to condition i, so all tables end with the same
            // length. For example, MaximumConditions 4 gives four entries each, and zero or a
            // negative value leaves them empty. Rates default to 1, numbers to 0, colors to
            // Transparent and objects to null.
            for (int i = 0; i < MaximumConditions; i++)
            {
                TextMatchKeysTable.Add(string.Empty);
                NumericValueRangeTable.Add(0);
                ColorTable.Add(Colors.Transparent);
                TextTable.Add(string.Empty);
                IsBlinkingTable.Add(false);
                BlinkRateTable.Add(1);
                IsRotatingTable.Add(false);
                RotationRateTable.Add(1);
                IsMovingTable.Add(false);
                MoveRateTable.Add(1);
                IsShowingProgressTable.Add(false);
                ProgressValueTable.Add(0);
                UserText1Table.Add(string.Empty);
                UserText2Table.Add(string.Empty);
                UserValue1Table.Add(0);
                UserValue2Table.Add(0);
                UserBoolean1Table.Add(false);
                UserBoolean2Table.Add(false);
                UserColor1Table.Add(Colors.Transparent);
                UserColor2Table.Add(Colors.Transparent);
                UserObject1Table.Add(null);
                UserObject2Table.Add(null);
            }

            // Add handlers here after the tables are initialized
            TextMatchKeysTable.CollectionChanged += LookupTable_CollectionChanged;
            NumericValueRangeTable.CollectionChanged += LookupTable_CollectionChanged;
            ColorTable.CollectionChanged += LookupTable_CollectionChanged;
            TextTable.CollectionChanged += LookupTable_CollectionChanged;
            IsBlinkingTable.CollectionChanged += LookupTable_CollectionChanged;
            BlinkRateTable.CollectionChanged += LookupTable_CollectionChanged;
            IsRotatingTable.CollectionChanged += LookupTable_CollectionChanged;
            RotationRateTable.CollectionChanged += LookupTable_CollectionChanged;
            IsMovingTable.CollectionChanged += LookupTable_CollectionChanged;
            MoveRateTable.CollectionChanged += LookupTable_CollectionChanged;
            IsShowingProgressTable.CollectionChanged += LookupTable_CollectionChanged;
            ProgressValueTable.CollectionChanged += LookupTable_CollectionChanged;
            UserText1Table.CollectionChanged += LookupTable_CollectionChanged;
            UserText2Table.CollectionChanged += LookupTable_CollectionChanged;
            UserValue1Table.CollectionChanged += LookupTable_CollectionChanged;
            UserValue2Table.CollectionChanged += LookupTable_CollectionChanged;
            UserBoolean1Table.CollectionChanged += LookupTable_CollectionChanged;
            UserBoolean2Table.CollectionChanged += LookupTable_CollectionChanged;
            UserColor1Table.CollectionChanged += LookupTable_CollectionChanged;
            UserColor2Table.CollectionChanged += LookupTable_CollectionChanged;
            UserObject1Table.CollectionChanged += LookupTable_CollectionChanged;
            UserObject2Table.CollectionChanged += LookupTable_CollectionChanged;

            // Marks the tables as built so the next call knows to unhook the current collections
            // first.
            m_HaveTablesBeenInitialized = true;
            // Called last because the storyboards and behavior are set up after the tables are
            // populated.
            InitializeStoryboardsAndBehavior();
        }

        /// <summary>
        /// Explicit interface property that reads and writes the InitializationString dependency
        /// property directly.
        /// </summary>
        string IControlInitialization.InitializationString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(InitializationStringProperty); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(InitializationStringProperty, value); }
        }

        /// <summary>
        /// Static property-changed callback that forwards to the instance. It casts the sender with
        /// "as", so it assumes the sender is a DHSymbol.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitializationString_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHSymbol).ProcessInitializationString();
        }
        #endregion IControlInitZation

        #region Misc Helpers
        /// <summary>
        /// Any change to any table re-evaluates the whole visual state; the sender and change
        /// details are not inspected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LookupTable_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateVisualState();
        }
        #endregion Misc Helpers

        #region Rotation Duration Helpers
        /// <summary>
        /// Converts a rate in seconds into a Duration, ignoring its sign. Whole seconds and
        /// milliseconds are taken by truncation. For example, 2.75 becomes 2 s and 750 ms, and -0.5
        /// becomes 500 ms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Duration CalculateDurationFromRate(double rate)
        {
            rate = Math.Abs(rate);
            int secs = (int)rate;
            int ms = (int)((rate * 1000) % 1000);
            // A rate under one millisecond, such as 0.0004, truncates to zero, so it is forced to
            // one second to avoid a zero-length animation.
            if (secs == 0 && ms == 0)
                secs = 1;
            return (new Duration(new TimeSpan(0, 0, 0, secs, ms)));
        }

        /// <summary>
        /// Treats rpm as revolutions per minute, so one turn takes 60/rpm seconds. For example, 30
        /// rpm gives 2 s and 0.5 rpm gives 120 s.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Duration CalculateDurationFromRPM(double rpm)
        {
            // Zero rpm would divide by zero, so Duration.Automatic is returned instead.
            if (rpm == 0)
                return (Duration.Automatic);
            else
                return (CalculateDurationFromRate(60 / rpm));
        }
        #endregion Rotation Duration Helpers
    }
}
