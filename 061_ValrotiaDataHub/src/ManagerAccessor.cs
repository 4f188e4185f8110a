/*
 * Holds process-wide static references to the security manager, configuration manager, content
 * manager and health monitor, plus two host settings that may be set only once. The security
 * manager is stored as a plain object and reached through many typed views. Each Set method
 * replaces its reference and raises InstanceSet with the new instance as sender. A zero-count
 * semaphore serves as a readiness gate: ConfirmSecurityManagerIsReady polls it until
 * ReleaseSecurityManagerReadinessLock adds a permit, and SetSecurityManager resets the timeout
 * that governs that polling.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Valrotia.DataHub.Configuration;
using Valrotia.DataHub.Security;

namespace Valrotia.DataHub
{
    public static class ManagerAccessor
    {
        /// <summary>
        /// Starts at zero permits, so every readiness wait blocks until
        /// ReleaseSecurityManagerReadinessLock adds one. After that, each waiter takes and returns
        /// the permit, which keeps the gate open.
        /// </summary>
        private static SemaphoreSlim m_SecurityManagerReadinessLock = new SemaphoreSlim(0);

        private static bool m_SecurityManagerReadinessLockReleased = false;
        /// <summary>
        /// Milliseconds a readiness wait may poll before timing out: 60000 with a debugger
        /// attached, otherwise 15000, and 5000 once the lock has first been released. Reading the
        /// consts declared below is fine because const values are fixed at compile time.
        /// </summary>
        private static int m_SecurityManagerReadinessLockTimeout = (Debugger.IsAttached) ? SecurityManagerReadinessLockTimeout_InitializationDebugger : SecurityManagerReadinessLockTimeout_InitializationDefault;
        private const int SecurityManagerReadinessLockTimeout_InitializationDefault = 15000;
        private const int SecurityManagerReadinessLockTimeout_InitializationDebugger = 60000;
        private const int SecurityManagerReadinessLockTimeout_OperationalDefault = 5000;

        private static string m_HostType = null;
        public static event EventHandler InstanceSet;

        private static bool? m_IsCloudConfiguration = null;        // Variable to hold the initialization state and value.

        public static bool IsCloudConfiguration
        {
            get                                                     // Getter only returns value if it has been set.
            {
                if (m_IsCloudConfiguration != null)
                {
                    return (bool)m_IsCloudConfiguration;
                }

                throw new SecurityInfrastructureException("ManagerAccessor.IsCloudConfiguration is being referenced before being set.");
            }

            set                                                     // Setter only sets/changes value if it has not been set to avoid corruption.
            {
                // Assigning the value already held is accepted silently; only a change, e.g. true
                // then false, throws.
                if (m_IsCloudConfiguration == null || m_IsCloudConfiguration == value)
                {
                    m_IsCloudConfiguration = value;
                }
                else
                {
                    throw new SecurityInfrastructureException(String.Format("ManagerAccessor.IsCloudConfiguration has already been set (to {0}) and cannot be changed.", m_IsCloudConfiguration));
                }
            }
        }
        
        
        /// <summary>
        /// Null until SetContentManager has supplied a manager.
        /// </summary>
        public static string WebServerRootPath
        {
            get { return ContentManager?.WebServerRootPath; }
        }


        public static string HostType                               // Property to get/set the effective server host type (cloud, multi-tenant, or single-tenant).
        {
            get
            {
                if (!String.IsNullOrEmpty(m_HostType))              // Getter only returns value if it has been set.
                {
                    return m_HostType;                    
                }

                throw new SecurityInfrastructureException("ManagerAccessor.HostType is being referenced before being set.");
            }
            set
            {
                // Because emptiness means unset, assigning null or an empty string before a real
                // value leaves HostType unset. Assigning either after a real value counts as a
                // change and throws.
                if (String.IsNullOrEmpty(m_HostType))               // Setter only sets/changes value if it has not been set to avoid corruption.
                {
                    m_HostType = value;
                }
                else if (m_HostType != value)
                {
                    throw new SecurityInfrastructureException("ManagerAccessor.HostType has already been set (to " + m_HostType + ") and cannot be changed.");
                }
            }
        }

        public static Guid? AzureRegisteredOrganizationId { get; private set; }
        public static string AzureRegisteredOrganizationName { get; private set; }

        /// <summary>
        /// Both values are overwritten on every call; there is no set-once guard as with HostType.
        /// </summary>
        public static void SetAzureRegisteredOrganizationProperties(Guid organizationId, string organizationName)
        {
            AzureRegisteredOrganizationId = organizationId;
            AzureRegisteredOrganizationName = organizationName;
        }

        /// <summary>
        /// Polls the gate in rounds of a 100 ms blocking wait plus a 100 ms delay, so with the 5000
        /// ms operational timeout about 25 rounds pass before it gives up. Failures, including the
        /// timeout, are logged as warnings and not rethrown. The returned task therefore completes
        /// normally either way, and callers cannot tell from it whether the manager is ready.
        /// </summary>
        public static async Task ConfirmSecurityManagerIsReady(string callerMessage = null)
        {
            try
            {
                DateTime dtStart = DateTime.Now;
                bool isAvailable = false;

                while (!isAvailable)
                {
                    isAvailable = m_SecurityManagerReadinessLock.Wait(100);

                    if (!isAvailable)
                    {
                        var elapsedTime = DateTime.Now.Subtract(dtStart).TotalMilliseconds;

                        if (elapsedTime > m_SecurityManagerReadinessLockTimeout)
                        {
                            throw new TimeoutException("Instance is not available");
                        }

                        await Task.Delay(100).ConfigureAwait(true);
                    }
                }

                // Puts the acquired permit straight back so the next caller also passes; without
                // this only one caller would get through per release.
                m_SecurityManagerReadinessLock.Release();
            }
            catch (Exception e)
            {
                callerMessage = callerMessage ?? "unknown request";
                string message = $"Unable to process {callerMessage}: error waiting on Security Manager readiness lock";
                // Exception details are included only when the security manager reports ready;
                // otherwise the message just notes initialization in progress.
                message += SecurityManagerHelper?.IsReady == true ? $" ({e.GetType().Name}: {e.Message})" : $" (initializion in progress)"; 
                
                // Logging goes through the security manager itself, so if none is set yet the
                // warning is dropped.
                LogAndMetadataHelper?.LogMessage(DataHubLogSeverity.Warning, message);
            }
        }

        public static void ReleaseSecurityManagerReadinessLock()
        {
            // Each call adds one permit, so repeated calls raise the semaphore count rather than
            // holding it at one.
            m_SecurityManagerReadinessLock?.Release();

            // Only the first release switches to the shorter operational timeout and logs; later
            // calls just add permits.
            if (!m_SecurityManagerReadinessLockReleased)
            {
                m_SecurityManagerReadinessLockReleased = true;
                m_SecurityManagerReadinessLockTimeout = SecurityManagerReadinessLockTimeout_OperationalDefault;
                LogAndMetadataHelper?.LogMessage(DataHubLogSeverity.Debug, "Security Manager readiness lock released");
            }
        }

        /// <summary>
        /// Restores the initialization timeout (60000 ms with a debugger, else 15000 ms) without
        /// touching the semaphore count.
        /// </summary>
        public static void ResetSecurityManagerReadinessLockTimeouts()
        {
            m_SecurityManagerReadinessLockTimeout = (Debugger.IsAttached) ? SecurityManagerReadinessLockTimeout_InitializationDebugger : SecurityManagerReadinessLockTimeout_InitializationDefault;
        }

        public static string SecurityPluginName { get; set; }       // Property to get/set the security manager plugin.

        /// <summary>
        /// Each typed view below casts the one stored security manager object with as. A view
        /// returns null when no manager is set or when the object does not implement that
        /// interface. All views, including StatsManagerHelper and LogAndMetadataHelper, share that
        /// single instance.
        /// </summary>
        public static ISecurityManagerHelper SecurityManagerHelper
        {
            get { return m_SecurityManager as ISecurityManagerHelper; }
        }

        public static ISecurityManagerMessaging SecurityManagerMessaging
        {
            get { return m_SecurityManager as ISecurityManagerMessaging; }
        }

        public static ISecurityManagerWebContent SecurityManagerWebContent
        {
            get { return m_SecurityManager as ISecurityManagerWebContent; }
        }

        public static ISecurityManagerCloudServiceConfigurationHelper SecurityManagerCloudServiceConfigurationHelper
        {
            get { return m_SecurityManager as ISecurityManagerCloudServiceConfigurationHelper; }
        }

        public static ISecurityManagerServiceExtensionHelper SecurityManagerServiceExtensionHelper
        {
            get { return m_SecurityManager as ISecurityManagerServiceExtensionHelper; }
        }

        public static ISecurityManagerAuthentication SecurityManagerAuthentication
        {
            get { return m_SecurityManager as ISecurityManagerAuthentication; }
        }
        public static ISecurityManagerAuthorization SecurityManagerAuthorization
        {
            get { return m_SecurityManager as ISecurityManagerAuthorization; }
        }
        public static ISecurityManagerAzureManagement SecurityManagerAzureManagement
        {
            get { return m_SecurityManager as ISecurityManagerAzureManagement; }
        }
        public static ISecurityManagerSessionManagement SecurityManagerSessionManagement
        {
            get { return m_SecurityManager as ISecurityManagerSessionManagement; }
        }
        public static ISecurityManagerOpenIdProviderInquiry SecurityManagerOpenIdProviderInquiry
        {
            get { return m_SecurityManager as ISecurityManagerOpenIdProviderInquiry; }
        }
        public static ISecurityManagerOpenIdProviderAdmin SecurityManagerOpenIdProviderAdmin
        {
            get { return m_SecurityManager as ISecurityManagerOpenIdProviderAdmin; }
        }
        public static ISecurityManagerOpenIdAccountInquiry SecurityManagerOpenIdAccountInquiry
        {
            get { return m_SecurityManager as ISecurityManagerOpenIdAccountInquiry; }
        }
        public static ISecurityManagerOpenIdAccountManagement SecurityManagerOpenIdAccountManagement
        {
            get { return m_SecurityManager as ISecurityManagerOpenIdAccountManagement; }
        }

        public static IStatsManagerHelper StatsManagerHelper
        {
            get { return m_SecurityManager as IStatsManagerHelper; }
        }

        /// <summary>
        /// The instance variable.
        /// </summary>
        private static Object m_SecurityManager = null;

        /// <summary>
        /// Enable the instance variable to be set from the plugin boot up routine.
        /// </summary>
        /// <param name="securityManager"></param>
        public static void SetSecurityManager(Object securityManager)
        {
            // Swapping in a manager returns waiters to the longer initialization timeout before
            // the new instance is announced.
            ResetSecurityManagerReadinessLockTimeouts();

            m_SecurityManager = securityManager;

            // InstanceSet is shared by all four setters; handlers tell them apart by the sender,
            // which is the new instance and may be null.
            InstanceSet?.Invoke(m_SecurityManager, EventArgs.Empty);
        }

        public static IConfigManager ConfigManager { get; private set; }

        public static void SetConfigManager(IConfigManager configManager)
        {
            ConfigManager = configManager;

            InstanceSet?.Invoke(ConfigManager, EventArgs.Empty);
        }

        public static IContentManager ContentManager { get; private set; }

        public static void SetContentManager(IContentManager contentManager)
        {
            ContentManager = contentManager;

            InstanceSet?.Invoke(ContentManager, EventArgs.Empty);
        }

        public static IHealthMonitor HealthMonitor { get; private set; }

        public static void SetHealthMonitor(IHealthMonitor healthMonitor)
        {
            HealthMonitor = healthMonitor;

            InstanceSet?.Invoke(HealthMonitor, EventArgs.Empty);
        }

        /// <summary>
        /// Convenience accessor to the log and metadata helper--which happens to be the SecurityManager.
        /// </summary>
        public static ILogAndMetadataHelper LogAndMetadataHelper
        {
            get { return m_SecurityManager as ILogAndMetadataHelper; }
        }
    }
}
