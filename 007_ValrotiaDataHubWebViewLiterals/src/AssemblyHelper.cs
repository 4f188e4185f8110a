/*
 * Returns the library's own assembly, since GetExecutingAssembly resolves to where this method's
 * code lives.
 */
using System.Reflection;

namespace Valrotia.DataHubWebView.Literals {
    public static class AssemblyHelper {
        public static Assembly GetAssembly() {
            return Assembly.GetExecutingAssembly();
        }
    }
}
