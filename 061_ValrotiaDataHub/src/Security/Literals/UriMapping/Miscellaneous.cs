namespace Valrotia.DataHub.Security.Literals.UriMapping {
    public static class Miscellaneous {
        /// <summary>
        /// The value includes the leading dot, so append it directly to the method name with no
        /// separator.
        /// </summary>
        public const string
            // Extension for DataHub reverse "client" callback posted v1.1+ (SDK)DataHubClients
            // Javascript WebServices.
            //
            // If altered, you must change the corresponding configuration settings in DataHubJsClient.js.
            MethodUriExt = ".dhreq";
    }
}
