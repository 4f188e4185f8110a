namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Interface provided to controls in order for them to update their security roles.
    /// </summary>
    public interface IControlSecurity
    {
        /// <summary>
        /// Obtain a list of all security roles this control supports.
        /// </summary>
        string[] GetAllRoles();

        /// <summary>
        /// Retrieve a list of the roles required to execute a particular command.
        /// </summary>
        /// <param name="commandName">The name of the command whose roles we want</param>
        /// <returns>An array of role names, or null if the command name is unknown.</returns>
        string[] GetRolesForCommand(string commandName);

        /// <summary>
        /// Approve a particular security role.
        /// </summary>
        /// <param name="roleName">The name of the role to approve.</param>
        void ApproveRole(string roleName);

        /// <summary>
        /// Deny the user a particular security role.
        /// </summary>
        /// <param name="roleName">The name of the role to deny.</param>
        void DenyRole(string roleName);
    }
}
