/*
 * Serves application-level web API calls for a DataHub host through Nancy: which data domains and
 * remote features the caller may use, script documentation trees, restart and file-server update,
 * firewall ports, Azure security rules, event-log settings and template files on disk. Most calls
 * take the caller's principal from context.CurrentUser as NancyDataHubIdentity and check a DataHub
 * permission before acting, reporting failure through an ApiResponse whose Code is Error and whose
 * Message gives the reason. Event-log settings are read from the product's .cfg file and written
 * back as DataHub commands followed by save_config. Names given to SaveTemplate and DeleteTemplate
 * pass through TemplateFilePath, which confines each resolved path to one template folder before
 * the disk is touched.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Interop;
using Valrotia;
using Valrotia.DataHub;
using Valrotia.DataHub.Security;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHub.Security.Literals.Plugins;
using Valrotia.Historian;


using Nancy;
using Nancy.Extensions;
using Plugin_Nancy.Modules.Licensing;
using Plugin_Notification.Processors;
using Processor = Plugin_Notification.Processors.Processor;
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using Plugin_AutoUpdate;
using Sharpility.Base;
using Valrotia.DataHub.Extensions;

namespace Plugin_Nancy.Modules.Application {
    /// <summary>
    /// Implements ApplicationService by turning each request into permission checks, DataHub
    /// commands, config reads or file operations, and wrapping the outcome in the generated API
    /// model types.
    /// </summary>
    public class ConcreteApplicationService : ApplicationService {
		/// <summary>
		/// Full path of the product's .cfg file in ConfigDir; GetEventLog reads its settings from
		/// here.
		/// </summary>
		readonly string ConfigFileName;
		readonly string ConfigDir;
        /// <summary>
        /// Suffix that TemplateFilePath adds to any template name lacking it, so "Daily" and
        /// "Daily.tpl" name the same file.
        /// </summary>
        string TemplateExtension = ".tpl";

        /// <summary>
        /// Reads the config directory and product name from
        /// NancyThread.Current.PluginClassInstance, so the service has to be constructed where that
        /// current instance is set.
        /// </summary>
        public ConcreteApplicationService() {

            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            ConfigFileName = Path.Combine(ConfigDir, NancyThread.Current.PluginClassInstance.m_ProductName + ".cfg");
        }

		/// <summary>
		/// Log in required
		/// </summary>
		public bool? Auth(NancyContext context) {
			// Any null along the chain (no user, a user of another type, no principal or identity)
			// yields false, so the result is only ever true or false, never null.
			return (context?.CurrentUser as NancyDataHubIdentity)?.Principal?.Identity?.IsAuthenticated == true;
		}

        /// <summary>
        /// Lists data domains
        /// </summary>
        /// <return>Domains</return>
        public DataDomainList GetDomains(NancyContext context) {
			// The builder is given this list before it is filled; the loop below adds the
			// permitted domain names to it.
			var dataDomains = new List<String>();
			var ddl = DataDomainList.Builder()
					.Pattern("*")
					.Domains(dataDomains)
					.Build();
			// With no DataHub principal the result has pattern "*" and an empty domain list.
			var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
			if (principal == null) {
				return ddl;
			}
			// Asks DataHub for its domains and parses the reply as a Lisp expression.
			var domainsListString = ConcreteHelper.DataHubCommand("(domains)");
			var domainList = new LispString(domainsListString).GetNextExpression();
			// Starts at index 1, skipping the first element of the parsed expression; each
			// remaining element is a domain name.
			for (int i = 1; i < domainList.Length; i++) {
				var name = domainList[i];
				// A domain is listed only if the caller has ReadPoint permission on it; for
				// example, with domains A and B and ReadPoint on B only, the result lists just B.
				if (!principal.HasDataPermission(name, "ReadPoint")) {
					continue;
				}
				dataDomains.Add(name);
			}
			return ddl;
        }

		public ScriptDocItem GetDocItems(NancyContext context, string processorId) {
			// SingleOrDefault gives null when no processor type has this id and throws when more
			// than one does.
			var historianType = Valrotia.Historian.Historian.GetHistorianTypes(typeof(ProcessorAttribute), false)
			  .SingleOrDefault(x => x.Id == processorId);
			// With no matching processor, a "Templates" tree is returned instead, with a Samples
			// branch read from the install-folder templates (true) and a My Templates branch read
			// from the user folder (false).
			if (historianType == null) {
				var scriptDocItems = ScriptDocItem.Builder().Children(new List<ScriptDocItem>()).Name("Templates").Build();
				var examplesItem = new Valrotia.Wpf.ScriptDocItem("Templates", null, null, null);
				var sampleItem = new Valrotia.Wpf.ScriptDocItem("Samples", null, null, examplesItem);
				Valrotia.Wpf.ScriptDocItem.ReadExampleFormulas(Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(processorId, true), sampleItem);
				var myTemplateItem = new Valrotia.Wpf.ScriptDocItem("My Templates", null, null, examplesItem);
				Valrotia.Wpf.ScriptDocItem.ReadExampleFormulas(Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(processorId, false), myTemplateItem);
				// Converts the children of examplesItem into the returned model's Children.
				ConcreteHelper.FillDocItems(examplesItem.Children, scriptDocItems);
				return scriptDocItems;
			}
			// The type must derive from Processor and have a public parameterless constructor;
			// otherwise processor is null here.
			var processor = Activator.CreateInstance(historianType.Type) as Processor;
			return PopulateDocItems(processor);
		}

		/// <summary>
		/// Lets the processor describe itself through AddDocItems into a WPF doc tree, then copies
		/// that tree into the API model in two steps: CopySimilarTypes for the root, FillDocItems
		/// for its children.
		/// </summary>
		private ScriptDocItem PopulateDocItems(Processor pluginProcessorTemplate) {
			var adef = new Plugin_Notification.ActionDefinition();
			var scriptDocItems = new Valrotia.Wpf.ScriptDocItem("Examples", null, null, null);
			pluginProcessorTemplate.AddDocItems(adef, scriptDocItems);
			var docItems = ScriptDocItem.Builder().Children(new List<ScriptDocItem>()).Build();
			ConcreteHelper.CopySimilarTypes(docItems, scriptDocItems, false);
			ConcreteHelper.FillDocItems(scriptDocItems.Children, docItems);
			return docItems;
		}

		/// <summary>
		/// Builds the feature list for the caller's organization: each service extension is checked
		/// against Nancy.config, organization activation, loaded DLLs, licence, operational state
		/// and user permission. Passing features go to Features; the others go to excludedList with
		/// a reason string.
		/// </summary>
		public RemoteFeatures GetRemoteFeatures(NancyContext context) {
            var ret = RemoteFeatures.Builder().Build();
			try {
				var cfg = NancyMain.Current.Config;
				var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
				// Whether the request came from localhost decides below if AllowLocal or
				// AllowRemote from the module config applies.
				var isLocalRequest = NancyThread.IsLocalHost(context.Request.Url.HostName);

				var organizationName = ConcreteHelper.GetTargetOrganizationName(context);

				var license = LicensingHelper.DoesConfigIncludeValidLicenseForModule("CORE", true);
				var extensions = ManagerAccessor.SecurityManagerServiceExtensionHelper.GetOrganizationServiceExtensions(organizationName, true);

				var anyNancyModuleLoaded = ConcreteHelper.GetModuleNames("Plugin_.*\\.dll");
				var list = new List<RemoteFeature>();
				var excludedList = new List<RemoteFeature>();
				// The result for each extension is worked out independently; only the final
				// de-duplication links them.
				foreach (var extension in extensions)
				{
					NancyModuleConfig moduleconfig = null;
					// All known historians share the single "generalhistorian" module config;
					// other extensions are looked up by label first, then by name.
					if (ExtensionNames.KnownHistorians.Contains(extension.ExtensionName, StringComparer.InvariantCultureIgnoreCase))
					{
						moduleconfig = cfg.GetModuleConfig("generalhistorian");
					} else
					{
						moduleconfig = cfg.GetModuleConfig(extension.ExtensionLabel) ?? cfg.GetModuleConfig(extension.ExtensionName);
					}
					bool allowedByConfig;
					// Without a module config, only extensions in KnownCoreGenerallyAllowed pass
					// the config check.
					if (moduleconfig == null)
					{
						allowedByConfig = ExtensionNames.KnownCoreGenerallyAllowed.Contains(extension.ExtensionName, StringComparer.InvariantCultureIgnoreCase);
                    }
					else
					{
						allowedByConfig = isLocalRequest ? moduleconfig.AllowLocal : moduleconfig.AllowRemote;
                    }
					var isActivatedForOrg = extension.IsActive;
					var isNancyDllLoaded = ConcreteHelper.IsAnyProcessModuleLoaded(PluginHelper.GetDllNamesFromExtensionName(extension.ExtensionName));
					var hasLicense = LicensingHelper.DoesConfigIncludeValidLicenseForExtension(extension.ExtensionName, false);
					string reason;
                    bool isOperational = ConcreteHelper.IsAnyPluginOperational(PluginHelper.GetDllNamesFromExtensionName(extension.ExtensionName), out reason);
					bool ok;
					bool canEdit;
					// Features in this list are always viewable but never editable, whatever the
					// user's extension permissions.
					if (PermissionHelper.FeaturesThatDoNotRequirePermissions.Contains(extension.ExtensionName, StringComparer.InvariantCultureIgnoreCase))
					{
						ok = true;
						canEdit = false;
					}
					else
					{
						ok = PermissionHelper.HasExtensionPermission(context.CurrentUser, extension.ExtensionName, PermissionHelper.FeatureAccessType.Get);
						canEdit = PermissionHelper.HasExtensionPermission(context.CurrentUser, extension.ExtensionName, PermissionHelper.FeatureAccessType.Set);
					}

					//special cases
					switch (extension.ExtensionName) {
						case "EventLog":
						case "ScriptLog":
						case "ConnectionViewer":
							// Log and connection views also need AdministerConfigFiles; without it
							// both view and edit are turned off.
							if (principal.HasDataHubPermission("AdministerConfigFiles") == false) {
								ok = canEdit = false;
							}
							break;
					}

					// Editing is withdrawn while any AutoUpdate licence state that lists this
					// extension among its plugins is read-only.
					if (canEdit) {
						//if AutoUpdate is updating
						if (AutoUpdateMain.Current?.Config != null
						&& AutoUpdateMain.Current.Config.LicenseStates.Where(x => x.Plugins.Any(p => p.ExtensionName.Equals(extension.ExtensionName, StringComparison.InvariantCultureIgnoreCase))).Any(x => x.IsReadOnly)) {
							canEdit = false;
						}
					}

					var rf = RemoteFeature.Builder().Build();
					rf.FeatureName = extension.ExtensionName;
					rf.ModuleName = moduleconfig?.Name;
					rf.CanEdit = canEdit;
					// A feature is listed only if all six checks pass; viewing or editing
					// permission alone satisfies the last one.
					bool okay = true;
					okay &= allowedByConfig;
					okay &= isActivatedForOrg;
					okay &= isNancyDllLoaded;
					okay &= hasLicense;
					okay &= isOperational;
					okay &= (ok || canEdit);

					//special case for WebServer - because if it's in the Nancy.config then it's obviously allowed!
					if ((okay == false) && (rf.FeatureName.Equals("WebServer", StringComparison.InvariantCultureIgnoreCase)) && NancyThread.Current.HostType == NancyHostType.DataHub)
					{
						// Re-evaluates the same checks minus the licence check, so on a DataHub
						// host an unlicensed WebServer can still be listed.
						okay = true;
						okay &= allowedByConfig;
						okay &= isActivatedForOrg;
						okay &= isNancyDllLoaded;
						okay &= isOperational;
						okay &= (ok || canEdit);
					}

					if (okay)
					{
						list.Add(rf);
					}
					else
					{
						// Collects one phrase per failed check; for example, a missing licence
						// plus no permission gives "license not valid | no permission".
						var why = new List<string>();
						if (allowedByConfig == false)
						{
							why.Add("per Nancy.config");
						}
						if (isActivatedForOrg == false)
						{
							why.Add("not activated for organization");
						}
						if (isNancyDllLoaded == false)
						{
							why.Add("plugin DLL not loaded");
						}
						if (hasLicense == false)
						{
							why.Add("license not valid");
						}
						if (isOperational == false)
						{
							why.Add("plugin not operational");
						}
						if ((ok || canEdit) == false)
						{
							why.Add("no permission");
						}
						rf.ReasonExcluded = string.Join(" | ", why);
						excludedList.Add(rf);
					}
				}

				//special case for generalhistorian
				var pp = list.Where(x=>ExtensionNames.KnownHistorians.Contains(x.FeatureName));
				if (pp.Any()) {
					RemoteFeature rf = RemoteFeature.Builder().Build();
					rf.FeatureName = "GeneralHistorian";
					rf.ModuleName = "generalhistorian";
					rf.CanEdit = pp.Any(x => x.CanEdit == true);
					list.Add(rf);
				}

				// DistinctBy keeps the first entry per feature name, so a later duplicate name is
				// dropped.
				ret.Features = list.DistinctBy(x => x.FeatureName).ToList();
			}
            catch (Exception ex)
            {
            }
            // Features is only assigned after the loop, so if anything above throws, the
            // RemoteFeatures built at the start is returned as is.
            return ret;
        }

        /// <summary>
        /// Restarts (or attempts to, because also needs high privileges)
        /// </summary>
        /// <return>Restarted (ApiResponse)</return>
        public ApiResponse RestartDataHub(NancyContext context) {
			var ret = false;
			var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
			// Restart needs the Shutdown permission; a missing principal counts as unauthorized.
			var isAuthorized = principal?.HasDataHubPermission("Shutdown") == true;
			string message = default(string);
			if (isAuthorized) {
				// The restart routine reports its own message through ref, and its return value
				// decides between ErrorCode.None and ErrorCode.Error.
				ret = Valrotia.PluginClass.m_MainThread.DoRestartDataHub(ref message);
			}
			else {
				message = "Failed to restart - unauthorized.";
			}
			var resp = ApiResponse.Builder()
					.Code(ret ? ErrorCode.None : ErrorCode.Error)
					.Message(message)
					.Build();
			return resp;
		}

        /// <summary>
        /// Updates the application using the file server
        /// </summary>
        /// <return>Updated (ApiResponse)</return>
        public ApiResponse UpdateApplicationUsingFileServer(NancyContext context) {
			var ret = false;
			var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
			// File-server update is guarded by the same Shutdown permission as restart.
			var isAuthorized = principal?.HasDataHubPermission("Shutdown") == true;
			string message = default(string);
			if (isAuthorized) {
				// The update routine fills message through out, whatever the outcome.
				ret = Valrotia.PluginClass.m_MainThread.DoFileServerUpdate(out message);
			}
			else {
				message = "Failed to update - unauthorized.";
			}
			var resp = ApiResponse.Builder()
					.Code(ret ? ErrorCode.None : ErrorCode.Error)
					.Message(message)
					.Build();
			return resp;
		}



		/// <summary>
		/// Open a firewall port
		/// </summary> 
		/// <param name="port">Port number (required)</param>
		/// <param name="purpose">Purpose of port (required)</param>
		/// <return>Success (ApiResponse)</return>
		public ApiResponse OpenFirewallPort(NancyContext context, int? port, string purpose) {
			var ret = false;
			string message = null;
			var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
			// Opening ports needs AdministerConfigFiles, and the parameters are only checked once
			// the caller is authorized.
			var isAuthorized = principal?.HasDataHubPermission("AdministerConfigFiles") == true;
			if (isAuthorized) {
				// A null port fails this check too, since a lifted comparison of null with 0 is
				// false.
				Preconditions.Evaluate(port > 0, "Invalid parameter: 'port' must be > 0");
				Preconditions.Evaluate(!string.IsNullOrWhiteSpace(purpose), "Required parameter: 'purpose' is missing");
				Valrotia.PluginClass.m_MainThread.OpenFirewallPort(port.GetValueOrDefault(), purpose, out string path);
				// Success is reported once the call returns without throwing; the path given back
				// through out is not used here.
				ret = true;
			}
			else {
				message = "Failed to open firewall port - unauthorized.";
			}
			var resp = ApiResponse.Builder()
					.Code(ret ? ErrorCode.None : ErrorCode.Error)
					.Message(message)
					.Build();
			return resp;
		}

		/// <summary>
		/// Close a firewall port
		/// </summary> 
		/// <param name="port">Port number (required)</param>
		/// <param name="purpose">Purpose of port (required)</param>
		/// <return>Success (ApiResponse)</return>
		public ApiResponse CloseFirewallPort(NancyContext context, int? port, string purpose) {
			var ret = false;
			string message = null;
			var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
			// Same permission and parameter checks as OpenFirewallPort.
			var isAuthorized = principal?.HasDataHubPermission("AdministerConfigFiles") == true;
			if (isAuthorized) {
				Preconditions.Evaluate(port > 0, "Invalid parameter: 'port' must be > 0");
				Preconditions.Evaluate(!string.IsNullOrWhiteSpace(purpose), "Required parameter: 'purpose' is missing");
				Valrotia.PluginClass.m_MainThread.CloseFirewallPort(port.GetValueOrDefault(), purpose, out string path);
				ret = true;
			}
			else {
				message = "Failed to close firewall port - unauthorized.";
			}
			var resp = ApiResponse.Builder()
					.Code(ret ? ErrorCode.None : ErrorCode.Error)
					.Message(message)
					.Build();
			return resp;
		}

		/// <summary>
		/// Get Azure security rules
		/// </summary> 
		/// <return>Success (AzureSecurityRules)</return>
		public AzureSecurityRules GetAzureSecurityRules(NancyContext context) {
			// Starts with an empty rule list, which is what an unauthorized caller gets back,
			// rather than an error response.
			AzureSecurityRules ret = new AzureSecurityRules.AzureSecurityRulesBuilder()
				.Rules(new List<AzureSecurityRule>())
				.Build();
			var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
			var isAuthorized = principal?.HasDataHubPermission("AdministerConfigFiles") == true;
			if (isAuthorized) {

				// Each rule from the Azure management service is converted into the API model by
				// CreateSwaggerAzureSecurityRule.
				foreach (var rule in ManagerAccessor.SecurityManagerAzureManagement.GetAzureSecurityRules().Items) {
					ret.Rules.Add(CreateSwaggerAzureSecurityRule(rule));
				}
				return ret;
			}
			return ret;
		}

		/// <summary>
		/// Update Azure security rules
		/// </summary> 
		/// <param name="securityRules">Azure security rules (required)</param>
		/// <return>Successful (ApiResponse)</return>
		public ApiResponse UpdateAzureSecurityRules(NancyContext context, AzureSecurityRules securityRules) {
			var ret = false;
			string message = null;
			var principal = (context.CurrentUser as NancyDataHubIdentity)?.Principal;
			var isAuthorized = principal?.HasDataHubPermission("AdministerConfigFiles") == true;
			if (isAuthorized) {
				// The body is only required once the caller is authorized; an unauthorized call
				// fails on the permission check before it is inspected.
				Preconditions.Evaluate(securityRules != null, "Required parameter: 'securityRules' is missing");
				Valrotia.DataHub.Serialization.Azure.AzureSecurityRules rules = new Valrotia.DataHub.Serialization.Azure.AzureSecurityRules();
				// The rules are converted in the order given, and the whole list goes to
				// UpdateAzureSecurityRules in one call, whose result becomes the response code.
				foreach (var rule in securityRules.Rules) {
					rules.Items.Add(CreateSerializationAzureSecurityRule(rule));
				}
				ret = ManagerAccessor.SecurityManagerAzureManagement.UpdateAzureSecurityRules(rules);
			}
			else {
				message = "Failed to update Azure security rules - unauthorized.";
			}
			var resp = ApiResponse.Builder()
					.Code(ret ? ErrorCode.None : ErrorCode.Error)
					.Message(message)
					.Build();
			return resp;
		}

		/// <summary>
		/// Creates a security rule for the swagger API.
		/// </summary> 
		/// <param name="rule">security rule.</param>
		/// <return>The swagger security rule.</return>
		private AzureSecurityRule CreateSwaggerAzureSecurityRule(Valrotia.DataHub.Serialization.Azure.AzureSecurityRule rule) {
			// Copies each field of the service's rule into the API model one to one.
			return new AzureSecurityRule.AzureSecurityRuleBuilder()
					.Name(rule.Name)
					.Priority(rule.Priority)
					.Protocol(rule.Protocol)
					.Description(rule.Description)
					.Direction(rule.Direction)
					.Access(rule.Access)
					.DestinationPortRanges(rule.DestinationPortRanges)
					.DestinationAddressPrefixes(rule.DestinationAddressPrefixes)
					.SourcePortRanges(rule.SourcePortRanges)
					.SourceAddressPrefixes(rule.SourceAddressPrefixes)
					.Build();
		}

		/// <summary>
		/// Creates a security rule for serialization.
		/// </summary> 
		/// <param name="rule">security rule.</param>
		/// <return>The serialization security rule.</return>
		private Valrotia.DataHub.Serialization.Azure.AzureSecurityRule CreateSerializationAzureSecurityRule(AzureSecurityRule rule) {
			return new Valrotia.DataHub.Serialization.Azure.AzureSecurityRule() {
				Name = rule.Name,
				Priority = rule.Priority == null ? 0 : (int)rule.Priority,
				Protocol = rule.Protocol,
				Description = rule.Description,
				Direction = rule.Direction,
				Access = rule.Access,
				DestinationPortRanges = rule.DestinationPortRanges,
				DestinationAddressPrefixes = rule.DestinationAddressPrefixes,
				SourcePortRanges = rule.SourcePortRanges,
				SourceAddressPrefixes = rule.SourceAddressPrefixes
			};
		}

		/// <summary>
		/// Get event log settings.
		/// </summary> 
		/// <return>Success (EventLogConfiguration)</return>
		public EventLogConfiguration GetEventLog(NancyContext context) {
			// If the config file does not exist, every setting is left unset in the returned
			// configuration.
			var ret = EventLogConfiguration.Builder()
					.Build();
			if (File.Exists(ConfigFileName)) {
				var loader = new LispConfigLoader(ConfigFileName);
				// log_file_flags holds two numbers, facilities then severities, as SetEventLog
				// writes them; the facilities value is tested against LogFacilities bits and the
				// other against LogSeverities bits.
				var logfileflags = loader.ReadInt("log_file_flags", 1);
				var eventLogFightFlags = loader.ReadInt("log_file_flags", 2);
				ret.LogFile = loader.ReadString("log_file");
				// Each flag is true when its bit is set; for example, if the facilities value has
				// only FACILITY_SERVER set, LogServer is true and LogClient and LogGeneral are
				// false.
				ret.LogClient = (logfileflags & (int)LogFacilities.FACILITY_CLIENT) != 0;
				ret.LogDebug = (eventLogFightFlags & (int)LogSeverities.DEBUG) != 0;
				ret.LogError = (eventLogFightFlags & (int)LogSeverities.ERROR) != 0;
				ret.LogFileLimitKb = loader.ReadInt("log_file_max");
				ret.LogGeneral = (logfileflags & (int)LogFacilities.FACILITY_GENERAL) != 0;
				ret.LogInfo = (eventLogFightFlags & (int)LogSeverities.INFO) != 0;
				ret.LogServer = (logfileflags & (int)LogFacilities.FACILITY_SERVER) != 0;
				ret.LogToFile = loader.ReadBool("log_to_file");
				ret.LogWarning = (eventLogFightFlags & (int)LogSeverities.WARN) != 0;
			}
			return ret;
		}

		/// <summary>
		/// Save event log settings.
		/// </summary> 
		/// <param name="body">Event log parameters (optional)</param>
		public void SetEventLog(NancyContext context, EventLogConfiguration body) {
			LogFacilities facilities = (LogFacilities)0;
			LogSeverities severities = (LogSeverities)0;
			// Reads the current settings from the .cfg file, so the comparison is against what is
			// on disk, not what DataHub holds in memory.
			var current = GetEventLog(context);
			if (!current.Equals(body)) {
				// A null flag counts as false, because only == true sets a bit; for example
				// LogServer and LogDebug true with the rest false or null gives facilities =
				// FACILITY_SERVER and severities = DEBUG.
				facilities |= (body.LogServer == true ? LogFacilities.FACILITY_SERVER : 0);
				facilities |= (body.LogClient == true ? LogFacilities.FACILITY_CLIENT : 0);
				facilities |= (body.LogGeneral == true ? LogFacilities.FACILITY_GENERAL : 0);
				severities |= (body.LogDebug == true ? LogSeverities.DEBUG : 0);
				severities |= (body.LogInfo == true ? LogSeverities.INFO : 0);
				severities |= (body.LogWarning == true ? LogSeverities.WARN : 0);
				severities |= (body.LogError == true ? LogSeverities.ERROR : 0);
				var b = new ConfigBuilder();
				// Both flag sets are always rewritten together; the file, to-file and size
				// settings below are sent only when they differ from the current values.
				b.AppendFormat("(log_file_flags {0} {1})", (int)facilities, (int)severities);
				if (current.LogFile != body.LogFile)
					b.Append("log_file", body.LogFile);
				if (current.LogToFile != body.LogToFile)
					b.Append("log_to_file", body.LogToFile);
				if (current.LogFileLimitKb != body.LogFileLimitKb)
					b.Append("log_file_max", body.LogFileLimitKb);
				ConcreteHelper.DataHubCommand(b);
				// Without save_config the change would live only in the running DataHub and not
				// reach the config file.
				NancyThread.Current.DataHubCommand("(save_config)");
			}
		}

		/// <summary>
		/// Resolves a template name to an absolute file path inside one template folder, throwing
		/// ArgumentException when the folder or name would reach outside it.
		/// </summary>
		private string TemplateFilePath(string templateFolder, string filename, bool fromInstallDir = false) {
			// The folder must be a single plain name: "a/b" fails because GetFileName returns "b",
			// and "." and ".." are refused outright. A null folder is let through.
			if (templateFolder != null && (Path.GetFileName(templateFolder) != templateFolder || templateFolder == "." || templateFolder == "..")) {
				throw new ArgumentException("Invalid template type");
			}
			var folder = Path.GetFullPath(TemplateFolderPath(templateFolder, fromInstallDir));
			// GetFullPath folds ".." segments, so a name like "../x" resolves outside the folder
			// and is caught by the prefix check below.
			var ret = Path.GetFullPath(Path.Combine(folder, filename));
			if (!ret.EndsWith(TemplateExtension)) {
				ret += TemplateExtension;
			}
			// The trailing separator stops a sibling such as "Alarms2" from passing as inside
			// "Alarms"; for example, folder C:\T\Alarms and name "Daily" give
			// C:\T\Alarms\Daily.tpl, which passes.
			var folderPrefix = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			if (!ret.StartsWith(folderPrefix, StringComparison.OrdinalIgnoreCase)) {
				throw new ArgumentException("Invalid template name");
			}
			return ret;
		}

		private string TemplateFolderPath(string templateFolder, bool fromInstallDir = false) {
			return Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(templateFolder, false);
		}

		/// <summary>
		/// Writes a template into the user template folder, creating the folder if needed. Returns
		/// false with errorMessage set on missing names, an existing file without allowOverwrite,
		/// or any exception, including the ArgumentException from TemplateFilePath.
		/// </summary>
		private bool SaveToFile(string templateFolder, string name, string body, bool allowOverwrite, out string errorMessage) {
			bool ret = false;
			errorMessage = null;
			try {
				if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(templateFolder)) {
					string path = TemplateFilePath(templateFolder, name, false);
					// An existing file is replaced only when allowOverwrite is set; otherwise the
					// save fails without touching it.
					if (allowOverwrite || !File.Exists(path)) {
						var dirpath = Path.GetDirectoryName(path);
						if (!Directory.Exists(dirpath)) {
							Directory.CreateDirectory(dirpath);
						}
						File.WriteAllText(path, body);
						ret = true;
					}
					else {
						errorMessage = "Cannot overwrite existing file";
					}
				}
				else {
					errorMessage = "File name or template type not specified";
				}
			}
			catch (Exception ex) {
				errorMessage = ex.Message;
			}
			return ret;
		}

		/// <summary>
		/// Delete Template
		/// </summary>
		/// <param name="templateType">Template type (required)</param>
		/// <param name="templateName">Template name (required)</param>
		/// <return>Successful (ApiResponse)</return>
		public ApiResponse DeleteTemplate(NancyContext context, string templateType, string templateName) {
			// Only a path-validation failure returns early; file-system errors while deleting are
			// reported through message instead.
			string path;
			var message = string.Empty;
			var success = false;
			try {
				path = TemplateFilePath(templateType, templateName);
			}
			catch (ArgumentException ex) {
				return ApiResponse.Builder()
						.Code(ErrorCode.Error)
						.Message(ex.Message)
						.Build();
			}
			// A missing file is reported as an error response rather than treated as already
			// deleted.
			if (File.Exists(path)) {
				try {
					File.Delete(path);
					success = true;
				}
				catch (Exception ex) {
					message = ex.Message;
				}
			}
			else {
				message = $"File {templateType}/{templateName} does not exist";
			}
			return ApiResponse.Builder()
					.Code(success ? ErrorCode.None : ErrorCode.Error)
					.Message(message)
					.Build();
		}

		/// <summary>
		/// Save Template
		/// </summary>
		/// <param name="templateParameters">Template object (required)</param>
		/// <return>Successful (ApiResponse)</return>
		public ApiResponse SaveTemplate(NancyContext context, SaveTemplateParameters templateParameters) {
			var templateType = templateParameters.TemplateType;
			var templateName = templateParameters.TemplateName;
			var body = templateParameters.Body;
			string errorMessage;
			// A null AllowOverwrite counts as false, so existing templates are kept unless
			// overwrite is asked for explicitly.
			bool success = SaveToFile(templateType, templateName, body, templateParameters.AllowOverwrite == true, out errorMessage);
			return ApiResponse.Builder()
					.Code(success ? ErrorCode.None : ErrorCode.Error)
					.Message(errorMessage)
					.Build();
		}

		/// <summary>
		/// Get Templates
		/// </summary>
		/// <param name="templateType">Template type (required)</param>
		/// <return>Successful (TemplateList)</return>
		public TemplateList Templates(NancyContext context, string templateType) {
			var concreteHelper = new ConcreteHelper();
			// Lists the .tpl templates of this type and returns each as save parameters, using the
			// file name as TemplateName and the requested type as TemplateType.
			var templates = concreteHelper.GetTemplates(context, templateType, "tpl").Select(x => SaveTemplateParameters.Builder().Body(x.Body).TemplateName(x.FileName).TemplateType(templateType).Build()).ToList();
			return TemplateList.Builder().Templates(templates).Build();
		}


	}
}
