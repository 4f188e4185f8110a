/*
 * Groups named parameters into a category that carries a label, help text and default flags, and
 * keeps each contained parameter's Parent pointing back to it through a collection-change handler
 * hooked in the constructor. Categories are built either directly, by adding parameters, or by
 * Copy, which clones the settings and every parameter into a new instance. For serialization,
 * ShouldWrite reports whether any parameter needs output, and ShouldWriteProperty filters
 * individual properties through two helper checks. Dispose unhooks the change handler.
 */
using System;
using System.Windows;
using Scripting.SSharp.Runtime;
using Valrotia.Helper;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Reflection;
using System.Xml.Serialization;

namespace Valrotia.DataHubWebView
{
    [PromoteAttribute(false)]
    [XamlWriterClass]
    public class ParameterCategory : DependencyObject, IXamlWriterMemberFilter, IDisposable
    {
        /// <summary>
        /// Owning configuration, assigned from outside and left out of XML output by XmlIgnore.
        /// </summary>
        EditableObjectConfig m_Parent;
           
        #region Fields

        const string DEFAULT_ParameterCategoryName = "";
        string m_ParameterCategoryName;

        const string DEFAULT_Label = "";
        /// <summary>
        /// Label and HelpInfo are stored as dependency properties with empty-string defaults, while
        /// the remaining settings use plain fields.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(string), typeof(ParameterCategory), new PropertyMetadata(DEFAULT_Label));

        const string DEFAULT_HelpInfo = "";
        public static readonly DependencyProperty HelpInfoProperty = DependencyProperty.Register(
            "HelpInfo", typeof(string), typeof(ParameterCategory), new PropertyMetadata(DEFAULT_HelpInfo));

        ObservableCollection<Parameter> m_Parameters;


        const bool DEFAULT_InitializeFromTargetPathDefault = false;
        bool m_InitializeFromTargetPathDefault = DEFAULT_InitializeFromTargetPathDefault;

        const bool DEFAULT_IsReadOnlyDefault = false;
        bool m_IsReadOnlyDefault = DEFAULT_IsReadOnlyDefault;


        const bool DEFAULT_IgnoreBindingErrorsDefault = false;
        bool m_IgnoreBindingErrorsDefault = DEFAULT_IgnoreBindingErrorsDefault;
        
        const bool DEFAULT_HideParameterDefault = false;
        bool m_HideParameterDefault = DEFAULT_HideParameterDefault;


        const bool DEFAULT_IsEventHandlerDefault = false;
        bool m_IsEventHandlerDefault = DEFAULT_IsEventHandlerDefault;


        #endregion

        /// <summary>
        /// Keeps each parameter's Parent pointing at this category: any item added, or put in by
        /// replacement, gets this category as Parent, while removed items keep their old Parent.
        /// </summary>
        private void Parameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Parameter p in e.NewItems)
                {
                    p.Parent = this;
                }
            }
        }

        public Parameter Add(Parameter p)
        {
            Parameters.Add(p);
            return p;
        }

        /// <summary>
        /// Linear scan returning the first parameter whose name matches by case-sensitive ordinal
        /// string equality, or null when none does; a parameter with a null ParameterName makes the
        /// call throw.
        /// </summary>
        public Parameter GetParameter(string parameterName)
        {
            foreach (Parameter p in Parameters)
                if (p.ParameterName.Equals(parameterName))
                    return p;
            return null;
        }

        /// <summary>
        /// True when at least one parameter needs writing; an empty category yields false.
        /// </summary>
        public bool ShouldWrite()
        {
            return Parameters.Any(p => p.ShouldWrite());
        }

        [XmlIgnore]
        public EditableObjectConfig Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; } 
        }

        /// <summary>
        /// Copies the label, help text and the five default flags, but not the name or the
        /// parameters themselves.
        /// </summary>
        public void CopyCategoryInfoFrom(ParameterCategory c)
        {
            this.Label = c.Label;
            this.HelpInfo = c.HelpInfo;
            this.IsEventHandlerDefault = c.IsEventHandlerDefault;
            this.InitializeFromTargetPathDefault = c.InitializeFromTargetPathDefault;
            this.IsReadOnlyDefault = c.IsReadOnlyDefault;
            this.IgnoreBindingErrorsDefault = c.IgnoreBindingErrorsDefault;
            this.HideParameterDefault = c.HideParameterDefault;
        }

        /// <summary>
        /// Every other constructor chains here, so each instance starts with an empty collection
        /// whose change handler assigns Parent.
        /// </summary>
        public ParameterCategory()
        {
            m_Parameters = new ObservableCollection<Parameter>();
            m_Parameters.CollectionChanged += Parameters_CollectionChanged;
        }

        public ParameterCategory(string parameterCategoryName)
            : this()
        {
            ParameterCategoryName = parameterCategoryName;
        }

        public ParameterCategory(string parameterCategoryName, string label, bool isReadOnlyDefault)
            : this(parameterCategoryName)
        {
            Label = label;
            IsReadOnlyDefault = isReadOnlyDefault;
        }

        /// <summary>
        /// Builds a deep copy: each parameter is duplicated through Parameter.Copy and added, which
        /// also sets its Parent to the new category; the new category's own Parent stays null.
        /// </summary>
        public ParameterCategory Copy()
        {
            ParameterCategory p = new ParameterCategory();
            p.ParameterCategoryName = this.ParameterCategoryName;
            p.CopyCategoryInfoFrom(this);
            foreach (Parameter param in this.Parameters)
            {
                Parameter copy = param.Copy();;
                p.Add(copy);
                copy.Parent = p;
            }
            return p;
        }

        #region Category Properties

        /// <summary>
        /// The name field starts null when the parameterless constructor is used, even though the
        /// attribute names the empty-string constant; the string constructor sets it.
        /// </summary>
        [XamlWriterMemberAttribute(true, true, DEFAULT_ParameterCategoryName)]
        public string ParameterCategoryName
        {
            get { return m_ParameterCategoryName; }
            set { m_ParameterCategoryName = value; }
        }

        

        [XamlWriterMemberAttribute(false, false, DEFAULT_Label)]
        public string Label
        {
            get { return (string)this.GetValue(LabelProperty); }
            set { this.SetValue(LabelProperty, value); }
        }

        [PromoteAttribute(true)]
        [XmlIgnore]
        public string HelpInfo
        {
            get { return (string)this.GetValue(HelpInfoProperty); }
            set { this.SetValue(HelpInfoProperty, value); }
        }


        [XamlWriterMemberAttribute(true, false, null)]
        public ObservableCollection<Parameter> Parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

       
        /// <summary>
        /// Each flag's attribute receives the same constant its backing field starts at, which is
        /// false for all five.
        /// </summary>
        [XamlWriterMemberAttribute(false, false, DEFAULT_InitializeFromTargetPathDefault)]
        public bool InitializeFromTargetPathDefault
        {
            get { return m_InitializeFromTargetPathDefault; }
            set { m_InitializeFromTargetPathDefault = value; }
        }

        

        [XamlWriterMemberAttribute(false, false, DEFAULT_IsReadOnlyDefault)]
        public bool IsReadOnlyDefault
        {
            get { return m_IsReadOnlyDefault; }
            set { m_IsReadOnlyDefault = value; }
        }

        
        [XamlWriterMemberAttribute(false, false, DEFAULT_IgnoreBindingErrorsDefault)]
        public bool IgnoreBindingErrorsDefault
        {
            get { return m_IgnoreBindingErrorsDefault; }
            set { m_IgnoreBindingErrorsDefault = value; }
        }


        [XamlWriterMemberAttribute(false, false, DEFAULT_HideParameterDefault)]
        public bool HideParameterDefault
        {
            get { return m_HideParameterDefault; }
            set { m_HideParameterDefault = value; }
        }


        [XamlWriterMemberAttribute(false, false, DEFAULT_IsEventHandlerDefault)]
        public bool IsEventHandlerDefault
        {
            get { return m_IsEventHandlerDefault; }
            set { m_IsEventHandlerDefault = value; }
        }
        #endregion


        #region IDisposable Members Implementation

        /// <summary>
        /// Detaches the handler from whichever collection Parameters currently returns; parameters
        /// already in it keep their Parent.
        /// </summary>
        public void Dispose()
        {
            Parameters.CollectionChanged -= Parameters_CollectionChanged;
        }
        #endregion

        static ParameterCategory()
        {
        }

        #region IXamlWriterMemberFilter Members

        /// <summary>
        /// Two-step filter: a property rejected by the XmlIgnore check is never written, and any
        /// other property is written only if the member-attribute check accepts its current value.
        /// </summary>
        public bool ShouldWriteProperty(PropertyInfo property, object currentValue)
        {
            if (Helper.ShouldIgnoreBasedOnXmlIgnore(property))
                return false;
            return Helper.ShouldWriteBasedOnXamlWriterMember(property, currentValue);
        }
        #endregion
    }

}
