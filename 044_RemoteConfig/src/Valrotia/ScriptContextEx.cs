/*
 * Wraps a script engine context that the runtime host initializes on construction. It reads and
 * writes variables in either the current scope or the outermost one, and calls functions by name
 * or through an invokable object. An implicit conversion lets the wrapper be passed wherever the
 * engine expects a plain context.
 */
using Scripting.SSharp.Runtime;

namespace Valrotia
{
    public class ScriptContextEx
    {
        public ScriptContext InnerContext { get; private set; }
        private IScriptScope Scope { get { return InnerContext.Scope; } }

        public ScriptContextEx()
        {
            InnerContext = new ScriptContext();
            RuntimeHost.InitializeScript(InnerContext);
        }
        public IScriptScope GetGlobalScope()
        {
            var result = default(IScriptScope);
            result = Scope;
            // Follows Parent links until a scope has none, so a chain current, outer, root returns
            // root.
            while (result.Parent != null)
                result = result.Parent;
            return result;
        }


        public object GetVariable(string variableName, bool isGlobal)
        {
            var scope = (isGlobal ? GetGlobalScope() : Scope);
            return scope.GetItem(variableName, false);
        }

        public void SetVariable(string variableName, object value, bool isGlobal)
        {
            var scope = (isGlobal ? GetGlobalScope() : Scope);
            scope.SetItem(variableName,value);
        }

        /// <summary>
        /// A null wrapper converts to a null context instead of throwing.
        /// </summary>
        public static implicit operator ScriptContext(ScriptContextEx sc)
        {
            return sc?.InnerContext;
        }
        /// <summary>
        /// Returns null both when no function of that name is defined and when the function itself
        /// returns null.
        /// </summary>
        public object Invoke(string functionName, object[] args)
        {
            var function = InnerContext.GetFunctionDefinition(functionName);
            object result = null;
            if (function != null)
                result = function.Invoke(InnerContext, args);
            return result;
        }
        /// <summary>
        /// Anything that is not IInvokable, including null, yields null without a call.
        /// </summary>
        public object Invoke(object functionObject, object[] args)
        {
            var function = functionObject as IInvokable;
            object result = null;
            if (function != null)
                result = function.Invoke(InnerContext, args);
            return result;
        }
    }
}
