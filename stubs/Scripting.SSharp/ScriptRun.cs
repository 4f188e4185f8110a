// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: the run of a
// script's text. S# is not here; the served DynamicExpresso evaluates each expression. The text is
// a sequence of statements: expressions separated by ';', 'var x = e', 'x = e' (and 'x += e'...),
// blocks, 'if (c) s else s', 'try { } catch (x) { }' and 'throw e' (the forms ScriptExpression and
// SSharpAspProcessor produce). Other statements (for, foreach, while, function...) have no form
// here: such a script fails with a message naming the statement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using DynamicExpresso;
using Scripting.SSharp.Runtime;

namespace Scripting.SSharp
{
    /// <summary>
    /// A function given with SetFunction, as scripts call it.
    /// </summary>
    public delegate object ScriptFunction(params object[] args);

    internal delegate object Step(ScriptContext context);

    /// <summary>
    /// Parses the statements of a script into steps; a step evaluates its expressions when run, with
    /// the names the context's scopes, its functions and the runtime host's types give.
    /// </summary>
    internal class ScriptRun
    {
        static readonly string[] NoForm = { "for", "foreach", "while", "do", "switch", "function", "return", "break", "continue", "using", "lock", "goto" };
        static readonly Regex Assignment = new Regex(@"^([A-Za-z_]\w*)\s*([-+*/%]?)=(?![=>])(.*)$", RegexOptions.Singleline);

        readonly string code;
        int pos;

        ScriptRun(string code)
        {
            this.code = code;
        }

        /// <summary>
        /// The whole script as one step, which returns the value of the last statement run.
        /// </summary>
        public static Step Parse(string code)
        {
            ScriptRun run = new ScriptRun(code);
            return Sequence(run.Statements(false));
        }

        static Step Sequence(List<Step> steps)
        {
            return context => {
                object result = null;
                foreach (Step step in steps)
                {
                    result = step(context);
                }
                return result;
            };
        }

        Exception Syntax(string message)
        {
            return new FormatException(message + " (at " + pos + ")");
        }

        List<Step> Statements(bool inBlock)
        {
            List<Step> steps = new List<Step>();
            for (SkipSpace(); pos < code.Length || inBlock; SkipSpace())
            {
                if (pos >= code.Length)
                {
                    throw Syntax("'}' expected");
                }
                if (code[pos] == '}')
                {
                    if (!inBlock)
                    {
                        throw Syntax("'}' without '{'");
                    }
                    pos++;
                    break;
                }
                if (code[pos] == ';')
                {
                    pos++;
                    continue;
                }
                steps.Add(Statement());
            }
            return steps;
        }

        Step Statement()
        {
            SkipSpace();
            if (pos >= code.Length)
            {
                throw Syntax("statement expected");
            }
            if (code[pos] == '{')
            {
                return Block();
            }
            int start = pos;
            string word = Word();
            switch (word)
            {
                case "try":
                    Step body = Block();
                    if (Word() != "catch")
                    {
                        throw Syntax("'catch' expected");
                    }
                    string id = Parenthesized().Trim();
                    Step handler = Block();
                    return context => Try(context, body, id, handler);
                case "if":
                    string condition = Parenthesized();
                    Step then = Statement(), otherwise = null;
                    int end = pos;
                    if (Word() == "else")
                    {
                        otherwise = Statement();
                    }
                    else
                    {
                        pos = end;
                    }
                    return context => true.Equals(Eval(context, condition)) ? then(context) : otherwise?.Invoke(context);
                case "throw":
                    string thrown = ExpressionText();
                    return context => {
                        object value = Eval(context, thrown);
                        throw value as Exception ?? new Exception(Convert.ToString(value));
                    };
                case "var":
                    Match declaration = Assignment.Match(ExpressionText());
                    if (!declaration.Success || declaration.Groups[2].Length > 0)
                    {
                        throw Syntax("'var name = value' expected");
                    }
                    return context => Declare(context, declaration.Groups[1].Value, Eval(context, declaration.Groups[3].Value));
            }
            if (NoForm.Contains(word))
            {
                throw new NotSupportedException("The S# stand-in has no form for the statement '" + word + "'");
            }
            pos = start;
            string text = ExpressionText();
            Match assignment = Assignment.Match(text);
            if (assignment.Success)
            {
                string name = assignment.Groups[1].Value, op = assignment.Groups[2].Value;
                string value = op.Length == 0 ? assignment.Groups[3].Value : name + " " + op + " (" + assignment.Groups[3].Value + ")";
                return context => {
                    object result = Eval(context, value);
                    context.Scope.SetItem(name, result);
                    return result;
                };
            }
            return context => Eval(context, text);
        }

        static object Declare(ScriptContext context, string name, object value)
        {
            LocalScope local = context.Scope as LocalScope;
            if (local != null)
            {
                local.CreateVariable(name, value);
            }
            else
            {
                context.Scope.SetItem(name, value);
            }
            return value;
        }

        static object Try(ScriptContext context, Step body, string id, Step handler)
        {
            try
            {
                return body(context);
            }
            catch (Exception e)
            {
                LocalScope scope = (LocalScope)context.CreateScope(RuntimeHost.ScopeFactory.Create(ScopeTypes.Local, context.Scope));
                scope.CreateVariable(id, e);
                try
                {
                    return handler(context);
                }
                finally
                {
                    context.RemoveLocalScope();
                }
            }
        }

        /// <summary>
        /// Evaluates one expression; each name it uses is a variable or function of the context's
        /// scopes or a type of the runtime host, else the run fails naming it.
        /// </summary>
        static object Eval(ScriptContext context, string text)
        {
            Interpreter interpreter = new Interpreter(InterpreterOptions.PrimitiveTypes | InterpreterOptions.SystemKeywords | InterpreterOptions.LateBindObject);
            if (RuntimeHost.Binder != null)
            {
                interpreter.Visitors.Add(new BinderCheck());
            }
            foreach (string id in interpreter.DetectIdentifiers(text).UnknownIdentifiers)
            {
                object value;
                try
                {
                    value = context.Scope.GetItem(id, true);
                }
                catch (ScriptIdNotFoundException)
                {
                    Type type = RuntimeHost.GetType(id);
                    if (type == null)
                    {
                        throw;
                    }
                    interpreter.Reference(type, id);
                    continue;
                }
                IInvokable function = value as IInvokable;
                if (function != null)
                {
                    interpreter.SetFunction(id, (ScriptFunction)(args => function.Invoke(context, args)));
                }
                else
                {
                    interpreter.SetVariable(id, value);
                }
            }
            return interpreter.Eval(text);
        }

        /// <summary>
        /// Refuses the members that the runtime host's binder does not let scripts bind to.
        /// </summary>
        class BinderCheck : ExpressionVisitor
        {
            static Exception Refused(MemberInfo member)
            {
                return new MemberAccessException("Scripts may not use " + member.DeclaringType.Name + "." + member.Name);
            }

            protected override Expression VisitMember(MemberExpression node)
            {
                if (!RuntimeHost.Binder.CanBind(node.Member))
                {
                    throw Refused(node.Member);
                }
                return base.VisitMember(node);
            }

            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                if (!RuntimeHost.Binder.CanBind(node.Method))
                {
                    throw Refused(node.Method);
                }
                return base.VisitMethodCall(node);
            }
        }

        void SkipSpace()
        {
            while (pos < code.Length)
            {
                if (char.IsWhiteSpace(code[pos]))
                {
                    pos++;
                }
                else if (string.CompareOrdinal(code, pos, "//", 0, 2) == 0)
                {
                    int eol = code.IndexOf('\n', pos);
                    pos = eol < 0 ? code.Length : eol + 1;
                }
                else if (string.CompareOrdinal(code, pos, "/*", 0, 2) == 0)
                {
                    int close = code.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                    pos = close < 0 ? code.Length : close + 2;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The identifier at the position (past spaces), or "" when none stands there.
        /// </summary>
        string Word()
        {
            SkipSpace();
            int start = pos;
            while (pos < code.Length && (char.IsLetterOrDigit(code[pos]) || code[pos] == '_') && (pos > start || !char.IsDigit(code[pos])))
            {
                pos++;
            }
            return code.Substring(start, pos - start);
        }

        Step Block()
        {
            SkipSpace();
            if (pos >= code.Length || code[pos] != '{')
            {
                throw Syntax("'{' expected");
            }
            pos++;
            return Sequence(Statements(true));
        }

        /// <summary>
        /// The text between '(' and its ')'.
        /// </summary>
        string Parenthesized()
        {
            SkipSpace();
            if (pos >= code.Length || code[pos] != '(')
            {
                throw Syntax("'(' expected");
            }
            int start = ++pos;
            Scan(true);
            return code.Substring(start, pos++ - start);
        }

        /// <summary>
        /// The text of an expression: up to a ';' outside brackets and string literals (which it
        /// takes), or up to the '}' that closes the block around it.
        /// </summary>
        string ExpressionText()
        {
            int start = pos;
            Scan(false);
            string text = code.Substring(start, pos - start).Trim();
            if (pos < code.Length && code[pos] == ';')
            {
                pos++;
            }
            if (text.Length == 0)
            {
                throw Syntax("expression expected");
            }
            return text;
        }

        /// <summary>
        /// Moves to the ')' that closes the text (closing), or to the ';' or '}' that ends it.
        /// </summary>
        void Scan(bool closing)
        {
            int depth = 0;
            for (; pos < code.Length; pos++)
            {
                char c = code[pos];
                if (c == '"' || c == '\'')
                {
                    for (pos++; pos < code.Length && code[pos] != c; pos++)
                    {
                        if (code[pos] == '\\')
                        {
                            pos++;
                        }
                    }
                }
                else if (c == '(' || c == '[' || c == '{')
                {
                    depth++;
                }
                else if (depth == 0 && (closing ? c == ')' : c == ';' || c == '}'))
                {
                    return;
                }
                else if (c == ')' || c == ']' || c == '}')
                {
                    depth--;
                }
            }
            if (closing)
            {
                throw Syntax("')' expected");
            }
        }
    }
}
