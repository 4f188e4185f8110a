using System;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A mistake in the way a script calls the WebView's script functions (missing or wrong
    /// arguments, an unsupported use), reported to the script's author.
    /// </summary>
    public class ScriptHelperUserException : Exception
    {
        public ScriptHelperUserException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ScriptHelperUserException(string message) : base(message)
        {
        }
    }
}
