/*
 * Holds the version 2.0 layout of a control's description and turns it into the current
 * EditableObjectConfig type. Every property is a plain get/set wrapper over a private field, with
 * no validation, change notification or registered dependency property, so the class only carries
 * data between a serializer and the conversion step. ConvertToCurrent builds a new current-version
 * object and copies each scalar value across. It then rebuilds the four collections by asking each
 * item to convert itself through the same interface, which walks nested Children recursively. All
 * four collections must be assigned before conversion is called.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
    /// <summary>
    /// this class is used for serializing a control
    /// </summary>
    public class EditableObjectConfig : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// Fields have no initializers, so strings and collections start as null and value types at
        /// their defaults (false, 0, 0.0) until a serializer or caller sets them.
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


        /// <summary>
        /// The type comes from the Controls namespace rather than a versioned one, so
        /// ConvertToCurrent copies the value straight across with no conversion step.
        /// </summary>
        private Valrotia.DataHubWebView.Controls.ContentAlignment _DataBindingIconAlignment;
        public Valrotia.DataHubWebView.Controls.ContentAlignment DataBindingIconAlignment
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

        private bool _SupportsCommonMouseEvents;
        public bool SupportsCommonMouseEvents
        {
            get { return _SupportsCommonMouseEvents; }
            set { _SupportsCommonMouseEvents = value; }
        }

        private bool _SupportsCommonLifeCycleEvents;
        public bool SupportsCommonLifeCycleEvents
        {
            get { return _SupportsCommonLifeCycleEvents; }
            set { _SupportsCommonLifeCycleEvents = value; }
        }

        private bool _IsContainer;
        public bool IsContainer
        {
            get { return _IsContainer; }
            set { _IsContainer = value; }
        }

        /// <summary>
        /// Kept and copied as raw text; nothing in this class parses or checks its contents.
        /// </summary>
        private string _InitializationString;
        public string InitializationString
        {
            get { return _InitializationString; }
            set { _InitializationString = value; }
        }

        /// <summary>
        /// X and Y are doubles while Z is an int; ConvertToCurrent assigns all three unchanged, so
        /// the current type's matching properties have to accept these same types for the
        /// assignments to compile.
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

        private bool _IsLocked;
        public bool IsLocked
        {
            get { return _IsLocked; }
            set { _IsLocked = value; }
        }

        /// <summary>
        /// Point and Size are value types, so each read returns a copy; to change the stored
        /// position or size a whole new value must be assigned.
        /// </summary>
        private Point _PreviousPosition;
        public Point PreviousPosition
        {
            get { return _PreviousPosition; }
            set { _PreviousPosition = value; }
        }

        private Size _PreviousSize;
        public Size PreviousSize
        {
            get { return _PreviousSize; }
            set { _PreviousSize = value; }
        }

        private bool _FitPage;
        public bool FitPage
        {
            get { return _FitPage; }
            set { _FitPage = value; }
        }

        /// <summary>
        /// No initializer, so the collection is null until assigned; ConvertToCurrent iterates it
        /// without a null check, so it must be set, even if empty, before conversion.
        /// </summary>
        private ObservableCollection<EditableObjectConfigPlatform> _PlatformSupport;
        /// <summary>
        /// default value casued serializer to fail with timeout when
        /// writng new objects.  also, note the property ordering
        /// </summary>
        public ObservableCollection<EditableObjectConfigPlatform> PlatformSupport
        {
            get { return _PlatformSupport; }
            set { _PlatformSupport = value; }
        }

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
        /// Holds nested configs of this same version type, forming a tree; ConvertToCurrent
        /// descends into it, so conversion depth equals nesting depth.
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
        /// Stored as a string and copied as text without parsing, so its format is whatever the
        /// stored data contains.
        /// </summary>
        private string _LastEditedDateTime;
        public string LastEditedDateTime
        {
            get { return _LastEditedDateTime; }
            set { _LastEditedDateTime = value; }
        }

        /// <summary>
        /// Copied unchanged, so the converted object still carries the version string read from the
        /// stored data rather than one set by the conversion.
        /// </summary>
        private string _Version;
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }


        /// <summary>
        /// Explicit interface implementation, so callers must hold the object as
        /// IVersionedClassConverter to invoke it; the source object is only read, never modified.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // The fully qualified name is needed because inside this namespace the short name
            // EditableObjectConfig resolves to the version 2.0 class itself.
            Valrotia.DataHubWebView.EditableObjectConfig i = new Valrotia.DataHubWebView.EditableObjectConfig();

            // Scalars are copied one by one; strings are shared by reference, which is harmless
            // because strings are immutable. A property added to either class is not carried over
            // unless a line is added here.
            i.ControlID = this.ControlID;
            i.ControlName = this.ControlName;
            i.ControlNameKey = this.ControlNameKey;
            i.Owner = this.Owner;
            i.DefaultUICulture = this.DefaultUICulture;
            i.DescriptionKey = this.DescriptionKey;
            i.Description = this.Description;
            i.ShortDescription = this.ShortDescription;
            i.Category = this.Category;
            i.CategoryKey = this.CategoryKey;
            i.SortKey = this.SortKey;
            i.Folder = this.Folder;
            i.ConfigFileName = this.ConfigFileName;
            i.ControlFileName = this.ControlFileName;
            i.DataBindingIconAlignment = this.DataBindingIconAlignment;
            i.IsDTC = this.IsDTC;
            i.IsHiddenFromDesigner = this.IsHiddenFromDesigner;
            i.SupportsCommonParameters = this.SupportsCommonParameters;
            i.SupportsCommonMouseEvents = this.SupportsCommonMouseEvents;
            i.SupportsCommonLifeCycleEvents = this.SupportsCommonLifeCycleEvents;
            i.IsContainer = this.IsContainer;
            i.InitializationString = this.InitializationString;
            i.X = this.X;
            i.Y = this.Y;
            i.Z = this.Z;
            i.GroupX = this.GroupX;
            i.GroupY = this.GroupY;
            i.Width = this.Width;
            i.Height = this.Height;
            i.IsLocked = this.IsLocked;
            // Point and Size are copied by value, so later edits to the new object's position or
            // size do not reach this one.
            i.PreviousPosition = this.PreviousPosition;
            i.PreviousSize = this.PreviousSize;
            i.FitPage = this.FitPage;

            // Each foreach throws NullReferenceException if its source collection is null, and the
            // Add calls need the new object's collections to already exist, since nothing here
            // assigns them.
            foreach(EditableObjectConfigPlatform platform in this.PlatformSupport)
            {
                // Each item converts itself; the as cast yields null instead of throwing when the
                // result is not the current platform type, so a null entry would be added in that
                // case.
                i.PlatformSupport.Add(((IVersionedClassConverter)platform).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfigPlatform);
            }

            foreach(ParameterCategory paramCategory in this.ParameterCategories)
            {
                i.ParameterCategories.Add(((IVersionedClassConverter)paramCategory).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);
            }

            foreach (LocalizationResource resource in this.LocalizationResources)
            {
                i.LocalizationResources.Add(((IVersionedClassConverter)resource).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);
            }

            // Children recurse: each child's ConvertToCurrent runs this same method, so a parent
            // with three children that each have one child of their own makes 1 + 3 + 3 = 7 calls.
            foreach (EditableObjectConfig child in this.Children)
            {
                i.Children.Add(((IVersionedClassConverter)child).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
            }

            // The remaining string properties are copied after the collections, following the
            // declaration order of this class.
            i.HelpFileName = this.HelpFileName;
            i.HostingDynamicElementName = this.HostingDynamicElementName;
            i.LastEditedBy = this.LastEditedBy;
            i.LastEditedDateTime = this.LastEditedDateTime;
            i.Version = this.Version;

            // The new object is returned typed as object to match the interface signature, so a
            // caller needs a cast to reach its properties.
            return i;
        }
    }
}
