/*
 * Read-only view of a user: user and organization names, email state, content folders, login and
 * session counts, and a conversion to the serializable profile.
 */
using Valrotia.DataHub.Security.Serialization;

namespace Valrotia.DataHub.Security
{
    public interface IUserProfile
    {
        string UserName { get; }

        string OrganizationName { get; }
        string OrganizationShortName { get; }
        string OrganizationDisplayName { get; }

        string FullUserName { get; }  // OrganizationName/UserName, or UserName if organization name is empty
        string FirstName { get; }
        string LastName { get; }
        string FullName { get; }

        string EmailAddress { get; }
        bool EmailAddressIsValidated { get; }

        string AuthenticationProhibitedReason { get; }


        #region Content Folder
        string GetContentFolder(WebServerContentFolder contentFolder, WebServerFileContentType contentType);

        string GetPersonalFolder(WebServerFileContentType contentType);
        #endregion

        int TotalLoginCount { get; }
        int CurrentSessionCount { get; }

        #region Session


        string IpAddress { get; }
        #endregion


        /// <summary>
        /// Both flags default to false, so callers must opt in to a full profile for an
        /// unauthenticated user and to always including the email address.
        /// </summary>
        Valrotia.DataHub.Serialization.UserProfile GetSerializableUserProfile(bool fullProfileEvenIfNotAuthenticated = false, bool alwaysIncludeEmailAddress = false);
    }
}
