/*
 * Turns a named export of a native module into a managed delegate of type T. LoadLibrary maps the
 * module, GetProcAddress finds the export's address, and Marshal.GetDelegateForFunctionPointer
 * wraps that address in T.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Plugin_Nancy.Modules
{
    class FunctionLoader
    {
        // Import LoadLibrary function
        [DllImport("Kernel32.dll")]
        private static extern IntPtr LoadLibrary(String path);

        // Import GetProcAddress function
        [DllImport("Kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, String procName);

        public static T LoadFunction<T>(string dllPath, string functionName) where T : class {
            var hModule = LoadLibrary(dllPath);
            var functionAddress = GetProcAddress(hModule, functionName);
            return Marshal.GetDelegateForFunctionPointer(functionAddress, typeof(T)) as T;
        }

        /// <summary>
        /// Searches the running executable itself, using the path that Windows Forms reports for
        /// it, instead of a separate DLL.
        /// </summary>
        public static T LoadFunction<T>(string functionName) where T : class {
            return LoadFunction<T>( System.Windows.Forms.Application.ExecutablePath, functionName);
        }
    }
}
