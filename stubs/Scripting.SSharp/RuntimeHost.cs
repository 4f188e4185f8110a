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

    /// <summary>
    /// The types scripts may name: each added by its alias, and the public types of each added
    /// assembly by their names.
    /// </summary>
    public class AssemblyManager : IAssemblyManager
    {
        private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public void AddAssembly(Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (!types.ContainsKey(type.Name))
                {
                    types.Add(type.Name, type);
                }
            }
        }

        public void AddType(string alias, Type type)
        {
            types[alias] = type;
        }

        public bool HasType(string alias)
        {
            return types.ContainsKey(alias);
        }
    }

    public static class RuntimeHost
    {
        public static IAssemblyManager AssemblyManager { get; set; }

        /// <summary>
        /// Prepares the host; without an assembly manager set before, it takes a new one.
        /// </summary>
        public static void Initialize()
        {
            if (AssemblyManager == null)
            {
                AssemblyManager = new AssemblyManager();
            }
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
        object GetItem(string id, bool throwException);

        void SetItem(string id, object value);
    }

    public class ScriptScope : IScriptScope
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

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
            if (throwException)
            {
                throw new KeyNotFoundException("Script item not found: " + id);
            }
            return null;
        }

        public void SetItem(string id, object value)
        {
            items[id] = value;
        }
    }

    public interface IScriptContext
    {
        IScriptScope Scope { get; }

        object GetItem(string id, bool throwException);

        void SetItem(string id, object value);
    }

    public class ScriptContext : IScriptContext
    {
        public IScriptScope Scope { get; } = new ScriptScope();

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
