namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Interface specification for doing account inquiries with the security managers, without actually creating a user identity
    /// to authenticate (i.e., avoid providing credentials to query about whether an account exists, etc.).
    /// </summary>
    public interface ISecurityManagerAccountInquiry
    {
        /// <summary>
        /// Query if the specified email address is registered with the DataHub for some account
        /// </summary>
        /// <param name="emailAddress">email address to query</param>
        /// <returns><c>true</c> if <paramref name="emailAddress"/> has been registered for some DataHub account, <c>false</c> otherwise</returns>
        bool IsEmailAddressRegistered(string emailAddress);
    }
}
