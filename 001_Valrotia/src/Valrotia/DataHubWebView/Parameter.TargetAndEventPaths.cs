/*
 * Resolves a parameter's target path and event path into the controls they name, and uses that to
 * type, bind and wire the parameter. FindTargetPathMemberType walks each control's property path
 * by reflection through GetTypeReferencedByPropertyPath and GetTypeReferencedByMemberName. It
 * reduces the results with FindCommonBaseType and caches the answer in m_TargetPathMemberType.
 * RegisterScriptEventHandler parses EventPath the same way, registers a script expression on each
 * named control and hooks GenericEventPathEventHandler onto the event by reflection; unregistering
 * reverses this. CreateXamlBinding builds a Binding whose namespaces come from the hosting
 * control's XAML, and QuerySupportedBehavior records whether targeted controls support the
 * property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using Scripting.SSharp.Runtime;
using Valrotia.DataHubWebView.Controls;


namespace Valrotia.DataHubWebView
{
    public partial class Parameter : DependencyObject, IPageElementParameter, IXamlWriterMemberFilter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Type FindTargetPathMemberType(ObservableCollection<DependencyObject> controls, String propPathString)
        {
            // The old value is kept so that a change of the resolved type can be detected below.
            Type previousTargetPathMemberType = m_TargetPathMemberType;
            Type commonType = typeof(object);
            // With an empty path or no controls, commonType stays object, so the cached type falls
            // back to object.
            if (!String.IsNullOrEmpty(propPathString) && (controls != null)) {
                List<Type> topTypes = new List<Type>();
                foreach (DependencyObject control in controls)
                {
                    // A control whose member can't be resolved adds null, which makes
                    // FindCommonBaseType return null and the result fall back to object.
                    topTypes.Add(GetTypeReferencedByPropertyPath(control, propPathString));
                }
                commonType = FindCommonBaseType(topTypes);
                if (commonType == null)
                {
                    commonType = typeof(object);
                }
            }
            // Clearing _ValueConverterParameter only when the type really changes means a
            // recomputation that yields the same type, e.g. int again, keeps it.
            if (commonType != previousTargetPathMemberType)
            {
                m_TargetPathMemberType = commonType;
                _ValueConverterParameter = null;
            }
            return m_TargetPathMemberType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Type FindCommonBaseType(IEnumerable<Type> topTypes)
        {
            // if there are no types listed, then return null
            if (topTypes.Count() == 0 || topTypes.Contains(null))
            {
                // One unresolved entry (null) makes the whole set unresolved, not just that
                // control.
                return null;
            }

            // if there is only one, then that is the type.
            if (topTypes.Count() == 1)
            {
                return topTypes.First();
            }

            // compile a list of types. iterate from the supplied type up to object.
            Type firstType = topTypes.First();
            List<Type> baseTypes = new List<Type>();
            // The chain runs from the first type up to but excluding object, so object itself is
            // never a candidate; if only object is shared, null is returned and the caller
            // substitutes object.
            for (Type t = firstType; t != typeof(object); t = t.BaseType)
            {
                baseTypes.Add(t);
            }

            // iterate thru the list of base types, starting with the first supplied type.
            foreach (Type type in baseTypes)
            {
                // Candidates are tried from the most derived ancestor of the first type upward, so
                // the nearest shared class wins: for Button and CheckBox, Button and ButtonBase
                // are tested in turn, and ButtonBase is returned because CheckBox derives from it
                // through ToggleButton. Interfaces are never considered.
                bool allInherit = true;

                // iterat ethru each subclass and see if it inherits from the type.
                foreach (Type testType in topTypes)
                {
                    // IsSubclassOf is false for the type itself, so the equality test is what lets
                    // a candidate match when it is one of the listed types.
                    if ((testType != type) && (!testType.IsSubclassOf(type)))
                    {
                        allInherit = false;
                        break;
                    }
                }

                // if found, the use it.
                if (allInherit)
                {
                    return type;
                }
            }

            // failed.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParseTargetPathToSetControlsAndPropertyPath(DynamicElement de, string path, out string dynamicElementID, out ObservableCollection<DependencyObject> controls, out string propPathString, bool logErrors)
        {
            // All outputs start as null so that any failed parse leaves them null, which the
            // callers test for.
            dynamicElementID = null;
            controls = null;
            propPathString = null;
            // The ID ends at the first '.' or '(': "grid1.Background" gives ID "grid1" and path
            // "Background", while "grid1(Canvas.Left)" gives path "(Canvas.Left)" with the
            // parenthesis kept, so the attached-property form stays intact.
            int index = path.IndexOfAny(new char[] { '.', '(' });
            if (index >= 0)
            {
                dynamicElementID = path.Substring(0, index);
                propPathString = path.Substring((path[index] == '(') ? index : (index +1));

                // Controls stay null when the ID maps to nothing; an error message is set only
                // when logErrors is true.
                controls = de.LookupID(dynamicElementID);
                if ((controls == null) && logErrors)
                {
                    // add to the parameter error message box.
                    Helper.SetInformationString(this, String.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_DynamicElementIDDoesNotMapToAnything"), dynamicElementID), ParameterErrorType.Configuration, InformationStringType.Error, false, false);
                }
            } else if (logErrors) {
                // add to the parameter error message box.
                Helper.SetInformationString(this, String.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_TargetPathIsInvalid"), path), ParameterErrorType.Configuration, InformationStringType.Error, false, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParseEventPathToSetControlsAndPropertyPath(DynamicElement de, string path, out string dynamicElementID, out ObservableCollection<DependencyObject> controls, out string eventName)
        {
            // An event path has the same "ID.name" form as a target path, and its part after the
            // ID is the event name; parse errors are never reported here.
            ParseTargetPathToSetControlsAndPropertyPath(de, path, out dynamicElementID, out controls, out eventName, false);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterScriptEventHandler(bool register = true)
        {
            // Nothing is wired unless this parameter is an event handler and has an EventPath.
            if (IsEventHandler && !String.IsNullOrEmpty(EventPath))
            {
                // Get the hosting DE.
                DynamicElement de = this.GetHostingDynamicElement();
                
                if (de != null)
                {
                    string dynamicElementID;
                    ObservableCollection<DependencyObject> controls;
                    string eventHandlerName;

                    ParseEventPathToSetControlsAndPropertyPath(de, EventPath, out dynamicElementID, out controls, out eventHandlerName);
                                        
                    // -- locate source control to register for event, add specified handler to event.
                    if (!String.IsNullOrEmpty(eventHandlerName) && (controls != null))
                    {
                        // Every control sharing the ID is wired. EventHandlerScriptExpression is
                        // overwritten on each pass, so afterwards it holds the expression from the
                        // last control, while Executed has been hooked on each one.
                        foreach (DependencyObject sourceControl in controls)
                        {
                            if (register)
                            {
                                EventHandlerScriptExpression = ScriptHelper.RegisterEventHandler(sourceControl, de, this, eventHandlerName);
                                EventHandlerScriptExpression.Executed += OnEventHandlerExecuted;
                                // Besides the script registration, the control's own event is
                                // connected to GenericEventPathEventHandler.
                                AddEventHandlerInvocationDelegate(sourceControl, eventHandlerName);
                            }
                            else 
                            {
                                // Unregistering clears the expression, removes the script handler
                                // and then removes only the reflection delegate.
                                this.EventHandlerScriptExpression = null;
                                ScriptHelper.UnregisterEventHandler(sourceControl, eventHandlerName);
                                AddEventHandlerInvocationDelegate(sourceControl, eventHandlerName, true);
                            }
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UnregisterScriptEventHandler()
        {
            RegisterScriptEventHandler(false);
        }


        /// <summary>
        /// After the event handler script has run, a failure of the script is shown on this
        /// parameter; the message stays until the value changes.
        /// </summary>
        private void OnEventHandlerExecuted(object sender, EventArgs e)
        {
            ScriptExpression script = sender as ScriptExpression;
            if (script != null && script.CompileException != null)
                Helper.SetInformationString(this, script.CompileException.Message, ParameterErrorType.Script, InformationStringType.Error, false, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEventHandlerInvocationDelegate(DependencyObject eventSource, String eventName, bool removeOnly = false)
        {
            if ((eventSource != null) && (!string.IsNullOrEmpty(eventName)))
            {
                // GetEvent looks up a public event of the control's runtime type by name; a
                // missing event only produces a trace warning.
                EventInfo ei = eventSource.GetType().GetEvent(eventName);
                if (ei != null)
                {
                    // GetMethod with just a name finds public methods only, so
                    // GenericEventPathEventHandler must stay public for this hook to work.
                    MethodInfo methodInfo = this.GetType().GetMethod("GenericEventPathEventHandler");
                    if (methodInfo != null)
                    {
                        // The delegate is bound to this instance; because the method takes object
                        // and EventArgs, it can be bound to event handler types whose argument
                        // derives from EventArgs.
                        Delegate handler = Delegate.CreateDelegate(ei.EventHandlerType, this, methodInfo);
                        // Removing first means a repeated registration does not attach the handler
                        // twice; the new delegate equals an earlier one because target and method
                        // match.
                        ei.RemoveEventHandler(eventSource, handler);
                        if (!removeOnly)
                        {
                            ei.AddEventHandler(eventSource, handler);
                        }
                    }
                }
                else
                {
                    Trace.TraceWarning(String.Format("Unable to add EventHandler invocation delegate for {0}.{1}. Event '{2}' not found.", GetHostingDynamicElement().UniqueName, this.ParameterName, eventName), true);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenericEventPathEventHandler(object sender, EventArgs e)
        {
            // Get the hosting DE.
            DynamicElement de = this.GetHostingDynamicElement();

            if ((de != null))
            {
                string dynamicElementID;
                ObservableCollection<DependencyObject> controls;
                string eventHandlerName;
                ParseEventPathToSetControlsAndPropertyPath(de, EventPath, out dynamicElementID, out controls, out eventHandlerName);

                // -- find the event handler for the targeted control, and fire the event handler
                if ((controls != null) && (controls.Count == 1))
                {
                    ScriptHelper.FireEvent(controls[0] as UIElement, eventHandlerName, e);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Type GetTypeReferencedByPropertyPath(object control, string propertyPath)
        {
            if (control != null)
            {
                if (!string.IsNullOrEmpty(propertyPath))
                {
                    // Paths with '(' (attached properties) or '[' (indexers) are not resolved and
                    // yield null, which FindTargetPathMemberType turns into object.
                    if (propertyPath.Contains("("))
                    {
                        return null; // can't target this element. Maybe we cannot support this?
                    }
                    else if (propertyPath.Contains("["))
                    {
                        return null; // can't target this element. Maybe we cannot support this?
                    }
                    else if (propertyPath.Contains("."))
                    {
                        // Splits at the first dot, reads that public instance property's current
                        // value, and recurses on the rest: for "Foreground.Color" it reads
                        // Foreground, then types Color on that value's runtime type. A null value
                        // makes the recursion return null.
                        int index = propertyPath.IndexOf(".");
                        string name = propertyPath.Substring(0, index);
                        string path = propertyPath.Substring(index + 1);
                        object o = control.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, control, null);
                        return GetTypeReferencedByPropertyPath(o, path);
                    }
                    else
                    {
                        return GetTypeReferencedByMemberName(control, propertyPath);
                    }
                }
                else
                {
                    // An empty remaining path means the object itself is the target, so its
                    // runtime type is returned.
                    return control.GetType();
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Type GetTypeReferencedByMemberName(object control, string memberName)
        {
            // Members are searched by priority: a property type first, then a field type, then a
            // method's return type; null if none of these exist.
            Type returnType = null;
            if ((control != null) && (!String.IsNullOrEmpty(memberName)))
            {
                MemberInfo[] members = control.GetType().GetMember(memberName);
                for (int i = 0; i < members.Length; i++)
                {
                    MemberInfo member = members[i];
                    if (member is PropertyInfo)
                    {
                        returnType = (member as PropertyInfo).PropertyType;
                        break;
                    }
                }
                for (int i = 0; returnType == null && i < members.Length; i++)
                {
                    MemberInfo member = members[i];
                    if (member is FieldInfo)
                    {
                        returnType = (member as FieldInfo).FieldType;
                        break;
                    }
                }
                for (int i = 0; returnType == null && i < members.Length; i++)
                {
                    MemberInfo member = members[i];
                    if (member is MethodInfo)
                    {
                        returnType = (member as MethodInfo).ReturnType;
                        break;
                    }
                }

                // check for System.Nullable<>, which needs to be flattened.
                if (returnType != null)
                {
                    // Nullable types are flattened, so a property of type int? reports int.
                    if (returnType.IsGenericType && returnType.GetGenericTypeDefinition().Equals(typeof(System.Nullable<>)))
                    {
                        returnType = Nullable.GetUnderlyingType(returnType);
                    }
                }
            }
            return returnType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Binding CreateXamlBinding(string propPathString)
        {
            // The namespace declarations are taken from the XAML definition of the control two
            // parent levels up.
            string xaml = DynamicElement.LookupXamlDefinition(this.Parent.Parent.ControlID);
            if (string.IsNullOrEmpty(xaml))
            {
                Trace.TraceError(String.Format("Missing Xaml definition for ControlID {0}.", this.Parent.Parent.ControlID), true);
            }
            else
            {
                try
                {
                    XDocument doc = XDocument.Load(System.Xml.XmlReader.Create(new System.IO.StringReader(xaml)));
                    // Collects the root's xmlns declarations into prefix→namespace; the default
                    // xmlns gets the empty key, and a repeated prefix keeps its last declaration.
                    Dictionary<string, XNamespace> ht = doc.Root.Attributes().Where((x) => x.IsNamespaceDeclaration).GroupBy(a => a.Name.Namespace == XNamespace.None ? String.Empty : a.Name.LocalName, a => XNamespace.Get(a.Value)).ToDictionary(g => g.Key, g => g.Last());
                    StringBuilder sb = new StringBuilder();
                    // Produces e.g. <Binding xmlns="..." xmlns:x="..." Path="(Canvas.Left)" />, so
                    // namespace prefixes used inside the path resolve the same way as in the
                    // control's XAML.
                    sb.Append("<Binding ");
                    foreach (string ns in ht.Keys)
                    {
                        if (String.IsNullOrEmpty(ns))
                        {
                            sb.Append(string.Format("xmlns=\"{0}\" ", ht[ns].NamespaceName));
                        }
                        else
                        {
                            sb.Append(string.Format("xmlns:{0}=\"{1}\" ", ns, ht[ns].NamespaceName));
                        }
                    }
                    sb.Append(string.Format("\n\r\tPath=\"{0}\" ", propPathString));
                    sb.Append("/>");
                    // The cast yields null if the parsed root is not a Binding.
                    return XamlReader.Parse(sb.ToString()) as Binding;
                }
                catch (Exception e)
                {
                    // Any failure while loading the definition or parsing the binding is traced,
                    // and null is returned.
                    Trace.TraceError(String.Format("Unable to create dynamic binding for AttachedProperty '{0}' (Exception: {1})", propPathString, e.Message), true);
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void QuerySupportedBehavior()
        {
            // Without a hosting dynamic element on the grandparent, nothing is queried.
            if (this.Parent.Parent.DynamicElement != null)
            {
                // The string from GetObjectName(TargetPath) is used as a dynamic element ID to
                // find the targeted controls.
                string dynamicElementID = GetObjectName(TargetPath);
                if (!string.IsNullOrEmpty(dynamicElementID))
                {
                    ObservableCollection<DependencyObject> targetedControls = Parent.Parent.DynamicElement.LookupID(dynamicElementID);
                    if ((targetedControls != null) && (targetedControls.Count > 0))
                    {
                        foreach (DependencyObject control in targetedControls)
                        {
                            // Controls not implementing IControlSupportedBehavior are skipped;
                            // each implementing one is queried in turn, so the state left at the
                            // end reflects the last answer that changed it.
                            if (control is IControlSupportedBehavior)
                            {
                                QuerySupportedBehavior(control as IControlSupportedBehavior);
                            }
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void QuerySupportedBehavior(IControlSupportedBehavior supportedBehavior)
        {
            if (supportedBehavior != null)
            {
                // Common parameters never get a supported-behavior state.
                if (!IsCommonParameter)
                {
                    string propertyNameString = GetPropertyName(TargetPath);
                    if (!string.IsNullOrEmpty(propertyNameString))
                    {
                        // The answer is three-valued: true, false, or null when the control gives
                        // no answer.
                        bool? value = supportedBehavior.DoesControlSupportProperty(propertyNameString);
                        // Messages are touched only when the answer changes, so a repeated query
                        // does not reset Information.
                        if (SupportsTargetedBehavior != value)
                        {
                            SupportsTargetedBehavior = value;
                            if (SupportsTargetedBehavior.HasValue && !SupportsTargetedBehavior.Value)
                            {
                                // The not-supported message is written only over an empty message
                                // or one starting with "ReadOnly: ", so other errors and warnings
                                // are not overwritten.
                                if (string.IsNullOrEmpty(Information) || Information.StartsWith("ReadOnly: ", StringComparison.Ordinal))
                                {
                                    Helper.SetInformationString(this, Helper.BEHAVIOR_NOT_SUPPORTED_MESSAGE, ParameterErrorType.Configuration, InformationStringType.Information, false, false);
                                }
                            }
                            else if (String.Equals(Information, Helper.BEHAVIOR_NOT_SUPPORTED_MESSAGE))
                            {
                                // Only this method's own not-supported message is cleared when
                                // support becomes true or unknown; any other message is left
                                // alone.
                                Helper.SetInformationString(this, String.Empty, ParameterErrorType.Configuration, InformationStringType.Information, false, false);
                            }
                        }
                    }
                }
            }
        }
    }
}
