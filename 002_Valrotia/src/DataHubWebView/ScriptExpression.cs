using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Scripting.SSharp;
using Scripting.SSharp.Runtime;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A script of a page or of one of its elements (an event handler, a binding, an application
    /// script). The text is compiled when it is set; running it gives the script the intrinsic
    /// objects (Me, Element, Page, EventArgs, EventName, __Expression) and any variables handed
    /// in, and keeps the result. A compile or run-time error is kept in CompileException; a
    /// run is logged through ScriptHelper.Debug.
    /// </summary>
    public class ScriptExpression : DependencyObject, IDisposable
    {
        /// <summary>
        /// A binding target for the script text: a page parameter bound to it sets ScriptText.
        /// </summary>
        public static readonly DependencyProperty ScriptTextBindingTextProperty = DependencyProperty.Register(
            "ScriptTextBindingText", typeof(string), typeof(ScriptExpression),
            new PropertyMetadata(null, (sender, e) => ((ScriptExpression)sender).ScriptText = (string)e.NewValue));

        public delegate void ResultChangedEventHandler(object sender, ResultChangedEventArgs e);

        public event ResultChangedEventHandler ResultChanged;

        /// <summary>
        /// Raised after every run of the script, whether or not it failed.
        /// </summary>
        public event EventHandler Executed;

        private string _scriptText;
        private Script _script;
        private object _result;
        private EventArgs _eventArgs;

        public ScriptExpression()
        {
        }

        public ScriptExpression(object owner)
        {
            Owner = owner;
        }

        public ScriptExpression(DependencyObject scriptedObject, IPageElement hostingElement)
            : this(scriptedObject)
        {
            HostingElement = hostingElement;
        }

        /// <summary>
        /// The page or element (or control) the script belongs to; the script's "Me".
        /// </summary>
        public object Owner { get; set; }

        public IPageElement HostingElement { get; private set; }

        public string Label { get; set; }

        /// <summary>The caller's own tag for the script, such as the file an application script came from.</summary>
        public string ClientData { get; set; }

        public string EventName { get; set; }

        public bool IsAutoExecute { get; set; }

        public bool IsAutoPointTrigger { get; set; }

        public bool IsAutoPropertyTrigger { get; set; }

        public Exception CompileException { get; private set; }

        /// <summary>
        /// When set, a compile error is only kept in CompileException and not reported to the
        /// script debug log (a syntax check).
        /// </summary>
        public bool SuppressCompileErrors { get; set; }

        /// <summary>
        /// When set, a run-time error is not reported to the script debug log.
        /// </summary>
        public bool SuppressRuntimeErrors { get; set; }

        public object Result
        {
            get { return _result; }
        }

        public string ScriptText
        {
            get { return _scriptText; }
            set
            {
                _scriptText = value;
                _script = null;
                CompileException = null;
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                try
                {
                    _script = Script.Compile(value);
                }
                catch (Exception e)
                {
                    CompileException = e;
                    if (!SuppressCompileErrors)
                        ScriptHelper.Debug(this, ScriptMessageType.CompileError, e.Message);
                }
            }
        }

        /// <summary>
        /// The event arguments the next run gives the script as EventArgs.
        /// </summary>
        public void SetEventArgs(EventArgs e)
        {
            _eventArgs = e;
        }

        /// <summary>
        /// Runs the script in the application's script context with the intrinsic objects and the
        /// given variables, and returns its result (null when it fails).
        /// </summary>
        public object StartExecuting(List<ScriptVariable> variables)
        {
            if (_script == null)
            {
                return null;
            }
            IScriptContext context = ScriptHelper.scriptContext;
            IntrinsicObjects intrinsics = new IntrinsicObjects(Owner, HostingElement, _eventArgs, this);
            foreach (PropertyInfo property in typeof(IntrinsicObjects).GetProperties())
            {
                PromoteAttribute promote = (PromoteAttribute)Attribute.GetCustomAttribute(property, typeof(PromoteAttribute));
                if (promote != null && promote.Promote)
                {
                    context.SetItem(property.Name, property.GetValue(intrinsics, null));
                }
            }
            if (variables != null)
            {
                foreach (ScriptVariable variable in variables)
                {
                    context.SetItem(variable.Name, variable.Value);
                }
            }
            ScriptHelper.Debug(this, ScriptMessageType.Starting, Label ?? EventName);
            object result = null;
            try
            {
                _script.Context = context;
                result = _script.Execute();
                ScriptHelper.Debug(this, ScriptMessageType.Completed, result);
            }
            catch (Exception e)
            {
                CompileException = e;
                if (!SuppressRuntimeErrors)
                    ScriptHelper.Debug(this, ScriptMessageType.RunTimeError, e.Message);
            }
            if (!Equals(result, _result))
            {
                _result = result;
                ResultChanged?.Invoke(this, new ResultChangedEventArgs(result));
            }
            Executed?.Invoke(this, EventArgs.Empty);
            return result;
        }

        /// <summary>
        /// Drops the binding of the script text and the compiled script.
        /// </summary>
        public void Dispose()
        {
            ClearValue(ScriptTextBindingTextProperty);
            _script = null;
            ResultChanged = null;
            Executed = null;
        }
    }
}
