/*
 * Looks up license types and DLL names for an extension name or a module name. All four methods
 * follow the same pattern. Null or empty input returns null. Otherwise each call requests license
 * code information for the current environment, using the main thread's cloud configuration flag
 * and whether the app is Azure managed, and passes the name to the matching lookup.
 */
using System.Collections.Generic;

namespace Plugin_Nancy.Modules
{
   internal class PluginHelper
   {

      internal static IEnumerable<string> GetLicenseTypesFromExtensionName(string extensionName)
      {
         if (string.IsNullOrEmpty(extensionName))
         {
            return null;
         }

         // The environment flags are read again on every call, so results follow the current cloud
         // and Azure settings. The third argument is always false.
         var licenseInfo = Valrotia.LicenseCodeInfo.GetLicenseCodeInfo(Valrotia.PluginClass.m_MainThread.IsCloudConfiguration, Valrotia.AzureDetector.IsAzureManagedApp, false);
         return licenseInfo.GetLicenseTypeFromExtensionName(extensionName);
      }

      internal static IEnumerable<string> GetLicenseTypesFromModuleName(string moduleName)
      {
         if (string.IsNullOrEmpty(moduleName))
         {
            return null;
         }

         var licenseInfo = Valrotia.LicenseCodeInfo.GetLicenseCodeInfo(Valrotia.PluginClass.m_MainThread.IsCloudConfiguration, Valrotia.AzureDetector.IsAzureManagedApp, false);
         return licenseInfo.GetLicenseTypeFromModuleName(moduleName);
      }

      internal static IEnumerable<string> GetDllNamesFromExtensionName(string extensionName)
      {
         if (string.IsNullOrEmpty(extensionName))
         {
            return null;
         }

         var licenseInfo = Valrotia.LicenseCodeInfo.GetLicenseCodeInfo(Valrotia.PluginClass.m_MainThread.IsCloudConfiguration, Valrotia.AzureDetector.IsAzureManagedApp, false);
         return licenseInfo.GetDllNamesFromExtensionName(extensionName);
      }

      internal static IEnumerable<string> GetDllNamesFromModuleName(string moduleName)
      {
         if (string.IsNullOrEmpty(moduleName))
         {
            return null;
         }

         var licenseInfo = Valrotia.LicenseCodeInfo.GetLicenseCodeInfo(Valrotia.PluginClass.m_MainThread.IsCloudConfiguration, Valrotia.AzureDetector.IsAzureManagedApp, false);
         return licenseInfo.GetDllNamesFromModuleName(moduleName);
      }

   }
}
