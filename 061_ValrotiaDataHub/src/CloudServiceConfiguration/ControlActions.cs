/*
 * Numeric action codes for activating or deactivating configurations and hosts, for stopping,
 * starting or restarting services, and for service startup types.
 */
namespace Valrotia.DataHub.CloudServiceConfiguration {
    public enum ConfigurationControlAction {
        Deactivate = 0,
        Activate = 1,
    }

    public enum HostControlAction {
        Deactivate = 0,
        Activate = 1,
    }

    public enum ServiceControlAction {
        Stop = 0,
        Start = 1,
        Restart = 2,
    }

    public enum StartupType {
        Disabled = 0,
        Automatic = 1,
        Manual = 2,
    }
}
