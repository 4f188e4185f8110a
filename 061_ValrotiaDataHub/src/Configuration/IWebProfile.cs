/*
 * Declares a web profile: start page, branding folder and default page properties.
 */
namespace Valrotia.DataHub.Configuration {
    public interface IWebProfile {
        string StartPage { get; set; }
        string BrandingFolder { get; set; }
        IWebPageProperties DefaultPageProperties { get; set; }
    }
}
