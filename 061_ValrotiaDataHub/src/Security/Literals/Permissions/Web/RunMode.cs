namespace Valrotia.DataHub.Security.Literals.Permissions.Web {
    /// <summary>
    /// Every value starts with "WebRunMode_". ViewOtherOwnerPage is a separate task from ViewPage,
    /// as with the design-mode pairs.
    /// </summary>
    public static class RunMode {
        public const string
            /// <summary>
            /// The task of viewing a web page in "run mode".
            /// </summary>
            ViewPage = "WebRunMode_ViewPage",

            /// <summary>
            /// The task of viewing a page owned by another principal in "run mode".
            /// </summary>
            ViewOtherOwnerPage = "WebRunMode_ViewOtherOwnerPage",

            /// <summary>
            /// The task of modifying the status variables tied to the controls on a web page in "run mode".
            /// </summary>
            ChangeData = "WebRunMode_ChangeData",

            /// <summary>
            /// The task of using the web browser functionality in a web page in "run mode".
            /// </summary>
            BrowseInternet = "WebRunMode_BrowseInternet";
    }
}
