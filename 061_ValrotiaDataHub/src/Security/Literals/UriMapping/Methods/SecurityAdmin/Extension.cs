namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent methods available to extensions to the DataHub.
    /// </summary>
    /// <remarks>
    /// Each extension can be readily identified by its name property and only the name property.
    /// Take, for example a URI path to get information for the IPLocationVerifier extension hosted by
    /// a DataHub:
    /// 
    /// /DataHub/R1/General/SecurityAdmin/GetAvailableExtensions/IPLocationVerifier
    ///
    /// </remarks>
    public static class Extension {
        /// <summary>
        /// Returns IExtendedExtensionInfo[], an array of ignorable extension info objects.
        /// </summary>
        public const string GetAvailableExtensions = "getavailableextensions";

		/// <summary>
		/// Turns on specific extension in the datahub as configured by the extension type.
		/// </summary>
		public const string ActivateExtension = "activateextension";

		/// <summary>
		/// Turns off specific extension in the datahub as configured by the extension type.
		/// </summary>
		public const string DeactivateExtension = "deactivateextension";
	}
}
