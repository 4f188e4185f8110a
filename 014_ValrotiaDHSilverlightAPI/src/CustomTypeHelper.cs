using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valrotia
{
    /// <summary>
    /// Base of a type whose properties are defined at run time: a name and a type each, with a value
    /// per instance. Bindings and grids see them through ICustomTypeDescriptor. The table rows of
    /// the WebView APIs (TableDynamicRow in 014 and 024) are built on it.
    /// </summary>
    public class CustomTypeHelper<T> : ICustomTypeDescriptor
    {
        private CustomPropertyCollection _properties = new CustomPropertyCollection();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// The properties of the instances built from it, in the order they were added.
        /// </summary>
        public class CustomPropertyCollection : List<CustomPropertyInfoHelper>
        {
            public void AddProperty(string name, Type propertyType)
            {
                Add(new CustomPropertyInfoHelper(name, propertyType));
            }
        }

        /// <summary>
        /// One run-time property; its value lives in the instance.
        /// </summary>
        public class CustomPropertyInfoHelper : PropertyDescriptor
        {
            private readonly Type _propertyType;

            public CustomPropertyInfoHelper(string name, Type propertyType) : base(name, null)
            {
                _propertyType = propertyType;
            }

            /// <summary>
            /// The value of a property that has none: the type's default.
            /// </summary>
            public object DefaultValue
            {
                get { return _propertyType.IsValueType ? Activator.CreateInstance(_propertyType) : null; }
            }

            public override Type ComponentType { get { return typeof(T); } }

            public override bool IsReadOnly { get { return false; } }

            public override Type PropertyType { get { return _propertyType; } }

            public override bool CanResetValue(object component) { return false; }

            public override object GetValue(object component)
            {
                return ((CustomTypeHelper<T>)component).GetPropertyValue(Name);
            }

            public override void ResetValue(object component) { }

            public override void SetValue(object component, object value)
            {
                ((CustomTypeHelper<T>)component).SetPropertyValue(Name, value);
            }

            public override bool ShouldSerializeValue(object component) { return false; }
        }

        public void SetProperties(CustomPropertyCollection properties)
        {
            _properties = properties;
        }

        public IEnumerable<CustomPropertyInfoHelper> GetProperties()
        {
            return _properties;
        }

        public object GetPropertyValue(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) ? value : null;
        }

        public void SetPropertyValue(string name, object value)
        {
            _values[name] = value;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return new PropertyDescriptorCollection(_properties.ToArray());
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(_properties.ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }

        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }

        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }

        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return null; }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }
}
