// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: the scopes a
// run of a script pushes (local, or over an object's members), the error for an unknown name, the
// hooks of the type registry and the member binder. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Scripting.SSharp.Runtime
{
    public enum ScopeTypes
    {
        Local,
        Instance,
    }

    public class ScriptIdNotFoundException : KeyNotFoundException
    {
        public ScriptIdNotFoundException(string id) : base("Script item not found: " + id)
        {
        }
    }

    /// <summary>
    /// The scope of one run: its variables are its own and go with it.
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

    /// <summary>
    /// A scope whose names are the public properties and fields of an object: they read and write
    /// as variables.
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
            {
                return ((PropertyInfo)member).GetValue(instance, null);
            }
            if (member is FieldInfo)
            {
                return ((FieldInfo)member).GetValue(instance);
            }
            return base.GetItem(id, throwException);
        }

        public override void SetItem(string id, object value)
        {
            MemberInfo member = Member(id);
            if (member is PropertyInfo)
            {
                ((PropertyInfo)member).SetValue(instance, value, null);
            }
            else if (member is FieldInfo)
            {
                ((FieldInfo)member).SetValue(instance, value);
            }
            else
            {
                base.SetItem(id, value);
            }
        }
    }

    public class ScopeFactory
    {
        public IScriptScope Create(ScopeTypes type, IScriptScope parent, params object[] args)
        {
            if (type == ScopeTypes.Instance)
            {
                return new InstanceScope(parent, args[0]);
            }
            return new LocalScope(parent);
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
    /// Decides which members scripts may bind to: public ones not marked Promote(false).
    /// </summary>
    public class DefaultObjectBinding
    {
        public virtual bool CanBind(MemberInfo member)
        {
            PromoteAttribute promote = member.GetCustomAttributes(typeof(PromoteAttribute), true).Cast<PromoteAttribute>().FirstOrDefault();
            if (promote != null && !promote.Promote)
            {
                return false;
            }
            MethodInfo method = member as MethodInfo;
            if (method != null)
            {
                return method.IsPublic;
            }
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                return property.GetAccessors().Any(a => a.IsPublic);
            }
            FieldInfo field = member as FieldInfo;
            return field == null || field.IsPublic;
        }
    }
}
