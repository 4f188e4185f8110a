/*
 * Ignores the string it parses and returns a new MapMode with the constructor's ranges.
 */
using WebView.Stubs.Maps.MapControl.Core;

namespace WebView.Stubs.Maps.MapControl.Design
{
  public class MapModeConverter
  {
    public MapModeConverter()
    {
    }

    public MapMode ConvertFromString(string s)
    {
      return new MapMode();
    }


  }
}
