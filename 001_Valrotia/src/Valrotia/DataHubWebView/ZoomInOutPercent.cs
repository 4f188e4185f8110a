/*
 * Zoom levels whose value equals the percent in the name, so Zoom150 casts to 150.
 */
namespace Valrotia.DataHubWebView
{
  public enum ZoomInOutPercent : int
  {
    Zoom10 = 10,
    Zoom25 = 25,
    Zoom50 = 50,
    Zoom75 = 75,
    Zoom100 = 100,
    Zoom150 = 150,
    Zoom200 = 200,
    Zoom400 = 400,
    Zoom800 = 800,
  }
}
