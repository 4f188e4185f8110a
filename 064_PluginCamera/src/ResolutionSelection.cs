/*
 * Wraps a video capability as a resolution choice that is identified only by its frame size.
 */
using System;
using Accord.Video.DirectShow;

namespace Plugin_Camera
{
	public partial class ResolutionSelection : IEquatable<ResolutionSelection>
	{
		public ResolutionSelection(VideoCapabilities capabilities)
		{
			Capabilities = capabilities;
		}

		public VideoCapabilities Capabilities { get; private set; }

		public int Width
		{
			get { return Capabilities.FrameSize.Width; }
		}

		public int Height
		{
			get { return Capabilities.FrameSize.Height; }
		}

		public bool Equals(ResolutionSelection other)
		{
			if (other == null)
				return false;

			// Only the frame size is compared, so capabilities that differ in other fields count
			// as equal.
			return Capabilities.FrameSize == other.Capabilities.FrameSize;
		}

		public override string ToString()
		{
			// A 1280 by 720 frame gives "1280 x 720", the string stored as a setup's resolution.
			return Capabilities.FrameSize.Width + " x " + Capabilities.FrameSize.Height;
		}
	}
}
