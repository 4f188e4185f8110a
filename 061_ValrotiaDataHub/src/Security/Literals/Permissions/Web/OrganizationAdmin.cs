namespace Valrotia.DataHub.Security.Literals.Permissions.Web {
    /// <summary>
    /// These share the "WebAdmin_" prefix with ProjectAdmin, so a value must stay unique across
    /// both classes.
    /// </summary>
    public static class OrganizationAdmin {
        public const string
            /// <summary>
            /// The task of reading, deleting, and updating any information about an organization in the system, including
            /// shutting down its projects.
            /// 
            /// Deleting an organization requires "Administer Organization Projects", "Administer Organization Users", and
            /// "Administer Organization Data Domains".
            /// 
            /// This permission covers all tasks regarding an organization, and is intended for users with virtually unlimited
            /// administrative rights to the organization explicitly concerned.
            /// </summary>
            AdministerOrganization = "WebAdmin_AdministerOrganization",

            /// <summary>
            /// The task of listing, deleting, and updating any information about projects in an organization.
            /// </summary>
            AdministerOrganizationProjects = "WebAdmin_AdministerOrganizationProjects",

            /// <summary>
            /// The task of listing, deleting, and updating any information about users in an organization (including
            /// their data connection associations, locking them out of the system, and resetting their passwords).
            /// </summary>
            AdministerOrganizationUsers = "WebAdmin_AdministerOrganizationUsers",

            /// <summary>
            /// The task of listing, deleting, and updating any information about data domains in an organization.
            /// </summary>
            AdministerOrganizationDataDomains = "WebAdmin_AdministerOrganizationDataDomains",

            /// <summary>
            /// The task of resetting the password of any user in an organization.
            /// Note that "Administer Organization Users" is a superset.
            /// </summary>
            ResetOrganizationUserPassword = "WebAdmin_ResetOrganizationUserPassword",

            /// <summary>
            /// Shutdown the server of the project of the principal specified by the resource associated with this task.
            /// Does not imply the ability to start up the server again. That is done by starting the project using the
            /// "State" column of the list of projects in the Management UI.
            /// Note that "Administer Organization Users" is a superset of this permission.
            /// </summary>
            ShutdownOrganizationUser = "WebAdmin_ShutdownOrganizationUser";
    }
}
