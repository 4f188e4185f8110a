// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: script contexts,
// their scopes and functions. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Scripting.SSharp.Runtime
{
    /// <summary>
    /// A function that scripts can call by name.
    /// </summary>
    public interface IInvokable
    {
        bool CanInvoke();

        object Invoke(IScriptContext context, object[] args);
    }

    public interface IScriptContext
    {
        IScriptScope Scope { get; }

        object Result { get; set; }

        object GetItem(string id, bool throwIfNotFound);

        T GetItemAs<T>(string id, bool throwIfNotFound);
    }

    public interface IScriptScope
    {
        IScriptScope Parent { get; }

        object GetItem(string id, bool throwIfNotFound);

        void SetItem(string id, object value);
    }

    public enum ScopeTypes
    {
        Local,
        Instance,
    }

    public class ScriptIdNotFoundException : Exception
    {
        public ScriptIdNotFoundException(string id) : base(id)
        {
        }
    }

    /// <summary>
    /// Named values; a name not found here is looked up in the parent scope.
    /// </summary>
    public class ScriptScope : IScriptScope
    {
        protected readonly Dictionary<string, object> Items = new Dictionary<string, object>();

        public ScriptScope(IScriptScope parent)
        {
            Parent = parent;
        }

        public IScriptScope Parent { get; private set; }

        public virtual object GetItem(string id, bool throwIfNotFound)
        {
            object value;
            if (Items.TryGetValue(id, out value))
                return value;
            if (Parent != null)
                return Parent.GetItem(id, throwIfNotFound);
            if (throwIfNotFound)
                throw new ScriptIdNotFoundException(id);
            return null;
        }

        /// <summary>
        /// Sets the value where the name is defined, else here.
        /// </summary>
        public virtual void SetItem(string id, object value)
        {
            for (IScriptScope scope = this; scope != null; scope = scope.Parent)
            {
                ScriptScope s = scope as ScriptScope;
                if (s != null && s.Items.ContainsKey(id))
                {
                    s.Items[id] = value;
                    return;
                }
            }
            Items[id] = value;
        }
    }

    /// <summary>
    /// The scope of one run: its variables are its own and vanish with it.
    /// </summary>
    public class LocalScope : ScriptScope
    {
        public LocalScope(IScriptScope parent) : base(parent)
        {
        }

        public void CreateVariable(string id, object value)
        {
            Items[id] = value;
        }
    }

    /// <summary>
    /// A scope whose names are the public properties and fields of an object.
    /// </summary>
    public class InstanceScope : ScriptScope
    {
        readonly object instance;

        public InstanceScope(IScriptScope parent, object instance) : base(parent)
        {
            this.instance = instance;
        }

        public override object GetItem(string id, bool throwIfNotFound)
        {
            PropertyInfo property = instance.GetType().GetProperty(id);
            if (property != null)
                return property.GetValue(instance, null);
            FieldInfo field = instance.GetType().GetField(id);
            if (field != null)
                return field.GetValue(instance);
            return base.GetItem(id, throwIfNotFound);
        }
    }

    public class ScopeFactory
    {
        public IScriptScope Create(ScopeTypes type, IScriptScope parent, params object[] args)
        {
            if (type == ScopeTypes.Instance)
                return new InstanceScope(parent, args[0]);
            return new LocalScope(parent);
        }
    }

    /// <summary>
    /// The state of running scripts: the current scope (a stack through Parent), the functions by
    /// name, and the last result.
    /// </summary>
    public class ScriptContext : IScriptContext, IDisposable
    {
        readonly Dictionary<string, IInvokable> functions = new Dictionary<string, IInvokable>();

        public IScriptScope Scope { get; private set; }

        public object Result { get; set; }

        /// <summary>
        /// Makes the scope the current one; its parent is the scope it returns to.
        /// </summary>
        public IScriptScope CreateScope(IScriptScope scope)
        {
            Scope = scope;
            return scope;
        }

        public void RemoveLocalScope()
        {
            if (Scope != null && Scope.Parent != null)
                Scope = Scope.Parent;
        }

        public object GetItem(string id, bool throwIfNotFound)
        {
            if (Scope == null)
            {
                if (throwIfNotFound)
                    throw new ScriptIdNotFoundException(id);
                return null;
            }
            return Scope.GetItem(id, throwIfNotFound);
        }

        public T GetItemAs<T>(string id, bool throwIfNotFound)
        {
            object value = GetItem(id, throwIfNotFound);
            return value is T ? (T)value : default(T);
        }

        public void SetFunction<T>(string name) where T : IInvokable, new()
        {
            functions[name] = new T();
        }

        public bool HasFunctionDefinition(string name)
        {
            return functions.ContainsKey(name);
        }

        public IInvokable GetFunctionDefinition(string name)
        {
            IInvokable function;
            return functions.TryGetValue(name, out function) ? function : null;
        }

        public void Dispose()
        {
            functions.Clear();
            Scope = null;
        }
    }

    public static class ScopeServices
    {
        public static T GetItemAs<T>(IScriptContext context, string id)
        {
            return context.GetItemAs<T>(id, false);
        }
    }
}
