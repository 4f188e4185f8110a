using Nancy;
using Nancy.Authentication.Basic;
using Nancy.Bootstrapper;
using Nancy.Security;
using Nancy.TinyIoc;
using Plugin_Nancy.Modules;
using Valrotia.DataHub.Security;

namespace Plugin_Nancy
{
    /// <summary>
    /// Starts the modules with Basic authentication through the hub's security manager and the
    /// permission gate of PermissionHelper in front of every route.
    /// </summary>
    public class NancyBootstrapper : DefaultNancyBootstrapper
    {
        protected override void ApplicationStartup(TinyIoCContainer container, IPipelines pipelines)
        {
            BasicAuthentication.Enable(pipelines, new BasicAuthenticationConfiguration(new NancyUserValidator(), "DataHub"));
            pipelines.BeforeRequest += CheckPermission;
        }

        /// <summary>
        /// A route of a module that needs a permission is refused with 401 without a user and with
        /// 403 when the user lacks the view (GET, DELETE) or configure (POST) permission; other
        /// methods are refused. Paths of no module, and modules listed as needing no permission,
        /// pass.
        /// </summary>
        internal static Response CheckPermission(NancyContext context)
        {
            string moduleName = PermissionHelper.GetModuleNameFromRequestPath(context.Request.Path);
            if (moduleName == null || PermissionHelper.FeaturesThatDoNotRequirePermissions.Contains(moduleName.ToLowerInvariant())) {
                return null;
            }
            if (!(context.CurrentUser is NancyDataHubIdentity)) {
                return HttpStatusCode.Unauthorized;
            }
            PermissionHelper.FeatureAccessType? accessType = PermissionHelper.GetFeatureAccessTypeFromRequestMethod(context.Request.Method);
            if (accessType == null || !PermissionHelper.HasExtensionPermission(context.CurrentUser, moduleName, accessType.Value)) {
                return HttpStatusCode.Forbidden;
            }
            return null;
        }
    }

    /// <summary>
    /// A user name and password the hub's security manager accepts give the user's principal.
    /// Without a security manager nobody is accepted. The API listens on the loopback address
    /// only (NancyThread), so that is the client's address the security manager is told.
    /// </summary>
    public class NancyUserValidator : IUserValidator
    {
        public IUserIdentity Validate(string username, string password)
        {
            IDataHubPrincipal principal = Valrotia.DataHub.ManagerAccessor.SecurityManagerAuthentication?.CreateDataHubPrincipal(username, password, "127.0.0.1");
            return principal?.Identity?.IsAuthenticated == true ? new NancyDataHubIdentity(principal) : null;
        }
    }
}
