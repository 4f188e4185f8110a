/*
 * Answers license questions for the web modules from the plugin's license info.
 * DefaultLicensingConfiguration converts the plugin's LicenseInfo keys and types into API models
 * and adds two display preferences from RegistryLoader. The DoesConfigIncludeValidLicense methods
 * use it to decide whether a license type, or any license type PluginHelper maps to an extension
 * or module, is present and valid, with demo mode allowing everything. The remaining helpers split
 * colon-separated license keys and read license files.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Nancy;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using System.Text.RegularExpressions;
using System.IO;
using Plugin_Nancy.Modules.Licensing;

#endregion Using Directives

namespace Plugin_Nancy.Modules.Licensing
{
    internal class LicensingHelper
    {
        /// <summary>
        /// V9Regex matches a whole line of eight colon-separated fields with optional but paired
        /// braces: the conditional (?(open)}) requires a closing brace only when an opening one was
        /// captured. V10Regex requires the braces and nine fields, and its fields may include line
        /// breaks.
        /// </summary>
        public static readonly string V9Regex = "(^|[\r\n])(?<open>{)?([^\r\n:{}]*:){7}[^\r\n:{}]*(?(open)})($|[\r\n])";
        public static readonly string V10Regex = "(^|[\r\n]){([^:{}]*:){8}[^:{}]*}($|[\r\n])";

        /// <summary>
        /// Holds the configuration the getter built most recently.
        /// </summary>
        private static LicensingConfiguration m_DefaultLicensingConfiguration;

        /// <summary>
        /// Rebuilds the configuration on every read, querying the plugin's license info and the
        /// registry preferences again and overwriting the stored field.
        /// </summary>
        internal static LicensingConfiguration DefaultLicensingConfiguration
        {
            get
            {
                Valrotia.LicenseInfo info = NancyThread.Current.PluginClassInstance.GetLicenseInfo();

                UiLicenseInfo uiInfo = UiLicenseInfo.Builder()
                                .Keys(GetUiKeys(info))
                                .OsType(info.OsType)
                                .Suffix(info.Suffix)
                                .Types(GetUiTypes(info))
                                .Build();

                m_DefaultLicensingConfiguration = LicensingConfiguration.Builder()
                                .LicenseInfo(uiInfo)
                                .Build();

                var preferencesLoader = new RegistryLoader();
                m_DefaultLicensingConfiguration.HideUnlicensedComponents = preferencesLoader.ReadBool("HideUnavailableFeatures");
                m_DefaultLicensingConfiguration.ShowUnusedLicenses = preferencesLoader.ReadBool("ShowInvalidLicenses");

                return m_DefaultLicensingConfiguration;
            }
        }

        /// <summary>
        /// Returns false when licenseType is null or empty or no license types exist; otherwise
        /// returns true in demo mode, else true if any type with IsValid 1 has a name matching
        /// licenseType followed by v and a version at the end. For example, MQTT matches MQTTv1.2
        /// but not MQTT or MQTTv1.2b. The match is not anchored at the start, so XMQTTv1 also
        /// matches, and licenseType is treated as a regex pattern.
        /// </summary>
        internal static bool DoesConfigIncludeValidLicense(string licenseType, bool refreshLicenses = false)
        {
            if (refreshLicenses)
            {
                m_DefaultLicensingConfiguration = null;
            }

            // A null configuration or license info makes the lifted comparison false.
            if (DefaultLicensingConfiguration?.LicenseInfo?.Types.Count > 0 && !string.IsNullOrEmpty(licenseType))
            {
                if (IsRunningInDemoMode()) { return true; }

                return DefaultLicensingConfiguration.LicenseInfo.Types.Where(x => x.IsValid == 1).Any(x => Regex.IsMatch(x.Name, licenseType + "v[0-9.]+$"));
            }
            return false;
        }

        /// <summary>
        /// An extension with no mapped license types is allowed; otherwise one valid type is
        /// enough.
        /// </summary>
        internal static bool DoesConfigIncludeValidLicenseForExtension(string extensionName, bool refreshLicenses = false)
        {
            IEnumerable<string> licenseTypes = PluginHelper.GetLicenseTypesFromExtensionName(extensionName);
            if (licenseTypes == null || licenseTypes.Count() == 0)
            {
                return true;
            }
            else
            {
                return licenseTypes.Any(x => DoesConfigIncludeValidLicense(x, refreshLicenses));
            }
        }

        /// <summary>
        /// Same rule as for extensions, keyed by module name.
        /// </summary>
        internal static bool DoesConfigIncludeValidLicenseForModule(string moduleName, bool refreshLicenses = false)
        {
            IEnumerable<string> licenseTypes = PluginHelper.GetLicenseTypesFromModuleName(moduleName);
            if (licenseTypes == null || licenseTypes.Count() == 0)
            {
                return true;
            }
            else
            {
                return licenseTypes.Any(x => DoesConfigIncludeValidLicense(x, refreshLicenses));
            }
        }

        /// <summary>
        /// Demo mode means that no license type name contains CORE, compared case-sensitively.
        /// </summary>
        private static bool IsRunningInDemoMode()
        {
            return !DefaultLicensingConfiguration.LicenseInfo.Types.Any(lic => lic.Name.Contains("CORE"));
        }

        /// <summary>
        /// Key fields are colon-separated; e.g. "{a:b:h:c}" splits into four parts and returns "h".
        /// </summary>
        internal static string GetHash(UiLicenseKey uiKey)
        {
            var parts = uiKey.Key.Split(':');
            return parts[parts.Length - 2]; // the second-last element is the hash
        }

        // **************************************************************************************
        private static List<UiLicenseKey> GetUiKeys(Valrotia.LicenseInfo info)
        {
            // Field 1 is the product and field 4 the count, which Convert.ToInt32 must parse. The
            // second-last field is blanked so the displayed key omits the hash, and the parts are
            // rejoined in braces. E.g. "x:P:y:z:5:h:w" gives product P, count 5 and key
            // "{x:P:y:z:5::w}". A MinValue expiry shows as never; other expiries show as
            // day-month-year without zero padding.
            var retval = new List<UiLicenseKey>();
            foreach (Valrotia.LicenseKey entry in info.Keys)
            {
                var parts = entry.key.Split(':');
                string product = parts[1];
                parts[parts.Length - 2] = "";
                int count = Convert.ToInt32(parts[4]);
                string key = "{" + string.Join(":", parts) + "}";

                var uiKey = UiLicenseKey.Builder()
                                .Expiry((entry.expiry == DateTime.MinValue) ? "never" : entry.expiry.ToString("d-M-yyyy"))
                                .Expirydmy(entry.expirydmy)
                                .IsValid(entry.is_valid)
                                .Key(key)
                                .Licnum(entry.licnum)
                                .Policy((int)entry.policy)
                                .Product(product)
                                .Count(count)
                                .Build();
                retval.Add(uiKey);
            }
            return retval;
        }

        // **************************************************************************************
        private static List<UiLicenseType> GetUiTypes(Valrotia.LicenseInfo info)
        {
            // Copies each license type field by field, turning the integer lists into lists of
            // nullable ints for the API builder.
            var retval = new List<UiLicenseType>();
            foreach (Valrotia.LicenseType entry in info.Types)
            {
                var uiType = UiLicenseType.Builder()
                            .Expired(entry.expired.Select(x => (int?)x).ToList())
                            .Expiring(entry.expiring.Select(x => (int?)x).ToList())
                            .Permanent(entry.permanent.Select(x => (int?)x).ToList())
                            .PrereqExpired(entry.prereq_expired.Select(x => (int?)x).ToList())
                            .PrereqExpiring(entry.prereq_expiring.Select(x => (int?)x).ToList())
                            .PrereqPermanent(entry.prereq_permanent.Select(x => (int?)x).ToList())
                            .Expirydmy(entry.expirydmy)
                            .Failed(entry.failed)
                            .Fromname(entry.fromname)
                            .IsChecked(entry.is_checked)
                            .IsUpgrade(entry.is_upgrade)
                            .IsUsedUpgrade(entry.is_used_upgrade)
                            .IsValid(entry.is_valid)
                            .Name(entry.name)
                            .NumFirst(entry.num_first)
                            .Toname(entry.toname)
                            .UsesInUse(entry.uses_in_use)
                            .UsesPeak(entry.uses_peak)
                            .Build();
                retval.Add(uiType);
            }

            return retval;
        }

        /// <summary>
        /// Returns the file's lines, or an empty array when the file is missing or reading fails,
        /// so callers never get null.
        /// </summary>
        internal static string[] ReadLicenseLines(string configFileName)
        {
            try
            {
                if (File.Exists(configFileName))
                    return File.ReadAllLines(configFileName);
            }
            catch (Exception)
            {
                // ignore any error
            }
            return new string[0];
        }

        /// <summary>
        /// For a line with more than five colon-separated fields, keeps fields 1 to 4 wrapped in
        /// colons; e.g. "a:b:c:d:e:f" gives ":b:c:d:e:". Shorter lines give null.
        /// </summary>
        private string StripLicenseKey(string line)
        {
            string newLine = null;
            string[] parts = line.Split(':');
            if (parts.Length > 5)
            {
                string[] newParts = new string[4];
                Array.Copy(parts, 1, newParts, 0, 4);

                newLine = ":" + string.Join(":", newParts) + ":";
            }
            return newLine;
        }
    }
}
