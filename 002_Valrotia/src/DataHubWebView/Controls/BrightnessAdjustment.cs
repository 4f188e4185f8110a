namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Brightest is 0, so an unset value is Brightest, not None, which is 3.
    /// </summary>
    public enum BrightnessAdjustment
    {
        Brightest,
        Brighter,
        Bright,
        None,
        Dark,
        Darker,
        Darkest
    }
}
