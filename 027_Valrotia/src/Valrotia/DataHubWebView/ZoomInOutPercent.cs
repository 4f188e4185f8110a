namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Each member's numeric value equals the percentage in its name.
    /// </summary>
    public enum ZoomInOutPercent
    {
        /// <summary>
        /// Because of that, casting gives the percent directly: (int)Zoom150 is 150.
        /// </summary>
        Zoom10 = 10,
        Zoom25 = 25,
        Zoom50 = 50,
        Zoom75 = 75,
        Zoom100 = 100,
        Zoom150 = 150,
        Zoom200 = 200,
        Zoom400 = 400,
        Zoom800 = 800
    }
}
