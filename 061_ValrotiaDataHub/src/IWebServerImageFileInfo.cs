/*
 * Adds an image size, held as a string, to content file info.
 */
namespace Valrotia.DataHub {
    public interface IWebServerImageFileInfo : IWebServerContentFileInfo {
        string ImageSize { get; }
    }
}
