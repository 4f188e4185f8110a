/*
 * Each method ignores its arguments: parsing gives a new empty LocationCollection, CanConvertFrom
 * gives false, and the other conversions give null.
 */
using System;

namespace WebView.Stubs.Maps.MapControl.Design
{
  public class LocationCollectionConverter
  {
    public LocationCollectionConverter()
    {
    }

    public LocationCollection ConvertFromString(string s)
    {
      return new LocationCollection();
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
