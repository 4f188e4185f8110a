namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Holds no items; converters return a new empty instance for any input string.
  /// </summary>
  public class LocationCollection
  {
    public LocationCollection()
    {
    }
  }
}
