namespace Valrotia.DataHubWebView.Literals.DataHubSecurity
{
    using Data = Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub.Data;

    /// <summary>
    /// The data access permission names the commands name (DataHub data permissions).
    /// </summary>
    public static class Access
    {
        public const string WritePoint = Data.WritePoint;
    }
}

namespace Valrotia.DataHubWebView.Literals.DataHubSecurity.Group
{
    using Applications = Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub.Applications;
    using DesignMode = Valrotia.DataHubWebView.Literals.Security.Permissions.Web.DesignMode;
    using RunMode = Valrotia.DataHubWebView.Literals.Security.Permissions.Web.RunMode;

    /// <summary>
    /// The permission names the commands' Requires*Permissions attributes name, taken from the
    /// permission literals (DataHub WebView application permissions and Web design/run mode
    /// permissions).
    /// </summary>
    public static class Permission
    {
        public const string WebView_DesignMode = Applications.WebView.DesignMode;
        public const string WebView_DesignMode_ChangeOptions = Applications.WebView.DesignMode_ChangeOptions;
        public const string WebView_DesignMode_Troubleshoot = Applications.WebView.DesignMode_Troubleshoot;
        public const string WebView_RunMode = Applications.WebView.RunMode;
        public const string WebView_RunMode_ChangeData = Applications.WebView.RunMode_ChangeData;
        public const string WebDesignMode_EditPage = DesignMode.EditPage;
        public const string WebDesignMode_EditOtherOwnerPage = DesignMode.EditOtherOwnerPage;
        public const string WebRunMode_ViewPage = RunMode.ViewPage;
        public const string WebRunMode_ViewOtherOwnerPage = RunMode.ViewOtherOwnerPage;
    }
}
