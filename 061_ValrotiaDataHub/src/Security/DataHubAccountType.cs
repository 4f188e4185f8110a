namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Normal is 0 by position, so it is the default value of the type.
    /// </summary>
    public enum DataHubAccountType
    {
        Normal, // Default
        System  // Used by system services - for example, InitManager
    }
}
