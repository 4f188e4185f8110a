// Stand-in for Accord.Vision's Haar object detection (not served): a detection engine, here a
// plain stand-in. The detector runs over the frame and finds no objects.
using System.Drawing;

namespace Accord.Vision.Detection
{
    public class HaarCascade
    {
    }

    public class HaarObjectDetector
    {
        public HaarObjectDetector(HaarCascade cascade)
        {
        }

        public Rectangle[] ProcessFrame(Bitmap image)
        {
            return new Rectangle[0];
        }
    }
}

namespace Accord.Vision.Detection.Cascades
{
    public class FaceHaarCascade : HaarCascade
    {
    }
}
