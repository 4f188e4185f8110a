using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView.Controls.Helpers;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHColorPalette : 
        Control,
        IEditorThemeColors,
        IEditorColorPalette,
        IHostAware, 
        IHostParameterLabel,
        IControlSizing,
        IControlInitialization,
        IDisposable
    {
        #region Control events

        /// <summary>
        /// Event handler for the control loaded event.
        /// </summary>
        void DHColorPalette_Loaded(object sender, RoutedEventArgs e)
        {
            // The change callback fires only when InitializationString differs from its empty
            // default, so a control never given a string gets its collections built here instead.
            // The flag stays false, so a string set later is still processed.
            if (!m_HasInitializationStringBeenProcessed)
            {
                InitializeColorCollections();
                UpdateVisualState();
            }
        }
        
        #endregion

        #region Protected members

        /// <summary>
        /// Processes the InitializationString and updates the control base on the string data.
        /// </summary>
        public void ProcessInitializationString()
        {
            // Later calls restore the string captured on the first call, so the counts are applied
            // only once. Setting that same value back raises no further change callback, which
            // stops the recursion after one nested call.
            if (m_HasInitializationStringBeenProcessed)
            {
                // if we have manipulated the initialization string then reset it
                SetValue(InitializationStringProperty, m_ProcessedInitializationString);
                return;
            }

            // Captured before parsing, so every later change is reverted to exactly this value.
            m_ProcessedInitializationString = (string)GetValue(InitializationStringProperty);

            // Set before parsing, so a string that fails to parse still counts as processed and is
            // never retried.
            m_HasInitializationStringBeenProcessed  = true;

            IDictionary<string, string> dataAsDictionary = null;
            try
            {
                dataAsDictionary = new KeyValuePairStringToIDictionaryConverter().Convert((string)GetValue(InitializationStringProperty), typeof(IDictionary<string, string>), null, null) as IDictionary<string, string>;
            }
            catch (Exception e)
            {
                // Converter failures are logged only when the host supplied
                // IApplicationDiagnostics. Either way the counts keep their current values.
                if (m_Trace != null)
                {
                    m_Trace.TraceWarning(e.Message);
                }
            }

            // Without a dictionary, the collections are built from whatever counts are already
            // set. The count properties have no default metadata, so these are 0 unless set
            // elsewhere.
            if (dataAsDictionary == null)
            {
                InitializeColorCollections();
                UpdateVisualState();
                return;
            }

            // A missing key, or a value that fails int.TryParse, leaves that count unchanged.
            // Negative values are accepted and produce empty collections, because the fill loops
            // then run zero times.
            int value = -1;
            if (dataAsDictionary.ContainsKey("CustomColorCount"))
            {
                if (int.TryParse(dataAsDictionary["CustomColorCount"], out value))
                {
                    SetValue(CustomColorCountProperty, value);
                }
            }

            if (dataAsDictionary.ContainsKey("ThemeColorCount"))
            {
                if (int.TryParse(dataAsDictionary["ThemeColorCount"], out value))
                {
                    SetValue(ThemeColorCountProperty, value);
                }
            }

            // Must follow the count updates, because InitializeColorCollections sizes the
            // collections from them.
            InitializeColorCollections();
            UpdateVisualState();
        }

        /// <summary>
        /// Initializes color collections.
        /// </summary>
        void InitializeColorCollections()
        {
            // init custom collection
            if ((CustomColors == null)
                || (ThemeColors == null)
                || (ThemeColorDescriptions == null))
            {
                // Only missing collections are created. Existing instances are reused and
                // refilled, so anything holding a reference to them sees the new contents.
                if (CustomColors == null)
                {
                    SetValue(CustomColorsProperty, new ObservableCollection<Color>());
                }

                if (ThemeColors == null)
                {
                    SetValue(ThemeColorsProperty, new ObservableCollection<Color>());
                }

                if (ThemeColorDescriptions == null)
                {
                    SetValue(ThemeColorDescriptionsProperty, new ObservableCollection<string>());
                }
            }

            // Handlers are detached before Clear and the fill, so UpdateSelectedColors does not
            // run once per item. Detaching first also keeps a repeated call from subscribing
            // twice.
            CustomColors.CollectionChanged -= CustomColors_CollectionChanged;
            ThemeColors.CollectionChanged -= ThemeColors_CollectionChanged;
            ThemeColorDescriptions.CollectionChanged -= ThemeColorDescriptions_CollectionChanged;

            // clear
            CustomColors.Clear();
            ThemeColors.Clear();
            ThemeColorDescriptions.Clear();

            // add default data
            for (int indexCC = 0; indexCC < CustomColorCount; indexCC++)
            {
                CustomColors.Add(Colors.Black);
            }

            // ThemeColors and ThemeColorDescriptions are filled to the same length.
            // ClearThemeColors and AddThemeColor index the descriptions by ThemeColors positions.
            for (int indexTC = 0; indexTC < ThemeColorCount; indexTC++)
            {
                ThemeColors.Add(Colors.Black);
                ThemeColorDescriptions.Add(string.Empty);
            }

            // always set these event handlers
            CustomColors.CollectionChanged += CustomColors_CollectionChanged;
            ThemeColors.CollectionChanged += ThemeColors_CollectionChanged;
            ThemeColorDescriptions.CollectionChanged += ThemeColorDescriptions_CollectionChanged;
        }

        #endregion

        #region Public members

        #region CustomColorCount property

        /// <summary>
        /// Dependency property for the CustomColorCount property.
        /// </summary>
        public static readonly DependencyProperty CustomColorCountProperty = 
            DependencyProperty.Register(
                "CustomColorCount", 
                typeof(int), 
                typeof(DHColorPalette), 
                null);

        /// <summary>
        /// Gets the CustomColorCount property.  This dependency property indicates the number of colors to show in the
        /// custom colors palette.
        /// </summary>
        public int CustomColorCount
        {
            // The DependencyProperty has no metadata, so this reads 0 until set. In this class
            // only ProcessInitializationString sets it, from the CustomColorCount key.
            get { return (int)GetValue(CustomColorCountProperty); }
        }

        #endregion

        #region CustomColors property and related methods

        /// <summary>
        /// Dependency property for the CustomColors property.
        /// </summary>
        public static readonly DependencyProperty CustomColorsProperty =
            DependencyProperty.Register(
                "CustomColors", 
                typeof(ObservableCollection<Color>), 
                typeof(DHColorPalette), 
                null);

        /// <summary>
        /// Gets or sets the collection of custom colors.
        /// </summary>
        /// <value>The collection of custom colors.</value>
        public ObservableCollection<Color> CustomColors
        {
            get { return (ObservableCollection<Color>)GetValue(CustomColorsProperty); }
            // A collection assigned here gets no CollectionChanged handler. It is also cleared and
            // refilled the next time InitializeColorCollections runs.
            set { SetValue(CustomColorsProperty, value); }
        }

        /// <summary>
        /// Event handler for the CollectionChanged event for CustomColors.
        /// </summary>
        void CustomColors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectedColors();
        }

        #endregion

        #region SelectedIndex property and related methods

        /// <summary>
        /// Dependency property for the SelectedIndex.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(
                "SelectedIndex",
                typeof(int),
                typeof(DHColorPalette),
                new PropertyMetadata(1, SelectedIndex_Changed));

        /// <summary>
        /// Gets or sets the SelectedIndex property.  This dependency property indicates the index of the selected color.
        /// </summary>
        public int SelectedIndex
        {
            // One-based: 1 (the default) selects CustomColors[0] and ThemeColors[0]. 0, or
            // anything above the relevant count, selects DEFAULT_ThemeColor. Example: with 16
            // custom colors, 16 selects CustomColors[15] and 17 falls back.
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Static method to support SelectedIndex_Changed.
        /// </summary>
        private static void SelectedIndex_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((DHColorPalette)sender).UpdateSelectedColors();
        }

        #endregion

        #region SelectedCustomColor property

        /// <summary>
        /// Dependency property for the SelectedCustomColor property.
        /// </summary>
        public static readonly DependencyProperty SelectedCustomColorProperty =
            DependencyProperty.Register(
                "SelectedCustomColor", 
                typeof(Color), 
                typeof(DHColorPalette), 
                null);

        /// <summary>
        /// Gets or sets the custom color that's selected based upon the value of the SelectedIndex property.
        /// </summary>
        public Color SelectedCustomColor
        {
            get { return (Color)GetValue(SelectedCustomColorProperty); }
            set { SetValue(SelectedCustomColorProperty, value); }
        }

        #endregion

        #region SelectedThemeColor property

        /// <summary>
        /// Dependency property for the SelectedThemeColor property.
        /// </summary>
        public static readonly DependencyProperty SelectedThemeColorProperty =
            DependencyProperty.Register(
                "SelectedThemeColor", 
                typeof(Color), 
                typeof(DHColorPalette), 
                null);

        /// <summary>
        /// Gets or sets the theme color that's selected based upon the value of the SelectedIndex property.
        /// </summary>
        public Color SelectedThemeColor
        {
            get { return (Color)GetValue(SelectedThemeColorProperty); }
            set { SetValue(SelectedThemeColorProperty, value); }
        }

        #endregion

        #region ThemeColorCount property

        /// <summary>
        /// Dependency property for the ThemeColorCount.
        /// </summary>
        public static readonly DependencyProperty ThemeColorCountProperty =
            DependencyProperty.Register(
                "ThemeColorCount",
                typeof(int),
                typeof(DHColorPalette),
                null);

        /// <summary>
        /// Gets the ThemeColorCount property.  This dependency property indicates the number of colors to show in the
        /// theme colors palette.
        /// </summary>
        public int ThemeColorCount
        {
            // Like CustomColorCount, this reads 0 until the ThemeColorCount key of the
            // initialization string sets it.
            get { return (int)GetValue(ThemeColorCountProperty); }
        }

        #endregion

        #region ThemeColors property and related methods

        /// <summary>
        /// Dependency property for the ThemeColors property.
        /// </summary>
        public static readonly DependencyProperty ThemeColorsProperty =
            DependencyProperty.Register(
                "ThemeColors", 
                typeof(ObservableCollection<Color>), 
                typeof(DHColorPalette), 
                null);

        /// <summary>
        /// Gets the collection of theme colors.
        /// </summary>
        /// <value>The collection of theme colors.</value>
        public ObservableCollection<Color> ThemeColors
        {
            // No setter: InitializeColorCollections creates the collection, and it is changed only
            // in place.
            get { return (ObservableCollection<Color>)GetValue(ThemeColorsProperty as DependencyProperty); }
        }

        /// <summary>
        /// Event handler for the CollectionChanged event for ThemeColors.
        /// </summary>
        void ThemeColors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectedColors();
        }

        #endregion

        #region ThemeColorDescriptions property and related methods

        /// <summary>
        /// Dependency property for the ThemeColorDescriptions property.
        /// </summary>
        public static readonly DependencyProperty ThemeColorDescriptionsProperty =
            DependencyProperty.Register(
                "ThemeColorDescriptions", 
                typeof(ObservableCollection<string>), 
                typeof(DHColorPalette), 
                null);

        /// <summary>
        /// Gets the collection of theme color descriptions.
        /// </summary>
        /// <value>The collection of theme color descriptions.</value>
        public ObservableCollection<string> ThemeColorDescriptions
        {
            get { return (ObservableCollection<string>)GetValue(ThemeColorDescriptionsProperty as DependencyProperty); }
        }

        /// <summary>
        /// Event handler for the CollectionChanged event for ThemeColorDescriptions.
        /// </summary>
        void ThemeColorDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectedColors();
        }

        #endregion

        #region IEditorThemeColors APIs

        /// <summary>
        /// Clears all theme colors.
        /// </summary>
        public void ClearThemeColors()
        {
            // m_ThemeColors records what AddThemeColor was given. Emptying it makes the next
            // AddThemeColor write slot 0 again.
            if (m_ThemeColors != null)
            {
                m_ThemeColors.Clear();
                m_ThemeColorDescriptions.Clear();
            }

            if (ThemeColors != null)
            {
                // Slots are reset rather than removed, so the collection keeps its length. Each
                // assignment raises CollectionChanged once the handlers are attached.
                for (int index = 0; index < ThemeColors.Count; index++)
                {
                    ThemeColors[index] = DEFAULT_ThemeColor;
                    ThemeColorDescriptions[index] = string.Empty;
                }
            }

            // Runs even when the collections do not exist yet, so the selected colors fall back to
            // the default.
            UpdateSelectedColors();
        }

        /// <summary>
        /// Adds the specified color to the theme.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="description">The description.</param>
        public void AddThemeColor(Color color, string description)
        {
            if (m_ThemeColors == null)
            {
                m_ThemeColors = new List<Color>(ThemeColorCount);
                m_ThemeColorDescriptions = new List<string>(ThemeColorCount);
            }

            // Colors fill slots in call order. Once ThemeColorCount colors are recorded, the list
            // stops growing and each further call writes to the last slot. Example: with
            // ThemeColorCount 3, the fourth call replaces ThemeColors[2].
            if (m_ThemeColors.Count < ThemeColorCount)
            {
                m_ThemeColors.Add(color);
                m_ThemeColorDescriptions.Add(description);
            }

            int indexForColor = m_ThemeColors.Count - 1;

            if (ThemeColors != null)
            {
                // Writes only to slots that exist in ThemeColors.
                if ((indexForColor >= 0) && (indexForColor < ThemeColors.Count))
                {
                    ThemeColors[indexForColor] = color;
                    ThemeColorDescriptions[indexForColor] = description;
                }
            }

            UpdateSelectedColors();
        }

        #endregion

        #region IEditorColorPalette Members


        /// <summary>
        /// Gets the set of available colors.
        /// </summary>
        /// <value>The set of available colors.</value>
        public ICollection<IColorBindingInfo> GetAvailableColors()
        {
            // Only custom colors are offered, each with an empty description. Each has a
            // zero-based path such as "CustomColors[3]", which matches the collection index rather
            // than SelectedIndex.
            ICollection<IColorBindingInfo> infos = new Collection<IColorBindingInfo>();

            for (int indexCC = 0; indexCC < CustomColors.Count; indexCC++)
            {
                ColorBindingInfo info = new ColorBindingInfo(CustomColors[indexCC], string.Empty, "CustomColors[" + indexCC + "]");
                infos.Add(info);
            }

            return infos;
        }

        #endregion

        #region IHostAware Members

        /// <summary>
        /// Sets the hosting application.
        /// </summary>
        public void SetHostingApplication(IApplication hostingApplication)
        {
            // The old host is unsubscribed first, so it stops raising mode changes into this
            // control.
            if (m_HostingApplication != null)
            {
                m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
            }

            m_HostingApplication = hostingApplication;

            if (hostingApplication != null)
            {
                hostingApplication.EditorModeChanged += HostingApplication_EditorModeChanged;
            }

            // Null when the host does not implement IApplicationDiagnostics; warnings are then
            // dropped.
            m_Trace = hostingApplication as IApplicationDiagnostics;
        }

        /// <summary>
        /// Sets the hosting page.
        /// </summary>
        public void SetHostingPage(IPage hostingPage)
        {
            m_HostingPage = hostingPage;
        }

        /// <summary>
        /// Sets the hosting element.
        /// </summary>
        public void SetHostingElement(IPageElement hostingElement)
        {
            m_HostingElement = hostingElement;
        }
        
        #endregion

        #region IHostParameterLabel Members

        /// <summary>
        /// Returns the binding info label for the specified parameter property path.
        /// </summary>
        /// <param name="propertyPath">The name of the property.</param>
        /// <returns>The binding info label.</returns>
        public string GetBindingLabel(string propertyPath)
        {
            if (!string.IsNullOrEmpty(propertyPath))
            {
                // Expects a path like "ThemeColors[2]": the part after '[' with ']' removed gives
                // 2, and the description at position 2 is returned. A non-numeric index, or one
                // past the end, returns null.
                if (propertyPath.Contains("ThemeColors"))
                {
                    string[] arr = propertyPath.Split('[');
                    // Exactly one '[' is required; "ThemeColors[1][2]" splits into three parts and
                    // is rejected.
                    if ((arr != null)
                        && (arr.Length == 2))
                    {
                        int index = -1;
                        if (int.TryParse(arr[1].ToString().Replace("]", string.Empty).Trim(), out index))
                        {
                            if (ThemeColorDescriptions != null)
                            {
                                if (ThemeColorDescriptions.Count > index)
                                {
                                    return ThemeColorDescriptions[index];
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        #endregion

        #endregion

        #region Protected members

        /// <summary>
        /// Hosting application EditorModeChanged event processor.
        /// </summary>
        void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
        {
            // The host's mode maps onto the RunMode visual states.
            UpdateVisualState();
        }

        #endregion

        #region IControlSizing members

        /// <summary>
        /// Gets a value indicating whether this instance can resize.
        /// </summary>
        /// <value><c>true</c> if this instance can resize; otherwise, <c>false</c>.</value>
        bool IControlSizing.CanResize
        {
            // Reports a fixed size and asks for no resize notifications, so ControlResized has
            // nothing to do.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance retains size when hosted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance retains size when hosted; otherwise, <c>false</c>.
        /// </value>
        bool IControlSizing.NeedsResizeNotification
        {
            get { return false; }
        }

        /// <summary>
        /// Called when the control's page size changes.
        /// </summary>
        void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
        {
        }

        #endregion

        #region IControlInitialization Members

        #region InitializationString property and related methods

        /// <summary>
        /// Dependency property for the InitializationString property.
        /// </summary>
        public static readonly DependencyProperty InitializationStringProperty =
            DependencyProperty.Register(
            "InitializationString",
            typeof(string),
            typeof(DHColorPalette),
            new PropertyMetadata(string.Empty, InitializationString_Changed));

        /// <summary>
        /// Gets or sets the initialization string.
        /// </summary>
        /// <value>The initialization string.</value>
        string IControlInitialization.InitializationString
        {
            get 
            { 
                return (string)GetValue(InitializationStringProperty); 
            }
            set 
            { 
                // Runs InitializationString_Changed only when the new value differs from the
                // current one.
                SetValue(InitializationStringProperty, value); 
            }
        }

        /// <summary>
        /// Static method to support InitializationString_Changed.
        /// </summary>
        private static void InitializationString_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((DHColorPalette)sender).ProcessInitializationString();
        }

        #endregion

        #region CanInitializeMoreThanOnce property and related methods

        /// <summary>
        /// Dependency property for the CanInitializeMoreThanOnce property.
        /// </summary>
        public static readonly DependencyProperty CanInitializeMoreThanOnceProperty =
            DependencyProperty.Register(
            "CanInitializeMoreThanOnce",
            typeof(bool),
            typeof(DHColorPalette),
            null);

        /// <summary>
        /// Gets a value indicating whether this instance can initialize control settings more than once.
        /// </summary>
        /// <value><c>true</c> if this instance can initialize more than once; otherwise, <c>false</c>.</value>
        bool IControlInitialization.CanInitializeMoreThanOnce
        {
            get { return (bool)GetValue(CanInitializeMoreThanOnceProperty); }
        }

        #endregion

        /// <summary>
        /// Called when the control initialization is complete.
        /// </summary>
        void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
        {
            // Until this runs, UpdateVisualState does nothing, so neither the visual state nor the
            // selected colors are applied through it.
            m_InitializationComplete = true;

            UpdateVisualState();
        }

        #endregion

        #region PropertyHost members

        private bool m_HasInitializationStringBeenProcessed = false;
        private bool m_InitializationComplete = false;
        private string m_ProcessedInitializationString;
        /// <summary>
        /// Records the colors passed to AddThemeColor, separately from the bound ThemeColors slots.
        /// Its count decides the next slot to write.
        /// </summary>
        private IList<Color> m_ThemeColors;
        private IList<string> m_ThemeColorDescriptions;
        private IApplication m_HostingApplication;
        private IApplicationDiagnostics m_Trace;
        private IPage m_HostingPage;
        private IPageElement m_HostingElement;

        #endregion

        #region Template parts

        /// <summary>
        /// Gets or sets the PART_ControlImage.
        /// </summary>
        /// <value>The PART_ControlImage value.</value>
        Image PART_ControlImage { get; set; }

        /// <summary>
        /// Called when the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            PART_ControlImage = GetTemplateChild("PART_ControlImage") as Image;

            UpdateVisualState();
        }

        #endregion

        #region Visual states

        #region RunMode visual states

        private void UpdateVisualState()
        {
            // Collection changes and SelectedIndex still update the selected colors directly
            // before this point.
            if (!m_InitializationComplete)
            {
                return;
            }

            UpdateSelectedColors();

            if (m_HostingApplication != null)
            {
                // The state name is the host's editor mode, "Design" or "Run". It takes effect only
                // when the template defines that state; otherwise GoToState returns false and
                // nothing changes.
                VisualStateManager.GoToState(this, m_HostingApplication.EditorMode.ToString(), true);
            }
        }

        #endregion

        #endregion

        #region Helper methods

        /// <summary>
        /// Updates the selected color properties based upon the current color collection and SelectedIndex.
        /// </summary>
        void UpdateSelectedColors()
        {
            if (CustomColors == null)
            {
                SelectedCustomColor = DEFAULT_ThemeColor;
            }
            else
            {
                if (SelectedIndex == 0)
                {
                    SelectedCustomColor = DEFAULT_ThemeColor;
                }
                else if ((SelectedIndex > 0) && (SelectedIndex <= CustomColorCount))
                {
                    // Indexing assumes CustomColors holds at least CustomColorCount items, which
                    // InitializeColorCollections ensures.
                    SelectedCustomColor = CustomColors[SelectedIndex - 1];
                }
                else
                {
                    SelectedCustomColor = DEFAULT_ThemeColor;
                }
            }

            if (ThemeColors == null)
            {
                SelectedThemeColor = DEFAULT_ThemeColor;
            }
            else
            {
                if (SelectedIndex == 0)
                {
                    SelectedThemeColor = DEFAULT_ThemeColor;
                }
                else if ((SelectedIndex > 0) && (SelectedIndex <= ThemeColorCount))
                {
                    // Same rule, applied to ThemeColors and ThemeColorCount.
                    SelectedThemeColor = ThemeColors[SelectedIndex - 1];
                }
                else
                {
                    SelectedThemeColor = DEFAULT_ThemeColor;
                }
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (m_HostingApplication != null)
            {
                // Detaching lets the host release this control; otherwise the host's event keeps a
                // reference to it.
                m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
            }
        }

        #endregion

        #region ColorBindingInfo Class

        /// <summary>
        /// Represents a color and binding string.
        /// </summary>
        public partial class ColorBindingInfo : IColorBindingInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ColorBindingInfo"/> class.
            /// </summary>
            public ColorBindingInfo()
            {
            }

            public ColorBindingInfo(Color color, string description, string bindingString)
            {
                m_Color = color;
                m_Description = description;
                m_BindingString = bindingString;
            }

            /// <summary>
            /// Gets the color.
            /// </summary>
            /// <value>The color.</value>
            public Color Color
            {
                get { return m_Color; }
            }

            /// <summary>
            /// Gets the color description.
            /// </summary>
            /// <value>The description.</value>
            public string Description
            {
                get { return m_Description; }
            }

            /// <summary>
            /// Gets the binding string.
            /// </summary>
            public string BindingString
            {
                get { return m_BindingString; }
            }

            /// <summary>
            /// The properties only expose these fields and have no setters.
            /// </summary>
            private Color m_Color;
            private string m_Description;
            private string m_BindingString;
        }

        #endregion
    }
}
