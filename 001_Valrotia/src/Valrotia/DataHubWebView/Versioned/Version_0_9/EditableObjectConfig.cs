/*
 * Holds the version 0.9 form of an editable object configuration and turns it into the current
 * Valrotia.DataHubWebView.EditableObjectConfig. Each property is a plain get/set over a private
 * field, so a loaded 0.9 object only carries data and raises no change notifications. Conversion
 * runs through the explicit IVersionedClassConverter.ConvertToCurrent. It copies the values both
 * forms share and gives fixed defaults to the values 0.9 lacks. It also calls ConvertToCurrent on
 * each parameter category, localization resource and child, so the whole nested tree is rebuilt in
 * the current types.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_0_9
{
    /// <summary>
    /// Deriving from DependencyObject ties each instance to the thread that creates it. No
    /// dependency properties are registered here, though; every value lives in an ordinary field.
    /// </summary>
    public class EditableObjectConfig : DependencyObject, IVersionedClassConverter
    {
        private string _ControlID;
        private string _ControlName;
        private string _ControlNameKey;
        private string _Owner;
        private string _DefaultUICulture;
        private string _DescriptionKey;
        private string _Description;
        private string _Category;
        private string _CategoryKey;
        private string _Folder;
        private string _ConfigFileName;
        private string _ControlFileName;
        private bool _IsDTC;
        private string _InitializationString;
        /// <summary>
        /// _X, _Y, _Width and _Height are doubles while _Z is an int, and ConvertToCurrent copies
        /// each of them across by plain assignment.
        /// </summary>
        private double _X;
        private double _Y;
        private int _Z;
        /// <summary>
        /// GroupX and GroupY are kept so old setups still load, and ConvertToCurrent copies them.
        /// </summary>
        private double _GroupX;
        private double _GroupY;
        private double _Width;
        private double _Height;
        /// <summary>
        /// The three collections start out null and must be set before ConvertToCurrent runs. It
        /// walks each one with foreach, which throws NullReferenceException on a null collection.
        /// </summary>
        private ObservableCollection<ParameterCategory> _ParameterCategories;
        private ObservableCollection<LocalizationResource> _LocalizationResources;
        private ObservableCollection<EditableObjectConfig> _Children;
        private string _HelpFileName;
        private string _HostingDynamicElementName;
        private string _LastEditedBy;
        /// <summary>
        /// The edit time is held as text and passed to the current object as the same string,
        /// without being parsed.
        /// </summary>
        private string _LastEditedDateTime;
        private string _Version;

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

        /// <summary>
        /// As an explicit interface implementation, this method is reachable only through an
        /// IVersionedClassConverter reference, which is how the loops below reach nested items. It
        /// returns object, so callers cast the result to the current type. It only reads this
        /// object's own fields and never assigns to them.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.EditableObjectConfig obj = new Valrotia.DataHubWebView.EditableObjectConfig();
            obj.ControlID = this.ControlID;
            obj.ControlName = this.ControlName;
            obj.ControlNameKey = this.ControlNameKey;
            obj.Owner = this.Owner;
            obj.DefaultUICulture = this.DefaultUICulture;
            obj.DescriptionKey = this.DescriptionKey;
            obj.Description = this.Description;
            obj.Category = this.Category;
            obj.CategoryKey = this.CategoryKey;
            // SortKey has no 0.9 source value, so it starts as an empty string rather than null;
            // ShortDescription below gets the same treatment.
            obj.SortKey = string.Empty;
            obj.Folder = this.Folder;
            obj.ConfigFileName = this.ConfigFileName;
            obj.ShortDescription = string.Empty;
            obj.ControlFileName = this.ControlFileName;
            // The other settings the 0.9 form lacks get fixed values here and in the lines that
            // follow. The icon sits at top left, the object is shown in the designer, is not a
            // container, is not locked, and takes part in common parameters.
            obj.DataBindingIconAlignment = Valrotia.DataHubWebView.Controls.ContentAlignment.TopLeft;
            obj.IsDTC = this.IsDTC;
            obj.IsHiddenFromDesigner = false;
            obj.InitializationString = this.InitializationString;
            obj.IsContainer = false;
            obj.IsLocked = false;
            obj.SupportsCommonParameters = true;
            // The group position and the object's own position are copied as two separate pairs;
            // GroupX is not added into X.
            obj.GroupX = this.GroupX;
            obj.GroupY = this.GroupY;
            obj.X = this.X;
            obj.Y = this.Y;
            obj.Z = this.Z;
            obj.Width = this.Width;
            obj.Height = this.Height;
            // Each category is converted by its own ConvertToCurrent and appended, so the source
            // order is kept. An empty 0.9 collection adds nothing.
            foreach (var item in this.ParameterCategories)
                obj.ParameterCategories.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);
            foreach (var item in this.LocalizationResources)
                obj.LocalizationResources.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);
            // Each child recurses into this same method, so nesting of any depth is rebuilt. For
            // example, a root with two children, one of which has a child of its own, takes four
            // ConvertToCurrent calls and yields a tree of the same shape.
            foreach (var item in this.Children)
                obj.Children.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
            obj.HelpFileName = this.HelpFileName;
            obj.HostingDynamicElementName = this.HostingDynamicElementName;
            obj.LastEditedBy = this.LastEditedBy;
            obj.LastEditedDateTime = this.LastEditedDateTime;
            obj.Version = this.Version;
            return obj;
        }
    }
}
