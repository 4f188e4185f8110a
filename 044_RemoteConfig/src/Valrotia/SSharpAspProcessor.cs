/*
 * Turns ASP-style templates into S# script text and either runs it or compiles it for reuse.
 * SSharpProcess scans the body for tagged blocks. Literal text between blocks becomes
 * v__output.Append calls, blocks starting with "=" become appended expressions, and other blocks
 * are copied as raw code. The public entry points wrap that text between an intro that declares
 * v__output and opens a try, and an outro that ends with v__output.ToString(). SSharpAspProcess
 * evaluates the text at once. SSharpAspParse returns a compiled ScriptExpression that the
 * expression overload of SSharpAspProcess can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Scripting.SSharp.Runtime;

namespace Valrotia
{
	public class SSharpAspProcessor
	{
		/// <summary>
		/// Group 1 is the opener, either % or @, which must close the block via \1; group 2 is an
		/// optional "="; group 3 is the lazy body, at least one character, whose last character is
		/// not a backslash, so a backslash before the closer keeps the block open; Singleline lets
		/// bodies span lines.
		/// </summary>
		private Regex ExpressionRegex = new Regex(@"<([%@])(=?)(.*?[^\\])\1>", RegexOptions.Singleline | RegexOptions.CultureInvariant);

		/// <summary>
		/// Appends to the given builder and returns the whole builder text, including any intro
		/// already written.
		/// </summary>
		public string SSharpProcess(string body, StringBuilder output)
		{
			MatchCollection ms = ExpressionRegex.Matches(body);
			string s;
			int pos = 0;
			if (ms.Count > 0)
			{
				foreach (Match m in ms)
				{
					bool expr = m.Groups[2].Value == "=";
					// Example: body "ab<%=x%>c" emits "ab" as a literal, pos becomes 2, then x as
					// an expression, pos becomes 2 + 6 = 8, and the tail "c" is emitted last.
					if (m.Index > pos)
					{
						s = body.Substring(pos, m.Index - pos);
						// Escaped in quoted form so the literal text becomes a script string
						// literal.
						output.AppendFormat("v__output.Append({0});\n", Valrotia.DataHubAPI.LispString.EscapedString(s, true));
						pos = m.Index;
					}
					string expression = m.Groups[3].Value;
					if (expr)
					{
						output.AppendFormat("v__output.Append({0});\n", expression);
					}
					else
						output.Append(expression);

					pos = pos + m.Value.Length;
				}
			}
			if (pos < body.Length)
			{
				s = body.Substring(pos, body.Length - pos);
				output.AppendFormat("v__output.Append({0});", Valrotia.DataHubAPI.LispString.EscapedString(s, true));
			}
			return output.ToString();
		}

		private void PutSSharpIntro(StringBuilder output, string nameSpace, string className)
		{
			// Every template script writes into v__output, which the literal and "=" blocks append
			// to.
			output.Append("var v__output = new StringBuilder();\n");
			output.Append("try {\n");
		}

		private void PutSSharpOutro(StringBuilder output, string className)
		{
			output.Append("} catch (v__ex_) {");
			output.Append("    v__output.Append(v__ex_.Message);");
			output.Append("    if (v__ex_.InnerException != null) v__output.Append(v__ex_.InnerException.Message);");
			// The message is appended and the exception is then rethrown, so callers see the
			// failure as an error rather than as output.
			output.Append("    throw(v__ex_);");
			output.Append("}\n");
			// Left as the final statement so that it becomes the script's result.
			output.Append("v__output.ToString();\n");
		}

		/// <summary>
		/// Returns the script's string result, or the error text, which is then also placed in
		/// errorMessage; errorMessage stays null on success, and a non-string result gives null.
		/// </summary>
		private string SSharpEval(ScriptEnvironment env, ScriptExpression expr, IEnumerable<ScriptVariable> variables, out string errorMessage)
		{
			string s;
			errorMessage = null;
			try
			{
				// Variables go into the context's current scope before Execute pushes its own
				// local scope.
				if (variables != null)
					expr.SetLocalVariables(variables);
				expr.Execute(new List<ScriptVariable>());

				// ScriptExpression.Evaluate also stores runtime failures in CompileException, so
				// this check reports both compile and runtime errors.
				if (expr.CompileException != null)
					s = errorMessage = expr.CompileException.Message;
				else
					s = expr.Result as string;
			}
			catch (Exception ex)
			{
				s = ex.Message;
				if (ex.InnerException != null)
					s = s + "\n" + ex.InnerException.Message;
				errorMessage = s;
			}

			return s;
		}

		private string SSharpEval(ScriptEnvironment env, string code, IEnumerable<ScriptVariable> variables, out string errorMessage)
		{
			string s;
			try
			{
				// A fresh expression compiles and runs the given code once; its text is set before
				// evaluation.
				ScriptExpression expr = new ScriptExpression(env);
				expr.ScriptText = code;
				s = SSharpEval(env, expr, variables, out errorMessage);
			}
			catch (Exception ex)
			{
				s = ex.Message;
				if (ex.InnerException != null)
					s = s + "\n" + ex.InnerException.Message;
				errorMessage = s;
			}

			return s;
		}

		public string SSharpAspProcess(ScriptEnvironment env, string body, IEnumerable<ScriptVariable> variables, out string errorMessage)
		{
			string nameSpace = "ASP_Test";
			string className = "ASP_Test_Class";

			StringBuilder output = new StringBuilder();
			PutSSharpIntro(output, nameSpace, className);
			SSharpProcess(body, output);
			PutSSharpOutro(output, className);

			// Runs the wrapped template immediately and returns the rendered text or the error
			// text.
			return SSharpEval(env, output.ToString(), variables, out errorMessage);
		}

		public string SSharpAspProcess(ScriptEnvironment env, ScriptExpression expr, IEnumerable<ScriptVariable> variables, out string errorMessage)
		{
			return SSharpEval(env, expr, variables, out errorMessage);
		}

		/// <summary>
		/// Builds the same wrapped script as SSharpAspProcess but only compiles it; it returns null
		/// with errorMessage set on failure, otherwise the compiled expression for the caller to
		/// run and dispose.
		/// </summary>
		public ScriptExpression SSharpAspParse(ScriptEnvironment env, string body, out string errorMessage)
		{
			string nameSpace = "ASP_Test";
			string className = "ASP_Test_Class";

			StringBuilder output = new StringBuilder();
			PutSSharpIntro(output, nameSpace, className);
			SSharpProcess(body, output);
			PutSSharpOutro(output, className);

			errorMessage = null;
			ScriptExpression result = null;
			try
			{
				result = new ScriptExpression(env);
				result.ScriptText = output.ToString();
				result.Compile();
				// Compile reports errors through CompileException rather than throwing, so both
				// paths are checked.
				if (result.CompileException != null)
				{
					errorMessage = result.CompileException.Message;
					result.Dispose();
					result = null;
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				if (ex.InnerException != null)
					errorMessage = errorMessage + "\n" + ex.InnerException.Message;
				if (result != null)
					result.Dispose();
				result = null;
			}

			return result;
		}
	}
}
