/*
 * Serves as a pass-through base for frame filters: ProcessFrame returns the input bitmap
 * unchanged, and the lifecycle hooks, SkipFrame and Dispose do nothing, so subclasses override
 * only what they need.
 */
using System;
using System.Drawing;

namespace Plugin_Camera.Filters
{
	public class FrameFilter : IFrameFilter, IDisposable
	{
		protected bool _IsEnabled;
		protected int _Precedence;

		public FrameFilter()
		{
			// Filters start enabled; _Precedence keeps its default of 0 until set.
			_IsEnabled = true;
		}

		public virtual Bitmap ProcessFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step)
		{
			return image;
		}

		public virtual bool IsEnabled
		{
			get { return _IsEnabled; }
			set { _IsEnabled = value; }
		}

		public virtual void OnLoaded(CameraMain pluginParent)
		{
		}

		public virtual void OnCreated(CameraThread pluginThread)
		{
		}

		public virtual void SkipFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step)
		{
		}

		public virtual void Dispose()
		{
		}

		public virtual FrameFilterStep FilterSteps
		{
			get { return FrameFilterStep.All; }
		}

		public virtual int Precedence
		{
			get { return _Precedence; }
			set { _Precedence = value; }
		}
	}
}
