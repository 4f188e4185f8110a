// Stand-in for Silverlight's System.Windows.Browser: the HTML page that hosts the plug-in, its
// script bridge and URL encoding. No browser page hosts the application here, so every call into
// the page's script fails as it does in Silverlight when HTML access is off.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();

        /// <summary>
        /// The page element that holds the plug-in.
        /// </summary>
        public static HtmlElement Plugin { get; } = new HtmlElement();
    }

    public class HtmlElement
    {
        /// <summary>
        /// Gives the element the browser's input focus.
        /// </summary>
        public void Focus()
        {
            throw new InvalidOperationException("No HTML page hosts this application, so its plug-in element cannot take the focus.");
        }
    }

    public class HtmlWindow
    {
        /// <summary>
        /// Calls a script function of the page.
        /// </summary>
        public object Invoke(string name, params object[] args)
        {
            throw new InvalidOperationException("No HTML page hosts this application, so its script function " + name + " cannot be called.");
        }
    }

    /// <summary>
    /// Marks a member that the page's script may call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class ScriptableMemberAttribute : Attribute
    {
    }

    public static class HttpUtility
    {
        public static string UrlEncode(string value)
        {
            return System.Net.WebUtility.UrlEncode(value);
        }

        public static string UrlDecode(string value)
        {
            return System.Net.WebUtility.UrlDecode(value);
        }
    }
}
