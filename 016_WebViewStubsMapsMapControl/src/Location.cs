using System.Globalization;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// A geographic position: latitude and longitude in degrees, altitude in metres.
  /// </summary>
  public class Location
  {
    public Location()
    {
    }

    public Location(double latitude, double longitude) : this(latitude, longitude, 0)
    {
    }

    public Location(double latitude, double longitude, double altitude)
    {
      Latitude = latitude;
      Longitude = longitude;
      Altitude = altitude;
    }

    public double Latitude { get; set; }

    public double Longitude { get; set; }

    public double Altitude { get; set; }

    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", Latitude, Longitude, Altitude);
    }
  }
}
