/*
 * Result state of a UA LDS operation: succeeded, failed or still refreshing.
 */
namespace RemoteConfig.OpcUa
{
    public enum UaLdsStatus
    {
        Success,
        Failed,
        Refreshing,
    }
}
