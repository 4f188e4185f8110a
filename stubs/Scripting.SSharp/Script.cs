// Stand-in for the S# script engine (Scripting.SSharp): a compiled script and its context. S# is
// not served: running a script runs its statements in order (ScriptRun.cs), the expressions
// evaluated by DynamicExpresso, and gives the last one's value. Statements other than expressions,
// var, assignments, blocks, if, try/catch and throw (for, foreach, while, function...) have no form
// here: a script that holds one fails, naming it.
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

        Step steps;

        /// <summary>
        /// Runs the script in its context; the context's Result is the value of the last statement.
        /// </summary>
        public object Execute()
        {
            if (steps == null)
            {
                steps = ScriptRun.Parse(Code);
            }
            Context.Result = steps((ScriptContext)Context);
            return Context.Result;
        }

        public void Dispose()
        {
            Context = null;
        }
    }
}
