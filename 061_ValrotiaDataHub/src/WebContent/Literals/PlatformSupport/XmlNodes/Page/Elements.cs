/*
 * Prefixed page layout element names, including the XAML property-element form Type.Property.
 */
namespace Valrotia.DataHub.WebContent.Literals.PlatformSupport.XmlNodes.Page {
    public static class Elements {
        public const string Root = @"c:InterfaceLayout";
        
        public const string PlatformSupport = @"c:InterfaceLayout.PlatformSupport";

        public const string Platform = @"c:InterfaceLayoutPlatform";
    }
}
