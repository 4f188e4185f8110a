/*
 * Each method ignores its input: both conversions return a new default Location, and
 * CanConvertFrom reports false for every type.
 */
using System;

namespace WebView.Stubs.Maps.MapControl.Design
{
  public class LocationConverter
  {
    public LocationConverter()
    {
    }

    public Location ConvertFromString(string s)
    {
      return new Location();
    }

    public Location ConvertFrom(object ob)
    {
      return new Location();
    }

    public bool CanConvertFrom(Type type)
    {
      return false;
    }
  }
}
