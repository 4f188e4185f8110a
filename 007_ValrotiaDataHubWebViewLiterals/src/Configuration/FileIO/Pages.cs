namespace Valrotia.DataHubWebView.Literals.Configuration.FileIO
{
    /// <summary>
    /// Configuring of the configurtion system.
    /// </summary>
    public static class Pages
    {
        /// <summary>
        /// Name of folder for user stored files.
        /// </summary>
        public const string UserStoreInPagesFolder
                            = "Users";

        /// <summary>
        /// When true, new pages are saved under the UserStoreInPagesFolder folder, "Users".
        /// </summary>
        public static bool SaveNewPagesInUserStore
                            = true;
    }
}
