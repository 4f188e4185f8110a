// Stand-in for the S# script engine (Scripting.SSharp): a compiled script and its context. This
// stand-in has no interpreter, so running a script reports that it cannot.
using System;
using Scripting.SSharp.Runtime;

namespace Scripting.SSharp
{
    public class Script : IDisposable
    {
        public string Code { get; private set; }

        public IScriptContext Context { get; set; }

        /// <summary>
        /// Takes the script text with a new context.
        /// </summary>
        public static Script Compile(string code)
        {
            if (code == null)
            {
                throw new ArgumentNullException("code");
            }
            return new Script { Code = code, Context = new ScriptContext() };
        }

        public object Execute()
        {
            throw new NotSupportedException("The S# stand-in does not interpret scripts.");
        }

        public void Dispose()
        {
            Context = null;
        }
    }
}
