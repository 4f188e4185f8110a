/*
 * Binds an exported native function to a managed delegate type T: LoadLibrary loads the DLL and
 * GetProcAddress looks up the export. The one-argument overload looks in the running executable
 * itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DataHubPlugin.Helpers
{
    public class FunctionLoader
    {

        [DllImport("Kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("Kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        public static T LoadFunction<T>(string dllPath, string functionName)
            where T: class
        {
            var pDll = LoadLibrary(dllPath);
            var pAddressOfFunctionToCall = GetProcAddress(pDll, functionName);

            // T must be a delegate type whose signature matches the native export. A zero handle
            // or address reaches GetDelegateForFunctionPointer unchecked.
            return Marshal.GetDelegateForFunctionPointer(pAddressOfFunctionToCall, typeof(T)) as T;
        }

        public static T LoadFunction<T>(string functionName)
            where T : class
        {
            // The path of the host process's executable file.
            var assemblyPath = Application.ExecutablePath;
            return LoadFunction<T>(assemblyPath, functionName);
        }
    }
}
