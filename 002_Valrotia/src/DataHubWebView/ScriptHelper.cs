using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Documents;
using System.Reflection;
using System.ComponentModel;
using Scripting.SSharp;
using Scripting.SSharp.Runtime;
using Valrotia.DataHubWebView.Controls;


namespace Valrotia.DataHubWebView
{
    // Inside the namespace, so DataHubAPI and PointFlags are the WebView API's and not the
    // namespace Valrotia.DataHubAPI or the plugin framework's Valrotia.PointFlags.
    using Valrotia.DHSilverlightAPI;

    public static class ScriptHelper
    {
        /// <summary>
        /// The quality mask selects the two top bits of the quality; QualityGood sets both of them.
        /// </summary>
        const int QualityMask = 0xC0;
        const int QualityGood = 0xC0;

        static IApplication m_Application;
        static IApplicationConnection m_ApplicationConnection;
        static IApplicationData m_ApplicationData;
        static IApplicationDiagnostics m_ApplicationDiagnostics;
        static IApplicationOptions m_ApplicationOptions;
        static Dictionary<DependencyObject, Dictionary<string, ScriptExpression>> objectTable = new Dictionary<DependencyObject, Dictionary<string, ScriptExpression>>();

        static ScriptHelper()
        {
            // This runs on first use of any ScriptHelper member, so the root visual (the main
            // window's content) must already be set by then. Each cast gives null when the root
            // visual does not implement that interface.
            m_Application = Application.Current?.MainWindow?.Content as IApplication;
            m_ApplicationConnection = m_Application as IApplicationConnection;
            m_ApplicationData = m_Application as IApplicationData;
            m_ApplicationDiagnostics = m_Application as IApplicationDiagnostics;
            m_ApplicationOptions = m_Application as IApplicationOptions;
        }

        public static ScriptMessageCollection DebugMessages { get; private set; }
        static ScriptContext _scriptContext;
        public static ScriptContext scriptContext
        {
            get
            {
                InitializeEngine();
                return _scriptContext;
            }
        }
        static bool scriptInitialized = false;
        /// <summary>
        /// Initializes the Script# engine, if it has not already been initialized.
        /// </summary>
        public static void InitializeEngine()
        {
            if (!scriptInitialized)
            {
                // The flag is set before any other step because scriptContext, used further down,
                // calls back into this method; setting it later would recurse without end.
                scriptInitialized = true;

                // The assembly manager has to be in place before RuntimeHost.Initialize, and
                // AddTypesToRuntimeHost registers assemblies through it.
                RuntimeHost.AssemblyManager = new AssemblyManager();

                RuntimeHost.Initialize();

                DebugMessages = new ScriptMessageCollection();

                // by default, show compile errors, run time errors and debug messages
                AddDebugFlags(ScriptMessageType.CompileError | ScriptMessageType.RunTimeError | ScriptMessageType.DebugMessage);

                AddTypesToRuntimeHost();

                // Script# does not pre-compile the underlying context, so by executing some (innocuous) code,
                // we ensure it is ready for the first actual script execution.  
                _scriptContext = Script.Compile("false;").Context as ScriptContext;

                // NOTE: We cannot use the VARIABLE, INCLUDE functions, because this class is defined in the DataHubWebViewControlHelpers.dll
                //       assembly, which is external to the main DataHubSilverlightApp.dll assembly, which they operate on (via reflection).
                //       Therefore, we have to use a different approach to load the predefined variables and functions.
                ScopeServices.SetFunction<ScriptPointValueGetter>(scriptContext, "VAL");
                // Each script function is an IInvokable class whose Invoke does the work. GET,
                // VAL, SETP and DEBUG need scriptContext, so they can only be registered after the
                // compile above has produced it.
                ScopeServices.SetFunction<ScriptPointGetter>(scriptContext, "GET");
                ScopeServices.SetFunction<ScriptPointSetter>(scriptContext, "SET");
                ScopeServices.SetFunction<ScriptPropertyGetter>(scriptContext, "GETP");
                ScopeServices.SetFunction<ScriptPropertySetter>(scriptContext, "SETP");
                ScopeServices.SetFunction<ScriptDebug>(scriptContext, "DEBUG");

                scriptContext.SetItem("WV", WV.CreateInstance(scriptContext));

                // The debug log is cleared every time a page starts loading, so messages always
                // belong to the current page.
                m_Application.PageLoading += Application_PageLoading;
            }
        }

        static void AddTypesToRuntimeHost()
        {
            // IMPORTANT: New types need to be added into the DataViewModel designers's ScriptHelper.cs script class as well!
            RuntimeHost.AddType("Page", typeof(IPage));
            RuntimeHost.AddType("DynamicElement", typeof(IPageElement));
            RuntimeHost.AddType("Parameter", typeof(IPageElementParameter));
            RuntimeHost.AddType(typeof(ColorDetail).Name, typeof(ColorDetail));
            RuntimeHost.AddType(typeof(BadDataAdornmentType).Name, typeof(BadDataAdornmentType));
            RuntimeHost.AddType(typeof(BindingType).Name, typeof(BindingType));
            RuntimeHost.AddType(typeof(CommandExecutionState).Name, typeof(CommandExecutionState));
            RuntimeHost.AddType(typeof(DataHubPointAttributes).Name, typeof(DataHubPointAttributes));
            RuntimeHost.AddType(typeof(EditorModes).Name, typeof(EditorModes));
            RuntimeHost.AddType(typeof(OptionAccessibility).Name, typeof(OptionAccessibility));
            RuntimeHost.AddType(typeof(PageElementAdornmentStyle).Name, typeof(PageElementAdornmentStyle));
            RuntimeHost.AddType(typeof(PointQueryOptions).Name, typeof(PointQueryOptions));
            RuntimeHost.AddType(typeof(Severity).Name, typeof(Severity));
            RuntimeHost.AddType(typeof(TagQueryOptions).Name, typeof(TagQueryOptions));
            RuntimeHost.AddType(typeof(ToolTipReasons).Name, typeof(ToolTipReasons));
            RuntimeHost.AddType(typeof(BrightnessAdjustment).Name, typeof(BrightnessAdjustment));
            RuntimeHost.AddType(typeof(ContentAlignment).Name, typeof(ContentAlignment));
            RuntimeHost.AddType(typeof(CountDirection).Name, typeof(CountDirection));
            RuntimeHost.AddType(typeof(CounterFunctions).Name, typeof(CounterFunctions));
            RuntimeHost.AddType(typeof(CounterResetType).Name, typeof(CounterResetType));
            RuntimeHost.AddType(typeof(LogoutConfirmationPrompt).Name, typeof(LogoutConfirmationPrompt));
            RuntimeHost.AddType(typeof(Scaling).Name, typeof(Scaling));
            RuntimeHost.AddType(typeof(ItemPickerItem).Name, typeof(ItemPickerItem));

            // Registering these assemblies makes their public types reachable from scripts: the
            // control types, XPath, LINQ to XML, the API types, PagedCollectionView and the map
            // types.
            RuntimeHost.AssemblyManager.AddAssembly(typeof(Valrotia.DataHubWebView.Controls.PushpinItem).Assembly);
            RuntimeHost.AssemblyManager.AddAssembly(typeof(System.Xml.XPath.XPathNavigator).Assembly);
            RuntimeHost.AssemblyManager.AddAssembly(typeof(System.Xml.Linq.XDocument).Assembly);
            RuntimeHost.AssemblyManager.AddAssembly(typeof(Valrotia.DHSilverlightAPI.TableData).Assembly);
            RuntimeHost.AssemblyManager.AddAssembly(typeof(System.Windows.Data.PagedCollectionView).Assembly);
            // The map types stand in 016 (WebView.Stubs.Maps.MapControl).
            RuntimeHost.AssemblyManager.AddAssembly(typeof(WebView.Stubs.Maps.MapControl.Location).Assembly);
        }

        /// <summary>
        /// Returns true if a script symbol (i.e., type or function) is defined.
        /// </summary>
        /// <param name="t">The type of the script symbol to check.</param>
        /// <returns></returns>
        public static bool IsTypeDefined(Type t)
        {
            // Only the short type name is compared, so two types with the same name in different
            // namespaces count as one.
            return (t != null && RuntimeHost.HasType(t.Name));
        }

        /// <summary>
        /// Creates a new, non-executing script expression.  
        /// </summary>
        /// <param name="owner">The object that owns the script expression, generally either an IPage or IPageElement instance.</param>
        /// <param name="scriptText">The text of the Script# script.</param>
        /// <param name="isAutoExecute">A value indicating whether the script should be automatically executed.</param>
        /// <returns></returns>
        public static ScriptExpression CreateScript(object owner, string scriptText, bool isAutoExecute)
        {
            return (CreateScript(owner, null, scriptText, isAutoExecute));
        }

        /// <summary>
        /// Creates a new, non-executing script expression.  
        /// </summary>
        /// <param name="owner">The object that owns the script expression, generally either an IPage or IPageElement instance.</param>
        /// <param name="label">The label or display name of the script expression.</param>
        /// <param name="scriptText">The text of the Script# script.</param>
        /// <param name="isAutoExecute">A value indicating whether the script should be automatically executed.</param>
        /// <returns></returns>
        public static ScriptExpression CreateScript(object owner, string label, string scriptText, bool isAutoExecute)
        {
            // One flag sets auto-execute and both auto-trigger flags together.
            return (new ScriptExpression(owner) { Label = label, IsAutoExecute = isAutoExecute, IsAutoPointTrigger = isAutoExecute, IsAutoPropertyTrigger = isAutoExecute, ScriptText = scriptText });
        }

        /// <summary>
        /// Returns the result of executing the specified script expression.
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        public static object RunScript(ScriptExpression expr)
        {
            object result = null;
            // A null expression or empty script text returns null and nothing runs.
            if (expr != null && !string.IsNullOrEmpty(expr.ScriptText))
            {
                result = expr.StartExecuting(null);
            }

            return (result);
        }

        /// <summary>
        /// Drops an object for which script bindings had been defined.
        /// </summary>
        /// <param name="scriptedObject">The object for which script bindings had been defined.</param>
        public static void DropObject(DependencyObject scriptedObject)
        {
            // Disposing an expression may register or drop handlers for the same object again. The
            // loop keeps going until no entry for the object is left in the table.
            while (objectTable.ContainsKey(scriptedObject))
            {
                // NOTE: We iterate over a copy of the keys collection, so that disposing an expression
                //       cannot cause a "collection modified" error in the foreach-loop below.

                Dictionary<string, ScriptExpression> orig_propertyMappings = GetScriptPropertyMappings(scriptedObject);
                foreach (string eventName in orig_propertyMappings.Keys.ToList())
                {
                    orig_propertyMappings[eventName].Dispose();
                }

                objectTable.Remove(scriptedObject);
            }
        }

        /// <summary>
        /// Notifies the application that an event has occurred.  
        /// </summary>
        /// <param name="sender">The object on which the event occurred.</param>
        /// <param name="eventName">The name of the event.</param>
        /// <param name="eventData">An optional string value that is passed to the corresponding application event handler code.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public static void FireApplicationEvent(object sender, string eventName, string eventData = null)
        {
            // An application event with no matching script function is ignored without any
            // message.
            if (!scriptContext.HasFunctionDefinition(eventName))
            {
                return;
            }

            // Example: "OnLoad" with data "x" gives OnLoad("x"), and with no data gives OnLoad();.
            // The data is placed between double quotes exactly as passed.
            string scriptText = (eventData == null ? string.Format( "{0}();", eventName) : string.Format("{0}(\"{1}\")", eventName, eventData));

            ScriptExpression expr = ScriptHelper.CreateScript(sender, scriptText, false);

            // When the generated call fails to compile, it is dropped without logging anything.
            if (expr.CompileException != null)
            {
                return;
            }

            RunScript(expr);

            // After the run, CompileException is checked again, and any error found is logged as a
            // run-time error.
            if (expr.CompileException != null)
            {
                string message = string.Format("Unable to call user-defined application event '{0}' -- run-time error:\n{1}", eventName, expr.CompileException.Message);
                Debug(expr, ScriptMessageType.RunTimeError, message);
            }
        }

        /// <summary>
        /// The count changes only in RegisterEventHandler and UnregisterEventHandler; DropObject
        /// does not change it.
        /// </summary>
        static int EventHandlerCount = 0;
        private static void UpdateEventHandlerCount(int incr)
        {
            EventHandlerCount += incr;
        }

        /// <summary>
        /// Adds a new handler for an event on an object, if it does not already exist.
        /// </summary>
        /// <param name="scriptedObject"></param>
        /// <param name="parameter"></param>
        /// <param name="eventName"></param>
        public static ScriptExpression RegisterEventHandler(DependencyObject scriptedObject, IPageElement hostingElement, IPageElementParameter parameter, string eventName)
        {
            Dictionary<string, ScriptExpression> propertyMappings = GetScriptPropertyMappings(scriptedObject);

            ScriptExpression scriptExpression;
            if (!propertyMappings.ContainsKey(eventName))
            {
                // The new expression is created, stored and assigned in one step. The label, event
                // name and flags are set after it is already in the table.
                propertyMappings.Add(eventName, (scriptExpression = new ScriptExpression(scriptedObject, hostingElement)));
                UpdateEventHandlerCount( 1);
                scriptExpression.Label = parameter.ParameterName;
                scriptExpression.EventName = eventName;
                scriptExpression.IsAutoExecute = false;

                // Event handlers run only when fired, so neither point changes nor property
                // changes trigger them.
                scriptExpression.IsAutoPointTrigger = scriptExpression.IsAutoExecute;
                scriptExpression.IsAutoPropertyTrigger = scriptExpression.IsAutoExecute;

                // Bind the script expression to the underlying display adapter parameter object.
                Binding scriptTextBinding = parameter.CreateBindingToValue();
                // Through this binding, the script text follows the parameter value, so later
                // edits to the parameter change the handler.
                BindingOperations.SetBinding(scriptExpression, ScriptExpression.ScriptTextBindingTextProperty, scriptTextBinding);
            }
            else
            {
                // An existing handler is returned unchanged; the parameter passed in is not
                // applied to it again.
                scriptExpression = propertyMappings[eventName];
            }

            return scriptExpression;
        }

        /// <summary>
        /// Removes an event handler from an object.
        /// </summary>
        /// <param name="scriptedObject"></param>
        /// <param name="eventName"></param>
        public static void UnregisterEventHandler(DependencyObject scriptedObject, string eventName)
        {
            Dictionary<string, ScriptExpression> propertyMappings = GetScriptPropertyMappings(scriptedObject);
            if (propertyMappings.ContainsKey(eventName))
            {
                propertyMappings[eventName].Dispose();
                propertyMappings.Remove(eventName);
                UpdateEventHandlerCount( -1);
            }

            // GetScriptPropertyMappings adds an empty entry for an object it has not seen before.
            // Dropping empty entries here keeps such objects out of the table.
            if (propertyMappings.Count == 0)
            {
                DropObject(scriptedObject);
            }
        }

        /// <summary>
        /// Notifies the corresponding event handler (if any) that an event (of a Silverlight object) has occurred.
        /// </summary>
        /// <param name="scriptedObject">The object on which the event occurred.</param>
        /// <param name="propertyName">The  name of the event that occurred on the object.</param>
        /// <returns>(null) - or - The result of executing the script expression.</returns>
        public static object FireEvent(DependencyObject scriptedObject, string propertyName)
        {
            return FireEvent(scriptedObject, propertyName, EventArgs.Empty);
        }

        /// <summary>
        /// Notifies the corresponding event handler (if any) that an event (of a Silverlight object) has occurred.
        /// </summary>
        /// <param name="scriptedObject">The object on which the event occurred.</param>
        /// <param name="propertyName">The name of the event that occurred on the object.</param>
        /// <param name="e">The event arguments associated with the event.</param>
        /// <returns>(null) - or - The result of executing the script expression.</returns>
        public static object FireEvent(DependencyObject scriptedObject, string propertyName, EventArgs e)
        {
            Dictionary<string, ScriptExpression> propertyMappings = GetScriptPropertyMappings(scriptedObject);
            if (propertyMappings != null)
            {
                if (propertyMappings.ContainsKey(propertyName))
                {
                    return FireEvent(propertyMappings[propertyName], e);
                }
            }
            return null;
        }

        /// <summary>
        /// Executes the specified event handler script expression.
        /// </summary>
        /// <param name="expr">The script expression that handles the event.</param>
        /// <param name="e">The event arguments associated with the event.</param>
        /// <returns>(null) - or - The result of executing the script expression.</returns>
        public static object FireEvent(ScriptExpression expr, EventArgs e)
        {
            object result = null;
            if (expr != null)
            {
                if (string.IsNullOrEmpty(expr.EventName))
                {
                    // Expressions without an event name use their label as the event name.
                    expr.EventName = expr.Label;
                }

                // With null event args, whatever arguments the expression held before are kept.
                if (e != null)
                {
                    expr.SetEventArgs(e);
                }
                result = ScriptHelper.RunScript(expr);
            }
            return result;
        }


        /// <summary>
        /// Assigns a value to the specified global script variable.  Create the variable if it does not already exist.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="value">A value that specifies the new value of the variable.</param>
        public static void SetGlobalVariable(string name, object value)
        {
            InitializeEngine();

            scriptContext.Scope.SetItem(name, value);
        }

        /// <summary>
        /// Creates a new global DataHub point with the specified value.
        /// </summary>
        /// <param name="name">The name of the variable to create.</param>
        /// <param name="value">The initial value of the variable.</param>
        /// <param name="readOnly">A value that specifies whether the variable is Read-Only.</param>
        public static void CreateDynamicVariable(string name, object value, bool readOnly)
        {
            InitializeEngine();

            // An existing point is reused when one is found, and getPoint creates one otherwise.
            DataHubPoint point = DataHubAPI.findPoint(name, false, true);
            if (point == null)
            {
                // Create a new one ..
                point = DataHubAPI.getPoint(name);
            }

            // The point is always marked Dynamic.
            point.Flags = point.Flags | PointFlags.ReadOnly | PointFlags.Dynamic;
            if (!readOnly)
            {
                // Needs to be changed from Read Only to Read/Write ..
                point.Flags = point.Flags & ~PointFlags.ReadOnly;
            }

            // The write is forced, so it takes effect even while ReadOnly is set.
            DataHubAPI.setPoint(point, value, null, null, true);
        }

        /// <summary>
        /// Assigns a new value to the specified global DataHub point.
        /// </summary>
        /// <param name="name">The name of the DataHub point.</param>
        /// <param name="value">The new value to assign to the point.</param>
        /// <param name="force">A value that specifies whether the value assignment should be 'forced' (i.e., Read-Only is temporarily disabled.)</param>
        public static void SetDynamicVariable(string name, object value, bool force)
        {
            InitializeEngine();

            // As in CreateDynamicVariable, getPoint creates the point when it does not exist yet.
            DataHubPoint point = DataHubAPI.getPoint(name);
            DataHubAPI.setPoint(point, value, null, null, force);
        }

        /// <summary>
        /// Returns the current value of the specified DataHub point.
        /// </summary>
        /// <param name="name">The name of the DataHub point.</param>
        /// <returns>(null) - or - The current value of the data point.</returns>
        public static object GetDynamicVariable(string name)
        {
            InitializeEngine();

            // The value is returned only when the masked quality bits are non-zero; otherwise the
            // result is null.
            DataHubPoint point = DataHubAPI.getPoint(name);
            if (point != null)
            {
                if ((point.Quality & QualityMask) != 0)
                    return (point.Value);
            }

            return (null);
        }

        /// <summary>
        /// Returns the currently-displayed page object.
        /// </summary>
        public static IPage CurrentPage
        {
            get
            {
                if (m_Application != null)
                {
                    return (m_Application.CurrentPage);
                }

                return (null);
            }
        }

        public static IPageElement GetHostingElement(DependencyObject control)
        {
            // This needs the root visual to implement IApplication; otherwise m_Application is
            // null.
            return (m_Application.GetHostingElement(control));
        }

        public static bool IsElementNameReferencedInScriptExpression(string scriptText, string elementName)
        {
            if (string.IsNullOrEmpty(scriptText) || string.IsNullOrEmpty(elementName))
            {
                return (false);
            }

            // Only this literal text counts as a reference. Example: element "Tank1" matches
            // GETP("Tank1@ but not a call with spaces or single quotes.
            string fragment_get = string.Format("{0}(\"{1}@", "GETP", elementName);
            string fragment_set = string.Format("{0}(\"{1}@", "SETP", elementName);
            return (scriptText.Contains(fragment_get) || scriptText.Contains(fragment_set));
        }

        public static string ReplaceElementNameInScriptExpression(string scriptText, string oldElementName, string newElementName)
        {
            // An empty new name leaves the script unchanged rather than removing the name from it.
            if (string.IsNullOrEmpty(scriptText) || string.IsNullOrEmpty(oldElementName))
            {
                return (scriptText);
            }
            else if (!string.IsNullOrEmpty(newElementName))
            {
                string fragment_get_old = string.Format("{0}(\"{1}@", "GETP", oldElementName);
                string fragment_get_new = string.Format("{0}(\"{1}@", "GETP", newElementName);

                string fragment_set_old = string.Format("{0}(\"{1}@", "SETP", oldElementName);
                string fragment_set_new = string.Format("{0}(\"{1}@", "SETP", newElementName);

                // Example: renaming "Tank1" to "Tank2" turns SETP("Tank1@Fill", 5) into
                // SETP("Tank2@Fill", 5). Other text containing "Tank1" stays unchanged.
                return (scriptText.Replace(fragment_get_old, fragment_get_new).Replace(fragment_set_old, fragment_set_new));
            }

            return (scriptText);
        }

        public static void Debug(ScriptExpression expression, ScriptMessageType type, object message)
        {
            // Messages whose type is not in the active mask are discarded, not queued.
            if (DebugMessageTypes.HasFlag( type))
            {
                DebugMessages.Add(expression, type, message);
            }
        }

        public static void ClearDebugLog()
        {
            DebugMessages.Clear();
        }

        static void Application_PageLoading(object sender, EventArgs e)
        {
            ClearDebugLog();
        }


        static List<ScriptMessageType> DebugFlagStack = new List<ScriptMessageType>();

        public static void RemoveDebugFlags(ScriptMessageType flags )
        {
            // List.Remove takes out only the first equal entry. Flags added twice must be removed
            // twice. For example, after Add(A|B) and Add(A), a call to Remove(A) still leaves A|B
            // in effect.
            if (flags != ScriptMessageType.None)
                DebugFlagStack.Remove(flags);

            RecomputeDebugFlags( );
        }

        public static void AddDebugFlags(ScriptMessageType flags )
        {
            if (flags != ScriptMessageType.None)
            {
                DebugFlagStack.Add(flags);
            }

            RecomputeDebugFlags( );
        }

        /// <summary>
        /// The effective mask is always the OR of every entry still in the stack. An empty stack
        /// gives None, which turns all logging off.
        /// </summary>
        public static void RecomputeDebugFlags( )
        {
            while (true)
            {
                DebugMessageTypes = ScriptMessageType.None;
                foreach (ScriptMessageType flags in DebugFlagStack)
                    DebugMessageTypes |= flags;
                break;
            }
        }

        public static ScriptMessageType DebugMessageTypes { get; set; }

        static Dictionary<string, ScriptExpression> GetScriptPropertyMappings(DependencyObject scriptedObject)
        {
            Dictionary<string, ScriptExpression> propertyMappings;

            if (!objectTable.ContainsKey(scriptedObject))
            {
                objectTable.Add(scriptedObject, (propertyMappings = new Dictionary<string, ScriptExpression>()));
            }
            else
            {
                propertyMappings = objectTable[scriptedObject];
            }

            return (propertyMappings);
        }

        /// <summary>
        /// Walks up the visual tree and returns the nearest ancestor that matches both filters; a
        /// null filter matches anything. The object itself is never tested.
        /// </summary>
        static DependencyObject FindVisualParent<T>(this T obj, Type targettype, string name) where T : DependencyObject
        {
            DependencyObject parentDepObj = VisualTreeHelper.GetParent(obj);

            if (parentDepObj != null)
            {
                if ((targettype == null || targettype.IsInstanceOfType(parentDepObj))
                    && (name == null || parentDepObj.GetValue(FrameworkElement.NameProperty) as string == name))
                    return parentDepObj;
            }

            if (parentDepObj != null)
            {
                DependencyObject parent = FindVisualParent<DependencyObject>(parentDepObj, targettype, name);
                if (parent != null) return parent;
            }

            return null;
        }

        /// <summary>
        /// Example: source "SET", minimum 2 and an explanation give "SET: Missing arguments. At
        /// least 2 arguments are required. Identifier and new value are required." Trim removes the
        /// trailing space when there is no explanation.
        /// </summary>
        static void CheckMinimumArguments(string source, object[] args, int minimum, string explanation = null)
        {
            if (args == null || args.Length < minimum)
            {
                throw new ScriptHelperUserException(
                    string.Format("{0}: Missing argument{2}. At least {1} argument{2} {3} required. {4}",
                        source,
                        minimum, (minimum == 1 ? string.Empty : "s"),
                        (minimum == 1 ? "is" : "are"),
                        explanation
                        ).Trim());
            }
        }

        static void CheckMaximumArguments(string source, object[] args, int maximum, string explanation = null)
        {
            if (args == null || args.Length > maximum)
            {
                throw new ScriptHelperUserException(
                    string.Format("{0}: Too many arguments. At most {1} argument{2} {3} expected. {4}",
                        source,
                        maximum, (maximum == 1 ? string.Empty : "s"),
                        (maximum == 1 ? "is" : "are"),
                        explanation
                        ).Trim());
            }
        }

        static void CheckArgument(string source, object[] args, int index, Type[] types, bool isRequired = true, string explanation = null)
        {
            if (args == null || args.Length <= index)
            {
                if (isRequired)
                {
                    throw new ScriptHelperUserException(
                        string.Format("{0}: Missing argument. Argument {1} is required.",
                        source,
                        index).Trim());
                }
            }
            else
            {
                // The runtime type must match exactly. A subclass, or an int where only double is
                // listed, is rejected.
                if (!types.Contains(args[index].GetType()))
                {
                    string names = string.Empty;
                    foreach (Type t in types)
                    {
                        names += (string.IsNullOrEmpty(names) ? "" : ",") + t.Name;
                    }
                    throw new ScriptHelperUserException(
                        string.Format("{0}: Invalid argument type. Argument {1} must be {2} type {3}.",
                        source,
                        index,
                        (types.Length == 1 ? "of" : "one of"),
                        (types.Length == 1 ? names : "[" + names + "]")
                        ).Trim());
                }
            }
        }

        /// <summary>
        /// Implements the Script# "GET" function, which returns a specified DataHub point.
        /// </summary>
        public class ScriptPointGetter : IInvokable
        {
            /// <summary>
            /// This stub only declares the call signature for scripts; Invoke performs the call.
            /// </summary>
            [Promote(false)]
            public object GET(string name)
            {
                return null;
            }

            #region IInvokable Members

            public bool CanInvoke()
            {
                return true;
            }

            public object Invoke(IScriptContext context, object[] args)
            {
                CheckMinimumArguments("GET", args, 1, "Identifier is required.");
                CheckMaximumArguments("GET", args, 1);

                CheckArgument("GET", args, 0, new Type[] { typeof(string) });

                return DataHubAPI.getPoint(args[0] as string);
            }

            #endregion
        }

        /// <summary>
        /// Implements the Script# "VAL" function, which returns the value of a specified DataHub point.
        /// </summary>
        public class ScriptPointValueGetter : IInvokable
        {
            [Promote(false)]
            public object VAL(string name)
            {
                return null;
            }

            #region IInvokable Members

            public bool CanInvoke()
            {
                return true;
            }

            public object Invoke(IScriptContext context, object[] args)
            {
                DataHubPoint point = null;
                object value = null;

                string source = "VAL";

                CheckMinimumArguments(source, args, 1, "Identifier is required.");
                CheckMaximumArguments(source, args, 1);

                CheckArgument(source, args, 0, new Type[] { typeof(string) });

                // VAL returns the raw value of the point, whatever its quality.
                point = DataHubAPI.getPoint(args[0] as string);
                if (point != null)
                {
                    value = point.Value;
                }

                return (value);
            }

            #endregion
        }


        public class ScriptPointSetter : IInvokable
        {
            [Promote(false)]
            public void SET(string name, object value)
            {
            }

            [Promote(false)]
            public void SET(string name, object value, int quality)
            {
            }

            [Promote(false)]
            public void SET(string name, object value, int quality, DateTime timestamp)
            {
            }

            #region IInvokable Members

            public bool CanInvoke()
            {
                return true;
            }

            public object Invoke(IScriptContext context, object[] args)
            {
                string source = "SET";

                // SET, SETP and DEBUG can only run inside a ScriptExpression that has set
                // __Expression; any other call fails with a user exception.
                if (!(context.GetItem("__Expression", false) is ScriptExpression))
                {
                    throw new ScriptHelperUserException(
                        string.Format("{0}: Unable to access ScriptExpression. __Expression is not set.", source));
                }
                else
                {
                    CheckMinimumArguments(source, args, 2, "Identifier and new value are required.");
                    CheckMaximumArguments(source, args, 4);

                    CheckArgument(source, args, 0, new Type[] { typeof(string) });
                    CheckArgument(source, args, 2, new Type[] { typeof(int) }, false);
                    CheckArgument(source, args, 3, new Type[] { typeof(double), typeof(DateTime) }, false);

                    DataHubPoint dhp = DataHubAPI.getPoint(args[0] as string);

                    // Without a third argument, SET writes quality QualityGood (0xC0). With one,
                    // the given int is used exactly as passed.
                    int quality = (args.Length >= 3 ? Convert.ToInt32(args[2]) : QualityGood);

                    object timestamp = null;
                    // Only a double or a DateTime is kept as the timestamp; in any other case null
                    // goes to setPoint.
                    if (args.Length >= 4)
                    {
                        if (args[3] is double || args[3] is DateTime)
                        {
                            timestamp = args[3];
                        }
                    }

                    Exception ex = DataHubAPI.setPoint(dhp, args[1], quality, timestamp, false);
                    if (ex != null)
                    {
                        throw new ScriptHelperUserException(
                            string.Format("{0}: Unexpected exception assigning value ({1}).", source,
                                    ex.Message));
                    }

                    // The assigned value is returned, so a script can use SET inside a larger
                    // expression.
                    return (args[1]);
                }
            }

            #endregion
        }


        /// <summary>
        /// Implements the Script# "GETP" function, which gets a specified property value of the currently-active object and page.
        /// </summary>
        public class ScriptPropertyGetter : IInvokable
        {
            [Promote(false)]
            public object GETP(string propertyReference)
            {
                return null;
            }

            #region IInvokable Members

            public bool CanInvoke()
            {
                return true;
            }

            public object Invoke(IScriptContext context, object[] args)
            {
                string source = "GETP";
                object result = null;

                object me = context.GetItem("Me", false);
                IPageElement element = context.GetItem("Element", false) as IPageElement;
                // The page comes from Me when Me is a page, and otherwise from the element's
                // hosting page. GETP does not fall back to CurrentPage the way SETP does.
                IPage page = me as IPage;

                if (page == null && element != null)
                {
                    page = element.HostingPage;
                }

                if (page == null)
                {
                    throw new ScriptHelperUserException(
                        string.Format("{0}: Unable to access Page object.", source));
                }

                CheckMinimumArguments(source, args, 1, "Property reference is required.");
                CheckMaximumArguments(source, args, 1);

                CheckArgument(source, args, 0, new Type[] { typeof(string) });

                string propertyReference = args[0] as string;
                IPageProperty pageProperty = null;
                IPageElementParameter parameter = null;

                // References starting with "Page@", in any letter case, are looked up as page
                // properties with the prefix still in place. Every other reference is resolved as
                // a parameter relative to the current element.
                if (propertyReference != null && propertyReference.StartsWith("Page@", StringComparison.InvariantCultureIgnoreCase))
                {
                    pageProperty = page.GetPageProperty(propertyReference);
                    if (pageProperty != null)
                    {
                        result = pageProperty.Value;
                    }
                }
                else
                {
                    parameter = page.GetParameter(element, propertyReference);
                    if (parameter != null)
                    {
                        result = parameter.Value;
                    }
                }

                // A reference that resolves to nothing throws. A reference that resolves to a
                // property with a null value returns null.
                if (pageProperty == null && parameter == null)
                {
                    throw new ScriptHelperUserException(
                        string.Format("{0}: Invalid property reference. {1} could not be found.", source, propertyReference));
                }

                return (result);
            }

            #endregion
        }

        /// <summary>
        /// Implements the Script# "SETP" function, which assigns a value to a specified property of the currently-active object and page.
        /// </summary>
        public class ScriptPropertySetter : IInvokable
        {
            [Promote(false)]
            public void SETP(string propertyReference, object value)
            {
            }

            #region IInvokable Members


            public bool CanInvoke()
            {
                return true;
            }

            public object Invoke(IScriptContext context, object[] args)
            {
                string source = "SETP";
                object result = null;

                if (!(context.GetItem("__Expression", false) is ScriptExpression))
                {
                    throw new ScriptHelperUserException(
                        string.Format("{0}: Unable to access ScriptExpression. __Expression is not set.", source));
                }
                else
                {
                    object me = context.GetItem("Me", false);
                    IPageElement element = context.GetItem("Element", false) as IPageElement;
                    IPage page = me as IPage;

                    if (page == null && element != null)
                    {
                        page = element.HostingPage;
                    }

                    if (page == null)
                    {
                        // When neither Me nor Element provides a page, SETP falls back to the page
                        // currently on display.
                        page = ScriptHelper.CurrentPage;
                    }

                    if (page == null)
                    {
                        throw new ScriptHelperUserException(
                            string.Format("{0}: Unable to access Page object.", source));
                    }

                    CheckMinimumArguments(source, args, 2, "Property reference and new value are required.");
                    CheckMaximumArguments(source, args, 2);

                    CheckArgument(source, args, 0, new Type[] { typeof(string) });

                    string propertyReference = args[0] as string;
                    IPageProperty pageProperty = null;
                    IPageElementParameter parameter = null;

                    if (propertyReference != null && propertyReference.StartsWith("Page@", StringComparison.InvariantCultureIgnoreCase))
                    {
                        pageProperty = page.GetPageProperty(propertyReference);
                        if (pageProperty != null)
                        {
                            if (pageProperty.IsReadOnly)
                            {
                                throw new ScriptHelperUserException(
                                    string.Format("{0}: Page property {1} is read-only.", source, propertyReference));
                            }
                            else
                            {
                                throw new ScriptHelperUserException(
                                    string.Format("{0}: Page property {1} is supposed to be read-only, but is not. Attempt to assign value is ignored.", source, propertyReference));
                            }
                        }
                    }
                    else
                    {
                        parameter = page.GetParameter(element, propertyReference);
                        if (parameter != null)
                        {
                            // The parameter converts the script value itself, and what it returns
                            // becomes the result of SETP.
                            result = parameter.SetValueWithConversion(args[1]);
                        }
                    }

                    if (pageProperty == null && parameter == null)
                    {
                        throw new ScriptHelperUserException(
                            string.Format("{0}: Invalid property reference. {1} could not be found.", source, propertyReference));
                    }
                }

                return (result);
            }

            #endregion
        }

        /// <summary>
        /// Implements the Script# "DEBUG" function, which adds a message to the script debug log.
        /// </summary>
        public class ScriptDebug : IInvokable
        {
            [Promote(false)]
            public void DEBUG(object message)
            {
            }

            #region IInvokable Members


            public bool CanInvoke()
            {
                return true;
            }

            public object Invoke(IScriptContext context, object[] args)
            {
                string source = "DEBUG";

                ScriptExpression expression = context.GetItem("__Expression", false) as ScriptExpression;
                if (expression == null)
                {
                    throw new ScriptHelperUserException(
                        string.Format("{0}: Unable to access ScriptExpression. __Expression is not set.", source));
                }
                else
                {

                    CheckMinimumArguments(source, args, 1, "Message text is required.");
                    CheckMaximumArguments(source, args, 1);

                    // The message object is stored as passed, and is logged only while
                    // DebugMessage is in the active mask.
                    ScriptHelper.Debug(expression, ScriptMessageType.DebugMessage, args[0]);

                    return (null);
                }

            }

            #endregion
        }
    }
}
