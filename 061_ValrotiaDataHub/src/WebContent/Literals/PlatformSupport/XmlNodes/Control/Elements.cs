namespace Valrotia.DataHub.WebContent.Literals.PlatformSupport.XmlNodes.Control {
    // Used to query platform data for controls and ControlInfoIndex.
    public static class Elements {
        /// <summary>
        /// These names include the "c:" prefix. A query only matches when the document binds that
        /// same prefix.
        /// </summary>
        public const string Root = @"c:EditableObjectConfig";

        public const string PlatformSupport = @"c:EditableObjectConfig.PlatformSupport";

        /// <summary>
        /// This value has no dot, so it names a separate element rather than a property element
        /// like PlatformSupport.
        /// </summary>
        public const string Platform = @"c:EditableObjectConfigPlatform";
    }
}
