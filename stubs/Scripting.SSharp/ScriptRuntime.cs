// Stand-in for the S# script engine's runtime (Scripting.SSharp), which no registry serves: the
// runtime host with its type registry, script contexts with their scopes, variables and
// functions, and compiled scripts. Only the members the project calls. Scripts are not
// interpreted: Script.Execute refuses to run script text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Scripting.SSharp.Runtime
{
    /// <summary>
    /// A function scripts can call.
    /// </summary>
    public interface IInvokable
    {
        bool CanInvoke();

        object Invoke(IScriptContext context, object[] args);
    }

    /// <summary>
    /// A level of named variables; a name not found here is looked up in the parent.
    /// </summary>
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

    public class ScriptIdNotFoundException : Exception
    {
        public ScriptIdNotFoundException(string id) : base(id) { }
    }

    public class ScriptScope : IScriptScope
    {
        protected readonly Dictionary<string, object> Items = new Dictionary<string, object>();

        public ScriptScope(IScriptScope parent)
        {
            Parent = parent;
        }

        public IScriptScope Parent { get; private set; }

        public virtual bool HasVariable(string id)
        {
            return Items.ContainsKey(id);
        }

        public virtual object GetItem(string id, bool throwException)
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

        /// <summary>
        /// Sets the variable where it is defined, in this scope or a parent; a new name is made
        /// in this scope.
        /// </summary>
        public virtual void SetItem(string id, object value)
        {
            for (IScriptScope scope = this; scope != null; scope = scope.Parent)
            {
                ScriptScope s = scope as ScriptScope;
                if (s != null && s.HasVariable(id))
                {
                    s.Items[id] = value;
                    return;
                }
            }
            Items[id] = value;
        }
    }

    /// <summary>
    /// The scope of one script run: its variables are made here and hide the outer ones.
    /// </summary>
    public class LocalScope : ScriptScope
    {
        public LocalScope(IScriptScope parent) : base(parent) { }

        public void CreateVariable(string id, object value)
        {
            Items[id] = value;
        }
    }

    /// <summary>
    /// A scope over an object: its public properties and fields read and write as variables.
    /// </summary>
    public class InstanceScope : ScriptScope
    {
        readonly object instance;

        public InstanceScope(IScriptScope parent, object instance) : base(parent)
        {
            this.instance = instance;
        }

        MemberInfo Member(string id)
        {
            return (MemberInfo)instance.GetType().GetProperty(id) ?? instance.GetType().GetField(id);
        }

        public override bool HasVariable(string id)
        {
            return Member(id) != null || base.HasVariable(id);
        }

        public override object GetItem(string id, bool throwException)
        {
            MemberInfo member = Member(id);
            if (member is PropertyInfo)
                return ((PropertyInfo)member).GetValue(instance);
            if (member is FieldInfo)
                return ((FieldInfo)member).GetValue(instance);
            return base.GetItem(id, throwException);
        }

        public override void SetItem(string id, object value)
        {
            MemberInfo member = Member(id);
            if (member is PropertyInfo)
                ((PropertyInfo)member).SetValue(instance, value);
            else if (member is FieldInfo)
                ((FieldInfo)member).SetValue(instance, value);
            else
                base.SetItem(id, value);
        }
    }

    public interface IScopeFactory
    {
        IScriptScope Create(ScopeTypes type, IScriptScope parent, params object[] args);
    }

    public class ScopeFactory : IScopeFactory
    {
        public IScriptScope Create(ScopeTypes type, IScriptScope parent, params object[] args)
        {
            switch (type)
            {
                case ScopeTypes.Local:
                    return new LocalScope(parent);
                case ScopeTypes.Instance:
                    return new InstanceScope(parent, args[0]);
                default:
                    return new ScriptScope(parent);
            }
        }
    }

    public interface IScriptContext
    {
        IScriptScope Scope { get; }

        object Result { get; set; }

        object GetItem(string id, bool throwException);

        T GetItemAs<T>(string id, bool throwException);
    }

    /// <summary>
    /// The state scripts run in: a stack of scopes (the innermost is Scope) and the functions set
    /// on it.
    /// </summary>
    public class ScriptContext : IScriptContext, IDisposable
    {
        readonly Dictionary<string, IInvokable> functions = new Dictionary<string, IInvokable>();

        public ScriptContext()
        {
            Scope = RuntimeHost.ScopeFactory.Create(ScopeTypes.Default, null);
        }

        public IScriptScope Scope { get; private set; }

        public object Result { get; set; }

        public object GetItem(string id, bool throwException)
        {
            return Scope.GetItem(id, throwException);
        }

        public T GetItemAs<T>(string id, bool throwException)
        {
            object value = GetItem(id, throwException);
            if (value is T || !throwException)
                return value is T ? (T)value : default(T);
            throw new InvalidCastException(id);
        }

        /// <summary>
        /// Makes the scope (whose parent is the current one) the innermost and returns it.
        /// </summary>
        public IScriptScope CreateScope(IScriptScope scope)
        {
            Scope = scope;
            return scope;
        }

        public void RemoveLocalScope()
        {
            if (Scope.Parent != null)
                Scope = Scope.Parent;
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

    public interface IAssemblyManager
    {
        void Initialize();

        void AddAssembly(Assembly assembly);

        void AddType(string alias, Type type);

        bool HasType(string name);
    }

    /// <summary>
    /// The types scripts may name: by full name, by short name (or alias) and by namespace,
    /// taken from the working assemblies; each assembly and type passes the OnBeforeAdd hooks
    /// first.
    /// </summary>
    public class AssemblyManager : IAssemblyManager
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

        /// <summary>
        /// The working set starts as the assemblies loaded in the application domain.
        /// </summary>
        protected virtual void LoadAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!OnBeforeAddAssembly(assembly).Cancel)
                    WorkingAssemblies.Add(assembly);
            }
        }

        protected virtual void ScanAssemblies()
        {
            foreach (Assembly assembly in WorkingAssemblies.ToArray())
                ScanAssembly(assembly);
        }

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
                RegisterType(type);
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
                return;
            WorkingAssemblies.Add(assembly);
            ScanAssembly(assembly);
        }

        public void AddType(string alias, Type type)
        {
            if (OnBeforeAddType(type.Assembly, type).Cancel)
                return;
            ShortTypes[alias] = type;
            Types[type.FullName] = type;
        }

        protected void RegisterType(Type type)
        {
            if (OnBeforeAddType(type.Assembly, type).Cancel)
                return;
            Types[type.FullName] = type;
            ShortTypes[type.Name] = type;
            string ns = type.Namespace ?? "";
            List<Type> list;
            if (!Namespaces.TryGetValue(ns, out list))
                Namespaces[ns] = list = new List<Type>();
            if (!list.Contains(type))
                list.Add(type);
        }

        public bool HasType(string name)
        {
            return ShortTypes.ContainsKey(name) || Types.ContainsKey(name);
        }
    }

    /// <summary>
    /// Decides which members of a type scripts may bind to: by default the public ones not
    /// marked Promote(false).
    /// </summary>
    public class DefaultObjectBinding
    {
        public virtual bool CanBind(MemberInfo member)
        {
            PromoteAttribute promote = (PromoteAttribute)Attribute.GetCustomAttribute(member, typeof(PromoteAttribute), true);
            return promote == null || promote.Promote;
        }
    }

    /// <summary>
    /// The engine's process-wide settings: the type registry, the member binder and the scope
    /// factory.
    /// </summary>
    public static class RuntimeHost
    {
        public static IAssemblyManager AssemblyManager { get; set; }

        public static DefaultObjectBinding Binder { get; set; }

        public static IScopeFactory ScopeFactory { get; private set; } = new ScopeFactory();

        public static void Initialize()
        {
            if (AssemblyManager == null)
                AssemblyManager = new AssemblyManager();
            if (Binder == null)
                Binder = new DefaultObjectBinding();
            AssemblyManager.Initialize();
        }

        public static void AddType(string alias, Type type)
        {
            AssemblyManager.AddType(alias, type);
        }

        public static bool HasType(string name)
        {
            return AssemblyManager != null && AssemblyManager.HasType(name);
        }

        /// <summary>
        /// Gives a new context its global scope, in which scripts run.
        /// </summary>
        public static void InitializeScript(ScriptContext context)
        {
            if (context.Scope.Parent == null)
                context.CreateScope(ScopeFactory.Create(ScopeTypes.Default, context.Scope));
        }
    }
}

namespace Scripting.SSharp.Runtime
{
    /// <summary>
    /// A script with the context it runs in. The stand-in keeps the text but does not interpret
    /// it: Execute refuses.
    /// </summary>
    public class Script : IDisposable
    {
        public string SourceCode { get; private set; }

        public IScriptContext Context { get; set; }

        public static Script Compile(string code)
        {
            ScriptContext context = new ScriptContext();
            RuntimeHost.InitializeScript(context);
            return new Script { SourceCode = code, Context = context };
        }

        public object Execute()
        {
            throw new NotSupportedException("S# scripts are not interpreted by this stand-in");
        }

        public void Dispose()
        {
            Context = null;
        }
    }
}

namespace Scripting.SSharp.Runtime.Promotion
{
    /// <summary>
    /// An object whose fields scripts make by assigning them.
    /// </summary>
    public class Expando
    {
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public IEnumerable<string> Fields
        {
            get { return fields.Keys.ToList(); }
        }

        public object this[string name]
        {
            get { object value; return fields.TryGetValue(name, out value) ? value : null; }
            set { fields[name] = value; }
        }
    }
}
