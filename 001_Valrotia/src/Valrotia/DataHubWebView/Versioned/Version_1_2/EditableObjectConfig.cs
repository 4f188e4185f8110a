/*
 * Holds the persisted state of an editable object configuration in the shape used by namespace
 * Version_1_2, and turns it into a new instance of the current
 * Valrotia.DataHubWebView.EditableObjectConfig. Every property is a plain field-backed CLR
 * property with no validation or change notification, so it can be filled in any order. Conversion
 * copies scalar values directly. It converts the three collections element by element: parameter
 * categories and localization resources go through their own 1.2 converters, and child
 * configurations are converted recursively. String values are carried over as the same references,
 * while collection items become new current-version objects.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;
using System.Globalization;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using System.Linq.Expressions;

namespace Valrotia.DataHubWebView.Versioned.Version_1_2
{
    /// <summary>
    /// Although it derives from DependencyObject, every property below uses a private field rather
    /// than a registered dependency property, so setting one raises no property-change
    /// notification.
    /// </summary>
    public class EditableObjectConfig : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// This method is implemented explicitly, so callers must reach it through an
        /// IVersionedClassConverter reference; that is why the loops below cast each item before
        /// calling it. The result is typed as object, and the caller must cast it to the current
        /// EditableObjectConfig.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // A fresh current-version object is created on each call, so converting the same
            // instance twice yields two independent object graphs.
            Valrotia.DataHubWebView.EditableObjectConfig returnValue = new Valrotia.DataHubWebView.EditableObjectConfig();

            // Each scalar is assigned as is, with no defaulting: a null string stays null, and a
            // zero Width or Height stays zero.
            returnValue.ControlID = this.ControlID;
            returnValue.ControlName = this.ControlName;
            returnValue.ControlNameKey = this.ControlNameKey;
            returnValue.Owner = this.Owner;
            returnValue.DefaultUICulture = this.DefaultUICulture;
            returnValue.DescriptionKey = this.DescriptionKey;
            returnValue.Description = this.Description;
            returnValue.ShortDescription = this.ShortDescription;
            returnValue.Category = this.Category;
            returnValue.CategoryKey = this.CategoryKey;
            returnValue.SortKey = this.SortKey;
            returnValue.Folder = this.Folder;
            returnValue.ConfigFileName = this.ConfigFileName;
            returnValue.ControlFileName = this.ControlFileName;
            returnValue.DataBindingIconAlignment = this.DataBindingIconAlignment;
            returnValue.IsDTC = this.IsDTC;
            returnValue.IsHiddenFromDesigner = this.IsHiddenFromDesigner;
            returnValue.SupportsCommonParameters = this.SupportsCommonParameters;
            returnValue.IsContainer = this.IsContainer;
            returnValue.InitializationString = this.InitializationString;
            returnValue.GroupX = this.GroupX;
            returnValue.GroupY = this.GroupY;
            returnValue.X = this.X;
            returnValue.Y = this.Y;
            returnValue.Z = this.Z;
            returnValue.Width = this.Width;
            returnValue.Height = this.Height;
            returnValue.IsLocked = this.IsLocked;

            // ParameterCategories, LocalizationResources and Children are each read with foreach,
            // so all three must be non-null before conversion. Nothing in this class creates them,
            // and an empty collection simply adds nothing.
            foreach (ParameterCategory parameterCategory in this.ParameterCategories)
            {
                // The as-cast yields null if the nested converter returns some other type, and
                // that null is added to the list. Each category converts its own Parameters, so a
                // config with 2 categories holding 3 parameters each triggers 2 category
                // conversions and 6 parameter conversions.
                returnValue.ParameterCategories.Add(((IVersionedClassConverter)parameterCategory).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);
            }

            foreach (LocalizationResource localizationResource in this.LocalizationResources)
            {
                returnValue.LocalizationResources.Add(((IVersionedClassConverter)localizationResource).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);
            }

            // Children are instances of this same 1.2 class, so conversion recurses once per
            // nesting level. The Children graph must therefore be a tree, because a config
            // reachable from itself would recurse until the stack overflows.
            foreach (EditableObjectConfig editableObjectConfig in this.Children)
            {
                // Order is preserved: each converted child is appended in the order it appears in
                // this.Children.
                returnValue.Children.Add(((IVersionedClassConverter)editableObjectConfig).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
            }

            returnValue.HelpFileName = this.HelpFileName;
            returnValue.HostingDynamicElementName = this.HostingDynamicElementName;
            returnValue.LastEditedBy = this.LastEditedBy;
            // LastEditedDateTime is a string here and is copied as text, with no parsing or
            // culture conversion.
            returnValue.LastEditedDateTime = this.LastEditedDateTime;
            // Version is copied unchanged, so the converted object still carries whatever version
            // string was stored rather than one naming the current shape.
            returnValue.Version = this.Version;

            return returnValue;
        }

        #region Persisted properties

        private string _ControlID;
        public string ControlID
        {
            get { return _ControlID; }
            set { _ControlID = value; }
        }

        private string _ControlName;
        public string ControlName
        {
            get { return _ControlName; }
            set { _ControlName = value; }
        }

        private string _ControlNameKey;
        public string ControlNameKey
        {
            get { return _ControlNameKey; }
            set { _ControlNameKey = value; }
        }

        private string _Owner;
        public string Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        private string _DefaultUICulture;
        public string DefaultUICulture
        {
            get { return _DefaultUICulture; }
            set { _DefaultUICulture = value; }
        }

        private string _DescriptionKey;
        public string DescriptionKey
        {
            get { return _DescriptionKey; }
            set { _DescriptionKey = value; }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        private string _ShortDescription;
        public string ShortDescription
        {
            get { return _ShortDescription; }
            set { _ShortDescription = value; }
        }

        private string _Category;
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        private string _CategoryKey;
        public string CategoryKey
        {
            get { return _CategoryKey; }
            set { _CategoryKey = value; }
        }

        private string _SortKey;
        public string SortKey
        {
            get { return _SortKey; }
            set { _SortKey = value; }
        }

        private string _Folder;
        public string Folder
        {
            get { return _Folder; }
            set { _Folder = value; }
        }

        private string _ConfigFileName;
        public string ConfigFileName
        {
            get { return _ConfigFileName; }
            set { _ConfigFileName = value; }
        }

        private string _ControlFileName;
        public string ControlFileName
        {
            get { return _ControlFileName; }
            set { _ControlFileName = value; }
        }

        private ContentAlignment _DataBindingIconAlignment;
        public ContentAlignment DataBindingIconAlignment
        {
            get { return _DataBindingIconAlignment; }
            set { _DataBindingIconAlignment = value; }
        }

        private bool _IsDTC;
        public bool IsDTC
        {
            get { return _IsDTC; }
            set { _IsDTC = value; }
        }

        private bool _IsHiddenFromDesigner;
        public bool IsHiddenFromDesigner
        {
            get { return _IsHiddenFromDesigner; }
            set { _IsHiddenFromDesigner = value; }
        }

        private bool _SupportsCommonParameters;
        public bool SupportsCommonParameters
        {
            get { return _SupportsCommonParameters; }
            set { _SupportsCommonParameters = value; }
        }

        private bool _IsContainer;
        public bool IsContainer
        {
            get { return _IsContainer; }
            set { _IsContainer = value; }
        }

        private string _InitializationString;
        public string InitializationString
        {
            get { return _InitializationString; }
            set { _InitializationString = value; }
        }

        private double _X;
        public double X
        {
            get { return _X; }
            set { _X = value; }
        }

        private double _Y;
        public double Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        /// <summary>
        /// Z is stored as a whole number, unlike the double X and Y coordinates, and is assigned
        /// directly during conversion.
        /// </summary>
        private int _Z;
        public int Z
        {
            get { return _Z; }
            set { _Z = value; }
        }

        /// <summary>
        /// Group offsets are persisted in this version, and the conversion above carries them
        /// over.
        /// </summary>
        private double _GroupX;
        public double GroupX
        {
            get { return _GroupX; }
            set { _GroupX = value; }
        }

        private double _GroupY;
        public double GroupY
        {
            get { return _GroupY; }
            set { _GroupY = value; }
        }

        private double _Width;
        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        private double _Height;
        public double Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        private bool _IsLocked;
        public bool IsLocked
        {
            get { return _IsLocked; }
            set { _IsLocked = value; }
        }

        /// <summary>
        /// The collection properties have public setters and no initializer, so the populating code
        /// must assign them. Whichever collection is present when ConvertToCurrent runs is the one
        /// that gets converted.
        /// </summary>
        private ObservableCollection<ParameterCategory> _ParameterCategories;
        public ObservableCollection<ParameterCategory> ParameterCategories
        {
            get { return _ParameterCategories; }
            set { _ParameterCategories = value; }
        }

        private ObservableCollection<LocalizationResource> _LocalizationResources;
        public ObservableCollection<LocalizationResource> LocalizationResources
        {
            get { return _LocalizationResources; }
            set { _LocalizationResources = value; }
        }

        /// <summary>
        /// Holds nested configurations of this same type, which ConvertToCurrent walks recursively.
        /// </summary>
        private ObservableCollection<EditableObjectConfig> _Children;
        public ObservableCollection<EditableObjectConfig> Children
        {
            get { return _Children; }
            set { _Children = value; }
        }

        private string _HelpFileName;
        public string HelpFileName
        {
            get { return _HelpFileName; }
            set { _HelpFileName = value; }
        }

        private string _HostingDynamicElementName;
        public string HostingDynamicElementName
        {
            get { return _HostingDynamicElementName; }
            set { _HostingDynamicElementName = value; }
        }

        private string _LastEditedBy;
        public string LastEditedBy
        {
            get { return _LastEditedBy; }
            set { _LastEditedBy = value; }
        }

        /// <summary>
        /// This is kept as free text; nothing here checks that it holds a valid date or time.
        /// </summary>
        private string _LastEditedDateTime;
        public string LastEditedDateTime
        {
            get { return _LastEditedDateTime; }
            set { _LastEditedDateTime = value; }
        }

        private string _Version;
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        #endregion
    }
}
