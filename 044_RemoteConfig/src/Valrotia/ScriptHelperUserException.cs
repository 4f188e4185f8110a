/*
 * Marks errors meant for script users; ScriptExpression.Evaluate reports them with their own
 * message, even when they are wrapped one level deep.
 */
using System;

namespace Valrotia
{
	public class ScriptHelperUserException: Exception
	{
		public ScriptHelperUserException(): base() { }
		public ScriptHelperUserException(string message): base(message) { }
		public ScriptHelperUserException(string message, Exception innerException) : base(message, innerException) { }
	}
}
