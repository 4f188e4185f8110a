namespace DataHubWebView.Core
{
    /// <summary>
    /// Zoom Percent helper.
    /// </summary>
    public class ZoomPercentModel
    {
        /// <summary>
        /// The raw double value for zoom percent.
        /// </summary>
        public double ZoomPercentValue { get; set; }

        /// <summary>
        /// The formatted string for display (e.g. 100%).
        /// </summary>
        public string ZoomPercentTitle { get; set; }
    }
}
