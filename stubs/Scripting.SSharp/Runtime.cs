// Stand-in for the S# script engine's runtime (Scripting.SSharp), only the members the project
// calls: script contexts with their variable scopes and functions, the runtime host with its
// type registry and binder, and compiled scripts. Scripts are not interpreted by this stand-in:
// a compiled script keeps its text and its execution yields no value.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Scripting.SSharp.Runtime
{
    /// <summary>
    /// A function scripts can call by name.
    /// </summary>
    public interface IInvokable
    {
        bool CanInvoke();
        object Invoke(IScriptContext context, object[] args);
    }

    public interface IScriptScope
    {
        IScriptScope Parent { get; }
        object GetItem(string id, bool throwException);
        void SetItem(string id, object value);
    }

    public enum ScopeTypes
    {
        Default,
        Local,
        Instance
    }

    /// <summary>
    /// Variables by name; a name not held here is looked up in the parent scope.
    /// </summary>
    public class ScriptScope : IScriptScope
    {
        protected readonly Dictionary<string, object> Items = new Dictionary<string, object>();

        public ScriptScope(IScriptScope parent)
        {
            Parent = parent;
        }

        public IScriptScope Parent { get; private set; }

        public object GetItem(string id, bool throwException)
        {
            object value;
            if (Items.TryGetValue(id, out value))
                return value;
            if (Parent != null)
                return Parent.GetItem(id, throwException);
            if (throwException)
                throw new ScriptIdNotFoundException(id);
            return null;
        }

        public virtual void SetItem(string id, object value)
        {
            Items[id] = value;
        }
    }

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

    public class ScopeFactory
    {
        public IScriptScope Create(ScopeTypes type, IScriptScope parent, params object[] args)
        {
            return type == ScopeTypes.Local ? new LocalScope(parent) : new ScriptScope(parent);
        }
    }

    public class ScriptIdNotFoundException : Exception
    {
        public ScriptIdNotFoundException(string id) : base(id)
        {
        }
    }

    public interface IScriptContext : IDisposable
    {
        IScriptScope Scope { get; }
        object Result { get; set; }
        object GetItem(string id, bool throwException);
        T GetItemAs<T>(string id, bool throwException) where T : class;
    }

    /// <summary>
    /// The state a script runs in: a stack of scopes and the functions scripts may call.
    /// </summary>
    public class ScriptContext : IScriptContext
    {
        readonly Dictionary<string, IInvokable> functions = new Dictionary<string, IInvokable>();

        public ScriptContext()
        {
            Scope = new ScriptScope(null);
        }

        public IScriptScope Scope { get; private set; }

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
                Scope = Scope.Parent;
        }

        public object GetItem(string id, bool throwException)
        {
            return Scope.GetItem(id, throwException);
        }

        public T GetItemAs<T>(string id, bool throwException) where T : class
        {
            return GetItem(id, throwException) as T;
        }

        public void SetFunction<T>(string name) where T : IInvokable, new()
        {
            functions[name] = new T();
        }

        public IInvokable GetFunctionDefinition(string name)
        {
            IInvokable function;
            return functions.TryGetValue(name, out function) ? function : null;
        }

        public bool HasFunctionDefinition(string name)
        {
            return functions.ContainsKey(name);
        }

        public void Dispose()
        {
            functions.Clear();
        }
    }

    /// <summary>
    /// Decides which members scripts may bind to: public ones.
    /// </summary>
    public class DefaultObjectBinding
    {
        public virtual bool CanBind(MemberInfo member)
        {
            PromoteAttribute promote = (PromoteAttribute)Attribute.GetCustomAttribute(member, typeof(PromoteAttribute));
            return promote == null || promote.Promote;
        }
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
    /// The types scripts can name: by full name, by short name and by namespace, from the
    /// assemblies added to it.
    /// </summary>
    public class AssemblyManager
    {
        protected readonly List<Assembly> WorkingAssemblies = new List<Assembly>();
        protected readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        protected readonly Dictionary<string, Type> ShortTypes = new Dictionary<string, Type>();
        protected readonly Dictionary<string, List<Type>> Namespaces = new Dictionary<string, List<Type>>();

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
                foreach (Type type in assembly.GetExportedTypes())
                    if (!OnBeforeAddType(assembly, type).Cancel)
                        RegisterType(type);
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
                return;
            WorkingAssemblies.Add(assembly);
            foreach (Type type in assembly.GetExportedTypes())
                if (!OnBeforeAddType(assembly, type).Cancel)
                    RegisterType(type);
        }

        public void AddType(string alias, Type type)
        {
            ShortTypes[alias] = type;
        }

        protected void RegisterType(Type type)
        {
            Types[type.FullName] = type;
            ShortTypes[type.Name] = type;
            string ns = type.Namespace ?? "";
            List<Type> members;
            if (!Namespaces.TryGetValue(ns, out members))
                Namespaces[ns] = members = new List<Type>();
            if (!members.Contains(type))
                members.Add(type);
        }

        public bool HasType(string name)
        {
            return ShortTypes.ContainsKey(name) || Types.ContainsKey(name);
        }
    }

    /// <summary>
    /// The process-wide settings of the script engine.
    /// </summary>
    public static class RuntimeHost
    {
        public static AssemblyManager AssemblyManager { get; set; }
        public static DefaultObjectBinding Binder { get; set; }
        public static ScopeFactory ScopeFactory { get; private set; } = new ScopeFactory();

        public static void Initialize()
        {
            if (AssemblyManager == null)
                AssemblyManager = new AssemblyManager();
            if (Binder == null)
                Binder = new DefaultObjectBinding();
            AssemblyManager.Initialize();
        }

        /// <summary>
        /// Prepares a context for scripts: its global scope holds the context itself.
        /// </summary>
        public static void InitializeScript(ScriptContext context)
        {
            context.Scope.SetItem("Context", context);
        }

        public static void AddType(string alias, Type type)
        {
            AssemblyManager.AddType(alias, type);
        }

        public static bool HasType(string name)
        {
            return AssemblyManager != null && AssemblyManager.HasType(name);
        }
    }
}

namespace Scripting.SSharp.Runtime
{
    /// <summary>
    /// A script as compiled from its text. This stand-in does not interpret it: Execute yields
    /// the context's result, which no statement sets.
    /// </summary>
    public class Script : IDisposable
    {
        Script(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }

        public IScriptContext Context { get; set; }

        public static Script Compile(string code)
        {
            ScriptContext context = new ScriptContext();
            RuntimeHost.InitializeScript(context);
            return new Script(code) { Context = context };
        }

        public object Execute()
        {
            return Context == null ? null : Context.Result;
        }

        public void Dispose()
        {
            Context = null;
        }
    }
}

namespace Scripting.SSharp.Runtime.Promotion
{
    using System.Dynamic;

    /// <summary>
    /// An object scripts give members to at run time.
    /// </summary>
    public class Expando : DynamicObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// The names of the members, in the order they were given.
        /// </summary>
        public IEnumerable<string> Fields => values.Keys;

        public object this[string name]
        {
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return values.TryGetValue(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            values[binder.Name] = value;
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return values.Keys;
        }
    }
}

namespace Scripting.SSharp.Runtime
{
    public static class ScopeServices
    {
        /// <summary>
        /// The named item of the context's scopes as T; null when there is none or it is no T.
        /// </summary>
        public static T GetItemAs<T>(IScriptContext context, string id) where T : class
        {
            return context.GetItemAs<T>(id, false);
        }
    }
}
