/*
 * Returns the assembly containing this helper, through Assembly.GetExecutingAssembly.
 */
using System.Reflection;

namespace Valrotia.DataHubWebView.Diagnostics
{
    public static class AssemblyHelper
    {
        public static Assembly GetAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }
    }
}
