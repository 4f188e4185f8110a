/*
 * Seven brightness steps from brightest to darkest, with None at value 3. The aliases reuse those
 * values and add no new ones.
 */
namespace Valrotia.DataHubWebView.Controls
{
    public enum BrightnessAdjustment
    {
        Brightest,
        Brighter,
        Bright,
        None,
        Dark,
        Darker,
        Darkest,
        // The names the shining light (004) uses.
        MuchBrighter = Brightest, SlightlyBrighter = Bright, Bypass = None, SlightlyDimmer = Dark, Dimmer = Darker, MuchDimmer = Darkest
    }
}
