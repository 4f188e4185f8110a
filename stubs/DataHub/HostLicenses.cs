// Stand-in for the hub program's licence functions that plugins reach through FunctionLoader
// (dh_GetCurrentContext, dh_LicenseAddString, dh_LicenseRemoveSubString, dh_LicenseAddFile,
// dh_LicenseReload; exported by native/DataHubExports.c). They keep the hub's licence file,
// config/licenses.lic. The stand-in holds no key to check a licence's signature, so reloading the
// file verifies none and its licence table (Licenses) stays as it is: empty.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Valrotia;

namespace DataHub
{
    public partial class Host
    {
        delegate IntPtr ContextFunction();
        delegate void StringFunction(IntPtr context, string text, int doReload);
        delegate void FileFunction(IntPtr context, string fileName);
        delegate void ReloadFunction(IntPtr context);

        // Kept here so that the native side's pointers to them stay valid.
        static readonly ContextFunction CurrentContextFunction = CurrentContext;
        static readonly StringFunction AddStringFunction = LicenseAddString;
        static readonly StringFunction RemoveSubStringFunction = LicenseRemoveSubString;
        static readonly FileFunction AddFileFunction = LicenseAddFile;
        static readonly ReloadFunction ReloadLicensesFunction = LicenseReload;

        /// <summary>
        /// Mono's own: from now on, calls of dll's function func go to tfunc in tdll.
        /// </summary>
        [DllImport("__Internal")]
        static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

        [DllImport("libDataHubExports.so")]
        static extern void dh_SetLicenseFunctions(ContextFunction context, StringFunction addString, StringFunction removeSubString, FileFunction addFile, ReloadFunction reload);

        GCHandle context;

        /// <summary>
        /// The hub's licence file: one licence key a line.
        /// </summary>
        public static string LicenseFile
        {
            get { return Path.Combine(Directory.GetParent(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)).FullName, "config", "licenses.lic"); }
        }

        /// <summary>
        /// Makes the licence file (empty when new) and offers the program's exports: Kernel32's
        /// LoadLibrary and GetProcAddress, which Mono would look for in itself, are taken from
        /// libDataHubExports.so beside the host.
        /// </summary>
        static void OfferLicenseFunctions()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LicenseFile));
            File.AppendAllText(LicenseFile, "");
            string exports = Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "libDataHubExports.so");
            try
            {
                dh_SetLicenseFunctions(CurrentContextFunction, AddStringFunction, RemoveSubStringFunction, AddFileFunction, ReloadLicensesFunction);
                mono_dllmap_insert(IntPtr.Zero, "i:kernel32.dll", "LoadLibrary", exports, "LoadLibrary");
                mono_dllmap_insert(IntPtr.Zero, "i:kernel32.dll", "GetProcAddress", exports, "GetProcAddress");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("DataHub: the licence functions are not offered: " + e.Message);
            }
        }

        /// <summary>
        /// The hub whose main thread calls: its plugins call the licence functions there.
        /// </summary>
        static IntPtr CurrentContext()
        {
            Host host;
            lock (Plugins)
            {
                host = Plugins.Values.Select(p => p.Host).FirstOrDefault(h => h.mainThread == Thread.CurrentThread);
            }
            if (host == null) {
                return IntPtr.Zero;
            }
            if (!host.context.IsAllocated) {
                host.context = GCHandle.Alloc(host, GCHandleType.Weak);
            }
            return GCHandle.ToIntPtr(host.context);
        }

        static Host ContextHost(IntPtr context)
        {
            return context == IntPtr.Zero ? null : GCHandle.FromIntPtr(context).Target as Host;
        }

        static void LicenseAddString(IntPtr context, string fullLicenseString, int doReload)
        {
            File.AppendAllText(LicenseFile, fullLicenseString + Environment.NewLine);
            if (doReload != 0) {
                LicenseReload(context);
            }
        }

        static void LicenseRemoveSubString(IntPtr context, string partialLicenseString, int doReload)
        {
            File.WriteAllLines(LicenseFile, File.ReadAllLines(LicenseFile).Where(line => !line.Contains(partialLicenseString)));
            if (doReload != 0) {
                LicenseReload(context);
            }
        }

        static void LicenseAddFile(IntPtr context, string fileName)
        {
            File.AppendAllLines(LicenseFile, File.ReadAllLines(fileName));
        }

        static void LicenseReload(IntPtr context)
        {
            int keys = File.ReadAllLines(LicenseFile).Count(line => line.Trim().Length > 0);
            Host host = ContextHost(context);
            host?.Print("licence file reloaded: " + keys + " key(s), none verified; keys held: " + host.Licenses.Keys.Count, true);
        }
    }
}
