/*
 * Holds an element configuration in the Version_0_92 layout and turns it into the current
 * Valrotia.DataHubWebView.EditableObjectConfig. The properties are plain get/set wrappers with no
 * validation or change notification, so ConvertToCurrent copies whatever was last set. Conversion
 * copies scalar values one to one and fills in fixed values for members that the current class has
 * and this one lacks. It then walks the nested parameter categories, localization resources and
 * child elements, converting each through the same interface. One call on the root element
 * therefore converts the whole element tree.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Browser;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using System.Windows.Controls;
using System.Globalization;
namespace Valrotia.DataHubWebView.Versioned.Version_0_92
{
    /// <summary>
    /// Derives from DependencyObject but declares no dependency properties, so every value lives in
    /// an ordinary private field. ConvertToCurrent is an explicit interface implementation, so a
    /// caller must hold the object as IVersionedClassConverter to reach it.
    /// </summary>
    public class EditableObjectConfig : DependencyObject, IVersionedClassConverter
    {
        #region private data members
        private string _ControlID;
        private string _ControlName;
        private string _ControlNameKey;
        private string _Owner;
        private string _DefaultUICulture;
        private string _DescriptionKey;
        private string _Description;
        private string _ShortDescription;
        private string _Category;
        private string _CategoryKey;
        private string _Folder;
        private string _ConfigFileName;
        private string _ControlFileName;
        private bool _IsDTC;
        private bool _IsHiddenFromDesigner;
        private bool _SupportsCommonParameters;
        private bool _IsContainer;
        private string _InitializationString;
        private double _X;
        private double _Y;
        /// <summary>
        /// Unlike X and Y, Z is an int, and ConvertToCurrent copies it unchanged into the current
        /// object's Z.
        /// </summary>
        private int _Z;
        /// <summary>
        /// GroupX and GroupY are read from the old file and copied by ConvertToCurrent, so the
        /// converted element keeps its group offset.
        /// </summary>
        private double _GroupX;
        private double _GroupY;
        private double _Width;
        private double _Height;
        /// <summary>
        /// ConvertToCurrent enumerates the three collections without a null check. Each must be set
        /// before conversion, or the foreach throws NullReferenceException. An empty collection is
        /// fine and produces no entries.
        /// </summary>
        private ObservableCollection<ParameterCategory> _ParameterCategories;
        private ObservableCollection<LocalizationResource> _LocalizationResources;
        private ObservableCollection<EditableObjectConfig> _Children;
        private string _HelpFileName;
        private string _HostingDynamicElementName;
        private string _LastEditedBy;
        /// <summary>
        /// Kept as a string and copied verbatim, so no date parsing or culture handling happens
        /// during conversion.
        /// </summary>
        private string _LastEditedDateTime;
        /// <summary>
        /// ConvertToCurrent copies this value as it stands and does not rewrite it, so the
        /// converted object carries the version string that was read from the old data.
        /// </summary>
        private string _Version;
        #endregion

        #region public properties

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

        /// <summary>
        /// Child DynamicElements
        /// </summary>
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
        /// <summary>
        /// Builds a new current-version object and fills it from this instance, which is left
        /// unmodified. The result's collections receive converted objects of the current types, not
        /// this instance's own items, so the old and new trees share no elements.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.EditableObjectConfig newObj = new Valrotia.DataHubWebView.EditableObjectConfig();

            newObj.ControlID = ControlID;
            newObj.ControlName = ControlName;
            newObj.ControlNameKey = ControlNameKey;
            newObj.Owner = Owner;
            newObj.DefaultUICulture = DefaultUICulture;
            newObj.DescriptionKey = DescriptionKey;
            newObj.Description = Description;
            newObj.ShortDescription = ShortDescription;
            newObj.Category = Category;
            newObj.CategoryKey = CategoryKey;
            newObj.Folder = Folder;
            newObj.ConfigFileName = ConfigFileName;
            newObj.ControlFileName = ControlFileName;
            // Version_0_92 has no data binding icon alignment, so every converted element gets
            // BottomRight whatever its stored values are.
            newObj.DataBindingIconAlignment = Valrotia.DataHubWebView.Controls.ContentAlignment.BottomRight;
            newObj.IsDTC = IsDTC;
            newObj.IsHiddenFromDesigner = IsHiddenFromDesigner;
            newObj.SupportsCommonParameters = SupportsCommonParameters;
            newObj.IsContainer = IsContainer;
            newObj.InitializationString = InitializationString;
            newObj.GroupX = GroupX;
            newObj.GroupY = GroupY;
            newObj.X = X;
            newObj.Y = Y;
            newObj.Z = Z;
            newObj.Width = Width;
            newObj.Height = Height;

            // Clone the collection
            foreach (var parameterCategory in this.ParameterCategories)
            {
                // The interface cast is needed because ConvertToCurrent is implemented explicitly.
                // The result is cast with as, so a conversion that returned some other type would
                // add null instead of throwing. Categories are added in source order.
                newObj.ParameterCategories.Add(((IVersionedClassConverter)parameterCategory).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);
            }

            // Clone the collection
            foreach (var localizationResource in this.LocalizationResources)
            {
                // Follows the same pattern as the categories. Each resource must implement
                // IVersionedClassConverter, or the cast throws InvalidCastException at run time.
                newObj.LocalizationResources.Add(((IVersionedClassConverter)localizationResource).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);
            }

            foreach (var childObj in this.Children)
            {
                // Each child is converted by this same method, so the tree is converted depth
                // first: a child's own children are finished before its next sibling. An element
                // that appears among its own descendants would recurse until the stack overflows.
                newObj.Children.Add(((IVersionedClassConverter)childObj).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
            }

            newObj.HelpFileName = HelpFileName;
            newObj.HostingDynamicElementName = HostingDynamicElementName;

            newObj.LastEditedBy = LastEditedBy;
            newObj.LastEditedDateTime = LastEditedDateTime;
            // Copied last, after all nested conversions, so a failure in a nested conversion
            // leaves these unset, but no partial result is returned.
            newObj.Version = Version;

            // Neither SortKey nor IsLocked exists in Version_0_92, so each converted element gets
            // fixed values: an empty SortKey and an unlocked state.
            newObj.SortKey = string.Empty;

            newObj.IsLocked = false;

            return newObj;
        }
    }
}
