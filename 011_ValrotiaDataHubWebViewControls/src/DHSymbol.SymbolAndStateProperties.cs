namespace Valrotia.DataHubWebView.Controls {
    
    
    /// <summary>
    /// Control to draw parameterized vector symbols that can represent symbols created in the DataHub MimicEditor.
    /// Control definition to draw a parameterized vector symbol from the DataHub MimicEditor. The simplest way to draw
    /// a symbol with human-readable values is to set the SymbolID. You can also specify the SymbolVersion if there has been
    /// more than one version of the symbol and you need to use a specific version.
    /// </summary>
    public partial class DHSymbol : System.Windows.Controls.Primitives.ToggleButton, Controls.IControlInitialization, Controls.IControlSupportedBehavior, IHostAware, System.IDisposable {
        /// <summary>
        /// Use this to specify the SymbolID of the symbol you want to display.
        /// </summary>
        private static void SymbolID_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            // Null and empty values are both ignored here, so clearing SymbolID never clears the
            // selection and the symbol loaded last stays on display. Any other value is turned
            // into text with ToString, so a non-string value still selects a symbol.
            if ((e.NewValue != null)) {
                // Setting SelectedSymbolID comes before firing SymbolIDChanged, so the load
                // started by SelectedSymbolID_Changed has already run when listeners hear of the
                // change. The event's arguments use "as string", so a value that is not a string
                // reaches listeners as null even though it was selected through its ToString text.
                if (string.IsNullOrEmpty(e.NewValue.ToString())) {
                    // Do nothing
                }
                else {
                    ((DHSymbol)(sender)).SelectedSymbolID = e.NewValue.ToString();
                    ((DHSymbol)(sender)).FireSymbolIDChanged(e.OldValue as string, e.NewValue as string);
                }
            }
        }
        
        /// <summary>
        /// Use this to specify the SymbolVersion of the symbol you want to display.
        /// </summary>
        public System.Nullable<double> SymbolVersion {
            // NoInlining stops the JIT from inlining this accessor, so it stays a separate method
            // at run time. Every property accessor in this class follows the same pattern.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // GetValue returns object, so this cast lets a stored null come back as a null
                // version. Null means no version was given.
                return ((System.Nullable<double>)(this.GetValue(DHSymbol.SymbolVersionProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // A setter stores the value only. Parsing and the positive-only rule are applied
                // afterwards by SymbolVersion_Changed.
                this.SetValue(DHSymbol.SymbolVersionProperty, value);
            }
        }
        
        /// <summary>
        /// Only a positive number that parses becomes SelectedSymbolVersion. Null, zero, negative
        /// and unparseable values are all ignored and leave the earlier version in place. For
        /// example, 2.5 selects version 2.5, while 0 or "abc" change nothing.
        /// </summary>
        private static void SymbolVersion_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            // This starts at 0 so that a failed parse falls below the positive-only test and is
            // dropped instead of being applied.
            double ver = 0;
            if ((e.NewValue != null)) {
                // The value goes through ToString and double.TryParse with the current culture, so
                // a string or a boxed double both work. The decimal separator follows the culture,
                // so "2,5" and "2.5" may parse differently. "NaN" parses, but NaN > 0 is false, so
                // it is ignored too.
                if (double.TryParse(e.NewValue.ToString(), out ver)) {
                    // Assigning SelectedSymbolVersion triggers SelectedSymbolVersion_Changed,
                    // which reloads with LoadSymbolMapSymbol(true). Setting the same positive
                    // value twice causes no reload, because the dependency property system raises
                    // no change for an equal value.
                    if ((ver > 0)) {
                        ((DHSymbol)(sender)).SelectedSymbolVersion = ver;
                    }
                }
            }
        }
        
        /// <summary>
        /// Use this to filter symbol availability by category. Wildcards are allowed, for example you can specify "My*"
        /// to match any category that begins with "My". If there's more than one category, use | to separate categories.
        /// For example "my*|other"
        /// </summary>
        public string CategoryFilter {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The filter text is kept as entered. Wildcards and the | separator are applied
                // when the matching lists are rebuilt, not here.
                return ((string)(this.GetValue(DHSymbol.CategoryFilterProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Changing any filter causes the available lists to be recomputed, so frequent
                // updates from bindings cost a full rebuild each time.
                this.SetValue(DHSymbol.CategoryFilterProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to filter symbol availability by symbol name. Wildcards are allowed, for example you can specify "P*"
        /// to match any symbol name that begins with "P". If there's more than one category, use | to separate names.
        /// For example "p*|valve*"
        /// </summary>
        public string NameFilter {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.NameFilterProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.NameFilterProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to filter symbol availability by symbol description. Wildcards are allowed, for example you can specify "*motor*"
        /// to match any symbol description that contains "motor". If there's more than one description, use | to separate names.
        /// For example "*motor*|*valve*"
        /// </summary>
        public string DescriptionFilter {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.DescriptionFilterProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.DescriptionFilterProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to filter available symbols based on their unique identifiers. Wildcards are allowed, for example you can specify "GENIE*"
        /// to match any symbol with a SymbolID that begins with "GENIE". If there's more than one SymbolID, use | to separate SymbolIDs.
        /// For example "GENIE*|GENIEGAS"
        /// </summary>
        public string SymbolIDFilter {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.SymbolIDFilterProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.SymbolIDFilterProperty, value);
            }
        }
        
        /// <summary>
        /// One handler serves filter changes. Each call rebuilds the whole matching list through
        /// SetMatchingSymbols instead of adjusting it, so setting several filters in a row runs the
        /// rebuild once per filter.
        /// </summary>
        private static void SymbolFilterProperty_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((DHSymbol)(sender)).SetMatchingSymbols();
        }
        
        /// <summary>
        /// Use this to find out what symbol sets are available. The full list can be filtered with the Filter property.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ItemPickerItem> AvailableSymbolSets {
            // There is no setter, so callers can only read this list. The value must be stored in
            // AvailableSymbolSetsProperty from inside the class.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The cast accepts null, so callers must allow for a missing list as well as an
                // empty one.
                return ((System.Collections.Generic.IEnumerable<ItemPickerItem>)(this.GetValue(DHSymbol.AvailableSymbolSetsProperty)));
            }
        }
        
        /// <summary>
        /// Use this to find out what symbol categories are available. The full list can be filtered with the CategoryFilter property.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ItemPickerItem> AvailableSymbolCategories {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Collections.Generic.IEnumerable<ItemPickerItem>)(this.GetValue(DHSymbol.AvailableSymbolCategoriesProperty)));
            }
        }
        
        /// <summary>
        /// Use this to find out what symbols match the specified filter. The default is to match everything.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ItemPickerItem> MatchingSymbols {
            // This list is read-only to callers and reflects the filters at the time of the last
            // rebuild.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Collections.Generic.IEnumerable<ItemPickerItem>)(this.GetValue(DHSymbol.MatchingSymbolsProperty)));
            }
        }
        
        /// <summary>
        /// Use this to find out what symbol versions match the specified symbol ID and filter.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ItemPickerItem> MatchingSymbolVersions {
            // The versions offered depend on both the selected symbol ID and the filters, so
            // either one changing can make this list out of date until it is recomputed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Collections.Generic.IEnumerable<ItemPickerItem>)(this.GetValue(DHSymbol.MatchingSymbolVersionsProperty)));
            }
        }
        
        /// <summary>
        /// Use this to find out what symbol ID is currently specified by the SymbolMapSymbol property.
        /// </summary>
        public string SelectedSymbolID {
            // This is the ID actually in use. It can differ from SymbolID, because an empty
            // SymbolID is ignored and the earlier selection is kept.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.SelectedSymbolIDProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Setting this directly also triggers a load through SelectedSymbolID_Changed,
                // skipping SymbolID and its SymbolIDChanged event.
                this.SetValue(DHSymbol.SelectedSymbolIDProperty, value);
            }
        }
        
        /// <summary>
        /// A change of symbol ID reloads with the argument false. Version changes, both selected
        /// and preferred, pass true. Keep this split when adding new callers, because the flag is
        /// how LoadSymbolMapSymbol tells the two cases apart.
        /// </summary>
        private static void SelectedSymbolID_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((DHSymbol)(sender)).LoadSymbolMapSymbol(false);
        }
        
        /// <summary>
        /// Use this to find out what symbol version is currently specified by the SymbolMapSymbol property.
        /// </summary>
        public System.Nullable<double> SelectedSymbolVersion {
            // A null here means no positive version has been selected.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Nullable<double>)(this.GetValue(DHSymbol.SelectedSymbolVersionProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Setting this directly reloads the symbol without the positive-only check done by
                // SymbolVersion_Changed.
                this.SetValue(DHSymbol.SelectedSymbolVersionProperty, value);
            }
        }
        
        /// <summary>
        /// Version-driven reloads pass true, unlike the ID-driven reload in
        /// SelectedSymbolID_Changed.
        /// </summary>
        private static void SelectedSymbolVersion_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((DHSymbol)(sender)).LoadSymbolMapSymbol(true);
        }
        
        /// <summary>
        /// Use this to get the list of all selected symbol IDs as Valrotia.DataHubWebView.Symbol objects.
        /// </summary>
        public System.Collections.Generic.IList<Valrotia.DataHubWebView.Symbol> SelectedSymbols {
            // This list has no setter. Callers may only read it, and it can be null if nothing has
            // been stored.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Collections.Generic.IList<Valrotia.DataHubWebView.Symbol>)(this.GetValue(DHSymbol.SelectedSymbolsProperty)));
            }
        }
        
        /// <summary>
        /// Use this to get the loaded Valrotia.DataHubWebView.Symbol object. This property is bindable for Silverlight apps.
        /// </summary>
        public Valrotia.DataHubWebView.Symbol SymbolMapSymbol {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((Valrotia.DataHubWebView.Symbol)(this.GetValue(DHSymbol.SymbolMapSymbolProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Writing this property replaces the loaded symbol object without going through
                // SymbolID or version selection.
                this.SetValue(DHSymbol.SymbolMapSymbolProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to automatically use the highest revision of the symbol for the ID specified in SymbolID.
        /// </summary>
        public bool AutoUpgradeSymbolVersion {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The unboxing to bool throws if the stored value is null, so the registered
                // default must be a bool. The same applies to every bool, double, int and Color
                // getter in this class.
                return ((bool)(this.GetValue(DHSymbol.AutoUpgradeSymbolVersionProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.AutoUpgradeSymbolVersionProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to specify the version of the symbol based on SymbolID you want to use.
        /// </summary>
        public System.Nullable<double> PreferredSymbolVersion {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Nullable<double>)(this.GetValue(DHSymbol.PreferredSymbolVersionProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Unlike SymbolVersion, this value is not parsed or range-checked before it
                // triggers a reload.
                this.SetValue(DHSymbol.PreferredSymbolVersionProperty, value);
            }
        }
        
        /// <summary>
        /// A change of preferred version reloads the same way as a change of selected version,
        /// passing true. It does not go through SelectedSymbolVersion, so that property keeps its
        /// own value.
        /// </summary>
        private static void PreferredSymbolVersion_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((DHSymbol)(sender)).LoadSymbolMapSymbol(true);
        }
        
        public string UpgradeFromXamlFilename {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.UpgradeFromXamlFilenameProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UpgradeFromXamlFilenameProperty, value);
            }
        }
        
        public string UpgradeFromXamlStyle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.UpgradeFromXamlStyleProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UpgradeFromXamlStyleProperty, value);
            }
        }
        
        public string UpgradeInstructions {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.UpgradeInstructionsProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UpgradeInstructionsProperty, value);
            }
        }
        
        public string XamlStyleFilename {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.XamlStyleFilenameProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.XamlStyleFilenameProperty, value);
            }
        }
        
        /// <summary>
        /// Changing the file name rereads the style file, while changing XamlStyleKey only reloads
        /// the style from what has already been read. Set the file name first when changing both.
        /// </summary>
        private static void XamlStyleFilename_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((DHSymbol)(sender)).ReadXamlStyleFile();
        }
        
        public string XamlStyleKey {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.XamlStyleKeyProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.XamlStyleKeyProperty, value);
            }
        }
        
        /// <summary>
        /// This only reloads the style for the current key. It does not read the file again.
        /// </summary>
        private static void XamlStyleKey_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((DHSymbol)(sender)).LoadXamlStyle();
        }
        
        public string StyleName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.StyleNameProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.StyleNameProperty, value);
            }
        }
        
        public string StyleDescription {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.StyleDescriptionProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.StyleDescriptionProperty, value);
            }
        }
        
        public string SupportedBehavior {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.SupportedBehaviorProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.SupportedBehaviorProperty, value);
            }
        }
        
        /// <summary>
        /// This is the overall base color of the symbol.
        /// </summary>
        public System.Windows.Media.Color BaseColor {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Media.Color)(this.GetValue(DHSymbol.BaseColorProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.BaseColorProperty, value);
            }
        }
        
        /// <summary>
        /// This color is used to color specified symbol elements.
        /// </summary>
        public System.Windows.Media.Color AccentColor1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Media.Color)(this.GetValue(DHSymbol.AccentColor1Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.AccentColor1Property, value);
            }
        }
        
        /// <summary>
        /// This color is used to color specified symbol elements.
        /// </summary>
        public System.Windows.Media.Color AccentColor2 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Media.Color)(this.GetValue(DHSymbol.AccentColor2Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.AccentColor2Property, value);
            }
        }
        
        /// <summary>
        /// This is the highlight or shadow color.
        /// </summary>
        public System.Windows.Media.Color ShadowColor {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Media.Color)(this.GetValue(DHSymbol.ShadowColorProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ShadowColorProperty, value);
            }
        }
        
        public double Glassiness {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The value is stored as given. Nothing in this file limits its range.
                return ((double)(this.GetValue(DHSymbol.GlassinessProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.GlassinessProperty, value);
            }
        }
        
        /// <summary>
        /// Enter an expression that indicates if this symbol instance is in a specified state. 
        /// </summary>
        public string Condition {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Condition changes raise ConditionChanged with the old and new text. A value that
                // is not a string arrives as null.
                return ((string)(this.GetValue(DHSymbol.ConditionProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ConditionProperty, value);
            }
        }
        
        /// <summary>
        /// The shared DependencyProperty_Changed handling runs before ConditionChanged is raised.
        /// Listeners therefore see the control after that handling, and reordering these two lines
        /// changes what they observe.
        /// </summary>
        private static void Condition_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            // Condition changes go through the common handler as well as raising their own event.
            // Removing this call would leave only the event.
            DependencyProperty_Changed(sender, e);
            ((DHSymbol)(sender)).FireConditionChanged(e.OldValue as string, e.NewValue as string);
        }
        
        public bool IsConditionBoolean {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((bool)(this.GetValue(DHSymbol.IsConditionBooleanProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.IsConditionBooleanProperty, value);
            }
        }
        
        public Valrotia.DataHubWebView.Controls.Symbol.LookupTableMatchType LookupTableMatchType {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((Valrotia.DataHubWebView.Controls.Symbol.LookupTableMatchType)(this.GetValue(DHSymbol.LookupTableMatchTypeProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.LookupTableMatchTypeProperty, value);
            }
        }
        
        public string ConditionFormatString {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.ConditionFormatStringProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ConditionFormatStringProperty, value);
            }
        }
        
        public bool ConditionIsValid {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // This is a plain stored flag. Nothing in this file updates it when Condition
                // changes.
                return ((bool)(this.GetValue(DHSymbol.ConditionIsValidProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ConditionIsValidProperty, value);
            }
        }
        
        public int CurrentTableIndex {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Every distinct value written here raises a state change through
                // CurrentTableIndex_Changed. Writing the same value again raises nothing.
                return ((int)(this.GetValue(DHSymbol.CurrentTableIndexProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Assignments must be int values to match the unboxing in
                // CurrentTableIndex_Changed.
                this.SetValue(DHSymbol.CurrentTableIndexProperty, value);
            }
        }
        
        /// <summary>
        /// The old and new values are unboxed straight to int, so whatever is stored in
        /// CurrentTableIndexProperty must be a boxed int. Any other type throws here. Listeners
        /// receive both indexes, for example 0 and 2 when the state moves from the first table
        /// entry to the third.
        /// </summary>
        private static void CurrentTableIndex_Changed(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((DHSymbol)(sender)).FireStateChanged(((int)(e.OldValue)), ((int)(e.NewValue)));
        }
        
        public string CurrentTableIndexString {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // This is kept separately from CurrentTableIndex and is not updated from it in
                // this file.
                return ((string)(this.GetValue(DHSymbol.CurrentTableIndexStringProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.CurrentTableIndexStringProperty, value);
            }
        }
        
        public System.Windows.Media.Color ConditionColor {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Media.Color)(this.GetValue(DHSymbol.ConditionColorProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ConditionColorProperty, value);
            }
        }
        
        public string ConditionText {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.ConditionTextProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ConditionTextProperty, value);
            }
        }
        
        public string ConditionTextForSymbolDisplay {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.ConditionTextForSymbolDisplayProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ConditionTextForSymbolDisplayProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to indicate if the symbol's color should blink on and off. For more details, see the "BlinkRate" help topic.
        /// </summary>
        public bool IsBlinking {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((bool)(this.GetValue(DHSymbol.IsBlinkingProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.IsBlinkingProperty, value);
            }
        }
        
        /// <summary>
        /// Specify the rate to blink the symbol as a fractional number in seconds. You can also specify this value
        /// as an expression like =TimeSpan.Parse("00:00:05") or in days, hours, minutes or seconds. For example, specify
        /// "00:00:00.5" (in quotes) for a half second blink time, or "0.5" to specify 0.5 seconds
        /// </summary>
        public double BlinkRate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // This is the rate in seconds as a double, for example 0.5 for half a second.
                // BlinkRateAsDuration is a separate property and is not derived from this one in
                // this file.
                return ((double)(this.GetValue(DHSymbol.BlinkRateProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.BlinkRateProperty, value);
            }
        }
        
        public System.Windows.Duration BlinkRateAsDuration {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The unboxing to Duration needs a Duration value in the property, so a null
                // stored value throws.
                return ((System.Windows.Duration)(this.GetValue(DHSymbol.BlinkRateAsDurationProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.BlinkRateAsDurationProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to indicate if the symbol's color should rotate. At each rotation, the colors defined in the symbol's
        /// style defintion are rotated. For more details, see the "RotationRate" help topic.
        /// </summary>
        public bool IsRotating {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((bool)(this.GetValue(DHSymbol.IsRotatingProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.IsRotatingProperty, value);
            }
        }
        
        /// <summary>
        /// Specify the rate to rotate the symbol colors as a fractional number in seconds. You can also specify this value
        /// as an expression like =TimeSpan.Parse("00:00:05") or in days, hours, minutes or seconds. For example, specify
        /// "00:00:00.5" (in quotes) for a half second rotate time, or "0.5" to specify 0.5 seconds
        /// </summary>
        public double RotationRate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // This holds the rotation rate in seconds, for example 0.5, separately from
                // RotationRateAsDuration.
                return ((double)(this.GetValue(DHSymbol.RotationRateProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.RotationRateProperty, value);
            }
        }
        
        public System.Windows.Duration RotationRateAsDuration {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Duration)(this.GetValue(DHSymbol.RotationRateAsDurationProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.RotationRateAsDurationProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to indicate if the symbol should be moved about randomly. For more details, see the "MoveRate" help topic.
        /// </summary>
        public bool IsMoving {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((bool)(this.GetValue(DHSymbol.IsMovingProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.IsMovingProperty, value);
            }
        }
        
        /// <summary>
        /// Specify the rate to move the symbol vertically and horizontally as a fractional number in seconds. You can also specify
        /// this value as an expression like =TimeSpan.Parse("00:00:05") or in days, hours, minutes or seconds. For example, specify
        /// "00:00:00.5" (in quotes) for a half second vertical or horizontal move time, or "0.5" to specify 1/2 a second.
        /// </summary>
        public double MoveRate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // This holds the move rate in seconds, for example 0.5, separately from
                // MoveRateAsDuration.
                return ((double)(this.GetValue(DHSymbol.MoveRateProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.MoveRateProperty, value);
            }
        }
        
        public System.Windows.Duration MoveRateAsDuration {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((System.Windows.Duration)(this.GetValue(DHSymbol.MoveRateAsDurationProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.MoveRateAsDurationProperty, value);
            }
        }
        
        /// <summary>
        /// Use this to show the a progress bar on the symbol. For more details, see the "ProgressPercentage" help topic.
        /// </summary>
        public bool IsShowingProgress {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((bool)(this.GetValue(DHSymbol.IsShowingProgressProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.IsShowingProgressProperty, value);
            }
        }
        
        /// <summary>
        /// Specify the value, in percentage, to shows as a progress bar on the symbol. The complete bar represents 100 percent
        /// of progress. If this property returns zero or less, the progress bar is not shown.
        /// </summary>
        public double ProgressPercentage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The value is stored unchanged. Per the summary, zero or less hides the bar, and
                // 100 fills it.
                return ((double)(this.GetValue(DHSymbol.ProgressPercentageProperty)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.ProgressPercentageProperty, value);
            }
        }
        
        /// <summary>
        /// This is a string specifies by the user that is available with the UserText1 symbol element.
        /// </summary>
        public string UserText1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The text is handed to the UserText1 symbol element as stored, and null is
                // allowed.
                return ((string)(this.GetValue(DHSymbol.UserText1Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UserText1Property, value);
            }
        }
        
        /// <summary>
        /// This is a string specifies by the user that is available with the UserText2 symbol element.
        /// </summary>
        public string UserText2 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((string)(this.GetValue(DHSymbol.UserText2Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UserText2Property, value);
            }
        }
        
        /// <summary>
        /// This is a double specifies by the user that is available with the UserValue1 symbol element.
        /// </summary>
        public double UserValue1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // A double is required here, because null cannot be unboxed to double.
                return ((double)(this.GetValue(DHSymbol.UserValue1Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UserValue1Property, value);
            }
        }
        
        /// <summary>
        /// This is a double specifies by the user that is available with the UserValue2 symbol element.
        /// </summary>
        public double UserValue2 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((double)(this.GetValue(DHSymbol.UserValue2Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UserValue2Property, value);
            }
        }
        
        /// <summary>
        /// This is a bool specifies by the user that is available with the UserBoolean1 symbol element.
        /// </summary>
        public bool UserBoolean1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((bool)(this.GetValue(DHSymbol.UserBoolean1Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UserBoolean1Property, value);
            }
        }
        
        /// <summary>
        /// This is a bool specifies by the user that is available with the UserBoolean2 symbol element.
        /// </summary>
        public bool UserBoolean2 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ((bool)(this.GetValue(DHSymbol.UserBoolean2Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UserBoolean2Property, value);
            }
        }
        
        /// <summary>
        /// This is a color specified by the user that is available with the UserColor1 symbol element.
        /// </summary>
        public System.Windows.Media.Color UserColor1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Color is a struct, so the property's default must be a Color and never null.
                return ((System.Windows.Media.Color)(this.GetValue(DHSymbol.UserColor1Property)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.SetValue(DHSymbol.UserColor1Property, value);
            }
        }
    }
}
