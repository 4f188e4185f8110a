/*
 * Describes a control file: XML file details, platform support, header ID, name and category, plus
 * a folder lookup per organization and requested platform.
 */
using Valrotia.DataHub.Configuration.Literals;

namespace Valrotia.DataHub {
    public interface IWebServerControlFileInfo : IWebServerXmlContentFileInfo, IWebServerContentFileInfo, IWebServerControlPlatformSupport {

        // file header properties
        string ControlID { get; }
        string ControlName { get; }
        string Category { get; }

        // file key specification
        string ControlFileName { get; }
        string GetControlFileFolder( string organization, string requestedPlatform );
    }
}
