/*
 * Holds the fixed strings and numbers that the security code shares: event names and their
 * categories, special groups, users, organizations and addresses, authentication factors and
 * rules, timing values and setting keys, HTTP parameter names, and permission names. These are
 * grouped by nested static classes and namespaces. Nothing here runs, because every member is a
 * public const. The compiler copies each value into any code that references it, so a change
 * reaches that code only after it is rebuilt, and each value can serve as a switch case label or
 * attribute argument. Several names repeat across classes and namespaces, so in source only the
 * enclosing class tells them apart, while the stored text alone may not.
 */
using System;

namespace Valrotia.DataHub.Security.Literals
{
	/// <summary>
	/// Event names are grouped into nested classes, one per area, and EventCategories holds a
	/// string for each area. Because each value is plain text, values that are equal, such as the
	/// two RootPathChanged entries, can be told apart only through the class that holds them.
	/// </summary>
	public static class SignificantEvents
	{
		/// <summary>
		/// Entities come as Added, Changed and Removed triples for applications, application roles,
		/// data domains, groups, organizations and users. These are followed by single names for
		/// changes to links and settings between them.
		/// </summary>
		public static class Administration
		{
			public const String ApplicationAdded = "ApplicationAdded";
			public const String ApplicationChanged = "ApplicationChanged";
			public const String ApplicationRemoved = "ApplicationRemoved";
			public const String ApplicationRoleAdded = "ApplicationRoleAdded";
			public const String ApplicationRoleChanged = "ApplicationRoleChanged";
			public const String ApplicationRoleRemoved = "ApplicationRoleRemoved";
			public const String DataDomainAdded = "DataDomainAdded";
			public const String DataDomainChanged = "DataDomainChanged";
			public const String DataDomainRemoved = "DataDomainRemoved";
			public const String GroupAdded = "GroupAdded";
			public const String GroupChanged = "GroupChanged";
			public const String GroupRemoved = "GroupRemoved";
			public const String OrganizationAdded = "OrganizationAdded";
			public const String OrganizationChanged = "OrganizationChanged";
			public const String OrganizationRemoved = "OrganizationRemoved";
			public const String UserAdded = "UserAdded";
			public const String UserChanged = "UserChanged";
			public const String UserRemoved = "UserRemoved";
			/// <summary>
			/// From here each value equals its member name, except the last member of the class.
			/// </summary>
			public const String ApplicationRolesDataPermissionsChanged = "ApplicationRolesDataPermissionsChanged";
			public const String GroupApplicationRolesChanged = "GroupApplicationRolesChanged";
			public const String GroupPartnerOrganizationsChanged = "GroupPartnerOrganizationsChanged";
			public const String GroupPermissionsChanged = "GroupPermissionsChanged";
			public const String GroupMembershipChanged = "GroupMembershipChanged";
			public const String OrganizationAttributesChanged = "OrganizationAttributesChanged";
			public const String PartnerOrganizationsChanged = "PartnerOrganizationsChanged";
			public const String UserGroupsChanged = "UserGroupsChanged";
			public const String UserIPRulesChanged = "UserIPRulesChanged";
			public const String UserSettingsChanged = "UserSettingsChanged";
			public const String UserLoginProvidersChanged = "UserLoginProvidersChanged";
			public const String SpecialAccountEditAllowed = "SpecialAccountEditAllowed";
			public const String AdministrativeFunctionExecuted = "AdministrativeFunctionExecuted";
			/// <summary>
			/// The identifier is shortened but the stored text spells out Administration, so any
			/// text read back from storage or logs must be compared with the value, not with the
			/// identifier.
			/// </summary>
			public const String TransferOrganizationAdmin = "TransferOrganizationAdministration";
		}

		/// <summary>
		/// FactorBypassed, Succeeded, Failed and MfaInProgress store an Auth prefix that their
		/// identifiers lack. Code that derives event text from member names would therefore produce
		/// strings that never match these values.
		/// </summary>
		public static class Authentication
		{
			/// <summary>
			/// Evidence, and later the login provider key, each have a Set and a Cleared name, so
			/// both directions of the change are recorded under distinct strings.
			/// </summary>
			public const String EvidenceSet = "EvidenceSet";
			public const String EvidenceCleared = "EvidenceCleared";
			public const String BypassTimestampSet = "BypassTimestampSet";
			public const String FactorBypassed = "AuthFactorBypassed";
			public const String Succeeded = "AuthSucceeded";
			public const String Failed = "AuthFailed";
			public const String MfaInProgress = "AuthMfaInProgress";
			public const String LoginProviderKeySet = "LoginProviderKeySet";
			public const String LoginProviderKeyCleared = "LoginProviderKeyCleared";
			public const String EmailAddressValidated = "EmailAddressValidated";
		}

		/// <summary>
		/// Each value equals its member name. Trial, billing, card, payment and usage events live
		/// here, while the administrative billing events are in BillingAdministration.
		/// </summary>
		public static class Billing
		{
			/// <summary>
			/// The trial runs through started, extended and ended names, and billing itself through
			/// started, ended and restarted, giving six lifecycle strings across the two.
			/// </summary>
			public const String FreeTrialStarted = "FreeTrialStarted";
			public const String FreeTrialExtended = "FreeTrialExtended";
			public const String FreeTrialEnded = "FreeTrialEnded";
			public const String BillingStarted = "BillingStarted";
			public const String BillingEnded = "BillingEnded";
			public const String BillingRestarted = "BillingRestarted";
			public const String CardInfoCleared = "CardInfoCleared";
			public const String CardInfoSet = "CardInfoSet";
			public const String CustomerInfoSet = "CustomerInfoSet";
			public const String InvoiceInfoSet = "InvoiceInfoSet";
			public const String PaymentMethodSet = "PaymentMethodSet";
			public const String PaymentProviderTransactionSucceeded = "PaymentProviderTransactionSucceeded";
			public const String PaymentProviderTransactionFailed = "PaymentProviderTransactionFailed";
			/// <summary>
			/// Both the usage threshold and the base limit have an Exceeded and a WarningIssued
			/// name. That makes four distinct strings for usage alerts, and any of them may need
			/// matching.
			/// </summary>
			public const String UsageThresholdExceeded = "UsageThresholdExceeded";
			public const String UsageBaseLimitExceeded = "UsageBaseLimitExceeded";
			public const String UsageThresholdWarningIssued = "UsageThresholdWarningIssued";
			public const String UsageBaseLimitWarningIssued = "UsageBaseLimitWarningIssued";
		}

		/// <summary>
		/// Values equal member names. Adjustments, charges, features, models and model groups have
		/// full Added, Changed and Removed triples, while billing records, invoices and payments
		/// have only Added and Removed.
		/// </summary>
		public static class BillingAdministration
		{
			public const String BillingAdjustmentAdded = "BillingAdjustmentAdded";
			public const String BillingAdjustmentChanged = "BillingAdjustmentChanged";
			public const String BillingAdjustmentRemoved = "BillingAdjustmentRemoved";
			public const String BillingChargeAdded = "BillingChargeAdded";
			public const String BillingChargeChanged = "BillingChargeChanged";
			public const String BillingChargeRemoved = "BillingChargeRemoved";
			public const String BillingFeatureAdded = "BillingFeatureAdded";
			public const String BillingFeatureChanged = "BillingFeatureChanged";
			public const String BillingFeatureRemoved = "BillingFeatureRemoved";
			public const String BillingModelAdded = "BillingModelAdded";
			public const String BillingModelChanged = "BillingModelChanged";
			public const String BillingModelRemoved = "BillingModelRemoved";
			public const String BillingModelGroupAdded = "BillingModelGroupAdded";
			public const String BillingModelGroupChanged = "BillingModelGroupChanged";
			public const String BillingModelGroupRemoved = "BillingModelGroupRemoved";
			public const String BillingAdded = "BillingAdded";
			public const String BillingRemoved = "BillingRemoved";
			public const String InvoiceAdded = "InvoiceAdded";
			public const String InvoiceRemoved = "InvoiceRemoved";
			public const String DefaultBillingModelsChanged = "DefaultBillingModelsChanged";
			public const String DefaultBillingSetupChanged = "DefaultBillingSetupChanged";
			public const String OrganizationAccountingBalanceChanged = "OrganizationAccountingBalanceChanged";
			public const String OrganizationBillingSetupChanged = "OrganizationBillingSetupChanged";
			public const String OrganizationProcessingInstructionsChanged = "OrganizationProcessingInstructionsChanged";
			public const String PaymentAdded = "PaymentAdded";
			public const String PaymentRemoved = "PaymentRemoved";
			public const String BillingNoteAdded = "BillingNoteAdded";
		}

		/// <summary>
		/// RootPathChanged has exactly the same text as ContentManager.RootPathChanged, so the
		/// stored string by itself does not show which of the two areas raised it.
		/// </summary>
		public static class ConfigManager
		{
			public const String RootPathChanged = "RootPathChanged";
		}

		public static class ContentFileSystem
		{
			/// <summary>
			/// Config file events separate a read, a successful write and a failed write into three
			/// names.
			/// </summary>
			public const String ConfigFileRead = "ConfigFileRead";
			public const String ConfigFileWritten = "ConfigFileWritten";
			public const String ConfigFileWriteError = "ConfigFileWriteError";
			public const String ContentSaved = "ContentSaved";
			public const String ContentDeleted = "ContentDeleted";
			public const String ContentRenamed = "FileRenamed";
			public const String ReadOnlySet = "ReadOnlySet";
			public const String ReadOnlyCleared = "ReadOnlyCleared";
			public const String OperationRefused = "OperationRefused";
			public const String Unknown = "Unknown";
			public const String ElfStarted = "ElfStarted";
			/// <summary>
			/// Directories and files each have added, deleted and renamed names. Directories also
			/// have an opened name and files a downloaded name.
			/// </summary>
			public const String DirectoryOpened = "DirectoryOpened";
			public const String DirectoryAdded = "DirectoryAdded";
			public const String DirectoryDeleted = "DirectoryDeleted";
			public const String DirectoryRenamed = "DirectoryRenamed";
			public const String FileAdded = "FileAdded";
			public const String FileDeleted = "FileDeleted";
			public const String FileRenamed = "FileRenamed";
			public const String FileDownloaded = "FileDownloaded";
		}

		/// <summary>
		/// Caching web content for the first time and caching it again are separate names, so
		/// matching only one of them misses the other case.
		/// </summary>
		public static class ContentManager
		{
			public const String RootPathChanged = "RootPathChanged";
			public const String FileTreeChanged = "FileTreeChanged";
			public const String ContentFileChanged = "ContentFileChanged";
			public const String WebContentCached = "WebContentCached";
			public const String WebContentRecached = "WebContentRecached";
		}

		/// <summary>
		/// These are prefixes, not complete names. Each ends with an underscore, so appending a
		/// suffix X to EmailSentPrefix gives EmailSent_X. None of the three is a prefix of another,
		/// so a StartsWith test on each one sorts a full name into exactly one outcome.
		/// </summary>
		public static class Email
		{
			public const String EmailSentPrefix = "EmailSent_";
			public const String EmailNotSentPrefix = "EmailNotSent_";
			public const String EmailFailedPrefix = "EmailFailed_";
		}

		/// <summary>
		/// Each category string equals its member name and also the name of one of the other nested
		/// classes of SignificantEvents. All 21 categories line up this way, so an event's class
		/// and its category share one name.
		/// </summary>
		public static class EventCategories
		{
			public const String SecurityManager = "SecurityManager";
			public const String ConfigManager = "ConfigManager";
			public const String ContentManager = "ContentManager";
			public const String ContentFileSystem = "ContentFileSystem";
			public const String SecurityInfrastructure = "SecurityInfrastructure";
			public const String SecurityAnomaly = "SecurityAnomaly";

			// Operational event categories
			public const String HealthMonitor = "HealthMonitor";

			// Admin event categories
			public const String Provisioning = "Provisioning";
			public const String Registration = "Registration";
			public const String Email = "Email";
			public const String UserProfile = "UserProfile";
			public const String Legal = "Legal";
			public const String Billing = "Billing";
			public const String BillingAdministration = "BillingAdministration";
			public const String Service = "Service";

			// Security event categories
			public const String Authentication = "Authentication";
			public const String Administration = "Administration";
			public const String SessionManagement = "SessionManagement";

			// Other categories
			public const String Reporting = "Reporting";
			public const String Tasks = "Tasks";
			public const String Troubleshooting = "Troubleshooting";
		}

		/// <summary>
		/// Thread start and termination names are paired, and connectivity alerts use a prefix plus
		/// a separate cleared name.
		/// </summary>
		public static class HealthMonitor
		{
			public const String ServerThreadStarted = "ServerThreadStarted";
			public const String ServerThreadTerminated = "ServerThreadTerminated";

			public const String ConnectivityAlertCleared = "ConnectivityAlertCleared";
			/// <summary>
			/// The cleared name above also begins with this prefix, because there is no separator
			/// after it. A prefix match alone therefore counts ConnectivityAlertCleared as an alert
			/// name unless the cleared value is tested first.
			/// </summary>
			public const String ConnectivityAlertEventNamePrefix = "ConnectivityAlert";
		}

		public static class Legal
		{
			/// <summary>
			/// The service agreement and the payment provider agreement each have an accepted and a
			/// rejected name.
			/// </summary>
			public const String ServiceAgreementAccepted = "ServiceAgreementAccepted";
			public const String ServiceAgreementRejected = "ServiceAgreementRejected";
			public const String PaymentProviderAgreementAccepted = "PaymentProviderAgreementAccepted";
			public const String PaymentProviderAgreementRejected = "PaymentProviderAgreementRejected";
		}

		/// <summary>
		/// Hosts and instances both have added, changed and deleted names. Hosts add activated and
		/// deactivated, while instances add started and stopped.
		/// </summary>
		public static class Provisioning
		{
			public const String HostAdded = "HostAdded";
			public const String HostChanged = "HostChanged";
			public const String HostDeleted = "HostDeleted";
			public const String HostActivated = "HostActivated";
			public const String HostDeactivated = "HostDeactivated";
			public const String InstanceAdded = "InstanceAdded";
			public const String InstanceChanged = "InstanceChanged";
			public const String InstanceDeleted = "InstanceDeleted";
			public const String InstanceStarted = "InstanceStarted";
			public const String InstanceStopped = "InstanceStopped";
		}

		public static class Registration
		{
			/// <summary>
			/// A registration has in-progress, accepted and rejected names. The requested type and
			/// region each have a separate NotApplied name, apart from the registration outcome.
			/// </summary>
			public const String RegistrationInProgress = "RegistrationInProgress";
			public const String RegistrationAccepted = "RegistrationAccepted";
			public const String RegistrationRejected = "RegistrationRejected";
			public const String RequestedServiceTypeNotApplied = "RequestedServiceTypeNotApplied";
			public const String RequestedServiceRegionNotApplied = "RequestedServiceRegionNotApplied";
			public const String AzureHostIpAddressChanged = "AzureHostIpAddressChanged";
		}

		public static class Reporting
		{
			public const String ReportExecuted = "ReportExecuted";
		}

		public static class SecurityAnomaly
		{
			public const String PossibleAttackIdentified = "PossibleAttackIdentified";
		}

		public static class SecurityInfrastructure
		{
			public const String DataPermissionTypesChanged = "DataPermissionTypesChanged";
			public const String FunctionalPermissionTypesChanged = "FunctionalPermissionTypesChanged";
			public const String PermissionCategoriesChanged = "PermissionCategoriesChanged";
		}

		public static class SecurityManager
		{
			public const String UnhandledException = "UnhandledException";
		}

		/// <summary>
		/// Besides the changed names for naming, placement and parameters, the service lifecycle
		/// has four names: activated, deactivated, terminated and resurrected.
		/// </summary>
		public static class Service
		{
			public const String OrganizationNameChanged = "OrganizationNameChanged";
			public const String ShortNameChanged = "ShortNameChanged";
			public const String ServiceTypeChanged = "ServiceTypeChanged";
			public const String ServiceRegionChanged = "ServiceRegionChanged";
			public const String ServiceHostChanged = "ServiceHostChanged";
			public const String ServiceInstanceChanged = "ServiceInstanceChanged";
			public const String OrganizationParametersChanged = "OrganizationParametersChanged";
			public const String ServiceActivated = "ServiceActivated";
			public const String ServiceDeactivated = "ServiceDeactivated";
			public const String ServiceTerminated = "ServiceTerminated";
			public const String ServiceResurrected = "ServiceResurrected";
		}

		public static class SessionManagement
		{
			/// <summary>
			/// The only session management name is this request to close a session.
			/// </summary>
			public const String CloseSessionRequested = "CloseSessionRequested";
		}

		/// <summary>
		/// After ProcessStarted, four names mark how a process finishes. ProcessEnded is a prefix
		/// of ProcessEndedAbnormally, so a StartsWith test on ProcessEnded also matches the
		/// abnormal case.
		/// </summary>
		public static class Tasks
		{
			public const String TaskExecuted = "TaskExecuted";
			public const String ProcessStarted = "ProcessStarted";
			public const String ProcessEnded = "ProcessEnded";
			public const String ProcessAborted = "ProcessAborted";
			public const String ProcessReverted = "ProcessReverted";
			public const String ProcessEndedAbnormally = "ProcessEndedAbnormally";
		}

		public static class Troubleshooting
		{
			public const String ServiceManagerCrashed = "ServiceManagerCrashed";
		}

		public static class UserProfile
		{
			public const String UserProfileChanged = "UserProfileChanged";
		}
	}

	/// <summary>
	/// Holds one issuer common name and one organization name as plain strings. An ordinal
	/// comparison with a certificate field is case-sensitive and needs the exact spacing and hyphen
	/// shown.
	/// </summary>
	public static class SpecialCertificateAuthorities
	{
		public static class CommonNames
		{
			public const String LormelinDevCARoot = "LormelinDev-CARoot";
		}

		public static class Organizations
		{
			public const String LormelinCloudSystems = "Lormelin Cloud Systems";
		}
	}

	public static class SpecialGroups
	{
		/// <summary>
		/// Four organization groups are named here, each beginning with Organization.
		/// </summary>
		public const String OrganizationCloudServiceAdministrators = "OrganizationCloudServiceAdministrators";
		public const String OrganizationAdministrators = "OrganizationAdministrators";
		public const String OrganizationAdminViewers = "OrganizationAdminViewers";
		public const String OrganizationBillingAdministrators = "OrganizationBillingAdministrators";

		/// <summary>
		/// The three names that follow all begin with this prefix, so a StartsWith test on it
		/// selects each authentication-requirement group. Their remaining parts are OpenId,
		/// ClientCertificate and Urqui.
		/// </summary>
		public const String AuthenticationRequires_Prefix = "AuthenticationRequires";
		public const String AuthenticationRequiresOpenId = "AuthenticationRequiresOpenId";
		public const String AuthenticationRequiresClientCertificate = "AuthenticationRequiresClientCertificate";
		public const String AuthenticationRequiresUrqui = "AuthenticationRequiresUrqui";

		/// <summary>
		/// The SQLite group names sit in their own nested class. Admin here is capitalised, while
		/// SpecialUsers.Admin is lower-case, so the two are different strings under a
		/// case-sensitive comparison.
		/// </summary>
		public static class SQLite
		{
			public const String BasicConnectivity = "BasicConnectivity";
			public const String HTTPUser = "HTTPUser";
			public const String WebView = "WebView";
			public const String Admin = "Admin";
			public const String RemoteConfig = "RemoteConfig";
		}
	}

	/// <summary>
	/// These values are text, not parsed addresses. Null is the four-letter word, not a null
	/// reference. An ordinal comparison with LocalhostIPv6 fails for the same address written
	/// another way, such as with leading zeros.
	/// </summary>
	public static class SpecialIpAddresses
	{
		public const String Null = "null";
		public const String NullIPv4 = "0.0.0.0";
		/// <summary>
		/// A single asterisk, distinct from both the null word and the all-zero IPv4 text.
		/// </summary>
		public const String AnyIp = "*";
		public const String LocalhostIPv4 = "127.0.0.1";
		public const String LocalhostIPv6 = "::1";
	}

	public static class SpecialOrganizations
	{
		/// <summary>
		/// Three fixed organization names, each capitalised, so case-sensitive comparisons need
		/// this exact spelling.
		/// </summary>
		public const String Internal = "Internal";
		public const String Default = "Default";
		public const String Local = "Local";
	}

	public static class SpecialUsers
	{
		public const String Anonymous = "Anonymous";
		/// <summary>
		/// This is lower-case, unlike every other name in this class, so a case-sensitive
		/// comparison with Admin fails.
		/// </summary>
		public const String Admin = "admin";
		/// <summary>
		/// TCP, DDE and OPC are stored in upper case and Mirror in mixed case. Each must be matched
		/// exactly as written.
		/// </summary>
		public const String TCP = "TCP";
		public const String DDE = "DDE";
		public const String OPC = "OPC";
		public const String Mirror = "Mirror";
	}
}

namespace Valrotia.DataHub.Security.Literals.Authentication
{
	public static class Commands
	{
		/// <summary>
		/// Each command name starts with Set and ends with Authentication, naming password,
		/// certificate and Urqui in between.
		/// </summary>
		public const String SetPasswordAuthentication = "SetPasswordAuthentication";
		public const String SetCertificateAuthentication = "SetCertificateAuthentication";
		public const String SetUrquiAuthentication = "SetUrquiAuthentication";
	}

	public static class Factors
	{
		/// <summary>
		/// LoginRestrictions and Unknown sit alongside the credential factors. LoginRestrictions
		/// has the same text as PermissionCategories.LoginRestrictions, and Unknown the same as
		/// ContentFileSystem.Unknown.
		/// </summary>
		public const String LoginRestrictions = "LoginRestrictions";
		public const String Password = "Password";
		public const String OpenId = "OpenId";
		public const String Certificate = "Certificate";
		public const String Urqui = "Urqui";
		public const String Unknown = "Unknown";
	}

	public static class Providers
	{
		public const String Lormelin = "Lormelin";
	}

	/// <summary>
	/// Bypass rules are fixed at compile time rather than read from settings.
	/// </summary>
	public static class Rules
	{
		/// <summary>
		/// Because this is a const true, a test such as if (AllowBypass) has an unreachable else
		/// branch as far as the compiler is concerned.
		/// </summary>
		public const Boolean AllowBypass = true;
		/// <summary>
		/// 120 seconds is a two-minute window.
		/// </summary>
		public const Int32 BypassThresholdInSeconds = 120; // bypass principal only this many seconds after connect
	}
}

namespace Valrotia.DataHub.Security.Literals.Configuration
{
	public static class Authentication
	{
		/// <summary>
		/// Five minutes is 300 seconds. Code counting in seconds must multiply this by 60.
		/// </summary>
		public const Int32 AuthenticationRequestTimeoutInMinutes = 5;
	}

	/// <summary>
	/// The first three periods are fixed at 60, 10 and 60 seconds and have no key in Settings, so
	/// they change only with a rebuild.
	/// </summary>
	public static class DataHubSessionMonitor
	{
		public const Int32 RequerySettingsPeriodInSeconds = 60;
		public const Int32 UpdateIdlePeriodInSeconds = 10;
		public const Int32 RemoveUnmatchedSessionPeriodInSeconds = 60;

		public static class Settings
		{
			/// <summary>
			/// Each of the eleven keys below begins with this prefix, so a StartsWith test on it
			/// selects all of them. The prefix ends with a dot and is not itself a key.
			/// </summary>
			public const String SessionMonitorPrefix = "SessionMonitor.";

			public const String SessionTimeoutInMinutes = "SessionMonitor.SessionTimeoutInMinutes";
			public const String SessionRefreshInSeconds = "SessionMonitor.SessionRefreshInSeconds";
			public const String ReconstitutionPeriodInSeconds = "SessionMonitor.ReconstitutionPeriodInSeconds";
			public const String ValidityCheckPeriodInSeconds = "SessionMonitor.ValidityCheckPeriodInSeconds";
			public const String ActiveLocalPeriodInSeconds = "SessionMonitor.ActiveLocalPeriodInSeconds";
			public const String ActiveGlobalPeriodInSeconds = "SessionMonitor.ActiveGlobalPeriodInSeconds";
			public const String ActiveGlobalExecutesActiveLocal = "SessionMonitor.ActiveGlobalExecutesActiveLocal";

			/// <summary>
			/// These three timeout keys carry no unit in their names, unlike the period keys above
			/// them.
			/// </summary>
			public const String OpenSessionNullIpAddressTimeout = "SessionMonitor.OpenSessionNullIpAddressTimeout";
			public const String OpenSessionNotAuthenticatedTimeout = "SessionMonitor.OpenSessionNotAuthenticatedTimeout";
			public const String OpenSessionSpecialIdentityTimeout = "SessionMonitor.OpenSessionSpecialIdentityTimeout";

			/// <summary>
			/// This key is named like a switch rather than a period, unlike its neighbours.
			/// </summary>
			public const String IdleStatusCallsDatabase = "SessionMonitor.IdleStatusCallsDatabase";
		}
	}

	public static class StatusPing
	{
		/// <summary>
		/// The metadata update period of 60 seconds equals twelve of the 5-second ping periods.
		/// </summary>
		public const Int32 PingTimerPeriodInSeconds = 5;
		public const Int32 PingDatabaseMetadataUpdatePeriodInSeconds = 60;
	}
}

namespace Valrotia.DataHub.Security.Literals.HttpRequest
{
	/// <summary>
	/// Mixes CGI-style upper-case variable names with HTTP header names, so each lookup must use
	/// the value exactly as written. Under the HTTP standard, header names compare
	/// case-insensitively, while these constants hold one fixed spelling.
	/// </summary>
	public static class HttpParams
	{
		public const String ServerRoot = "SERVER_ROOT";
		public const String RequestMethod = "REQUEST_METHOD";
		public const String RemoteUser = "REMOTE_USER";
		public const String Host = "HOST";
		public const String RequestUri = "REQUEST_URI";
		public const String ServerProtocol = "SERVER_PROTOCOL";
		public const String ServerName = "SERVER_NAME";
		public const String ServerRealm = "SERVER_REALM";
		public const String DocumentRoot = "DOCUMENT_ROOT";
		public const String QueryString = "QUERY_STRING";
		public const String ContentType = "CONTENT_TYPE";
		public const String RemoteAddr = "REMOTE_ADDR";
		/// <summary>
		/// X-Forwarded-For is the common proxy header that carries client addresses, and it can
		/// hold a comma-separated list rather than a single address.
		/// </summary>
		public const String ProxiedRemoteAddr = "X-Forwarded-For";
		public const String ServerPort = "SERVER_PORT";
		public const String RemotePort = "REMOTE_PORT";
		public const String ContentLength = "CONTENT_LENGTH";
		/// <summary>
		/// Referer keeps the single-r spelling used by the HTTP standard header.
		/// </summary>
		public const String Referer = "Referer";
		/// <summary>
		/// The session id, security token, originating address, SSL flag and proxy client values
		/// are all custom headers with an X- prefix.
		/// </summary>
		public const String SessionId = "X-Session-ID";
		public const String SecurityToken = "X-Security-Token";
		public const String OriginatingRemoteAddr = "X-OriginatingRemoteAddr";
		public const String ClientIsSsl = "X-SSL";
		public const String ProxyClientIpAddress = "X-Proxy-Client";
		/// <summary>
		/// Facts about the presented client certificate share the X-SSL-Client- stem, and issuer
		/// facts use X-SSL-Issuer. ClientCert_IssuerDN is the bare X-SSL-Issuer, which is a prefix
		/// of the issuer CN and O names, so a prefix match on it catches all three.
		/// </summary>
		public const String ClientCert_Verify = "X-SSL-Client-Verify";
		public const String ClientCert_CAError = "X-SSL-Client-CA-Error";
		public const String ClientCert_Error = "X-SSL-Client-Error";
		public const String ClientCert_DER = "X-SSL-Client-DER";
		public const String ClientCert_Used = "X-SSL-Client-Used";
		public const String ClientCert_SerialNumber = "X-SSL-Client-Serial";
		public const String ClientCert_Thumprint = "X-SSL-Client-SHA1";
		public const String ClientCert_SubjectDN = "X-SSL-Client-DN";
		public const String ClientCert_SubjectCN = "X-SSL-Client-CN";
		public const String ClientCert_SubjectO = "X-SSL-Client-O";
		public const String ClientCert_NotBefore = "X-SSL-Client-Not-Before";
		public const String ClientCert_NotAfter = "X-SSL-Client-Not-After";
		public const String ClientCert_IssuerDN = "X-SSL-Issuer";
		public const String ClientCert_IssuerCN = "X-SSL-Issuer-CN";
		public const String ClientCert_IssuerO = "X-SSL-Issuer-O";
	}
}

namespace Valrotia.DataHub.Security.Literals.PermissionTypes
{
	/// <summary>
	/// Each value equals its member name and is stored as text, so a combine type must be matched
	/// with this exact casing.
	/// </summary>
	public static class CombineTypes
	{
		public const String AnyTrue = "AnyTrue";
		public const String AnyFalse = "AnyFalse";
		public const String Highest = "Highest";
		public const String Lowest = "Lowest";
		public const String Sum = "Sum";
	}

	public static class DataTypes
	{
		/// <summary>
		/// Every value is lower-case except DateTime, which keeps its capitals, so a case-sensitive
		/// comparison with the text datetime fails.
		/// </summary>
		public const String Boolean = "boolean";
		public const String Integer = "integer";
		public const String Real = "real";
		public const String String = "string";
		public const String DateTime = "DateTime";
	}

	public static class DefaultValues
	{
		/// <summary>
		/// Defaults are held as text. Booleans are stored as 1 and 0, so False and Zero are the
		/// same string and cannot be told apart once stored.
		/// </summary>
		public const String True = "1";
		public const String False = "0";
		public const String Zero = "0";
		/// <summary>
		/// An unset date is a fixed date written in year-month-day form rather than an empty
		/// string.
		/// </summary>
		public const String UnsetDateTime = "2100-01-01";
	}
}

namespace Valrotia.DataHub.Security.Literals.Permissions
{
	public static class PermissionCategories
	{
		/// <summary>
		/// Category names. LoginRestrictions has the same text as the LoginRestrictions permission
		/// class name, and Connection appears both here and in the nested SQLite class.
		/// </summary>
		public const String Administration = "Administration";
		public const String Applications = "Applications";
		public const String Connection = "Connection";
		public const String Dynamic = "Dynamic";
		public const String LoginRestrictions = "LoginRestrictions";

		/// <summary>
		/// The SQLite categories reuse some of the outer texts, so a stored category string alone
		/// does not show which set it belongs to.
		/// </summary>
		public static class SQLite
		{
			public const String Admin = "Admin";
			public const String Connection = "Connection";
			public const String Data = "Data";
			public const String HTTP = "HTTP";
			public const String Restrictions = "Restrictions";
			public const String Web = "Web";
			public const String WebView = "WebView";
		}
	}
}

namespace Valrotia.DataHub.Security.Literals.Permissions.DataHub
{
	/// <summary>
	/// DeletePoint and Shutdown here have the same text as the members of SQLite.Admin. The two
	/// classes also share the simple name Admin, so a file that imports both namespaces must
	/// qualify Admin to avoid an ambiguous reference.
	/// </summary>
	public static class Admin
	{
		public const String FullControl = "FullControl";

		/// <summary>
		/// Organizations, data domains, scenarios, user roles, groups and projects each have View,
		/// Create, Modify and Delete permissions. Users add ResetUserPassword and ShutdownUser to
		/// that set.
		/// </summary>
		public const String AccessAllOrganizations = "AccessAllOrganizations";
		public const String AccessAllCloudConfig = "AccessAllCloudConfig";
		public const String AdminCloudConfig = "AdminCloudConfig";
		public const String ViewCloudConfig = "ViewCloudConfig";
		public const String Shutdown = "Shutdown";
		public const String AdministerConfigFiles = "AdministerConfigFiles";
		public const String AdministerExtensions = "AdministerExtensions";
		public const String AdministerAllExtensions = "AdministerAllExtensions";
		public const String ExecuteAdminTasks = "ExecuteAdminTasks";
		public const String ViewAllSecuritySettings = "ViewAllSecuritySettings";

		public const String DeletePoint = "DeletePoint";

		public const String ViewOrganization = "ViewOrganization";
		public const String CreateOrganization = "CreateOrganization";
		public const String ModifyOrganization = "ModifyOrganization";
		public const String DeleteOrganization = "DeleteOrganization";

		/// <summary>
		/// Viewing significant events and viewing session information are single permissions with
		/// no matching create, modify or delete.
		/// </summary>
		public const String ViewSignificantEvents = "ViewSignificantEvents";

		public const String ViewDataDomain = "ViewDataDomain";
		public const String CreateDataDomain = "CreateDataDomain";
		public const String ModifyDataDomain = "ModifyDataDomain";
		public const String DeleteDataDomain = "DeleteDataDomain";

		public const String ViewScenario = "ViewScenario";
		public const String CreateScenario = "CreateScenario";
		public const String ModifyScenario = "ModifyScenario";
		public const String DeleteScenario = "DeleteScenario";

		public const String ViewUserRole = "ViewUserRole";
		public const String CreateUserRole = "CreateUserRole";
		public const String ModifyUserRole = "ModifyUserRole";
		public const String DeleteUserRole = "DeleteUserRole";

		public const String ViewSessionInfo = "ViewSessionInfo";

		public const String ViewGroup = "ViewGroup";
		public const String CreateGroup = "CreateGroup";
		public const String ModifyGroup = "ModifyGroup";
		public const String DeleteGroup = "DeleteGroup";

		public const String ViewProject = "ViewProject";
		public const String CreateProject = "CreateProject";
		public const String ModifyProject = "ModifyProject";
		public const String DeleteProject = "DeleteProject";

		public const String ViewUser = "ViewUser";
		public const String CreateUser = "CreateUser";
		public const String ModifyUser = "ModifyUser";
		public const String ResetUserPassword = "ResetUserPassword";
		public const String ShutdownUser = "ShutdownUser";
		public const String DeleteUser = "DeleteUser";

		public const String AssignDataPermissions = "AssignDataPermissions";
		public const String ManageGroupMembership = "ManageGroupMembership";

		// Billing
		public const String ViewReports = "ViewReports";
		public const String ViewPerformance = "ViewPerformance";
		public const String ViewUsage = "ViewUsage";
		public const String AdminBillingPaymentSetup = "AdminBillingPaymentSetup";
		public const String ViewBillingPaymentSetup = "ViewBillingPaymentSetup";

		/// <summary>
		/// Viewing invoices, adjustments and payments are three separate permissions, apart from
		/// ViewBillingPaymentSetup.
		/// </summary>
		public const String ViewBillingInvoices = "ViewBillingInvoices";
		public const String ViewBillingAdjustments = "ViewBillingAdjustments";
		public const String ViewBillingPayments = "ViewBillingPayments";
	}

	/// <summary>
	/// Each value is the nested class name, an underscore and the permission, as in
	/// Billing_Connect. Because of the underscore, WebView_ is not a prefix of
	/// WebViewManagementTool_Connect, so a prefix test on the class name plus underscore keeps
	/// those two applications apart, whereas a test on WebView alone would not.
	/// </summary>
	public static class Applications
	{
		public static class Billing
		{
			/// <summary>
			/// Every application class has a Connect permission, and for RemoteConfig and
			/// WebViewManagementTool it is the only one.
			/// </summary>
			public const String Connect = "Billing_Connect";
			public const String AdministerBilling = "Billing_AdministerBilling";
			public const String ViewArtifacts = "Billing_ViewArtifacts";
			public const String InsertBillingAdjustment = "Billing_InsertBillingAdjustment";
			public const String InsertPayment = "Billing_InsertPayment";
			public const String AdministerSetup = "Billing_AdministerSetup";
			public const String ViewSetup = "Billing_ViewSetup";
			public const String ViewReports = "Billing_ViewReports";
			public const String ExecuteTasks = "Billing_ExecuteTasks";
		}

		public static class Portal
		{
			/// <summary>
			/// Each Troubleshoot_ entry extends Portal_Troubleshoot by an underscore and a tool
			/// name. A StartsWith test on Portal_Troubleshoot therefore matches the general
			/// permission and all five tool permissions.
			/// </summary>
			public const String Connect = "Portal_Connect";
			public const String AdvancedSettings = "Portal_AdvancedSettings";
			public const String Troubleshoot = "Portal_Troubleshoot";
			public const String Troubleshoot_DataBrowser = "Portal_Troubleshoot_DataBrowser";
			public const String Troubleshoot_EventLog = "Portal_Troubleshoot_EventLog";
			public const String Troubleshoot_ScriptLog = "Portal_Troubleshoot_ScriptLog";
			public const String Troubleshoot_ConnectionViewer = "Portal_Troubleshoot_ConnectionViewer";
			public const String Troubleshoot_ErrorMessages = "Portal_Troubleshoot_ErrorMessages";
		}

		public static class RemoteConfig
		{
			public const String Connect = "RemoteConfig_Connect";
		}

		public static class WebView
		{
			/// <summary>
			/// DesignMode_ and RunMode_ entries extend WebView_DesignMode and WebView_RunMode in
			/// the same way, so a prefix test on either mode also matches its sub-permissions.
			/// </summary>
			public const String Connect = "WebView_Connect";
			public const String DesignMode = "WebView_DesignMode";
			public const String DesignMode_HTML5 = "WebView_DesignMode_HTML5";
			public const String DesignMode_ChangeOptions = "WebView_DesignMode_ChangeOptions";
			public const String DesignMode_Troubleshoot  = "WebView_DesignMode_Troubleshoot";
			public const String RunMode = "WebView_RunMode";
			public const String RunMode_BrowseInternet = "WebView_RunMode_BrowseInternet";
			public const String RunMode_ChangeData = "WebView_RunMode_ChangeData";
		}

		public static class WebViewManagementTool
		{
			public const String Connect = "WebViewManagementTool_Connect";
		}
	}

	/// <summary>
	/// Connect has the same text as SQLite.Connection.Connect. This class also shares its simple
	/// name with that one, so code importing both namespaces needs qualified names.
	/// </summary>
	public static class Connection
	{
		// Connection:General:
		public const String Connect = "Connect";

		public const String ConnectOverHttp = "ConnectOverHttp";

		/// <summary>
		/// TCP and HTTP selection are two separate permissions, distinct from ConnectOverHttp.
		/// </summary>
		public const String SelectTcp = "SelectTcp";
		public const String SelectHttp = "SelectHttp";

		public const String SetDataProtocol = "SetDataProtocol";
	}

	public static class Data
	{
		public const String CreateDomain = "CreateDomain";

		/// <summary>
		/// The identifier says ChangeDataModel but the stored text is ChangeModel, so comparisons
		/// with stored permission names must use the value.
		/// </summary>
		public const String ChangeDataModel = "ChangeModel";

		/// <summary>
		/// Reading, writing, forced writing and creating points are four separate permissions, and
		/// history reading is kept apart from point reading.
		/// </summary>
		public const String ReadPoint = "ReadPoint";
		public const String WritePoint = "WritePoint";
		public const String ForceWritePoint = "ForceWritePoint";
		public const String CreatePoint = "CreatePoint";

		public const String HistoryRead = "HistoryRead";
	}

	/// <summary>
	/// This follows the Portal pattern. Each tool permission is TroubleshootDataHub, an underscore
	/// and one of the same five tool names, so the Portal and data hub sets differ only in their
	/// stem.
	/// </summary>
	public static class Dynamic
	{
		public const String TroubleshootDataHub = "TroubleshootDataHub";
		public const String TroubleshootDataHub_DataBrowser = "TroubleshootDataHub_DataBrowser";
		public const String TroubleshootDataHub_EventLog = "TroubleshootDataHub_EventLog";
		public const String TroubleshootDataHub_ScriptLog = "TroubleshootDataHub_ScriptLog";
		public const String TroubleshootDataHub_ConnectionViewer = "TroubleshootDataHub_ConnectionViewer";
		public const String TroubleshootDataHub_ErrorMessages = "TroubleshootDataHub_ErrorMessages";
	}

	public static class Extensions
	{
		public static class Configure
		{
			/// <summary>
			/// Every Configure value starts with this prefix, but the rest is not always the member
			/// name. The last member's value is also a prefix of the value just before it, so a
			/// StartsWith test for the last one matches both.
			/// </summary>
			public const String Prefix = "ConfigureExtension_";
			public const String General = "ConfigureExtension_General";
			public const String DataBrowser = "ConfigureExtension_DataBrowser";
			public const String EventLog = "ConfigureExtension_EventLog";
			public const String ScriptLog = "ConfigureExtension_ScriptLog";
			public const String ConnectionViewer = "ConfigureExtension_ConnectionViewer";
			public const String WebServer = "ConfigureExtension_WebServer";
			public const String WebView = "ConfigureExtension_WebView";
			public const String Licensing = "ConfigureExtension_Licensing";
			public const String Tunnel = "ConfigureExtension_Tunnel";
			public const String Bridging = "ConfigureExtension_Bridging";
			public const String Redundancy = "ConfigureExtension_Redundancy";
			/// <summary>
			/// The member says DataHubHistorian, but the stored text ends in just Historian.
			/// </summary>
			public const String DataHubHistorian = "ConfigureExtension_Historian";
			public const String Notifications = "ConfigureExtension_Notifications";
			public const String Logging = "ConfigureExtension_Logging";
			public const String Email = "ConfigureExtension_Email";
			public const String Camera = "ConfigureExtension_Camera";
			public const String Scripting = "ConfigureExtension_Scripting";
			public const String Security = "ConfigureExtension_Security";
			public const String OpcDa = "ConfigureExtension_OpcDa";
			public const String OpcUa = "ConfigureExtension_OpcUa";
			public const String OpcAe = "ConfigureExtension_OpcAe";
			public const String Modbus = "ConfigureExtension_Modbus";
			public const String MqttClient = "ConfigureExtension_MqttClient";
			public const String MqttBroker = "ConfigureExtension_MqttBroker";
			public const String AmazonKinesis = "ConfigureExtension_AmazonKinesis";
			public const String MelnovoHistorian = "ConfigureExtension_MelnovoHistorian";
			public const String InfluxDBHistorian = "ConfigureExtension_InfluxDBHistorian";
			public const String InfluxDB = "ConfigureExtension_InfluxDB";
		}

		public static class View
		{
			/// <summary>
			/// Mirrors Configure with the ViewExtension_ prefix, but adds About and stores the
			/// licence entry as Licenses where Configure has Licensing. Swapping the prefixes alone
			/// therefore does not map one list onto the other.
			/// </summary>
			public const String Prefix = "ViewExtension_";
			public const String General = "ViewExtension_General";
			public const String About = "ViewExtension_About";
			public const String DataBrowser = "ViewExtension_DataBrowser";
			public const String EventLog = "ViewExtension_EventLog";
			public const String ScriptLog = "ViewExtension_ScriptLog";
			public const String ConnectionViewer = "ViewExtension_ConnectionViewer";
			public const String WebServer = "ViewExtension_WebServer";
			public const String WebView = "ViewExtension_WebView";
			public const String Licenses = "ViewExtension_Licenses";
			public const String Tunnel = "ViewExtension_Tunnel";
			public const String Bridging = "ViewExtension_Bridging";
			public const String Redundancy = "ViewExtension_Redundancy";
			public const String DataHubHistorian = "ViewExtension_Historian";
			public const String Notifications = "ViewExtension_Notifications";
			public const String Logging = "ViewExtension_Logging";
			public const String Email = "ViewExtension_Email";
			public const String Camera = "ViewExtension_Camera";
			public const String Scripting = "ViewExtension_Scripting";
			public const String Security = "ViewExtension_Security";
			public const String OpcDa = "ViewExtension_OpcDa";
			public const String OpcUa = "ViewExtension_OpcUa";
			public const String OpcAe = "ViewExtension_OpcAe";
			public const String Modbus = "ViewExtension_Modbus";
			public const String MqttClient = "ViewExtension_MqttClient";
			public const String MqttBroker = "ViewExtension_MqttBroker";
			public const String AmazonKinesis = "ViewExtension_AmazonKinesis";
			public const String MelnovoHistorian = "ViewExtension_MelnovoHistorian";
			public const String InfluxDBHistorian = "ViewExtension_InfluxDBHistorian";
			public const String InfluxDB = "ViewExtension_InfluxDB";
		}
	}

	public static class LoginRestrictions
	{
		/// <summary>
		/// Two limit switches are followed by two limit names that read as numeric counts, one for
		/// total logins and one for concurrent logins.
		/// </summary>
		public const String LimitConcurrentLogins = "LimitConcurrentLogins";
		public const String LimitTotalLogins = "LimitTotalLogins";
		public const String MaxLoginLimit = "MaxLoginLimit";
		public const String ConcurrentLoginLimit = "ConcurrentLoginLimit";
		/// <summary>
		/// The three Require...Authentication names match the suffixes of the SpecialGroups
		/// AuthenticationRequires names, except that Certificate here corresponds to
		/// ClientCertificate there.
		/// </summary>
		public const String RequireOpenIdAuthentication = "RequireOpenIdAuthentication";
		public const String RequireCertificateAuthentication = "RequireCertificateAuthentication";
		public const String RequireUrquiAuthentication = "RequireUrquiAuthentication";
		public const String AcceptNonInteractiveAuthentication = "AcceptNonInteractiveAuthentication";
		/// <summary>
		/// Non-interactive acceptance and a valid email requirement are restrictions of their own,
		/// apart from the credential requirements above.
		/// </summary>
		public const String RequireValidEmailAddress = "RequireValidEmailAddress";
	}
}

namespace Valrotia.DataHub.Security.Literals.Permissions.SQLite
{
	/// <summary>
	/// Inside this namespace, Admin and Connection resolve to these classes rather than to the data
	/// hub ones. DeletePoint and Shutdown still share their text with the data hub Admin members.
	/// </summary>
	public static class Admin
	{
		public const String ConfigAdmin = "ConfigAdmin";
		public const String DeletePoint = "DeletePoint";
		public const String LoadConfig = "LoadConfig";
		public const String Shutdown = "Shutdown";
		public const String UserAdmin = "UserAdmin";
	}

	public static class Connection
	{
		/// <summary>
		/// This is the only member of its class, and its text equals the data hub
		/// Connection.Connect, so a stored Connect string does not show which permission set
		/// granted it.
		/// </summary>
		public const String Connect = "Connect";
	}
}
