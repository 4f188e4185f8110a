namespace Valrotia.DataHubWebView.Literals.Security.Permissions
{
    /// <summary>
    /// The DataHubWebView context literals (not DataHub!).
    /// </summary>
    public static class Context
    {
        /// <summary>
        /// The literal for the my context.
        /// </summary>
        public const string My = "My";

        /// <summary>
        /// The literal for the shared context.
        /// </summary>
        public const string Shared = "Shared";
    }
}
