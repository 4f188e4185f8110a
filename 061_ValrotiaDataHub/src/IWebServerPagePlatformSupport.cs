/*
 * Lets a page report whether it targets a given platform.
 */
namespace Valrotia.DataHub {
    public interface IWebServerPagePlatformSupport {
        bool TargetsPlatform( string platform );
    }
}
