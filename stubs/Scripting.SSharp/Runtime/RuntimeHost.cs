// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: the runtime host
// and its registry of the types scripts may name. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Scripting.SSharp.Runtime
{
    /// <summary>
    /// The engine's process-wide settings: the type registry, the member binder and the scope
    /// factory.
    /// </summary>
    public static class RuntimeHost
    {
        public static AssemblyManager AssemblyManager { get; set; }

        public static DefaultObjectBinding Binder { get; set; }

        public static readonly ScopeFactory ScopeFactory = new ScopeFactory();

        /// <summary>
        /// Loads and scans the assemblies of the registry, making a default registry and binder
        /// where none was set.
        /// </summary>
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
        /// Gives a new context its global scope.
        /// </summary>
        public static void InitializeScript(ScriptContext context)
        {
            if (context.Scope == null)
                context.CreateScope(new ScriptScope(null));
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
    /// The types scripts may name: by full name, by short name or alias, and by namespace. Every
    /// assembly and type passes the OnBeforeAdd hooks, which may cancel it.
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

        /// <summary>
        /// Takes the assemblies loaded in the application domain that the hooks let through.
        /// </summary>
        protected virtual void LoadAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!WorkingAssemblies.Contains(assembly) && !OnBeforeAddAssembly(assembly).Cancel)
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
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (!OnBeforeAddType(assembly, type).Cancel)
                    RegisterType(type);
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
                return;
            WorkingAssemblies.Add(assembly);
            ScanAssembly(assembly);
        }

        /// <summary>
        /// Registers the type under an alias, if the hook lets it through.
        /// </summary>
        public void AddType(string alias, Type type)
        {
            if (!OnBeforeAddType(type.Assembly, type).Cancel)
                ShortTypes[alias] = type;
        }

        protected void RegisterType(Type type)
        {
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
    /// Decides which members scripts may bind to: public ones not marked Promote(false).
    /// </summary>
    public class DefaultObjectBinding
    {
        public virtual bool CanBind(MemberInfo member)
        {
            PromoteAttribute promote = member.GetCustomAttributes(typeof(PromoteAttribute), true).Cast<PromoteAttribute>().FirstOrDefault();
            if (promote != null && !promote.Promote)
                return false;
            MethodInfo method = member as MethodInfo;
            if (method != null)
                return method.IsPublic;
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
                return property.GetAccessors().Any(a => a.IsPublic);
            FieldInfo field = member as FieldInfo;
            return field == null || field.IsPublic;
        }
    }
}
