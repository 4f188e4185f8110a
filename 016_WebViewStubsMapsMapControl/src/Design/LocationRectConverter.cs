/*
 * Each method ignores its arguments: parsing gives a new LocationRect with all edges zero,
 * CanConvertFrom gives false, and other conversions give null.
 */
using System;

namespace WebView.Stubs.Maps.MapControl.Design
{
  public class LocationRectConverter
  {
    public LocationRectConverter()
    {
    }

    public LocationRect ConvertFromString(string s)
    {
      return new LocationRect();
    }

    public bool CanConvertFrom(Type type)
    {
      return false;
    }

    public object ConvertTo(object value, Type type)
    {
      return null;
    }

    public object ConvertFrom(object ob)
    {
      return null;
    }

  }
}
