using System.Windows.Controls;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Stand-in for the Bing Maps pushpin: a content control placed at a location.
  /// </summary>
  public class Pushpin : ContentControl
  {
    public Location Location
    {
      get { return MapLayer.GetPosition(this); }
      set { MapLayer.SetPosition(this, value); }
    }

    public PositionOrigin PositionOrigin
    {
      get { return MapLayer.GetPositionOrigin(this); }
      set { MapLayer.SetPositionOrigin(this, value); }
    }
  }
}
