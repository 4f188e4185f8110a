/*
 * Detects faces in each frame with a Haar cascade and outlines every detected rectangle in red,
 * drawing directly on the incoming bitmap and returning it.
 */
using System.Drawing;
using Accord.Vision.Detection;
using Accord.Vision.Detection.Cascades;
using Plugin_Camera.Configuration;

namespace Plugin_Camera.Filters
{
	public class FaceRecognitionFilter : FrameFilter
	{
		private HaarObjectDetector _Detector;

		public FaceRecognitionFilter()
		{
		}

		public override Bitmap ProcessFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step)
		{
			Bitmap resultImage = null;

			// The detector is built on the first frame, then reused.
			if (_Detector == null)
			{
				var carsCascade = new FaceHaarCascade();
				_Detector = new HaarObjectDetector(carsCascade);
			}

			if (_Detector != null)
			{
				Rectangle[] rect = _Detector.ProcessFrame(image);

				// The caller's bitmap is modified in place.
				resultImage = image;

				using (Graphics graphics = Graphics.FromImage(resultImage))
				{
					foreach (Rectangle r in rect)
						graphics.DrawRectangle(Pens.Red, r);
				}
			}

			return resultImage;
		}
	}
}
