/*
 * Declares attributes that tag classes and properties with editor-type strings and a value-type
 * string, plus two event-argument classes for visibility changes and property edits. A property
 * may carry several PropertyEditorTypeAttribute instances but only one
 * PropertyEditorValueTypeAttribute. Both ToString overrides print the attribute's type name
 * followed by its values on tab-indented lines. PropertyEditorPropertyChangedEventArgs carries the
 * editor, the edited object and its path, with optional edit details.
 */
using System;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// AllowMultiple lets one property carry several editor tags, so readers must expect more than
	/// one PropertyEditorTypeAttribute per property. On an editor class it names the editor types
	/// the class serves.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Property, AllowMultiple=true )]
    public class PropertyEditorTypeAttribute : Attribute
    {
        private string m_EditorType;
        private string m_EditorTypeClass;

        /// <summary>
        /// The single-argument form leaves EditorTypeClass null.
        /// </summary>
        public PropertyEditorTypeAttribute(string editorType)
        {
            m_EditorType = editorType;
        }

        public PropertyEditorTypeAttribute(string editorType, string editorTypeClass)
        {
            m_EditorType = editorType;
            m_EditorTypeClass = editorTypeClass;
        }

        public string EditorType
        {
            get { return m_EditorType; }

            set { m_EditorType = value; }
        }

        public string EditorTypeClass
        {
            get { return m_EditorTypeClass; }

            set { m_EditorTypeClass = value; }
        }
        
        public override string ToString()
        {
            // For example, new PropertyEditorTypeAttribute("X").ToString() gives
            // "PropertyEditorTypeAttribute\n\tEditorType: X\n\tEditorTypeClass: " because
            // string.Format writes a null argument as empty text.
            return string.Format("{0}\n\tEditorType: {1}\n\tEditorTypeClass: {2}",
                                 GetType().Name, EditorType, EditorTypeClass);
        }
    }

    
    /// <summary>
    /// AllowMultiple is false, so each class or property has at most one value type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)] 
    public class PropertyEditorValueTypeAttribute : Attribute
    {
        private string m_ValueType;

        public PropertyEditorValueTypeAttribute(string valueType)
        {
            m_ValueType = valueType;
        }

        public string ValueType
        {
            get { return m_ValueType; }

            set { m_ValueType = value; }
        }
        public override string ToString()
        {
            return string.Format("{0}\n\tValueType: {1}",
                                 GetType().Name, ValueType );
        }
    }

    
    public class VisibilityChangedEventArgs : EventArgs
    {
        public System.Windows.Visibility Visibility;

        public VisibilityChangedEventArgs(System.Windows.Visibility visibility)
        {
            Visibility = visibility;
        }
    }


    public class PropertyEditorPropertyChangedEventArgs : EventArgs
    {
        public PropertyEditor Editor;
        public Object Property;
        public string PropertyPath;
        /// <summary>
        /// The edit's old and new values, and the value a parameter takes back when its binding
        /// type is changed (the value it had with no binding).
        /// </summary>
        public ValueUpdatedEventArgs ValueUpdatedEventArgs;
        public Object BindingTypeNoneOriginalValue;

        /// <summary>
        /// This constructor leaves ValueUpdatedEventArgs and BindingTypeNoneOriginalValue null;
        /// callers assign them later or use the four-argument overload.
        /// </summary>
        public PropertyEditorPropertyChangedEventArgs(PropertyEditor editor, Object property, string propertyPath)
        {
            Editor = editor;
            Property = property;
            PropertyPath = propertyPath;
        }

        /// <summary>
        /// Chains to the three-argument constructor so the shared fields are set first;
        /// BindingTypeNoneOriginalValue still stays null here.
        /// </summary>
        public PropertyEditorPropertyChangedEventArgs(PropertyEditor editor, Object property, string propertyPath, ValueUpdatedEventArgs valueUpdatedEventArgs)
            : this(editor, property, propertyPath)
        {
            ValueUpdatedEventArgs = valueUpdatedEventArgs;
        }
    }
    
}
