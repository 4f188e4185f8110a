/*
 * Declares the settable look of a web page: integer width and height, background colour, image and
 * stretch, grid size and line colour, and the run-mode background.
 */
namespace Valrotia.DataHub.Configuration {
    public interface IWebPageProperties {
        int Width { get; set; }
        int Height { get; set; }

        string BackgroundColor { get; set; }
        string BackgroundImageSource { get; set; }
        string BackgroundImageStretch { get; set; }

        int GridSize { get; set; }
        string GridLineColor { get; set; }

        string RunModeBackground { get; set; }
    }
}
