// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: its runtime host
// (the types scripts may name), script contexts with their scope of variables and functions, and
// functions written in .NET (IInvokable). Scripts run through Script.Execute (ScriptRun.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Scripting.SSharp.Runtime
{
    public interface IAssemblyManager
    {
        void Initialize();

        void AddAssembly(Assembly assembly);

        void AddType(string alias, Type type);

        bool HasType(string alias);

        Type GetType(string alias);
    }

    /// <summary>
    /// The types scripts may name: each added by its alias, and the public types of each added
    /// assembly by their names. Every assembly and type passes the OnBeforeAdd hooks, which may
    /// cancel it.
    /// </summary>
    public class AssemblyManager : IAssemblyManager
    {
        protected readonly List<Assembly> WorkingAssemblies = new List<Assembly>();
        protected readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        protected readonly Dictionary<string, Type> ShortTypes = new Dictionary<string, Type>();
        protected readonly Dictionary<string, List<Type>> Namespaces = new Dictionary<string, List<Type>>();

        /// <summary>
        /// Loads the working assemblies and registers their types.
        /// </summary>
        public void Initialize()
        {
            LoadAssemblies();
            ScanAssemblies();
        }

        /// <summary>
        /// The working set starts as the assemblies loaded in the application domain.
        /// </summary>
        protected virtual void LoadAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!OnBeforeAddAssembly(assembly).Cancel)
                {
                    WorkingAssemblies.Add(assembly);
                }
            }
        }

        protected virtual void ScanAssemblies()
        {
            foreach (Assembly assembly in WorkingAssemblies.ToArray())
            {
                ScanAssembly(assembly);
            }
        }

        /// <summary>
        /// An assembly whose types cannot be listed here (one that needs WPF under Mono) adds none.
        /// </summary>
        void ScanAssembly(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetExportedTypes();
            }
            catch (Exception)
            {
                return;
            }
            foreach (Type type in types)
            {
                if (!OnBeforeAddType(assembly, type).Cancel)
                {
                    RegisterType(type);
                }
            }
        }

        protected virtual AssemblyHandlerEventArgs OnBeforeAddAssembly(Assembly assembly)
        {
            return new AssemblyHandlerEventArgs(assembly);
        }

        protected virtual AssemblyTypeHandlerEventArgs OnBeforeAddType(Assembly assembly, Type type)
        {
            return new AssemblyTypeHandlerEventArgs(assembly, type);
        }

        public void AddAssembly(Assembly assembly)
        {
            if (WorkingAssemblies.Contains(assembly) || OnBeforeAddAssembly(assembly).Cancel)
            {
                return;
            }
            WorkingAssemblies.Add(assembly);
            ScanAssembly(assembly);
        }

        public void AddType(string alias, Type type)
        {
            if (!OnBeforeAddType(type.Assembly, type).Cancel)
            {
                ShortTypes[alias] = type;
                Types[type.FullName] = type;
            }
        }

        /// <summary>
        /// Registers the type by its full name, its namespace and, unless the name is taken, its
        /// short name.
        /// </summary>
        protected void RegisterType(Type type)
        {
            Types[type.FullName] = type;
            if (!ShortTypes.ContainsKey(type.Name))
            {
                ShortTypes.Add(type.Name, type);
            }
            string ns = type.Namespace ?? "";
            List<Type> list;
            if (!Namespaces.TryGetValue(ns, out list))
            {
                Namespaces[ns] = list = new List<Type>();
            }
            if (!list.Contains(type))
            {
                list.Add(type);
            }
        }

        public bool HasType(string alias)
        {
            return ShortTypes.ContainsKey(alias) || Types.ContainsKey(alias);
        }

        /// <summary>
        /// The type registered by that short or full name, or null.
        /// </summary>
        public Type GetType(string alias)
        {
            Type type;
            return ShortTypes.TryGetValue(alias, out type) || Types.TryGetValue(alias, out type) ? type : null;
        }
    }

    public static class RuntimeHost
    {
        public static IAssemblyManager AssemblyManager { get; set; }

        /// <summary>
        /// Decides which members scripts may bind to.
        /// </summary>
        public static DefaultObjectBinding Binder { get; set; }

        public static readonly ScopeFactory ScopeFactory = new ScopeFactory();

        /// <summary>
        /// Prepares the host; without an assembly manager or binder set before, it takes new ones.
        /// </summary>
        public static void Initialize()
        {
            if (AssemblyManager == null)
            {
                AssemblyManager = new AssemblyManager();
            }
            if (Binder == null)
            {
                Binder = new DefaultObjectBinding();
            }
            AssemblyManager.Initialize();
        }

        public static void AddType(string alias, Type type)
        {
            AssemblyManager.AddType(alias, type);
        }

        public static bool HasType(string alias)
        {
            return AssemblyManager != null && AssemblyManager.HasType(alias);
        }

        public static Type GetType(string alias)
        {
            return AssemblyManager == null ? null : AssemblyManager.GetType(alias);
        }

        /// <summary>
        /// Readies a new context for scripts: it starts with its global scope.
        /// </summary>
        public static void InitializeScript(ScriptContext context)
        {
            context.Result = null;
        }
    }

    /// <summary>
    /// The variables and functions a script sees, by name; a name not found here is looked up in
    /// the parent scope.
    /// </summary>
    public interface IScriptScope
    {
        IScriptScope Parent { get; }

        object GetItem(string id, bool throwException);

        void SetItem(string id, object value);
    }

    public class ScriptScope : IScriptScope
    {
        protected readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public ScriptScope() : this(null)
        {
        }

        public ScriptScope(IScriptScope parent)
        {
            Parent = parent;
        }

        public IScriptScope Parent { get; private set; }

        /// <summary>
        /// Whether the name is defined in this scope itself.
        /// </summary>
        public virtual bool HasVariable(string id)
        {
            return items.ContainsKey(id);
        }

        /// <summary>
        /// An unknown name gives null, or throws when throwException is set.
        /// </summary>
        public virtual object GetItem(string id, bool throwException)
        {
            object value;
            if (items.TryGetValue(id, out value))
            {
                return value;
            }
            if (Parent != null)
            {
                return Parent.GetItem(id, throwException);
            }
            if (throwException)
            {
                throw new ScriptIdNotFoundException(id);
            }
            return null;
        }

        /// <summary>
        /// Sets the value in the scope that holds the name, else in this one.
        /// </summary>
        public virtual void SetItem(string id, object value)
        {
            for (IScriptScope scope = this; scope != null; scope = scope.Parent)
            {
                ScriptScope defining = scope as ScriptScope;
                if (defining != null && defining.HasVariable(id))
                {
                    if (defining == this)
                    {
                        items[id] = value;
                    }
                    else
                    {
                        defining.SetItem(id, value);
                    }
                    return;
                }
            }
            items[id] = value;
        }
    }

    public interface IScriptContext
    {
        IScriptScope Scope { get; }

        object Result { get; set; }

        object GetItem(string id, bool throwException);

        T GetItemAs<T>(string id, bool throwException);

        void SetItem(string id, object value);
    }

    /// <summary>
    /// The state of running scripts: the current scope (the local scopes of runs stack on the
    /// global one through Parent), its functions and the last result.
    /// </summary>
    public class ScriptContext : IScriptContext, IDisposable
    {
        public IScriptScope Scope { get; private set; } = new ScriptScope();

        public object Result { get; set; }

        public object GetItem(string id, bool throwException)
        {
            return Scope.GetItem(id, throwException);
        }

        /// <summary>
        /// A value of another type gives the default, or throws when throwException is set.
        /// </summary>
        public T GetItemAs<T>(string id, bool throwException)
        {
            object value = GetItem(id, throwException);
            if (value is T || !throwException)
            {
                return value is T ? (T)value : default(T);
            }
            throw new InvalidCastException(id);
        }

        public void SetItem(string id, object value)
        {
            Scope.SetItem(id, value);
        }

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
            if (Scope.Parent != null)
            {
                Scope = Scope.Parent;
            }
        }

        /// <summary>
        /// Puts a new instance of the function type into the context under the name.
        /// </summary>
        public void SetFunction<T>(string name) where T : IInvokable, new()
        {
            ScopeServices.SetFunction<T>(this, name);
        }

        /// <summary>
        /// Whether a function of that name is in the scope.
        /// </summary>
        public bool HasFunctionDefinition(string name)
        {
            return GetFunctionDefinition(name) != null;
        }

        public IInvokable GetFunctionDefinition(string name)
        {
            return Scope.GetItem(name, false) as IInvokable;
        }

        public void Dispose()
        {
            Scope = new ScriptScope();
        }
    }

    /// <summary>
    /// A function that scripts call, written in .NET.
    /// </summary>
    public interface IInvokable
    {
        bool CanInvoke();

        object Invoke(IScriptContext context, object[] args);
    }

    public static class ScopeServices
    {
        /// <summary>
        /// Puts a new instance of the function type into the context under the name.
        /// </summary>
        public static void SetFunction<T>(IScriptContext context, string name) where T : IInvokable, new()
        {
            context.SetItem(name, new T());
        }

        public static T GetItemAs<T>(IScriptContext context, string id)
        {
            return context.GetItemAs<T>(id, false);
        }
    }
}
