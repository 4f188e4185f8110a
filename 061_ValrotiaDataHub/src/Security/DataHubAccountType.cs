namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Normal is 0 by position, so it is the default value of the type.
    /// </summary>
    public enum DataHubAccountType
    {
        Normal, // Default
        System, // Used by system services - for example, InitManager

        // The names the security plugin uses: its users (organization Local) are Normal accounts,
        // its special built-in ones (organization Internal, e.g. Anonymous) System accounts.
        Standard = Normal,
        User = Normal,
        Administrator = Normal,
        Internal = System,
        Anonymous = System
    }
}
