/*
 * Holds the version 1.0 shape of an editable object's configuration and converts it into the
 * current EditableObjectConfig of the parent namespace. Each property is a plain getter and setter
 * over a private field, so assigning one raises no change notification even though the class
 * derives from DependencyObject. Conversion walks the object tree depth-first. Scalars are copied
 * first, then each parameter category, localization resource and child object is converted through
 * its own IVersionedClassConverter implementation and appended to the matching collection of the
 * new object. The three collections are never created in this class, so whoever fills the object
 * must assign all of them before conversion is requested.
 */
using System;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_1_0
{
    public class EditableObjectConfig : System.Windows.DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// ControlID is copied to the converted object unchanged; no check for null or empty is
        /// made here.
        /// </summary>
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

        /// <summary>
        /// IsDTC and the three flags after it stay false when never set, and they pass through
        /// conversion as they are.
        /// </summary>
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

        /// <summary>
        /// Carried across as an opaque string; nothing in this class parses or checks it.
        /// </summary>
        private string _InitializationString;

        public string InitializationString
        {
            get { return _InitializationString; }
            set { _InitializationString = value; }
        }

        /// <summary>
        /// X and Y are doubles while Z is an int; conversion copies all three verbatim, along with
        /// GroupX, GroupY, Width and Height, with no rounding or range check.
        /// </summary>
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

        private int _Z;

        public int Z
        {
            get { return _Z; }
            set { _Z = value; }
        }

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

        /// <summary>
        /// Left null until assigned; ConvertToCurrent enumerates it directly, so a null value makes
        /// conversion throw a NullReferenceException.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ParameterCategory> _ParameterCategories;

        public System.Collections.ObjectModel.ObservableCollection<ParameterCategory> ParameterCategories
        {
            get { return _ParameterCategories; }
            set { _ParameterCategories = value; }
        }

        /// <summary>
        /// Same precondition as ParameterCategories: it must be non-null before ConvertToCurrent
        /// runs.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<LocalizationResource> _LocalizationResources;

        public System.Collections.ObjectModel.ObservableCollection<LocalizationResource> LocalizationResources
        {
            get { return _LocalizationResources; }
            set { _LocalizationResources = value; }
        }

        /// <summary>
        /// Holds nested 1.0 configs of this same type, so conversion recurses once per level of
        /// nesting; it too must be non-null, even for a leaf.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<EditableObjectConfig> _Children;

        public System.Collections.ObjectModel.ObservableCollection<EditableObjectConfig> Children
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
        /// Kept as text rather than a DateTime, so conversion passes it through without parsing or
        /// reformatting.
        /// </summary>
        private string _LastEditedDateTime;

        public string LastEditedDateTime
        {
            get { return _LastEditedDateTime; }
            set { _LastEditedDateTime = value; }
        }

        /// <summary>
        /// Copied unchanged during conversion, so the new object keeps the value read from the 1.0
        /// data instead of being stamped with a newer one.
        /// </summary>
        private string _Version;

        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IVersionedClassConverter
        /// reference, which is why the loops below cast each element first. It builds and returns a
        /// new current-version object and leaves this one untouched.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.EditableObjectConfig to = new Valrotia.DataHubWebView.EditableObjectConfig();
            to.ControlID = this.ControlID;
            to.ControlName = this.ControlName;
            to.ControlNameKey = this.ControlNameKey;
            to.Owner = this.Owner;
            to.DefaultUICulture = this.DefaultUICulture;
            to.DescriptionKey = this.DescriptionKey;
            to.Description = this.Description;
            to.ShortDescription = this.ShortDescription;
            to.Category = this.Category;
            to.CategoryKey = this.CategoryKey;
            // SortKey, DataBindingIconAlignment and IsLocked have no 1.0 counterpart, so they get
            // fixed values: an empty sort key, bottom-left alignment and unlocked.
            to.SortKey = string.Empty;
            to.Folder = this.Folder;
            to.ConfigFileName = this.ConfigFileName;
            to.ControlFileName = this.ControlFileName;
            to.DataBindingIconAlignment = Controls.ContentAlignment.BottomLeft;
            to.IsDTC = this.IsDTC;
            to.IsHiddenFromDesigner = this.IsHiddenFromDesigner;
            to.SupportsCommonParameters = this.SupportsCommonParameters;
            to.IsContainer = this.IsContainer;
            to.InitializationString = this.InitializationString;
            to.GroupX = this.GroupX;
            to.GroupY = this.GroupY;
            to.X = this.X;
            to.Y = this.Y;
            to.Z = this.Z;
            to.Width = this.Width;
            to.Height = this.Height;
            to.IsLocked = false;

            // Each category converts itself, parameters included, and the result is cast with as;
            // if a conversion returns some other type, null is added to the list instead of an
            // exception being thrown.
            foreach (ParameterCategory pc in ParameterCategories)
            {
                to.ParameterCategories.Add(((IVersionedClassConverter)pc).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);
            }

            // Resources are appended in source order, and the same as cast applies, so a
            // mismatched result is added as null.
            foreach (LocalizationResource lr in LocalizationResources)
            {
                to.LocalizationResources.Add(((IVersionedClassConverter)lr).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);
            }

            // Depth-first with child order preserved: a root with children A and B, where A has
            // child A1, converts A, which converts A1 inside its own call, and only then converts
            // B.
            foreach (EditableObjectConfig child in Children)
            {
                to.Children.Add(((IVersionedClassConverter)child).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
            }

            // These five strings are plain reference copies that need no conversion between
            // versions.
            to.HelpFileName = this.HelpFileName;
            to.HostingDynamicElementName = this.HostingDynamicElementName;
            to.LastEditedBy = this.LastEditedBy;
            to.LastEditedDateTime = this.LastEditedDateTime;
            to.Version = this.Version;
            return to;
        }
    }
}
