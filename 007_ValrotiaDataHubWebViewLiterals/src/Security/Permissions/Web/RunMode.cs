namespace Valrotia.DataHubWebView.Literals.Security.Permissions.Web
{
    /// <summary>
    /// Values start with WebRunMode_. ChangeData differs from the
    /// Applications.WebView.RunMode_ChangeData name.
    /// </summary>
    public static class RunMode
    {
        // Allows the page to be viewed in run mode
        public const string ViewPage = "WebRunMode_ViewPage";

        // Allows the page to be viewed in run mode that wasn't created by the current user
        public const string ViewOtherOwnerPage = "WebRunMode_ViewOtherOwnerPage";

        // The WebView identities has this permission to allow the Connection parts of DataHubWebView to do certain things
        public const string ChangeData = "WebRunMode_ChangeData";
    }
}
