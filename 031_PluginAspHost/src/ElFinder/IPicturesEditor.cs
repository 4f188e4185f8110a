/*
 * Declares image operations: checking whether a file extension can be handled, making a thumbnail
 * from a stream, and resizing, cropping or rotating an image file by path.
 */
using System.Drawing;
using System.IO;

namespace ElFinder
{
    public interface IPicturesEditor
    {
        Color BackgroundColor { get; set; }

        bool CanProcessFile(string fileExtension);
        ImageWithMime GenerateThumbnail(Stream input, int size, bool saveAspectRatio);
        string ConvertThumbnailExtension(string originalImageExtension);
        void Resize(string file, int width, int height);
        void Crop(string file, int x, int y, int width, int height);
        void Rotate(string file, int degree);
    }
}
