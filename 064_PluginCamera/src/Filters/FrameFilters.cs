using System;

namespace Plugin_Camera.Filters
{
    public interface IFrameFilter : IDisposable
    {
        bool IsEnabled { get; set; }
        FrameFilterStep FilterSteps { get; }
        int Precedence { get; set; }
    }

    /// <summary>
    /// Numeric values follow pipeline order: 0 runs before scaling, 1 after.
    /// </summary>
    public enum FrameFilterStep
    {
        BeforeScaling = 0,
        AfterScaling = 1
    }
}
