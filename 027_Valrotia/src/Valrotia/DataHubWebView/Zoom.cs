/*
 * Zoom commands numbered implicitly from 0 to 15.
 */
namespace Valrotia.DataHubWebView
{
    public enum Zoom
    {
        None,
        ZoomIn,
        ZoomOut,
        /// <summary>
        /// The numbers in the names are not the enum values, for example Zoom100 is 6, so casting
        /// does not give a percentage.
        /// </summary>
        Zoom25,
        Zoom50,
        Zoom75,
        Zoom100,
        Zoom150,
        Zoom200,
        Zoom400,
        Zoom800,
        ZoomMax,
        ZoomMin,
        ZoomPercent,
        ZoomBestFit,
        ZoomToggleBestFit
    }
}
