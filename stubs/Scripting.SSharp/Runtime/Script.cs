// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: a compiled
// script. This stand-in does not interpret S#: compiling keeps the text, running it is refused.
using System;

namespace Scripting.SSharp.Runtime
{
    public class Script : IDisposable
    {
        Script(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }

        /// <summary>
        /// The context the script runs in.
        /// </summary>
        public IScriptContext Context { get; set; }

        /// <summary>
        /// Keeps the text with a new context of its own.
        /// </summary>
        public static Script Compile(string code)
        {
            ScriptContext context = new ScriptContext();
            RuntimeHost.InitializeScript(context);
            return new Script(code) { Context = context };
        }

        /// <summary>
        /// Running S# needs the interpreter, which this stand-in does not have.
        /// </summary>
        public object Execute()
        {
            throw new NotSupportedException("S# scripts are not interpreted here: " + Code);
        }

        public void Dispose()
        {
            Context = null;
        }
    }
}
