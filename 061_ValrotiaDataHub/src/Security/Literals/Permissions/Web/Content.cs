namespace Valrotia.DataHub.Security.Literals.Permissions.Web {
    /// <summary>
    /// Every value starts with "WebContent_". UploadControl and UploadControlAssembly are described
    /// by the same folder, so only their strings tell them apart.
    /// </summary>
    public static class Content {
        public const string
            /// <summary>
            /// The task of adding or updating a file in the /Pages folder.
            /// </summary>
            UploadPage = "WebContent_UploadPage",

            /// <summary>
            /// The task of adding or updating a file in the /Controls folder.
            /// </summary>
            UploadControl = "WebContent_UploadControl",

            /// <summary>
            /// The task of adding or updating a file in the /Controls folder.
            /// </summary>
            UploadControlAssembly = "WebContent_UploadControlAssembly",

            /// <summary>
            /// The task of adding or updating a file in the /Images folder.
            /// </summary>
            UploadImage = "WebContent_UploadImage",

            /// <summary>
            /// The task of adding or updating a file in the /Media folder.
            /// </summary>
            UploadMedia = "WebContent_UploadMedia",

            /// <summary>
            /// The task of adding or updating a file in the /Html folder.
            /// </summary>
            UploadHtml = "WebContent_UploadHtml",

            /// <summary>
            /// The task of adding or updating a file in the /Javascript folder.
            /// </summary>
            UploadJavascript = "WebContent_UploadJavascript",

            /// <summary>
            /// The task of adding or updating a file in the /Javascript/WebView folder.
            /// </summary>
            UploadWebViewScript = "WebContent_UploadWebViewScript",

            /// <summary>
            /// The task of reading the all/any part of the web content hierarchy.
            /// </summary>
            Read = "WebContent_Read";
    }
}
