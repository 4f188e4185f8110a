/*
 * Declares the shared contracts between hosted controls and the page that hosts them: callback
 * delegates, query and status enums, string constants for point names, and interfaces for page
 * elements, their bindable parameters, tags, application options, sizing, initialization,
 * containers and editor palettes. It contains no behaviour of its own, only signatures that
 * implementations on both sides must match. Elements reach their page through
 * IPageElement.HostingPage, containers reach their children through PageElementChildren, and
 * IHostAware hands a control its application, page and element. Several enums here are passed as
 * arguments to the interface methods, so their numeric values are part of the contract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Valrotia.DHSilverlightAPI;
using System.Collections.ObjectModel;
using System.Windows.Threading;


namespace Valrotia.DataHubWebView.Controls
{
    #region Delegates

    /// <summary>
    /// Receives the result of a read as text together with its HttpStatusCode and an untyped
    /// userdata object; the next delegate has the same shape but delivers a Stream instead of a
    /// string.
    /// </summary>
    public delegate void ReadDelegate(object sender, string result, HttpStatusCode statusCode, object userdata);
    public delegate void ReadStreamDelegate(object sender, Stream resultStream, HttpStatusCode statusCode, object userdata);

    #endregion Delegates

    #region Enums

    /// <summary>
    /// None is the first member and so has value 0, which makes it the default for an unassigned
    /// field; values of this enum are passed to IPageElement.SetAdornment.
    /// </summary>
    public enum PageElementAdornmentStyle
    {
        None,
        ScriptError,
        UriTargetNotFound,
    }

    /// <summary>
    /// With no explicit values StartsWith is 0, EndsWith 1, Contains 2 and Regex 3, so
    /// default(PointQueryOptions) is StartsWith.
    /// </summary>
    public enum PointQueryOptions
    {
        StartsWith,
        EndsWith,
        Contains,
        Regex,
    }

    /// <summary>
    /// Warning and Error take 1 and 2, so the numbers rise with severity and can be compared. Info
    /// shares 0 with Information, so Enum.Parse accepts either name, but ToString on that value may
    /// return either name.
    /// </summary>
    public enum Severity
    {
        Information = 0,
        Warning,
        Error,
        // The scripts' short name of Information.
        Info = Information,
    }

    /// <summary>
    /// Equals is 0, StartsWith 1, EndsWith 2, Contains 3, Regex 4, Any 5, MatchAll 6. The shared
    /// names sit one step higher than in PointQueryOptions, so casting between the two enums
    /// misaligns them: PointQueryOptions.StartsWith (0) becomes TagQueryOptions.Equals. Values of
    /// this enum select the matching mode in the tag overloads of IPageElement and IPage.
    /// </summary>
    public enum TagQueryOptions
    {
        Equals,
        StartsWith,
        EndsWith,
        Contains,
        Regex,
        // The element queries of the page: an element matches when it carries any of the queried
        // tags, or every one of them (exact, ignoring case).
        Any,
        MatchAll,
    }

    /// <summary>
    /// Implicit numbering gives Unknown the value 1 and CommandExecutionFailure the value 2.
    /// </summary>
    public enum ToolTipReasons
    {
        None = 0,
        Unknown, 
        CommandExecutionFailure,    // This needs to stay the value after 'Unknown'.
    }

    /// <summary>
    /// Members run from None = 0 to ReadOnly = 5; IApplicationOptions.RegisterOptionCategory uses
    /// Assembly when no accessibility is passed.
    /// </summary>
    public enum OptionAccessibility
    { 
        None = 0,
        Public, 
        Assembly,
        Module,
        DeclaringType,
        // Shown to the user but not changeable (WV.RegisterOptionCategory).
        ReadOnly
    }

    #endregion Enums

    // These are literals that are references outside of Pachube.dll. They are represented as string literals
    // here, rather than direct references to the constants in Pachube.dll, so as not to mandate Pachube.dll
    // as a dependency for control Xml file generators. Some control Xml file generators use XmlLiteDom.dll for object model
    // creation and this DLL is a lighter-weight dependency than the Pachube.dll.
    public static class PachubeLiterals
    {
        /// <summary>
        /// Being const, these values are compiled into every assembly that uses them, so changing
        /// one has no effect on consumers until they are rebuilt.
        /// </summary>
        public const string PACHUBE_DOMAIN      = "Pachube:";
        public const char FEED_SEPARATOR        = '.';

        public const string POINT_SUFFIX_Value        = "";
        /// <summary>
        /// Each suffix from here down starts with '.', the same character as FEED_SEPARATOR, so
        /// appending one to a point name adds one more dot-separated segment.
        /// </summary>
        public const string POINT_SUFFIX_Min          = ".Min";
        public const string POINT_SUFFIX_Max          = ".Max";
        public const string POINT_SUFFIX_Latitude     = ".Latitude";
        public const string POINT_SUFFIX_Longitude    = ".Longitude";
        public const string POINT_SUFFIX_Url          = ".Url";
        public const string POINT_SUFFIX_FeedId       = ".FeedId";
        public const string POINT_SUFFIX_DataStreamId = ".DataStreamId";
        public const string POINT_SUFFIX_DataHubLabel = ".DataHubLabel";
    }
    

    
    /// <summary>
    /// Value is an untyped object, and SetValueWithConversion takes and returns object. Binding
    /// expressions are read and written per BindingType, so one parameter can hold a separate
    /// expression for each binding type. IsValueBound is get-only.
    /// </summary>
    public interface IPageElementParameter
    {
        object Value { get; set; }
        string Default { get; }
        string ParameterName { get; }
        string Label { get; set; }
        string Category { get; }
        bool IsValueBound { get; }
        BindingType BindingType { get; set; }
        DataHubPointAttributes DataPointAttribute 
        { get; set; }

        bool ValueSupportsVQT { get; }
        bool ValueSupportsTableData { get; }
        bool ValueSupportsVectorData { get; }

        string GetBindingExpression(BindingType bindingType);
        void SetBindingExpression(BindingType bindingType, string bindingExpression);
        void SetBindingType(BindingType bindingType);
        void SetDataPointAttribute(DataHubPointAttributes attribute);

        bool IsReadOnly { get; set; }
        bool IsEventHandler { get; }

        void SetInformationString(string informationString, bool isError, bool preserveOnRebind, bool preserveUntilValueChange);
        /// <summary>
        /// Both directions are offered: this one binds the value to a given source and property
        /// path, while CreateBindingToValue makes a Binding whose source is the value itself.
        /// </summary>
        Binding CreateValueBindingToSource(object source, string sourcePropertyPath);
        Binding CreateBindingToValue();
        object SetValueWithConversion(object value);
    }

    /// <summary>
    /// Offers two ways to reach a parameter: by the name in the control's Xml configuration, or by
    /// the control object and property name. Tags can be queried either with a plain pattern or
    /// with a TagQueryOptions mode.
    /// </summary>
    public interface IPageElement
    {
        string PageElementName { get; }
        string ControlId { get; }
        string ControlName { get; }
        string Category { get; }
        string Description { get; }
        string ShortDescription { get; }
        string Version { get; }

        Point PageElementPosition { get; set; }
        Size PageElementSize { get; set; }
        Size PageElementContentSize { get; }

        void RefreshPageElementGrabHandles();
        IPage HostingPage { get; }
        IPageElement PageElementParent { get; set; }
        ObservableCollection<IPageElement> PageElementChildren { get; }

        DependencyObject GetInterface(Type interfaceType);
        bool AreParametersAccessible { get; }
        System.Collections.Generic.IList<string> GetAllParameterNames();
        System.Collections.Generic.IList<IPageElementParameter> GetAllParameters();
        /// <summary>
        /// The false argument makes uses of this overload a compiler warning rather than an error,
        /// so existing callers still build.
        /// </summary>
        [Obsolete("This overload requires the control to know the ParameterName defined in the control's Xml configuration file. Using the control/propertyName version may be more appropriate.", false)]
        IPageElementParameter GetParameter(string parameterName);
        IPageElementParameter GetParameter(DependencyObject control, string propertyName);

        /// <summary>
        /// Takes the same four trailing arguments as IPageElementParameter.SetInformationString,
        /// but finds the parameter by control and property name.
        /// </summary>
        void SetParameterInformationString(DependencyObject control, string propertyName, string informationString, bool isError, bool preserveOnRebind, bool preserveUntilValueChange);

        bool UpdatesAreEnabled { get; }

        object SetUserData(string key, object value);
        object GetUserData(string key);

        void SetAdornment(PageElementAdornmentStyle style);

        event EventHandler Disposing;

        #region Tags

        System.Collections.Generic.IList<string> GetAllTags();
        System.Collections.Generic.IList<string> GetMatchingTags(string pattern);
        System.Collections.Generic.IList<string> GetMatchingTags(string pattern, TagQueryOptions option);
        void AddTags(string tags);
        void RemoveTags(string tags);
        void RemoveTags(string pattern, TagQueryOptions option);
        bool HasTags(string tags);
        bool HasTags(string pattern, TagQueryOptions option);

        #endregion Tags

        #region Misc

        /// <summary>
        /// Returns a single object for an id, while GetObjectsByID returns an ObservableCollection
        /// for the same kind of id.
        /// </summary>
        DependencyObject GetObjectByID(string id);
        ObservableCollection<DependencyObject> GetObjectsByID(string id);

        #endregion Misc
    }

    /// <summary>
    /// The numeric members are get-only, so consumers learn of changes through the inherited
    /// PropertyChanged event. Value, Minimum, Maximum, Latitude and Longitude each come both as a
    /// double and as an IVqt counterpart. Clone returns the interface type, not a concrete class.
    /// </summary>
    public interface IChartablePoint : INotifyPropertyChanged
    {
        string OriginalPointName { get; }
        string Id { get; }
        double Value { get; }
        double Minimum { get; }
        double Maximum { get; }
        double Latitude { get; }
        double Longitude { get; }
        string Label { get; set; }
        Color Color { get; set; }
        bool IsActive { get; set; }
        int SortIndex { get; set; }
        DataSourceType DataSourceType { get; }
        string DataSourceUrl { get; }
        string DataSourceId { get; }
        string DataSourceMember { get; }
        IVqt ValueVqt { get; }
        IVqt MinimumVqt { get; }
        IVqt MaximumVqt { get; }
        IVqt LatitudeVqt { get; }
        IVqt LongitudeVqt { get; }
        IChartablePoint Clone();
        string ToEncodedString();
    }

    /// <summary>
    /// Options are addressed by a pair of keys, category then option, and a category must be
    /// registered before its options are meaningful. GetOptionValue returns object, so callers cast
    /// to the Type given at RegisterOption. Cookies are kept apart from options and are keyed by
    /// name alone.
    /// </summary>
    public interface IApplicationOptions 
    {
        event EventHandler OptionsChanged;

        // Category management
        void RegisterOptionCategory(string categoryKey, string label, OptionAccessibility accessibility=OptionAccessibility.Assembly, bool allowResetToDefault = true);
        /// <summary>
        /// Default parameter values in the declaration above are compiled into call sites, so
        /// changing them does not affect already built callers.
        /// </summary>
        void UnregisterOptionCategory(string categoryKey);
        bool IsOptionCategoryRegistered(string categoryKey);
        bool CanAccessOptionCategory( string categoryKey );

        // Option registration
        bool IsOptionRegistered( string categoryKey, string optionKey );
        void RegisterOption( string categoryKey, string optionKey, string label, Type type, object defaultValue );
        void UnregisterOption(string categoryKey, string optionKey);

        // User access
        object GetOptionValue(string categoryKey, string optionKey);
        void SetOptionValue( string categoryKey, string optionKey, object value );
        object GetCookie(string name);
        void SetCookie(string name, object value);
    }    

    public interface IApplicationUserSettings
    {
        object GetUserSetting(string key);
    }

    /// <summary>
    /// Gives a control its three levels of host, each through its own setter.
    /// </summary>
    public interface IHostAware
    {
        void SetHostingApplication( IApplication hostingApplication );
        void SetHostingPage( IPage hostingPage );
        void SetHostingElement( IPageElement hostingElement );
    }

    public interface IControlInitialization
    {
        string InitializationString { get; set; }
        bool CanInitializeMoreThanOnce { get; }

        /// <summary>
        /// The flag tells the control whether initialization came from a prototype;
        /// CanInitializeMoreThanOnce reports whether InitializationString may be applied again.
        /// </summary>
        void InitializationComplete(bool initializedFromPrototype);
    }

    public interface IControlSizing
    {
        bool CanResize { get; }
        bool NeedsResizeNotification { get; }

        /// <summary>
        /// Receives both the old and new Size, plus whether the change is a scaling adjustment
        /// rather than a direct resize.
        /// </summary>
        void ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize);
    }

    public interface IControlSupportedBehavior
    {
        event EventHandler SupportedBehaviorChanged;

        bool DoesControlSupportProperty( string propertyName );
    }

    public interface IPageProperty
    {
        object Value { get; }
        string PropertyName { get; }
        string Category {get; }
        string Label { get; }
        bool IsReadOnly { get; }
        bool IsEventHandler { get; }

        Binding CreateBindingToPageProperty();

    }

    /// <summary>
    /// Page-level events let elements react to size changes, element renames, binding expression
    /// changes and unloading without polling.
    /// </summary>
    public interface IPage
    {
        event EventHandler PageSizeChanged;
        event EventHandler<PageElementEventArgs> PageElementNameChanged;
        event EventHandler<PageElementParameterEventArgs> BindingExpressionChanged;
        event EventHandler PageUnloading;

        string PageName { get; }
        string PageFileName { get; }
        string PageFullPath { get; }
        string PageDescription { get; }
        string PageOwner { get; }
        Size PageSize { get; }
        BadDataAdornmentDefaultType BadDataAdornmentDefault { get; }

        // Not null, but may be zero.
        System.Collections.Generic.IList<string> GetAllElementNames();
        // Can be null if the element was not found.
        DependencyObject GetNamedElement(string elementName);
        System.Collections.Generic.IList<IPageElement> GetAllElements();

        System.Collections.Generic.IList<IPageElement> GetElementsWithControlId(string controlId);

        /// <summary>
        /// The ignoreVersion flag controls whether an element's control version takes part in
        /// matching the controlId.
        /// </summary>
        System.Collections.Generic.IList<IPageElement>  GetElementsWithControlId(string controlId, bool ignoreVersion);
        System.Collections.Generic.IList<IPageElement> GetElementsWithTags(string pattern);
        System.Collections.Generic.IList<IPageElement> GetElementsWithTags(string pattern, TagQueryOptions option);

        /// <summary>
        /// Gets all tags associated with all visible elements in the page.
        /// </summary>
        /// <remarks>
        /// Duplicate tag names are NOT filtered out.
        /// Consumer should code defensively against a null value returned.
        /// </remarks>
        /// <returns>IList of all tags found in the page or null if none.</returns>
       System.Collections.Generic.IList<string> GetAllTags();

        /// <summary>
        /// Gets all tags associated with the given elements.
        /// </summary>
        /// <remarks>
        /// Duplicate tag names are NOT filtered out.
        /// Consumer should code defensively against a null value returned.
        /// </remarks>
        /// <param name="elements">
        /// Elements whose tags are to be returned.
        /// </param>
        /// <returns>
        /// IList of all tags associated with the elements.  Can be empty if there are no tags.
        /// </returns>
        System.Collections.Generic.IList<string> GetAllTags(System.Collections.Generic.IList<IPageElement> elements);

        IPageProperty GetPageProperty(string propertyExpression);

        /// <summary>
        /// Resolves a parameter expression against the page, with defaultElement given alongside
        /// the expression.
        /// </summary>
        IPageElementParameter GetParameter(IPageElement defaultElement, string parameterExpression);

        string TargetPlatforms { get; }
    }

    /// <summary>
    /// Inheriting IHostAware means every container also receives its hosting application, page and
    /// element. Its children collection has the same type as IPageElement.PageElementChildren.
    /// </summary>
    public interface IControlContainer : IHostAware
    {
        bool CanUngroup { get; set; }
        bool CanSelectChild { get; set; }
        bool CanAddChild { get; set; }
        bool CanRemoveChild { get; set; }

        ObservableCollection<IPageElement> PageElementChildren { get; }
        int ChildCount { get; }
        IEnumerable<string> ChildNames { get; }
        string SelectedChildName { get; set; }
        bool SelectSelectedChild { get; set; }
        bool RemoveSelectedChild { get; set; }

        /// <summary>
        /// relativeToHostingPage defaults to true when omitted.
        /// </summary>
        Transform GetTransform(bool relativeToHostingPage = true);


        bool CanPreserveScalingAndAlignmentOnUngroup { get; }
        bool ShowGrabHandlesOnSelectedChildren { get; }
        void ReadyToLoadChildren();
    }

    /// <summary>
    /// Pairs a Brush with a Description and the BindingString for it; IColorBindingInfo has the
    /// same shape for a Color.
    /// </summary>
    public interface IBrushBindingInfo
    {
        Brush Brush { get; }

        string Description { get; }
        string BindingString { get; }
    }

    public interface IColorBindingInfo
    {
        Color Color { get; }


        string Description { get; }

        // the binding string that  generates the color
        string BindingString { get; }
    }

    /// <summary>
    /// Counts are exposed next to the collections for custom and theme colors, and
    /// GetAvailableColors returns binding infos rather than raw colors.
    /// </summary>
    public interface IEditorColorPalette
    {
        ICollection<IColorBindingInfo> GetAvailableColors();

        int CustomColorCount { get; }
        int ThemeColorCount { get; }
        ObservableCollection<Color> CustomColors { get; }
        ObservableCollection<Color> ThemeColors { get; }
    }

    public interface IEditorBrushPalette
    {
        ICollection<IBrushBindingInfo> GetAvailableBrushes();
    }

    /// <summary>
    /// AddThemeColor takes a color and its description together, which feeds both ThemeColors and
    /// ThemeColorDescriptions; ClearThemeColors empties the set.
    /// </summary>
    public interface IEditorThemeColors
    {
        int ThemeColorCount { get; }
        ObservableCollection<Color> ThemeColors { get; }
        ObservableCollection<string> ThemeColorDescriptions { get; }
        void ClearThemeColors();
        void AddThemeColor(Color color, string description);
    }

    /// <summary>
    /// Mirrors IEditorThemeColors for brushes, with a count, brushes, descriptions, a clear method
    /// and an add that takes a brush and its description.
    /// </summary>
    public interface IEditorThemeBrushes
    {
        int ThemeBrushCount { get; }
        ObservableCollection<Brush> ThemeBrushes { get; }
        ObservableCollection<string> ThemeBrushDescriptions { get; }
        void ClearThemeBrushes();
        void AddThemeBrush(Brush brush, string description);
    }

    /// <summary>
    /// The false argument keeps uses of this interface a compiler warning rather than an error.
    /// </summary>
    [Obsolete("Use IHostAware.", false)]
    public interface IHostParameterLabel
    {
        [Obsolete("Use IPageElementParameter.Label (which is available via IHostAware.SethostingElement() => IPageElement.GetParameter()).", false)]
        string GetBindingLabel(string propertyPath);
    }
}
