using System.Collections.ObjectModel;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// The locations of a polygon or line, in order. The design-time converter still parses every
  /// string to an empty collection.
  /// </summary>
  public class LocationCollection : ObservableCollection<Location>
  {
    public LocationCollection()
    {
    }
  }
}
