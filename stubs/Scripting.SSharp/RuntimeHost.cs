// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: its runtime host
// (the types scripts may name), script contexts with their scope of variables and functions, and
// functions written in .NET (IInvokable). Scripts are not interpreted by this stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Scripting.SSharp.Runtime
{
    public interface IAssemblyManager
    {
        void AddAssembly(Assembly assembly);

        void AddType(string alias, Type type);

        bool HasType(string alias);
    }

    public class AssemblyHandlerEventArgs : EventArgs
    {
        public AssemblyHandlerEventArgs(Assembly assembly)
        {
            Assembly = assembly;
        }

        public Assembly Assembly { get; private set; }

        public bool Cancel { get; set; }
    }

    public class AssemblyTypeHandlerEventArgs : AssemblyHandlerEventArgs
    {
        public AssemblyTypeHandlerEventArgs(Assembly assembly, Type type) : base(assembly)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    /// <summary>
    /// The types scripts may name: each added by its alias, and the public types of each added
    /// assembly by their names (also by full name and by namespace). A subclass may refuse an
    /// assembly or a type before it is added.
    /// </summary>
    public class AssemblyManager : IAssemblyManager
    {
        protected readonly List<Assembly> WorkingAssemblies = new List<Assembly>();
        protected readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        protected readonly Dictionary<string, Type> ShortTypes = new Dictionary<string, Type>();
        protected readonly Dictionary<string, List<Type>> Namespaces = new Dictionary<string, List<Type>>();

        /// <summary>
        /// Loads the assemblies of the runtime host's start, then registers their types.
        /// </summary>
        public void Initialize()
        {
            LoadAssemblies();
            ScanAssemblies();
        }

        protected virtual void LoadAssemblies()
        {
            WorkingAssemblies.Add(typeof(object).Assembly);
        }

        protected virtual void ScanAssemblies()
        {
            foreach (Assembly assembly in WorkingAssemblies.ToArray())
            {
                RegisterTypes(assembly);
            }
        }

        protected virtual AssemblyTypeHandlerEventArgs OnBeforeAddType(Assembly assembly, Type type)
        {
            return new AssemblyTypeHandlerEventArgs(assembly, type);
        }

        protected virtual AssemblyHandlerEventArgs OnBeforeAddAssembly(Assembly assembly)
        {
            return new AssemblyHandlerEventArgs(assembly);
        }

        public void AddAssembly(Assembly assembly)
        {
            if (WorkingAssemblies.Contains(assembly) || OnBeforeAddAssembly(assembly).Cancel)
            {
                return;
            }
            WorkingAssemblies.Add(assembly);
            RegisterTypes(assembly);
        }

        void RegisterTypes(Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (!ShortTypes.ContainsKey(type.Name) && !OnBeforeAddType(assembly, type).Cancel)
                {
                    RegisterType(type);
                }
            }
        }

        protected void RegisterType(Type type)
        {
            Types[type.FullName] = type;
            ShortTypes[type.Name] = type;
            List<Type> members;
            if (!Namespaces.TryGetValue(type.Namespace ?? "", out members))
            {
                Namespaces[type.Namespace ?? ""] = members = new List<Type>();
            }
            if (!members.Contains(type))
            {
                members.Add(type);
            }
        }

        public void AddType(string alias, Type type)
        {
            ShortTypes[alias] = type;
        }

        public bool HasType(string alias)
        {
            return ShortTypes.ContainsKey(alias);
        }
    }

    /// <summary>
    /// Decides which members scripts may bind to: those not marked Promote(false).
    /// </summary>
    public class DefaultObjectBinding
    {
        public virtual bool CanBind(MemberInfo member)
        {
            PromoteAttribute promote = (PromoteAttribute)Attribute.GetCustomAttribute(member, typeof(PromoteAttribute));
            return promote == null || promote.Promote;
        }
    }

    public static class RuntimeHost
    {
        public static IAssemblyManager AssemblyManager { get; set; }

        public static DefaultObjectBinding Binder { get; set; }

        public static ScopeFactory ScopeFactory { get; } = new ScopeFactory();

        /// <summary>
        /// Prepares the host; without an assembly manager or binder set before, it takes new
        /// ones.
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
            (AssemblyManager as AssemblyManager)?.Initialize();
        }

        /// <summary>
        /// Prepares a context for scripts: its scope holds the context itself.
        /// </summary>
        public static void InitializeScript(ScriptContext context)
        {
            context.SetItem("Context", context);
        }

        public static void AddType(string alias, Type type)
        {
            AssemblyManager.AddType(alias, type);
        }

        public static bool HasType(string alias)
        {
            return AssemblyManager.HasType(alias);
        }
    }

    /// <summary>
    /// The variables and functions a script sees, by name.
    /// </summary>
    public interface IScriptScope
    {
        /// <summary>
        /// The scope a name not held here is looked up in; null for the outermost one.
        /// </summary>
        IScriptScope Parent { get; }

        object GetItem(string id, bool throwException);

        void SetItem(string id, object value);
    }

    public class ScriptScope : IScriptScope
    {
        protected readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public ScriptScope(IScriptScope parent = null)
        {
            Parent = parent;
        }

        public IScriptScope Parent { get; private set; }

        /// <summary>
        /// An unknown name gives null, or throws when throwException is set.
        /// </summary>
        public object GetItem(string id, bool throwException)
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

        public void SetItem(string id, object value)
        {
            items[id] = value;
        }
    }

    /// <summary>
    /// A scope of a function or expression run: its own variables over its parent's.
    /// </summary>
    public class LocalScope : ScriptScope
    {
        public LocalScope(IScriptScope parent) : base(parent)
        {
        }

        public void CreateVariable(string id, object value)
        {
            items[id] = value;
        }
    }

    public enum ScopeTypes
    {
        Default,
        Local,
        Instance
    }

    public class ScopeFactory
    {
        public IScriptScope Create(ScopeTypes type, IScriptScope parent, params object[] args)
        {
            return type == ScopeTypes.Local ? new LocalScope(parent) : new ScriptScope(parent);
        }
    }

    public class ScriptIdNotFoundException : KeyNotFoundException
    {
        public ScriptIdNotFoundException(string id) : base("Script item not found: " + id)
        {
        }
    }

    public interface IScriptContext
    {
        IScriptScope Scope { get; }

        object GetItem(string id, bool throwException);

        T GetItemAs<T>(string id, bool throwException) where T : class;

        void SetItem(string id, object value);
    }

    public class ScriptContext : IScriptContext, IDisposable
    {
        public IScriptScope Scope { get; private set; } = new ScriptScope();

        /// <summary>
        /// The value of the last run.
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Makes the scope current and returns the one it replaces.
        /// </summary>
        public IScriptScope CreateScope(IScriptScope scope)
        {
            IScriptScope old = Scope;
            Scope = scope;
            return old;
        }

        /// <summary>
        /// Returns to the parent of the current scope.
        /// </summary>
        public void RemoveLocalScope()
        {
            if (Scope.Parent != null)
            {
                Scope = Scope.Parent;
            }
        }

        public T GetItemAs<T>(string id, bool throwException) where T : class
        {
            return GetItem(id, throwException) as T;
        }

        public void SetFunction<T>(string name) where T : IInvokable, new()
        {
            ScopeServices.SetFunction<T>(this, name);
        }

        public IInvokable GetFunctionDefinition(string name)
        {
            return Scope.GetItem(name, false) as IInvokable;
        }

        public void Dispose()
        {
            Result = null;
        }

        public object GetItem(string id, bool throwException)
        {
            return Scope.GetItem(id, throwException);
        }

        public void SetItem(string id, object value)
        {
            Scope.SetItem(id, value);
        }

        /// <summary>
        /// Whether a function of that name is in the scope.
        /// </summary>
        public bool HasFunctionDefinition(string name)
        {
            return Scope.GetItem(name, false) is IInvokable;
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
    }
}
