using System.Windows.Controls;
using System.Windows.Media;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Stand-in for the Bing Maps polygon: the outline given by its locations, with its fill and
  /// stroke.
  /// </summary>
  public class MapPolygon : Control
  {
    public LocationCollection Locations { get; set; }
    public Brush Fill { get; set; }
    public Brush Stroke { get; set; }
    public double StrokeThickness { get; set; }
  }
}
