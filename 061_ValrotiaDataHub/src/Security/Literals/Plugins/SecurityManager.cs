/*
 * Names string keys and format strings, grouped in nested static classes that hold no state or
 * logic. Metadata holds dotted status keys of the form "Component.Name", where the Prefix of each
 * group is the part before the first dot, and some entries are format strings to fill with
 * string.Format. PaymentProviderInfo and ServiceDomainSettings hold configuration key names, which
 * are undotted except for the ServiceInfo group and Localization.Languages. Callers compose or
 * compare these strings themselves, so changing a value changes every key built from it.
 */
namespace Valrotia.DataHub.Security.Literals.Plugins {
    /// <summary>
    /// Metadata nests a class that is also called SecurityManager. Inside Metadata that simple name
    /// resolves to the nested class, so the outer class must be fully qualified there.
    /// </summary>
    public static class SecurityManager {

        /// <summary>
        /// Apart from StatusPing.PingTimestampFormat, every non-Prefix value in a group starts with
        /// that group's Prefix followed by a dot. Filter with the dot included, since "DataHub"
        /// alone also starts "DataHubIdentityCacheMonitor.Status".
        /// </summary>
        public static class Metadata {
            /// <summary>
            /// This custom format gives year-month-day and 24-hour time to the minute, because it
            /// uses HH rather than hh; it has no seconds, unlike StatusPing.PingTimestampFormat.
            /// </summary>
            public const string
                TimestampFormat = "yyyy-MM-dd HH:mm";

            /// <summary>
            /// Holds keys about application files: generic per-application format strings, and
            /// fixed keys for one application.
            /// </summary>
            public static class Applications {
                /// <summary>
                /// This is the shared first segment of every key in GenericFormatStrings and
                /// SilverlightWebView.
                /// </summary>
                public const string
                    Prefix = "Applications";

                /// <summary>
                /// Each string takes an application name for {0}; for example,
                /// string.Format(FileSize, "SilverlightWebView") gives
                /// "Applications.SilverlightWebView.FileSize".
                /// </summary>
                public static class GenericFormatStrings {
                    public const string
                        FileExists    = "Applications.{0}.FileExists",
                        FileSize      = "Applications.{0}.FileSize",
                        FileTimestamp = "Applications.{0}.FileTimestamp";
                }

                /// <summary>
                /// These are fixed keys with separate Xap and Dll entries. GenericFormatStrings
                /// only yields File... forms, so these keys cannot be built from it.
                /// </summary>
                public static class SilverlightWebView {
                    public const string
                        XapExists     = "Applications.SilverlightWebView.XapExists",
                        XapSize       = "Applications.SilverlightWebView.XapSize",
                        XapTimestamp  = "Applications.SilverlightWebView.XapTimestamp",
                        DllExists     = "Applications.SilverlightWebView.DllExists",
                        DllSize       = "Applications.SilverlightWebView.DllSize",
                        DllTimestamp  = "Applications.SilverlightWebView.DllTimestamp";
                }
            }

            public static class ConfigManager {
                /// <summary>
                /// ConfigErrorPrefix has no trailing dot and is itself the start of
                /// ConfigErrorCount and ConfigErrorHtml, so a prefix match on it also picks up
                /// those two keys.
                /// </summary>
                public const string
                    Prefix                 = "ConfigManager",
                    State                  = "ConfigManager.State",
                    FileWatcherState       = "ConfigManager.FileWatcherState",
                    IsReady                = "ConfigManager.IsReady",
                    Status                 = "ConfigManager.Status",
                    ConfigErrorPrefix      = "ConfigManager.ConfigError",
                    ConfigErrorCount       = "ConfigManager.ConfigErrorCount",
                    ConfigErrorHtml        = "ConfigManager.ConfigErrorHtml";
            }

            /// <summary>
            /// IsEnabled and IsReady here follow the same naming as
            /// DataHubCommands.Readiness.IsContentManagerEnabled and IsContentManagerReady.
            /// </summary>
            public static class ContentManager {
                public const string
                    Prefix                 = "ContentManager",
                    IsEnabled              = "ContentManager.IsEnabled",
                    IsReady                = "ContentManager.IsReady",
                    WebServerRootPath      = "ContentManager.WebServerRootPath",
                    ContentRootPath        = "ContentManager.ContentRootPath",
                    CachedPageCount        = "ContentManager.CachedPageCount",
                    CachedFileCount        = "ContentManager.CachedFileCount",
                    InitialCacheMetric     = "ContentManager.InitialCacheMetric",
                    Status                 = "ContentManager.Status",
                    ReportXml              = "ContentManager.ReportXml";
            }

            /// <summary>
            /// The build keys have three segments, as in "DataHub.Build.Version", so splitting on
            /// the first dot leaves "Build.Version".
            /// </summary>
            public static class DataHub {
                public const string
                    Prefix                 = "DataHub",
                    Status                 = "DataHub.Status",
                    HostName               = "DataHub.HostName",
                    InstanceName           = "DataHub.InstanceName",
                    BuildVersion           = "DataHub.Build.Version",
                    BuildTimestamp         = "DataHub.Build.Timestamp",
                    LicenseKeys            = "DataHub.LicenseKeys";

            }

            /// <summary>
            /// The Prefix is "DataHubIdentityCacheMonitor", which is longer than the class name,
            /// and it begins with the DataHub group's prefix; this is why group filters need the
            /// dot.
            /// </summary>
            public static class IdentityCacheMonitor {
                public const string
                    Prefix                 = "DataHubIdentityCacheMonitor",
                    Status                 = "DataHubIdentityCacheMonitor.Status",
                    ReportXml              = "DataHubIdentityCacheMonitor.ReportXml";
            }

            /// <summary>
            /// Uses the same Status and ReportXml layout as IdentityCacheMonitor, under its own
            /// "DataHub"-led prefix.
            /// </summary>
            public static class PermissionAndRoleCacheMonitor {
                public const string
                    Prefix                 = "DataHubPermissionAndRoleCacheMonitor",
                    Status                 = "DataHubPermissionAndRoleCacheMonitor.Status",
                    ReportXml              = "DataHubPermissionAndRoleCacheMonitor.ReportXml";
            }

            /// <summary>
            /// Uses the same Status and ReportXml layout as the other two cache monitor groups.
            /// </summary>
            public static class PrincipalCacheMonitor {
                public const string
                    Prefix                 = "DataHubPrincipalCacheMonitor",
                    Status                 = "DataHubPrincipalCacheMonitor.Status",
                    ReportXml              = "DataHubPrincipalCacheMonitor.ReportXml";
            }

            /// <summary>
            /// From outside Metadata, refer to this group as Metadata.SecurityManager to tell it
            /// apart from the outer class.
            /// </summary>
            public static class SecurityManager {
                /// <summary>
                /// The Assembly keys have three segments, like the Build keys in the DataHub group.
                /// </summary>
                public const string
                    Prefix                 = "SecurityManager",
                    Status                 = "SecurityManager.Status",
                    AssemblyName           = "SecurityManager.Assembly.Name",
                    AssemblyVersion        = "SecurityManager.Assembly.Version",
                    AssemblyTimestamp      = "SecurityManager.Assembly.Timestamp";
            }

            /// <summary>
            /// Besides Status, this group holds a key for the monitor type and two period keys; the
            /// key names give no unit for the periods.
            /// </summary>
            public static class SessionMonitor {
                public const string
                    Prefix                 = "SessionMonitor",
                    Status                 = "SessionMonitor.Status",
                    Type                   = "SessionMonitor.Type",
                    ReconstitutePeriod     = "SessionMonitor.ReconstitutePeriod",
                    ActivePeriod           = "SessionMonitor.ActivePeriod";
            }

            /// <summary>
            /// There is no dot between {0} and "Status", so formatting with "Client" gives the
            /// two-segment key "StatsManager.ClientStatus".
            /// </summary>
            public static class StatsManager {
                public const string
                    Prefix                 = "StatsManager",
                    StatusFormatString     = "StatsManager.{0}Status";
            }

            /// <summary>
            /// PingTimestampFormat is a date format, not a key, and does not start with Prefix; it
            /// is Metadata.TimestampFormat with seconds added.
            /// </summary>
            public static class StatusPing {
                public const string
                    Prefix                 = "StatusPing",
                    Status                 = "StatusPing.Status",
                    Ping                   = "StatusPing.Ping",
                    PingTimestamp          = "StatusPing.PingTimestamp",
                    PingTimestampFormat    = "yyyy-MM-dd HH:mm:ss";
            }

            /// <summary>
            /// Holds only Prefix and Status.
            /// </summary>
            public static class WebContentUsageMonitor {
                public const string
                    Prefix                 = "WebContentUsageMonitor",
                    Status                 = "WebContentUsageMonitor.Status";
            }
        }

        /// <summary>
        /// Defines the list of keys needed by the security subsystem that use a commerce provider.
        /// </summary>
        /// <remarks>
        /// Each commerce provider (if any are defined) has its own section of the configuration file.
        /// </remarks>
        public static class PaymentProviderInfo {
            /// <summary>
            /// The keys carry no provider name and no dot, so the same key, such as "UseSandbox",
            /// reads from whichever provider's section is being read.
            /// </summary>
            public const string
                CompanyName                           = "CompanyName",               // as known to the payment provider (in this case, Braintree)
                Description                           = "Description",               // as used in the management UI

                RequiresAgreement                     = "RequiresAgreement",         // true/false
                AgreementName                         = "AgreementName",
                AgreementUrl                          = "AgreementUrl",
                AgreementHtml                         = "AgreementHtml",
                MoreInfoUrl                           = "MoreInfoUrl",

                RequiresCard                          = "RequiresCard",              // true/false
                ValidateCardCommand                   = "ValidateCardCommand",
                ValidateCardAmount                    = "ValidateCardAmount",        // amount used to temporarily authorize the card
                AutoReverseValidateCardAmount         = "AutoReverseValidateCardAmount",
                ValidateCardDialogTitle               = "ValidateCardDialogTitle",
                ValidateCardAmountExplanationHtml     = "ValidateCardAmountExplanationHtml",

                UseSandbox                            = "UseSandbox",
                DefaultPaymentType                    = "DefaultPaymentType",

                NotifyCustomerOnPaymentSuccess        = "NotifyCustomerOnPaymentSuccess",
                NotifyCustomerOnPaymentFailure        = "NotifyCustomerOnPaymentFailure";
        }

        /// <summary>
        /// Defines the list of keys within the "ServiceDomainSettings" element.
        /// </summary>
        public static class ServiceDomainSettings {
            /// <summary>
            /// Most keys here are undotted. The value of LocalOpenId_Prefix, "LocalOpenId", is also
            /// the start of LocalOpenIdLoginProvider and LocalOpenIdProviderKeyPrefix.
            /// LocalizationLanguages is the only dotted key at this level.
            /// </summary>
            public const string
                SecurityDatabaseConnectionString         = "SecurityDatabaseConnectionString",

                LocalOpenId_Prefix                       = "LocalOpenId",
                LocalOpenIdLoginProvider                 = "LocalOpenIdLoginProvider",
                LocalOpenIdProviderKeyPrefix              = "LocalOpenIdProviderKeyPrefix",

                DefaultServiceRegion                     = "DefaultServiceRegion",

                EmailAddressValidationTokenTimeoutInHours= "EmailAddressValidationTokenTimeoutInHours",
                ReturnNativeExceptionMessages            = "ReturnNativeExceptionMessages",
                AllowHttpAdminFunction                   = "AllowHttpAdminFunction",
                ServiceActivationRequiresBillingReadiness= "ServiceActivationRequiresBillingReadiness",
                AutoActivateServiceUponPaymentMethodSet  = "AutoActivateServiceUponPaymentMethodSet",
                AutoActivateServiceUponBillingReadiness  = "AutoActivateServiceUponBillingReadiness",
                ServiceConfigurationUsesSslByDefault     = "ServiceConfigurationUsesSslByDefault",
                ListOfRestrictedCountries                = "ListOfRestrictedCountries",
                
                LocalizationLanguages                    = "Localization.Languages",

                RandomOrganizationNamePrefix             = "RandomOrganizationNamePrefix";

            /// <summary>
            /// These keys are nested under ServiceDomainSettings, but each one is spelled out in
            /// full with its "ServiceInfo." lead.
            /// </summary>
            public static class ServiceInfo {
                /// <summary>
                /// Unlike the Metadata prefixes, this Prefix ends with the dot, so Prefix +
                /// "ServiceName" already equals "ServiceInfo.ServiceName" and no separator needs
                /// adding.
                /// </summary>
                public const string
                    Prefix                               = "ServiceInfo.",

                    ServiceName                          = "ServiceInfo.ServiceName",
                    ServiceProviderName                  = "ServiceInfo.ServiceProviderName",
                    CompanyName                          = "ServiceInfo.CompanyName",
                    CompanyUrl                           = "ServiceInfo.CompanyUrl",
                    ServiceDomain                        = "ServiceInfo.ServiceDomain",
                    Description                          = "ServiceInfo.Description",
                    TermsOfUseDuringRegistration         = "ServiceInfo.TermsOfUseDuringRegistration",

                    TermsOfUse                           = "ServiceInfo.TermsOfUse",
                    AgreementName                        = "ServiceInfo.AgreementName",
                    AgreementUrl                         = "ServiceInfo.AgreementUrl",
                    AgreementInlineUrl                   = "ServiceInfo.AgreementInlineUrl",
                    AgreementHtml                        = "ServiceInfo.AgreementHtml",
                    AgreementVersion                     = "ServiceInfo.AgreementVersion",

                    ServiceTypeComparisonUrl             = "ServiceInfo.ServiceTypeComparisonUrl",
                    MoreInfoUrl                          = "ServiceInfo.MoreInfoUrl",
                    PrivacyPolicyUrl                     = "ServiceInfo.PrivacyPolicyUrl",
                    TerminateServiceExplanationHtml      = "ServiceInfo.TerminateServiceExplanationHtml",

                    DefaultLanguage                      = "ServiceInfo.DefaultLanguage",
                    ShowLanguageMenu                     = "ServiceInfo.ShowLanguageMenu",

                    AdminEmailAddress                    = "ServiceInfo.AdminEmailAddress",
                    SalesEmailAddress                    = "ServiceInfo.SalesEmailAddress",
                    SupportEmailAddress                  = "ServiceInfo.SupportEmailAddress",
                    DevTestEmailAddress                  = "ServiceInfo.DevTestEmailAddress";
            }
        }
    }
}
