/*
 * Wraps a ScriptExpression and exposes its text, label and compile error as properties, creating
 * the expression lazily. SetScript creates or replaces the expression, binding it to an
 * environment when one is given. Execute makes sure an expression exists before running it with
 * the supplied variables. The expression is disposed when a new environment replaces it or when
 * this object is finalized.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Plugin_Notification
{
    public class ScriptDefinition : INotifyPropertyChanged, IEquatable<ScriptDefinition>
    {
        private ScriptExpression _Script;
        private ScriptEnvironment _Env;

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Returns null while no expression exists. Setting the text goes through SetScript with no
        /// environment, so the current expression and Env are kept.
        /// </summary>
        public string ScriptText
        {
            get
            {
                return Script != null ? Script.ScriptText : null;
            }
            set
            {
                if (string.Equals(ScriptText, value))
                    return;
                SetScript(null, value);
                OnPropertyChanged("ScriptText");
            }
        }

        public string Label
        {
            get
            {
                return Script != null ? Script.Label : null;
            }
            set
            {
                if (string.Equals(Label, value))
                    return;
                if (Script != null)
                    this.Script.Label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Replacing the expression raises events for every property derived from it.
        /// </summary>
        private ScriptExpression Script
        {
            get { return _Script; }
            set
            {
                if (Object.Equals(_Script, value))
                    return;
                _Script = value;
                OnPropertyChanged("ScriptText");
                OnPropertyChanged("Label");
                OnPropertyChanged("CompileException");
                OnPropertyChanged("Script");
            }
        }

        private ScriptEnvironment Env
        {
            get { return _Env; }
            set
            {
                if (Object.Equals(_Env, value))
                    return;
                _Env = value;
                OnPropertyChanged("Env");
            }
        }

        public Exception CompileException { get { return Script != null ? Script.CompileException : null; } }



        public ScriptDefinition()
        {
        }
        ~ScriptDefinition()
        {
            if (Script != null)
                Script.Dispose();
        }



        /// <summary>
        /// Only the text is compared; label, environment and compile state are ignored.
        /// </summary>
        public bool Equals(ScriptDefinition other)
        {
            return ScriptText == other.ScriptText;
        }
        public void CopyFrom(ScriptDefinition other)
        {
            this.ScriptText = other.ScriptText;
        }
        public ScriptDefinition Copy()
        {
            var def = new ScriptDefinition();
            def.CopyFrom(this);
            return def;
        }
        /// <summary>
        /// A non-null env disposes the current expression and stores env, forcing a new expression
        /// bound to it. With a null env, the existing expression is reused, or a new one is built
        /// on the stored Env, which may be null. Auto-execution is turned off on every call, and
        /// the text is assigned only when it differs.
        /// </summary>
        public ScriptExpression SetScript(ScriptEnvironment env, string scriptText)
        {
            if (env != null)
            {
                if (Script != null)
                    Script.Dispose();
                Script = null;
                Env = env;
            }

            if (Script == null)
                Script = new ScriptExpression(Env);
            Script.IsAutoExecute = false;
            if (ScriptText != scriptText)
                Script.ScriptText = scriptText;
            return Script;
        }

        /// <summary>
        /// With no expression yet, one is built bound to env. With an expression but no stored Env,
        /// env is handed to the expression on each call without being stored.
        /// </summary>
        public object Execute(ScriptEnvironment env, IEnumerable<ScriptVariable> vars)
        {
            if (Script == null)
                SetScript(env, ScriptText);
            else if (Env == null)
                Script.SetEnvironment(env);
            return Script.Execute(vars);
        }

        /// <summary>
        /// Returns false for null or empty text; the script itself is not compiled or checked.
        /// </summary>
        public static bool IsValid(ScriptDefinition def)
        {
            return def != null && !string.IsNullOrEmpty(def.ScriptText);
        }

        public override string ToString()
        {
            return ScriptText;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
