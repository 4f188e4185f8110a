/*
 * Supplies a page-element parameter's display properties and the logic that resolves references
 * between parameters. Category and LocalizedLabel look up localized labels through the owning
 * category (Parent) and that category's parent, while Label and Value are stored as dependency
 * properties. Binding and parameter expressions are split into an element name and a path: simple
 * binding expressions accept '@' or '.' as the separator, and parameter expressions accept only
 * '@'. GetParameter uses this split to find an element on a page and ask it for the named
 * parameter. ReflectProperties looks at the current Value, or the first item of a collection
 * Value, and fills ReflectedProperties with property names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using SMath = System.Math;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Interop;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using System.Collections;
using System.Reflection;
using Scripting.SSharp.Runtime;
using Valrotia.DHSilverlightAPI;

namespace Valrotia.DataHubWebView
{
    #region XmlParameter class
    public partial class Parameter : DependencyObject, IPageElementParameter, IXamlWriterMemberFilter
    {
        #region Public properties
        [PromoteAttribute(true)]
        [XmlIgnore]
        public string Category
        {
            get
            {
                // Without a parent category there is nothing to localize, so the category text is
                // empty; otherwise the category name is looked up together with the category's
                // Label.
                if (Parent == null)
                    return string.Empty;

                return Parent.Parent.GetLocalizationResourceLabel(Parent.ParameterCategoryName, Parent.Label);
            }
        }
        

        [XamlWriterMember(true, true, "")]
        [PromoteAttribute(true)]
        public string ParameterName
        {
            get { return m_ParameterName; }
            set { m_ParameterName = value; }
        }


        [PromoteAttribute(true)]
        [XmlIgnore]
        public string Label
        {
            get { return (string)this.GetValue(LabelProperty); }
            set { this.SetValue(LabelProperty, value); }
        }


        [XmlIgnore]
        public string LocalizedLabel
        {
            // Same lookup as Category, but keyed by this parameter's ParameterName and Label.
            get { return Parent.Parent.GetLocalizationResourceLabel(this.ParameterName, this.Label); }
        }


        [XamlWriterMember(true, false, null)]
        [PromoteAttribute(true)]
        public object Value
        {
            get { return (object)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Sets or clears an information message depending on whether the control supports the
        /// property named after the first '.' in TargetPath. For example, TargetPath
        /// "Text.Foreground" checks "Foreground".
        /// </summary>
        internal void QuerySupportedBehavior_OLD(IControlSupportedBehavior supportedBehavior)
        {
            if (supportedBehavior == null)
                return;

            // lets not report this for the common parameters
            if (this.IsCommonParameter == true)
                return;

            string infoStr = "UnsupportedBehavior: " + ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_ControlDoesNotSupportThisBehavior");

            string propertyName = GetPropertyName(this.TargetPath);
            if (string.IsNullOrEmpty(propertyName))
                return;

            if (supportedBehavior.DoesControlSupportProperty(propertyName))
            {
                // Only the message this method writes itself is cleared, so other information
                // stays.
                if (this.Information == infoStr)
                {
                    Information = string.Empty;
                }
                return;
            }

            // Existing information wins over the unsupported message, except a read-only note,
            // which may be overwritten.
            if (!string.IsNullOrEmpty(Information) && !Information.StartsWith("ReadOnly: ", StringComparison.Ordinal))
                return;

            Helper.SetInformationString(this,
                infoStr,
                ParameterErrorType.Configuration,
                InformationStringType.Information,
                false, false);
        }

        /// <summary>
        /// Splits at the first '.', e.g. "Text.Foreground" gives "Text". A leading '.' (i == 0) or
        /// no '.' gives null. A null path gives null.
        /// </summary>
        internal string GetObjectName(string path)
        {
            if (path == null)
                return null;
            int i = path.IndexOfAny(new char[] { '.' });

            if (i > 0)
                return path.Substring(0, i);

            return null;
        }

        /// <summary>
        /// Everything after the first '.', e.g. "a.b.c" gives "b.c" and ".X" gives "X". No '.'
        /// gives null. A null path gives null.
        /// </summary>
        internal string GetPropertyName(string path)
        {
            if (path == null)
                return null;
            int i = path.IndexOfAny(new char[] { '.' });

            if (i >= 0)
                return path.Substring(i + 1);

            return null;
        }

        /// <summary>
        /// Walks from parameter to category to owner; a missing link at either step yields null.
        /// </summary>
        public DynamicElement GetHostingDynamicElement()
        {
            ParameterCategory par = this.Parent;
            if (par != null && par.Parent != null)
                return par.Parent.DynamicElement;

            return null;
        }

        private EditCanvas GetParentEditCanvas()
        {
            ParameterCategory par = this.Parent;
            if (par != null && par.Parent != null)
                return par.Parent.GetParentEditCanvas();

            return null;
        }

        /// <summary>
        /// Only Simple bindings name another element. None, Point and Script give null, and any
        /// other enum value throws with a localized message.
        /// </summary>
        public string GetReferencedElementNameFromBindingExpression(ParameterBindingType bindingType)
        {
            switch (bindingType)
            {
                case ParameterBindingType.None:
                case ParameterBindingType.Point:
                case ParameterBindingType.Script:
                    return null;

                case ParameterBindingType.Simple:
                    return GetReferencedElementNameFromSimpleBindingExpression();


                default:
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), bindingType.ToString()));
            }
        }
        /// <summary>
        /// Mirrors the element-name switch, returning the path part for Simple bindings.
        /// </summary>
        public string GetReferencedPathFromBindingExpression(ParameterBindingType bindingType)
        {
            switch (bindingType)
            {
                case ParameterBindingType.None:
                case ParameterBindingType.Point:
                case ParameterBindingType.Script:
                    return null;

                case ParameterBindingType.Simple:
                    return GetReferencedPathFromSimpleBindingExpression();


                default:
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), bindingType.ToString()));
            }
        }


        // We expect the format of the simple binding expression like:
        // {object_name}[@{parameter_name}] 
        //
        // Back compatibility:
        // In old versions separator was '.'. Now (on 5/8/2008) we switched to
        // use '@' symbol.
        //
        // The internal format of the simple binding 
        // doesn't really matter to the user.
        private string GetReferencedElementNameFromSimpleBindingExpression()
        {
            // The do/while(false) block lets break jump to the final null return.
            do
            {
                if (string.IsNullOrEmpty(SimpleBindingExpression))
                    break;

                // Before 5/8/2008 '.' was used as a separator, not we use '@' and '.' for back compatibility
                int i = SimpleBindingExpression.IndexOfAny(new char[] { '@', '.' });
                // The loop body always returns on its first pass. "Gauge1@Value" gives "Gauge1"
                // and "@Value" gives "". Whichever separator comes first wins, so "Tank.Level@X"
                // gives "Tank".
                while (i >= 0)
                {
                    if (i == 0)
                        // This parameter references itself
                        return string.Empty;
                    
                    return SimpleBindingExpression.Substring(0, i).Trim();
                }

                Trace.TraceWarning(string.Format("Invalid SimpleBindingExpression. There is no '@' or '.' ({0})",
                    SimpleBindingExpression), true);
            } while (false);

            return null;
        }

        private string GetReferencedPathFromSimpleBindingExpression()
        {
            int i;
            // Runs once: a found separator breaks out, otherwise a warning is traced and null
            // returned. "Gauge1@Value" gives "Value", while "Tank.Level@X" gives "Level@X" because
            // the first '.' is used.
            do
            {
                if (string.IsNullOrEmpty(SimpleBindingExpression))
                    return null;

                // Before 5/8/2008 '.' was used as a separator, not we use '@' and '.' for back compatibility
                i = SimpleBindingExpression.IndexOfAny(new char[] { '@', '.' });
                if (i >= 0)
                    break;

                Trace.TraceWarning(string.Format("Invalid simpleBindingExpression. There is no '@' or '.' ({0})",
                        SimpleBindingExpression), true);
                return null;
            } while (true);

            return SimpleBindingExpression.Substring(i + 1).Trim();
        }

        /// <summary>
        /// Builds "{UniqueName}@{ParameterName}", the form GetParameter parses. Without a hosting
        /// element it starts with "@", which GetParameter reads as a reference to the default
        /// element.
        /// </summary>
        public string GetParameterNameReference()
        {
            DynamicElement de = GetHostingDynamicElement();

            return ((de != null) ? de.UniqueName : string.Empty) + "@" + ParameterName;

        }
        /// <summary>
        /// Builds "{UniqueName}.{TargetPath}". An empty TargetPath gives "", and with no hosting
        /// element the result is ".TargetPath", for which GetObjectName returns null.
        /// </summary>
        public string GetTargetPathReference()
        {
            if (string.IsNullOrEmpty(this.TargetPath))
                return string.Empty;


            DynamicElement de = this.GetHostingDynamicElement();

            return ((de == null) ? string.Empty : de.UniqueName) + "." + this.TargetPath;
        }
        /// <summary>
        /// No editor found counts as editable.
        /// </summary>
        public bool IsEditorReadOnly(PropertyEditorPurposes editorPurpose)
        {
            PropertyEditor editor = PropertyEditorHelper.GetPropertyEditor(this, editorPurpose);
            if (editor == null)
                return false;

            return editor.IsReadOnly;
        }


        public static IPageElementParameter GetParameter(IPageElement defaultElement, 
            string parameterExpression)
        {
            // A null page lets the other overload pick the page from the element or the drawing
            // surface.
            return GetParameter(null, defaultElement, parameterExpression);
        }

        public static IPageElementParameter GetParameter(IPage hostingPage, IPageElement defaultElement, 
            string parameterExpression)
        {
            // Page choice: with neither argument, the EditCanvas drawing surface is used; with
            // only an element, its hosting page is used; if both are given but differ, null is
            // returned.
            if (hostingPage == null && defaultElement == null)
                hostingPage = EditCanvas.DrawingSurface;
            else if (hostingPage == null)
                hostingPage = defaultElement.HostingPage;
            else if (defaultElement != null && hostingPage != defaultElement.HostingPage)
                return null;

            string elementName = GetReferencedElementNameFromParameterExpression(parameterExpression);
            string parameterName = GetReferencedPathFromParameterExpression(parameterExpression);
            // The path is null only for an empty expression or one without '@', in which case the
            // element name is null too.
            if (parameterName == null)
                return null;

            // elementName is null means that reference in CrossWire layer
            // elementName == "" means this element
            // elementName == {something} means that's referencing another element

            IPageElement referencedElement;
            // "Pump1@Speed" looks up Pump1 on the page and asks it for "Speed". "@Speed" uses
            // defaultElement. "Speed" has no '@', so null is returned.
            if (elementName == null)
                return null;
            else if (elementName == string.Empty)
                referencedElement = defaultElement;
            else
                referencedElement = hostingPage.GetNamedElement(elementName) as IPageElement;

            // Reached with null when the named element is absent, is not an IPageElement, or a
            // self-reference has no defaultElement.
            if (referencedElement == null)
                return null;

            return referencedElement.GetParameter(parameterName);

        }
        // This format is:
        // {object_name}@[{parameter_name}]     object_name == null ---> not a parameter expression
        // {parameter_name}                     object_name == "" reference ourselves
        private static string GetReferencedElementNameFromParameterExpression(string expression)
        {
            do
            {
                if (string.IsNullOrEmpty(expression))
                    return null;

                // Unlike simple binding expressions, only '@' separates here, so "Tank.Level" is
                // rejected with a warning.
                int i = expression.IndexOf("@");
                if (i >= 0)
                {
                    if (i == 0)
                        return string.Empty;
                    else
                        return expression.Substring(0, i).Trim();
                }

                Trace.TraceWarning(string.Format("Invalid parameter expression. There is no '@' ({0})",
                    expression), true);
            } while (false);
            
            return null;
        }

        private static string GetReferencedPathFromParameterExpression(string expression)
        {
            do
            {
                if (string.IsNullOrEmpty(expression))
                    return null;

                // Takes everything after the first '@', trimmed. "A@" gives "", not null, so the
                // lookup continues with an empty parameter name.
                int i = expression.IndexOf("@");
                if (i >= 0)
                    return expression.Substring(i + 1).Trim();

                Trace.TraceWarning(string.Format("Invalid parameter expression. There is no '@' ({0})",
                    expression), true);
            } while (false);
            
            return null;
        }

        internal void ReflectProperties()
        {
            // Cleared first so that every early return leaves ReflectedProperties null.
            ReflectedProperties = null;

            Type propertyType = null;
            TableDynamicRow row = null;

            // For a collection only the first item's type counts, and an empty collection returns
            // early. A string Value also takes this branch: its first char is primitive, so it
            // returns.
            if (Value is IEnumerable)
            {
                IEnumerator enumerator = (Value as IEnumerable).GetEnumerator();
                if (enumerator.MoveNext())
                {
                    propertyType = enumerator.Current.GetType();

                    if (enumerator.Current is TableDynamicRow)
                        row = enumerator.Current as TableDynamicRow;
                }
            }
            else if (Value != null)
            {
                propertyType = Value.GetType();
            }

            // Primitives and strings produce no property list.
            if (propertyType == null || propertyType.IsPrimitive || propertyType.Equals(typeof(string)))
                return;

            // Continues only if the type or its base type is known to ScriptHelper.
            if (!ScriptHelper.IsTypeDefined(propertyType) && !ScriptHelper.IsTypeDefined(propertyType.BaseType))
                return;

            List<string> list;
            // TableDynamicRow properties come from the row's CustomTypeHelper view instead of
            // reflection. Row is set only when the row is the first item of a collection, so a
            // lone TableDynamicRow Value returns here.
            if (propertyType.Equals(typeof(TableDynamicRow)))
            {
                if (row == null)
                    return;

                list = (from p in ((CustomTypeHelper<TableDynamicRow>)row).GetProperties() select p.Name).ToList<string>();
            }
            else
            {
                // Lists the names of public instance properties.
                list = (from p in propertyType.GetProperties(BindingFlags.Instance | BindingFlags.Public) select p.Name).ToList<string>();
            }

            // An empty list leaves ReflectedProperties null rather than an empty collection.
            if (list != null && list.Count > 0)
                ReflectedProperties = new ObservableCollection<string>(list);
        }
        #endregion Public methods
    }
    #endregion XmlParameter class

} // End of namespace Valrotia.DataHubWebView 
