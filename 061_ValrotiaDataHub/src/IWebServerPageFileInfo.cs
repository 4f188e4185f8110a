/*
 * Describes a page file: XML file details, platform targeting and a page name.
 */
using Valrotia.DataHub.Configuration.Literals;

namespace Valrotia.DataHub {
    public interface IWebServerPageFileInfo : IWebServerXmlContentFileInfo, IWebServerContentFileInfo, IWebServerPagePlatformSupport {
        // file header properties
        string PageName { get; }
    }
}
