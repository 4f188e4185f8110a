namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// None is 0, so an unset option keeps the default size. Horizontal and Vertical scale along
    /// one axis only. Reordering members changes their underlying numbers.
    /// </summary>
    public enum Scaling
    {
        None,                   // Uses the contained control's default size                
        Fill,                   // Expands / Contracts the contained control's default size to fill the container (aspect ratio is not preserved)
        Uniform,                // Expands / Contracts the contained control's default size to fit within the container while preserving aspect ratio
        UniformToFill,          // Expands / Contracts the contained control's default size to fill the container while preserving aspect ratio
        Horizontal,             // Expands / Contracts the contained control's default horizontal size to fill the container's width (container's height is not used and aspect ratio is not preserved)
        Vertical,               // Expands / Contracts the contained control's default vertical size to fill the container's height (container's width is not used and aspect ratio is not preserved)
        // The names the controls (004) use for the same kinds of scaling.
        Complete = Fill, Proportional = Uniform, StretchWithAspectRatio = Uniform, FillUniform = UniformToFill, ProportionalHorizontal = Horizontal, ProportionalVertical = Vertical
    }
}
