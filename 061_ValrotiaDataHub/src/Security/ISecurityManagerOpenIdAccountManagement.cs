namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Security manager helper for managing OpenId account logins, reached through
    /// ManagerAccessor.SecurityManagerOpenIdAccountManagement.
    /// </summary>
    public interface ISecurityManagerOpenIdAccountManagement
    {
    }
}
