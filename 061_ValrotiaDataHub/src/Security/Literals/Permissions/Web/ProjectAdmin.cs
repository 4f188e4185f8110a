namespace Valrotia.DataHub.Security.Literals.Permissions.Web {
    /// <summary>
    /// These share the "WebAdmin_" prefix with OrganizationAdmin, and no value here repeats one of
    /// that class's values.
    /// </summary>
    public static class ProjectAdmin {
        public const string
            /// <summary>
            /// The task of creating projects in an organization.
            /// </summary>
            CreateProject = "WebAdmin_CreateProject",

            /// <summary>
            /// The task of deleting a project.
            /// </summary>
            DeleteProject = "WebAdmin_DeleteProject",

            /// <summary>
            /// The task of delegating project administration responsibilities for a project to others.
            /// Note that just having this permission doesn't allow one to modify any properties of a project unless
            /// subsequently designated an owner for that project.
            /// </summary>
            AssignProjectAdmin = "WebAdmin_AssignProjectAdmin",

            /// <summary>
            /// The task of updating any information about a project (including its data domains, its role-permission
            /// assignments, its property settings, its role-principal assignment, its DataHub license keys, and
            /// designating principals that are "owners" of the project and therefore allowed to make modifications to
            /// other resources.
            /// </summary>
            AdministerProject = "WebAdmin_AdministerProject",

            /// <summary>
            /// The task of updating the role-permission assignments of a project.
            /// </summary>
            AdministerProjectRoles = "WebAdmin_AdministerProjectRoles",

            /// <summary>
            /// The task of updating any information about users of a project (including their association (or
            /// lack thereof) to data domains, their role assignment within the project, their data connection
            /// protocol restrictions, and their DataHub license keys).
            /// </summary>
            AdministerProjectUsers = "WebAdmin_AdministerProjectUsers",

            /// <summary>
            /// The task of updating any information about the data domains of a project.
            /// </summary>
            AdministerProjectDataDomains = "WebAdmin_AdministerProjectDataDomains",

            /// <summary>
            /// Reset the password of any user in a project.
            /// </summary>
            ResetProjectUserPassword = "WebAdmin_ResetProjectUserPassword",

            /// <summary>
            /// Shutdown the server of the project of the principal specified by the resource associated with this task.
            /// Does not imply the ability to start up the server again. That is done by starting the project using the
            /// the "State" column of the list of projects in the Management UI.
            /// Note that "Update Project" is a superset of this permission.
            /// </summary>
            ShutdownProjectUser = "WebAdmin_ShutdownProjectUser";
    }
}
