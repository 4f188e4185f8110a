using System.Diagnostics;
using System.Reflection;

namespace Valrotia.DataHub.Security.Helpers
{
    /// <summary>
    /// Debugging/trace standard helpers that reveal the calling class and method names from the stack.
    /// It is assumed these helpers are unlikely to have a high impact on performance as likely will only call these methods while
    /// Debugging all/most components.
    /// </summary>
    public static class Diagnostics
    {
        #region Static Fields

        public static bool IsDebugBuild = false;

        #endregion // Static Fields

        #region Static Methods

        /// <summary>
        /// Emit the declaring class name of the current method from within another method.
        /// </summary>
        /// <param name="stackFrame">Emit name of the calling method or method indicated by 1 = perent calling method.</param>
        /// <returns></returns>
        public static string GetClassName(int stackFrame = 1)
        {
            // Frame 0 is this helper, so the default of 1 names the direct caller. Inlined methods
            // may not appear as frames, and too large an index makes GetFrame return null, which
            // then throws.
            return new StackTrace().GetFrame(stackFrame).GetMethod().DeclaringType.Name;
        }

        /// <summary>
        /// Emit the current method name from within another method.
        /// </summary>
        /// <param name="stackFrame">Emit name of the calling method or method indicated by 1 = perent calling method.</param>
        /// <returns></returns>
        public static string GetMethodName(int stackFrame = 1)
        {
            // Uses the same frame numbering as GetClassName. The name of a compiler-generated
            // method, such as a lambda or iterator body, is returned as it stands.
            return new StackTrace().GetFrame(stackFrame).GetMethod().Name;
        }

        /// <summary>
        /// Emit the current method name and declaring class name from within another method.
        /// </summary>
        /// <param name="stackFrame">Emit name of the calling method or method indicated by 1 = perent calling method.</param>
        /// <returns></returns>
        public static string GetClassNameDotMethodName(int stackFrame = 1)
        {
            // Walking the stack costs a full StackTrace capture on every call, so keep these
            // helpers off hot paths.
            MethodBase method = new StackTrace().GetFrame(stackFrame).GetMethod();
            return method.DeclaringType.Name + "." + method.Name;
        }

        #endregion
    }
}
