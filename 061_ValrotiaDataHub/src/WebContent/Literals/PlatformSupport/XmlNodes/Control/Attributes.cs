/*
 * Attribute names read from control XML, covering identity, file, ownership, editing, and support
 * for each platform.
 */
namespace Valrotia.DataHub.WebContent.Literals.PlatformSupport.XmlNodes.Control {
    public static class Attributes {
        public const string ControlID = "ControlID";

        public const string ControlName = "ControlName";

        public const string Category = "Category";

        public const string ControlFileName = "ControlFileName";

        public const string Owner = "Owner";

        public const string Description = "Description";

        public const string LastEditedBy = "LastEditedBy";

        /// <summary>
        /// Platform and IsSupported together record per-platform support for a control, where pages
        /// use IsTargeted.
        /// </summary>
        public const string Platform = "Platform";

        public const string IsSupported = "IsSupported";
    }
}
