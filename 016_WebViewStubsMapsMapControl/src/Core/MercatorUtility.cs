using System;
using System.Windows;

namespace WebView.Stubs.Maps.MapControl.Core
{
  /// <summary>
  /// Stand-in for the Bing Maps Mercator helpers.
  /// </summary>
  public static class MercatorUtility
  {
    public const double EarthRadius = 6378137;

    /// <summary>
    /// Metres on the ground per screen pixel at a zoom level and latitude, for a map whose whole
    /// world is logicalAreaSizeInScreenPixelsAtLevel1 wide at zoom level 1.
    /// </summary>
    public static double ZoomToScale(Size logicalAreaSizeInScreenPixelsAtLevel1, double zoomLevel, Location location)
    {
      double worldWidth = logicalAreaSizeInScreenPixelsAtLevel1.Width * Math.Pow(2, zoomLevel - 1);
      return Math.Cos(location.Latitude * Math.PI / 180) * 2 * Math.PI * EarthRadius / worldWidth;
    }
  }
}
