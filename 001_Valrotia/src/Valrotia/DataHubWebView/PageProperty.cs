using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Serialization;
using Valrotia.DataHubWebView.Controls;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A dependency property that represents a published property of a page in the application.
    /// </summary>
    /// <remarks>
    /// Contains all the information necessary to 
    /// serialize a property without having to publish all of a page's properties. Other pages need to 
    /// know this information to properly generate control code for that page.
    /// </remarks>
    public class PageProperty : DependencyObject, IPageProperty
    {
        /// <summary>
        /// Identifies the <see cref="InterfaceLayoutParent"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty InterfaceLayoutParentProperty =
            DependencyProperty.Register("InterfaceLayoutParent", typeof(InterfaceLayout),
                typeof(PageProperty), null);


        /// <summary>
        /// Identifies the <see cref="Label"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="PropertyName"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="Category"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CategoryProperty =
            DependencyProperty.Register("Category", typeof(string),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="CategoryLabel"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CategoryLabelProperty =
            DependencyProperty.Register("CategoryLabel", typeof(string),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="Description"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="EditorType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EditorTypeProperty =
            DependencyProperty.Register("EditorType", typeof(string),
                typeof(PageProperty), new PropertyMetadata("text"));

        /// <summary>
        /// Identifies the <see cref="EditorTypeClass"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EditorTypeClassProperty =
            DependencyProperty.Register("EditorTypeClass", typeof(string),
                typeof(PageProperty), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Identifies the <see cref="IsReadOnly"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool),
                typeof(PageProperty), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsHidden"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsHiddenProperty =
            DependencyProperty.Register("IsHidden", typeof(bool),
                typeof(PageProperty), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsEventHandler"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsEventHandlerProperty =
            DependencyProperty.Register("IsEventHandler", typeof(bool),
                typeof(PageProperty), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="Value"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="EditorBackupValue"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EditorBackupValueProperty =
            DependencyProperty.Register("EditorBackupValue", typeof(object),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="DependencyPropertyToBind"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DependencyPropertyToBindProperty =
            DependencyProperty.Register("DependencyPropertyToBind", typeof(DependencyProperty),
                typeof(PageProperty), null);

        /// <summary>
        /// Identifies the <see cref="IsPageConfigProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsPageConfigPropertyProperty =
            DependencyProperty.Register("IsPageConfigProperty", typeof(bool),
                typeof(PageProperty), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="Information"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty InformationProperty =
            DependencyProperty.Register("Information", typeof(string),
                typeof(PageProperty), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Identifies the <see cref="HasError"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register("HasError", typeof(bool),
                typeof(PageProperty), new PropertyMetadata(false));

        /// <summary>
        /// Holds the value of the <see cref="PropertyExplorerDataGridRow"/> property.
        /// </summary>
        private DataGridRow m_PropertyExplorerDataGridRow;

        /// <summary>
        /// Identifies the <see cref="UseExpandedEditors"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty UseExpandedEditorsProperty =
            DependencyProperty.Register("UseExpandedEditors", typeof(bool),
                typeof(PageProperty), new PropertyMetadata(false));

        /// <summary>
        /// Constructs an instance of <see cref="PageProperty"/> class.
        /// </summary>
        public PageProperty()
        { }

        /// <summary>
        /// Gets a <see cref="DependencyObject"/> for the dependency property that is bound to the property instance
        /// that this instance represents. This object may be an actual dependency
        /// object or it may be another binding proxy.
        /// </summary>
        /// <value>The dependency object to bind.</value>
        public DependencyObject DependencyObjectToBind
        {
            // The owner depends on IsPageConfigProperty: false reads from the InterfaceLayout
            // itself, true from its PageConfig, so the same DependencyPropertyToBind must exist on
            // whichever object is picked.
            get
            {
                if (!IsPageConfigProperty)
                    return InterfaceLayoutParent;

                // Assumes InterfaceLayoutParent is set; with a null parent this line throws
                // instead of returning null, while the branch above would return null.
                return InterfaceLayoutParent.PageConfig;
            }
        }

        /// <summary>
        /// Clears the binding for the dependency property, 
        /// replacing the backing local value with its current
        /// bound value.
        /// </summary>
        /// <param name="dp">The dp.</param>
        private void ClearBindingKeepingValue(DependencyProperty dp)
        {
            // The order matters: the effective value must be read before ClearValue, because
            // clearing drops the binding and the value falls back to the registered default (null
            // for Value).
            object oValue = GetValue(dp);

            ClearValue(dp);

            // Writing the saved value back as a local value keeps the editor showing what it
            // showed, but nothing updates it once the bound source changes.
            SetValue(dp, oValue);
        }

        /// <summary>
        /// Clears the property editor bindings.
        /// </summary>
        public void ClearPropertyEditorBindings()
        {
            // Only ValueProperty is unbound here; bindings on the other dependency properties of
            // this instance are left in place.
            ClearBindingKeepingValue(PageProperty.ValueProperty);
        }

        /// <summary>
        /// Gets or sets a reference to the instance of <see cref="InterfaceLayout"/> that holds
        ///  the object to which the property instance is bound.
        /// </summary>
        public InterfaceLayout InterfaceLayoutParent
        {
            get { return (InterfaceLayout)GetValue(InterfaceLayoutParentProperty); }
            set { SetValue(InterfaceLayoutParentProperty, value); }
        }


        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        public string Category
        {
            get { return (string)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        /// <summary>
        /// Gets or sets the category label.
        /// </summary>
        /// <value>The category label.</value>
        public string CategoryLabel
        {
            get { return (string)GetValue(CategoryLabelProperty); }
            set { SetValue(CategoryLabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of the editor.
        /// </summary>
        /// <value>The type of the editor.</value>
        public string EditorType
        {
            get { return (string)GetValue(EditorTypeProperty); }
            set { SetValue(EditorTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the class name of the editor type.
        /// </summary>
        /// <value>The type of the editor type class.</value>
        public string EditorTypeClass
        {
            get { return (string)GetValue(EditorTypeClassProperty); }
            set { SetValue(EditorTypeClassProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool IsHidden
        {
            get { return (bool)GetValue(IsHiddenProperty); }
            set { SetValue(IsHiddenProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [is event handler].
        /// </summary>
        /// <value><c>true</c> if this instance [is event handler]; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool IsEventHandler
        {
            get { return (bool)GetValue(IsEventHandlerProperty); }
            set { SetValue(IsEventHandlerProperty, value); }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        [XmlIgnore]
        [PromoteAttribute(true)]
        public object Value
        {
                get 
                {
                    // Reads live from the bound owner every time rather than from ValueProperty,
                    // so a local value stored in ValueProperty by ClearPropertyEditorBindings is
                    // never returned by this getter.
                    object oValue = DependencyObjectToBind.GetValue(DependencyPropertyToBind);

                    // Solid brushes are reported as their Color so that color editors and ToString
                    // see a color; any other brush, such as a gradient, is returned unchanged.
                    if (oValue is System.Windows.Media.SolidColorBrush)
                        return (oValue as System.Windows.Media.SolidColorBrush).Color;

                    return oValue; 
                }
        }

        /// <summary>
        /// Gets or sets the editor backup value.
        /// </summary>
        /// <value>The editor backup value.</value>
        [XmlIgnore]
        public object EditorBackupValue
        {
            // The getter returns whatever object was stored; null reads back as null.
            get { return GetValue(EditorBackupValueProperty); }
            set { SetValue(EditorBackupValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the dependency property to bind.
        /// </summary>
        /// <value>The dependency property to bind to.</value>
        public DependencyProperty DependencyPropertyToBind
        {
            get { return (DependencyProperty)GetValue(DependencyPropertyToBindProperty); }
            set { SetValue(DependencyPropertyToBindProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is page config property.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is page config property; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>When <c>true</c>, the property is bound to the page config instance
        /// rather than the page instance.</remarks>
        [XmlIgnore]
        public bool IsPageConfigProperty
        {
            get { return (bool)GetValue(IsPageConfigPropertyProperty); }
            set { SetValue(IsPageConfigPropertyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the information.
        /// </summary>
        /// <value>The information.</value>
        [XmlIgnore]
        public string Information
        {
            get { return (string)GetValue(InformationProperty); }
            set { SetValue(InformationProperty, value); }
        }

        /// <summary>
        /// Shows a message beside the property in the page's property explorer; an error message
        /// also marks the property as in error.
        /// </summary>
        public void SetInformationString(string information, bool isError = false)
        {
            Information = information;
            HasError = isError;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PageProperty"/> property has an error.
        /// </summary>
        /// <value><c>true</c> if the property has an error; otherwise, <c>false</c>.</value>
        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        /// <summary>
        /// Gets a reference to a <see cref="DataGridRow"/> that contains the property instance.
        /// </summary>
        [XmlIgnore]
        public DataGridRow PropertyExplorerDataGridRow
        {
            get { return m_PropertyExplorerDataGridRow; }
            set { m_PropertyExplorerDataGridRow = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PageProperty"/> uses expanded editors.
        /// </summary>
        /// <value>
        ///   <c>true</c> if expanded editors should be used when editing the property; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        ///  Editors that have different compact and expanded forms, such as
        ///   <c>Color picker</c> and <c>Gradient editor</c> use this property to properly
        ///   set their appearance when used within a control such as a <see cref="DataGrid"/>
        ///   where editing is always in-place.
        /// </remarks>
        public bool UseExpandedEditors
        {
            // A read-only property never reports expanded editors, whatever was stored; the stored
            // flag comes back into effect as soon as IsReadOnly is cleared.
            get { return (!IsReadOnly && (bool)GetValue(UseExpandedEditorsProperty)); }
            set { SetValue(UseExpandedEditorsProperty, value); }
        }

        /// <summary>
        /// The explicit interface members forward to the public properties, so values seen through
        /// IPageProperty follow the same rules, including the SolidColorBrush to Color conversion
        /// of Value.
        /// </summary>
        object IPageProperty.Value
        {
            get { return Value; }
        }

        string IPageProperty.PropertyName
        {
            get { return PropertyName; }
        }

        string IPageProperty.Category
        {
            get { return Category; }
        }

        string IPageProperty.Label
        {
            get { return Label; }
        }

        bool IPageProperty.IsReadOnly
        {
            get { return (IsReadOnly); }
        }

        bool IPageProperty.IsEventHandler
        {
            get { return (IsEventHandler); }
        }

        [PromoteAttribute(true)]
        Binding IPageProperty.CreateBindingToPageProperty()
        {
            Binding b = new Binding();

            // The source is the same owner as DependencyObjectToBind, or null when
            // InterfaceLayoutParent is null.
            b.Source = (InterfaceLayoutParent == null) ? null : DependencyObjectToBind;
            // Building the path from the DependencyProperty object rather than from a name string
            // makes it resolve to that exact property, unaffected by how PropertyName is spelled.
            b.Path = new PropertyPath(DependencyPropertyToBind);
            // OneWay means edits made through an element bound this way never flow back to the
            // page; writing values back has to be done elsewhere.
            b.Mode = BindingMode.OneWay;
            // Validation errors, IDataErrorInfo, exceptions and INotifyDataErrorInfo are all
            // turned on, so every error source on the owner can reach the bound element.
            b.NotifyOnValidationError = true;
            b.ValidatesOnDataErrors = true;
            b.ValidatesOnExceptions = true;
            b.ValidatesOnNotifyDataErrors = true;
            b.BindsDirectlyToSource = true;
            b.UpdateSourceTrigger = UpdateSourceTrigger.Default;
            // An empty string is shown when the path cannot be resolved, for example when
            // InterfaceLayoutParent is null.
            b.FallbackValue = "";
            b.Converter = null;
            b.ConverterParameter = null;

            return b;

        }

        /// <summary>
        /// Gets the property name reference of the instance of <see cref="PageProperty"/>.
        /// </summary>
        public string GetPropertyNameReference()
        {
            // For example, PropertyName "Title" yields "Page@Title"; a null PropertyName yields
            // "Page@".
            return "Page@" + PropertyName;
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Formatting reads Value, which calls into the bound owner, so ToString can throw when
            // InterfaceLayoutParent or DependencyPropertyToBind is unset.
            string result = String.Format("PageProperty: {0} = {1}", this.PropertyName, this.Value);

            if (this.IsReadOnly || this.IsHidden)
            {
                // The single space together with Trim gives "(read-only)", "(hidden)" or
                // "(read-onlyhidden)"; when both flags are set the two words are joined without a
                // separator.
                string s = (this.IsReadOnly ? "read-only" : " ");

                string s1 = s + (this.IsHidden ? "hidden" : "");

                result += (" (" + s1.Trim() + ")");
            }

            return result;
        }
    }
}
