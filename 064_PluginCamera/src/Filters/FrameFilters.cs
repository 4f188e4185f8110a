using System;
using System.Drawing;

namespace Plugin_Camera.Filters
{
    public interface IFrameFilter : IDisposable
    {
        bool IsEnabled { get; set; }
        FrameFilterStep FilterSteps { get; }
        int Precedence { get; set; }
        void OnCreated(CameraThread pluginThread);
        Bitmap ProcessFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step);
        void SkipFrame(CameraThread pluginThread, Bitmap image, FrameFilterStep step);
    }

    /// <summary>
    /// The steps of the frame pipeline a filter takes part in, in pipeline order: before scaling,
    /// after it, or both. Each step is its own bit, so that FilterSteps.HasFlag(step) tells them
    /// apart.
    /// </summary>
    [Flags]
    public enum FrameFilterStep
    {
        BeforeScaling = 1,
        AfterScaling = 2,
        All = BeforeScaling | AfterScaling
    }
}
