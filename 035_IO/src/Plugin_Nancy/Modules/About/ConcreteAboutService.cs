/*
 * Builds the About information for a Nancy request from plugin identity fields, named settings,
 * the MachineGuid registry value, icon and bitmap files encoded as base64, and the owner of the
 * current process, then hands them all to the AboutConfiguration builder. Failed lookups fall back
 * quietly: settings to their defaults, files to an empty string, and registry or owner lookups to
 * null.
 */
using System;

using Nancy;
using Nancy.ModelBinding;
using Nancy.Security;


using System.IO;
using System.Diagnostics;
using System.Management;

using Microsoft.Win32;

namespace Plugin_Nancy.Modules.About
{
    public class ConcreteAboutService : IO.Swagger.config.Modules.AboutService
    {

        public ConcreteAboutService()
        {
        }

        /// <summary>
        /// Reads one value under HKEY_LOCAL_MACHINE in the given registry view and returns it as a
        /// string, or null when the key or value is absent or any exception is thrown.
        /// </summary>
        private string GetRegistryString(RegistryView registryView, string subkeyName, string valueName)
        {
            string text = null;

            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
                if (baseKey != null)
                {
                    RegistryKey subKey = baseKey.OpenSubKey(subkeyName);
                    text = subKey?.GetValue(valueName)?.ToString();
                    subKey?.Close();
                }
                baseKey?.Close();
            }
            catch
            {
            }

            return text;
        }

        /// <summary>
        /// Reads everything from NancyThread.Current on each call, so the result reflects the
        /// settings at the time of the request.
        /// </summary>
        public IO.Swagger.config.Models.AboutConfiguration
            GetConfiguration(NancyContext context)
        {
            string vendor = NancyThread.Current.PluginClassInstance.m_Publisher;
            string productName = NancyThread.Current.PluginClassInstance.m_ProductName;
            string version = NancyThread.Current.Version;

            string productUrl = this.GetSetting("ProductUrl", "");
            string partnerUrl = this.GetSetting("PartnerUrl", "");
            string productEmail = this.GetSetting("SalesEmail", "");

            // Settings store line breaks as the literal text "&#x0a;", so each one becomes a real
            // newline. GetSetting falls back to the empty default, so these strings are never null
            // here.
            var freeString = this.GetSetting("About.FreeSoftware", "")?.Replace("&#x0a;", "\n");
            var copyrightString = this.GetSetting("About.Copyright", "")?.Replace("&#x0a;", "\n");
            var trademarkString1 = this.GetSetting("About.Trademark1", "")?.Replace("&#x0a;", "\n");
            var trademarkString2 = this.GetSetting("About.Trademark2", "")?.Replace("&#x0a;", "\n");
            var patentString = this.GetSetting("About.Patents", "")?.Replace("&#x0a;", "\n");
            var helpUrl = this.GetSetting("HelpUrl", "")?.Replace("&#x0a;", "\n");

            string subKeyString = @"Software\Microsoft\Cryptography";
            string findMeString = "MachineGuid";

            // Tries the 64-bit registry view first and falls back to the 32-bit view only when
            // that gives null or empty, so the guid is found in whichever view holds it.
            var guid = GetRegistryString(RegistryView.Registry64, subKeyString, findMeString);

            if (string.IsNullOrEmpty(guid))
            {
                guid = GetRegistryString(RegistryView.Registry32, subKeyString, findMeString);
            }

            bool isAService = NancyThread.Current.IsService;
            bool isAzure = NancyThread.Current.IsCloudConfiguration;
            // An unset or empty demo_mode setting becomes the text False before conversion.
            bool isDemo = (bool) ConcreteHelper.ToBool(this.GetSetting("demo_mode", "False"));
            var hostType = NancyThread.Current.HostType;
                                    
            var iconFile = this.GetSetting("IconFile", "");
            // An empty IconFile setting or an unreadable file gives an empty string, not null.
            var iconString = this.ReadBase64FileContents(iconFile);

            var bitmapFile = this.GetSetting("PublisherBitmapFile", "");
            var bitmapString = this.ReadBase64FileContents(bitmapFile);

            // ProcessOwner and InstanceGuid may be null here; the settings-based strings are not,
            // since GetSetting substitutes the empty default.
            return IO.Swagger.config.Models.AboutConfiguration.Builder()
                .CompanyName(vendor)
                .PartnerUrl(partnerUrl)
                .ProductEmail(productEmail)
                .ProductName(productName)
                .ProductUrl(productUrl)
                .Version(version)
                .IsCloud(isAzure)
                .IsService(isAService)
                .IsDemo(isDemo)
                .HostType(hostType)
                .WindowIcon(iconString)
                .AboutImage(bitmapString)
                .ConfigDir(NancyThread.Current.PluginClassInstance.m_ConfigDir)
                .InstallDir(NancyThread.Current.PluginClassInstance.m_InstallDir)
                .ProcessOwner(this.GetProcessOwner(Process.GetCurrentProcess().Id))
                .CopyrightMessage(copyrightString)
                .FreeSoftwareMessage(freeString)
                .PatentMessage(patentString)
                .TrademarkMessage1(trademarkString1)
                .TrademarkMessage2(trademarkString2)
                .HelpUrl(helpUrl)
                .InstanceGuid(guid)
                .Build();
        }

        /// <summary>
        /// Returns the file's bytes as base64 text, or an empty string when the name is null or
        /// empty or the read throws; it never returns null.
        /// </summary>
        private string ReadBase64FileContents(string filename)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    result = System.Convert.ToBase64String(File.ReadAllBytes(filename));
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Turns any non-null setting object into its string form, then substitutes defaultValue
        /// when that is null or empty; for example a stored integer 5 returns "5", while a stored
        /// empty string returns defaultValue.
        /// </summary>
        private string GetSetting(string name, string defaultValue)
        {
            object answer = NancyThread.Current.GetSetting(name);

            if (null != answer) answer = answer.ToString();

            if (string.IsNullOrEmpty(answer as string))
            {
                answer = defaultValue;
            }

            return answer as string;
        }

        /// <summary>
        /// Asks WMI for the Win32_Process with this id and calls its GetOwner method, returning the
        /// user name, or null when no process matches, GetOwner reports failure, or an exception is
        /// caught and logged.
        /// </summary>
        private string GetProcessOwner(int processId)
        {
            try
            {
                var searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ProcessID = " + processId);

                foreach (ManagementObject obj in searcher.Get())
                {
                    // GetOwner writes the user name and domain into this two-slot array, so it is
                    // passed in and read back afterwards.
                    string[] argList = new string[] { string.Empty, string.Empty };

                    int returnValue = System.Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));

                    // A return code of zero means success; any other code moves on to the next
                    // match.
                    if (returnValue == 0)
                    {
                        return argList[0];
                    }
                }
            }
            catch (Exception ex)
            {
                ConcreteHelper.Log(Valrotia.LogFacility.DHF_GENERAL, Valrotia.LogLevel.DHTL_ERROR, string.Format("Unexpected exception in ConcreteAboutService.GetProcessOwner: {0}: {1}", ex.GetType(), ex.Message));
            }

            return null;
        }
    }
}
