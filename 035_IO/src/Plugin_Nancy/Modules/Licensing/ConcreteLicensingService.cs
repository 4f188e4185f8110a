/*
 * Lets a web client read and replace the installed license keys by forwarding changes to native
 * license functions. The constructor takes the configuration directory from the current server
 * thread and binds five native entry points into static delegates. SetConfiguration compares the
 * submitted keys with those from GetConfiguration, removes stale and resubmitted keys, adds the
 * valid new ones, stores two display options in the current user's registry and asks the native
 * side to reload. The remove, add and reload calls go through RunInMainlineSync with one context
 * handle fetched per request.
 */
namespace Plugin_Nancy.Modules.Licensing
{
    using System.IO;

    using IO.Swagger.config.Models;
    using IO.Swagger.config.Modules;

    using Microsoft.Win32;

    using Nancy;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System;

    public class ConcreteLicensingService : LicensingService
    {
        private readonly string ConfigFileName;
        /// <summary>
        /// Captured from the plugin instance of the constructing thread and kept, so later requests
        /// reuse this directory.
        /// </summary>
        private readonly string ConfigDir;

        // Since NancyThread.Current.PluginClassInstance is server-context-specific, 
        // and the constructor of the service is called within the server context, we're OK:
        public ConcreteLicensingService()
        {
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            ConfigFileName = Path.Combine(ConfigDir, "licenses.lic");

            // The targets are static fields, so each construction rebinds them for all instances
            // of the class.
            dh_GetCurrentContext = FunctionLoader.LoadFunction<dh_GetCurrentContextDelegate>("dh_GetCurrentContext");
            dh_LicenseAddString = FunctionLoader.LoadFunction<dh_LicenseAddStringDelegate>("dh_LicenseAddString");
            dh_LicenseRemoveSubString = FunctionLoader.LoadFunction<dh_LicenseRemoveSubStringDelegate>("dh_LicenseRemoveSubString");
            dh_LicenseAddFile = FunctionLoader.LoadFunction<dh_LicenseAddFileDelegate>("dh_LicenseAddFile");
            dh_LicenseReload = FunctionLoader.LoadFunction<dh_LicenseReloadDelegate>("dh_LicenseReload");
        }

        public LicensingConfiguration GetConfiguration(NancyContext context)
        {
            // The check's return value is discarded; keys and options come from
            // LicensingHelper.DefaultLicensingConfiguration.
            LicensingHelper.DoesConfigIncludeValidLicenseForModule("CORE", true);

            return LicensingHelper.DefaultLicensingConfiguration;
        }

        public ApiResponse SetConfiguration(NancyContext context, LicensingConfiguration body)
        {
            var currentLicenseFileStrings = LicensingHelper.ReadLicenseLines(ConfigFileName).ToList();

            var oldConfiguration = this.GetConfiguration(context);

            // Only submitted keys whose GetHash result is non-empty count as new; the others are
            // never added.
            var newKeys = body.LicenseInfo.Keys.Where(k => !string.IsNullOrEmpty(LicensingHelper.GetHash(k))).ToList();

            var keysToAdd = newKeys;

            // Removal covers installed keys missing from the body, compared with
            // UiLicenseComparer, plus every new key, so a key is cleared before it is added again.
            // Example: installed {A, B}, submitted {B, C}, both hashable: A, B and C are removed,
            // then B and C are added.
            var keysToRemove = oldConfiguration.LicenseInfo.Keys.Except(body.LicenseInfo.Keys, new UiLicenseComparer()).ToList();
            keysToRemove.AddRange(newKeys);

            // Fetched once and captured by the lambdas below so every later native call in this
            // request uses the same handle.
            var context2 = dh_GetCurrentContext();

            foreach (var key in keysToRemove)
            {
                // The native call gets only the "Product:Licnum" fragment, not the full key text,
                // and 0 for doReload so reloading waits for the single call at the end.
                var pattern = key.Product + ":" + key.Licnum;

                NancyThread.Current.PluginClassInstance.RunInMainlineSync(() => dh_LicenseRemoveSubString(context2, pattern, 0));
            }

            foreach (var uiKey in keysToAdd)
            {
                if (!string.IsNullOrEmpty(LicensingHelper.GetHash(uiKey)))
                {
                    NancyThread.Current.PluginClassInstance.RunInMainlineSync(() => dh_LicenseAddString(context2, uiKey.Key, 0));
                }
            }

            var registryLoader = new RegistryLoader();

            // A null option leaves the stored registry value as it is.
            if (body.HideUnlicensedComponents != null) registryLoader.WriteBool(Registry.CurrentUser, "HideUnavailableFeatures", body.HideUnlicensedComponents);
            if (body.ShowUnusedLicenses != null) registryLoader.WriteBool(Registry.CurrentUser, "ShowInvalidLicenses", body.ShowUnusedLicenses);

            // Since new keys feed both lists, a non-empty keysToAdd always means keysToRemove is
            // non-empty too.
            if (keysToRemove.Count > 0 || keysToAdd.Count > 0)
            {
                NancyThread.Current.PluginClassInstance.RunInMainlineSync(() => dh_LicenseReload(context2));
            }

            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }

        private static dh_GetCurrentContextDelegate dh_GetCurrentContext;
        private static dh_LicenseAddStringDelegate dh_LicenseAddString;
        private static dh_LicenseRemoveSubStringDelegate dh_LicenseRemoveSubString;
        private static dh_LicenseAddFileDelegate dh_LicenseAddFile;
        private static dh_LicenseReloadDelegate dh_LicenseReload;

        /// <summary>
        /// String arguments are marshalled as UTF-16 LPWStr; every call in this class passes 0 for
        /// doReload.
        /// </summary>
        private delegate System.IntPtr dh_GetCurrentContextDelegate();
        private delegate void dh_LicenseAddFileDelegate(System.IntPtr context, [MarshalAs(UnmanagedType.LPWStr)] string fileName);
        private delegate void dh_LicenseAddStringDelegate(System.IntPtr context, [MarshalAs(UnmanagedType.LPWStr)] string fullLicenseString, int doReload);
        private delegate void dh_LicenseReloadDelegate(System.IntPtr context);
        private delegate void dh_LicenseRemoveSubStringDelegate(System.IntPtr context, [MarshalAs(UnmanagedType.LPWStr)] string partialLicenseString, int doReload);
    }

    /// <summary>
    /// Two keys are equal when Count, Expiry, Expirydmy, Licnum, Policy and Product all match; the
    /// Key text is not compared.
    /// </summary>
    class UiLicenseComparer : IEqualityComparer<UiLicenseKey>
    {
        public bool Equals(UiLicenseKey x, UiLicenseKey y)
        {
            return x.Count == y.Count && x.Expiry == y.Expiry && x.Expirydmy == y.Expirydmy && x.Licnum == y.Licnum && x.Policy == y.Policy && x.Product == y.Product;
        }

        /// <summary>
        /// Reads only the fields Equals compares, so equal keys always hash alike, which Except
        /// relies on.
        /// </summary>
        public int GetHashCode(UiLicenseKey obj)
        {
            return obj.Count.GetHashCode() | obj.Expiry?.GetHashCode() ?? 0 | obj.Expirydmy?.GetHashCode() ?? 0 | obj.Licnum?.GetHashCode() ?? 0 | obj.Policy.GetHashCode() | obj.Product?.GetHashCode() ?? 0;
        }
    }
}
