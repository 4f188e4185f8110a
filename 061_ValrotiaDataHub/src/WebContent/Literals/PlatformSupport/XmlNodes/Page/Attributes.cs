/*
 * Attribute names on page layout XML; IsTargeted plays the role that IsSupported has for controls.
 */
namespace Valrotia.DataHub.WebContent.Literals.PlatformSupport.XmlNodes.Page {
    public static class Attributes {
        public const string PageName = "PageName";

        public const string Owner = "Owner";

        public const string Description = "Description";

        public const string LastEditedBy = "LastEditedBy";

        public const string Platform = "Platform";

        public const string IsTargeted = "IsTargeted";
    }
}
