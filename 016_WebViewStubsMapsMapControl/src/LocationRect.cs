using System;
using System.Collections.Generic;
using System.Linq;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// A latitude/longitude rectangle: its north and south edges in degrees of latitude, west and
  /// east in degrees of longitude. The design-time converter still parses every string to an
  /// empty rectangle.
  /// </summary>
  public class LocationRect
  {
    public LocationRect()
    {
    }

    /// <summary>The smallest rectangle holding all the locations.</summary>
    public LocationRect(IEnumerable<Location> locations)
    {
      North = locations.Max(l => l.Latitude);
      South = locations.Min(l => l.Latitude);
      West = locations.Min(l => l.Longitude);
      East = locations.Max(l => l.Longitude);
    }

    public LocationRect(Location northwest, Location southeast)
      : this(new[] { northwest, southeast })
    {
    }

    public double North { get; set; }
    public double South { get; set; }
    public double East { get; set; }
    public double West { get; set; }

    public Location Northwest { get { return new Location(North, West); } }
    public Location Northeast { get { return new Location(North, East); } }
    public Location Southeast { get { return new Location(South, East); } }
    public Location Southwest { get { return new Location(South, West); } }
    public Location Center { get { return new Location((North + South) / 2, (West + East) / 2); } }

    /// <summary>The part of this rectangle that the other one covers too.</summary>
    public LocationRect Intersection(LocationRect other)
    {
      return new LocationRect
      {
        North = Math.Min(North, other.North),
        South = Math.Max(South, other.South),
        West = Math.Max(West, other.West),
        East = Math.Min(East, other.East)
      };
    }
  }
}
