/*
 * Holds the stored settings of one designer control in the 1.4 layout and turns them into the
 * current EditableObjectConfig. Every setting lives in a plain field behind a get/set property. No
 * dependency properties are registered despite the DependencyObject base, so values come only from
 * whoever sets the properties. ConvertToCurrent copies the scalar values across, then rebuilds the
 * three collections by converting each element through IVersionedClassConverter. It recurses down
 * Children, so one call upgrades a whole nested layout.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_1_4
{
    /// <summary>
    /// The converter interface is implemented explicitly, so ConvertToCurrent is reachable only
    /// through an IVersionedClassConverter reference. That is why the conversion code casts every
    /// element before calling it.
    /// </summary>
    public class EditableObjectConfig : DependencyObject, IVersionedClassConverter
    {
        #region [Private Members]

        /// <summary>
        /// No constructor or initializer sets these descriptive fields. Until assigned they hold
        /// the CLR defaults: null for strings and false for bools.
        /// </summary>
        string _ControlID;
        string _ControlName;
        string _ControlNameKey;
        string _Owner;
        string _DefaultUICulture;
        string _DescriptionKey;
        string _Description;
        string _ShortDescription;
        string _Category;
        string _CategoryKey;
        string _SortKey;
        string _Folder;
        string _ConfigFileName;
        string _ControlFileName;
        ContentAlignment _DataBindingIconAlignment;
        bool _IsDTC;
        bool _IsHiddenFromDesigner;
        bool _SupportsCommonParameters;
        bool _SupportsCommonMouseEvents;
        bool _SupportsCommonLifeCycleEvents;
        bool _IsContainer;
        string _InitializationString;

        /// <summary>
        /// X, Y, Width and Height are doubles while Z is an int. The conversion hands each one to
        /// the same-named property of the current type.
        /// </summary>
        double _X;
        double _Y;
        int _Z;
        double _GroupX;
        double _GroupY;
        double _Width;
        double _Height;
        bool _IsLocked;
        /// <summary>
        /// The collections start null because nothing here allocates them. They must be assigned
        /// before ConvertToCurrent, whose foreach loops throw NullReferenceException on a null
        /// collection. An empty collection is fine and adds nothing.
        /// </summary>
        ObservableCollection<ParameterCategory> _ParameterCategories;
        ObservableCollection<LocalizationResource> _LocalizationResources;

        /// <summary>
        /// Nested configs of this same 1.4 type; each is upgraded recursively, so the result keeps
        /// the same tree shape.
        /// </summary>
        ObservableCollection<EditableObjectConfig> _Children;

        string _HelpFileName;
        string _HostingDynamicElementName;
        string _LastEditedBy;
        /// <summary>
        /// The edit time is kept as text and copied without parsing, so any format passes through
        /// untouched.
        /// </summary>
        string _LastEditedDateTime;
        string _Version;
        #endregion

        #region [Public Members]

        public string ControlID
        {
            get { return _ControlID; }
            set { _ControlID = value; }
        }
        public string ControlName
        {
            get { return _ControlName; }
            set { _ControlName = value; }
        }
        public string ControlNameKey
        {
            get { return _ControlNameKey; }
            set { _ControlNameKey = value; }
        }
        public string Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        public string DefaultUICulture
        {
            get { return _DefaultUICulture; }
            set { _DefaultUICulture = value; }
        }

        public string DescriptionKey
        {
            get { return _DescriptionKey; }
            set { _DescriptionKey = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        public string ShortDescription
        {
            get { return _ShortDescription; }
            set { _ShortDescription = value; }
        }
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }
        public string CategoryKey
        {
            get { return _CategoryKey; }
            set { _CategoryKey = value; }
        }
        public string SortKey
        {
            get { return _SortKey; }
            set { _SortKey = value; }
        }
        public string Folder
        {
            get { return _Folder; }
            set { _Folder = value; }
        }
        public string ConfigFileName
        {
            get { return _ConfigFileName; }
            set { _ConfigFileName = value; }
        }
        public string ControlFileName
        {
            get { return _ControlFileName; }
            set { _ControlFileName = value; }
        }
        public ContentAlignment DataBindingIconAlignment
        {
            get { return _DataBindingIconAlignment; }
            set { _DataBindingIconAlignment = value; }
        }

        public bool IsDTC
        {
            get { return _IsDTC; }
            set { _IsDTC = value; }
        }

        public bool IsHiddenFromDesigner
        {
            get { return _IsHiddenFromDesigner; }
            set { _IsHiddenFromDesigner = value; }
        }

        public bool SupportsCommonParameters
        {
            get { return _SupportsCommonParameters; }
            set { _SupportsCommonParameters = value; }
        }

        public bool SupportsCommonMouseEvents
        {
            get { return _SupportsCommonMouseEvents; }
            set { _SupportsCommonMouseEvents = value; }
        }

        public bool SupportsCommonLifeCycleEvents
        {
            get { return _SupportsCommonLifeCycleEvents; }
            set { _SupportsCommonLifeCycleEvents = value; }
        }

        public bool IsContainer
        {
            get { return _IsContainer; }
            set { _IsContainer = value; }
        }

        public string InitializationString
        {
            get { return _InitializationString; }
            set { _InitializationString = value; }
        }

        public double X
        {
            get { return _X; }
            set { _X = value; }
        }
        public double Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        public int Z
        {
            get { return _Z; }
            set { _Z = value; }
        }
        public double GroupX
        {
            get { return _GroupX; }
            set { _GroupX = value; }
        }
        public double GroupY
        {
            get { return _GroupY; }
            set { _GroupY = value; }
        }
        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }
        public double Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        public bool IsLocked
        {
            get { return _IsLocked; }
            set { _IsLocked = value; }
        }
        public ObservableCollection<ParameterCategory> ParameterCategories
        {
            get { return _ParameterCategories; }
            set { _ParameterCategories = value; }
        }
        public ObservableCollection<LocalizationResource> LocalizationResources
        {
            get { return _LocalizationResources; }
            set { _LocalizationResources = value; }
        }

        public ObservableCollection<EditableObjectConfig> Children
        {
            get { return _Children; }
            set { _Children = value; }
        }

        public string HelpFileName
        {
            get { return _HelpFileName; }
            set { _HelpFileName = value; }
        }

        public string HostingDynamicElementName
        {
            get { return _HostingDynamicElementName; }
            set { _HostingDynamicElementName = value; }
        }

        public string LastEditedBy
        {
            get { return _LastEditedBy; }
            set { _LastEditedBy = value; }
        }

        public string LastEditedDateTime
        {
            get { return _LastEditedDateTime; }
            set { _LastEditedDateTime = value; }
        }

        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        #endregion

        #region IVersionedClassConverter Members

        /// <summary>
        /// Builds a fresh current-version object and fills it from this one; no field of this
        /// instance is written. Strings and value types are assigned directly, and because strings
        /// are immutable, sharing them is harmless. Collections are not handed over: each element
        /// is converted on its own and added to the new object's collection, so the result shares
        /// no collection instance with the 1.4 object.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            var current = new Valrotia.DataHubWebView.EditableObjectConfig();

            current.ControlID = this.ControlID;
            current.ControlName = this.ControlName;
            current.ControlNameKey = this.ControlNameKey;
            current.Owner = this.Owner;
            current.DefaultUICulture = this.DefaultUICulture;
            current.DescriptionKey = this.DescriptionKey;
            current.Description = this.Description;
            current.ShortDescription = this.ShortDescription;
            current.Category = this.Category;
            current.CategoryKey = this.CategoryKey;
            current.SortKey = this.SortKey;
            current.Folder = this.Folder;
            current.ConfigFileName = this.ConfigFileName;
            current.ControlFileName = this.ControlFileName;
            current.DataBindingIconAlignment = this.DataBindingIconAlignment;
            current.IsDTC = this.IsDTC;
            current.IsHiddenFromDesigner = this.IsHiddenFromDesigner;
            current.SupportsCommonParameters = this.SupportsCommonParameters;
            current.SupportsCommonMouseEvents = this.SupportsCommonMouseEvents;
            current.SupportsCommonLifeCycleEvents = this.SupportsCommonLifeCycleEvents;
            current.IsContainer = this.IsContainer;
            current.InitializationString = this.InitializationString;

            // Position and size pass through with no unit or origin adjustment: a 1.4 object at X
            // = 120, Y = 40 lands at 120, 40.
            current.GroupX = this.GroupX;
            current.GroupY = this.GroupY;
            current.X = this.X;
            current.Y = this.Y;
            current.Z = this.Z;
            current.Width = this.Width;
            current.Height = this.Height;
            current.IsLocked = this.IsLocked;

            // This adds to current.ParameterCategories without creating it, so it depends on the
            // current type supplying a list. The as cast yields null instead of throwing when the
            // returned object is some other type, and that null is then added as an element.
            foreach (ParameterCategory pc in this.ParameterCategories)
                current.ParameterCategories.Add(((IVersionedClassConverter)pc).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);

            // Same pattern for localization resources. The explicit interface cast throws
            // InvalidCastException for an element that does not implement
            // IVersionedClassConverter.
            foreach (LocalizationResource pc in this.LocalizationResources)
                current.LocalizationResources.Add(((IVersionedClassConverter)pc).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);

            // Each child converts its own categories, resources and children before returning, so
            // the tree is upgraded depth-first and child order is preserved. A Children list that
            // reaches back to an ancestor would recurse until the stack overflows.
            foreach (var child in this.Children)
                current.Children.Add(((IVersionedClassConverter)child).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);

            // Help, hosting and edit-tracking values are copied last. Version is carried over
            // as-is rather than restamped, so the result reports whatever version text this object
            // held.
            current.HelpFileName = this.HelpFileName;
            current.HostingDynamicElementName = this.HostingDynamicElementName;
            current.LastEditedBy = this.LastEditedBy;
            current.LastEditedDateTime = this.LastEditedDateTime;
            current.Version = this.Version;
            return current;
        }

        #endregion
    }
}
