using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using WebView.Stubs.Maps.MapControl.Core;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Stand-in for the Bing Maps Silverlight control's Map: it keeps the view (centre, zoom level,
  /// heading, pitch, mode) on a Web Mercator world 256 pixels wide at zoom level 0, turns
  /// viewport points into locations, and tells its listeners when the view or mode changes. It
  /// draws no imagery and moves at once (the target view is the view).
  /// </summary>
  public class Map : Control
  {
    public static readonly DependencyProperty CenterProperty = DependencyProperty.Register(
      "Center", typeof(Location), typeof(Map), new PropertyMetadata(null, View_Changed));

    public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
      "ZoomLevel", typeof(double), typeof(Map), new PropertyMetadata(1.0, View_Changed));

    public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(
      "Heading", typeof(double), typeof(Map), new PropertyMetadata(0.0, View_Changed));

    public static readonly DependencyProperty PitchProperty = DependencyProperty.Register(
      "Pitch", typeof(double), typeof(Map), new PropertyMetadata(0.0, View_Changed));

    private MapMode m_Mode = new RoadMode();

    public Map()
    {
      Children = new Collection<UIElement>();
      Center = new Location();
    }

    public event EventHandler<MapEventArgs> ModeChanged;
    public event EventHandler<MapEventArgs> TargetViewChanged;
    public event EventHandler<MapEventArgs> ViewChangeOnFrame;
    public event EventHandler<MapEventArgs> ViewChangeEnd;

    /// <summary>The layers shown on the map.</summary>
    public Collection<UIElement> Children { get; private set; }

    public CredentialsProvider CredentialsProvider { get; set; }

    public MapMode Mode
    {
      get { return m_Mode; }
      set
      {
        m_Mode = value;
        if (ModeChanged != null)
          ModeChanged(this, new MapEventArgs());
      }
    }

    public Location Center
    {
      get { return (Location)GetValue(CenterProperty); }
      set { SetValue(CenterProperty, value); }
    }

    public double ZoomLevel
    {
      get { return (double)GetValue(ZoomLevelProperty); }
      set { SetValue(ZoomLevelProperty, value); }
    }

    public double Heading
    {
      get { return (double)GetValue(HeadingProperty); }
      set { SetValue(HeadingProperty, value); }
    }

    public double Pitch
    {
      get { return (double)GetValue(PitchProperty); }
      set { SetValue(PitchProperty, value); }
    }

    public Location TargetCenter { get { return Center; } }

    public double TargetZoomLevel { get { return ZoomLevel; } }

    public Size ViewportSize { get { return new Size(ActualWidth, ActualHeight); } }

    public LocationRect TargetBoundingRectangle
    {
      get { return new LocationRect(ViewportPointToLocation(new Point(0, 0)), ViewportPointToLocation(new Point(ActualWidth, ActualHeight))); }
    }

    public void SetView(Location center, double zoomLevel)
    {
      Center = center;
      ZoomLevel = Math.Max(Mode.ZoomRange.From, Math.Min(Mode.ZoomRange.To, zoomLevel));
    }

    /// <summary>
    /// Centres the rectangle and takes the highest zoom level at which all of it fits the
    /// viewport.
    /// </summary>
    public void SetView(LocationRect rectangle)
    {
      Point northwest = LocationToWorld(rectangle.Northwest, 0);
      Point southeast = LocationToWorld(rectangle.Southeast, 0);
      double zoomLevel = ZoomLevel;
      if (ActualWidth > 0 && ActualHeight > 0)
      {
        zoomLevel = Math.Min(Math.Log(ActualWidth / Math.Max(southeast.X - northwest.X, 1e-9), 2),
                             Math.Log(ActualHeight / Math.Max(southeast.Y - northwest.Y, 1e-9), 2));
      }
      SetView(rectangle.Center, zoomLevel);
    }

    public Location ViewportPointToLocation(Point viewportPoint)
    {
      Point center = LocationToWorld(Center, ZoomLevel);
      return WorldToLocation(new Point(center.X + viewportPoint.X - ActualWidth / 2, center.Y + viewportPoint.Y - ActualHeight / 2), ZoomLevel);
    }

    private static Point LocationToWorld(Location location, double zoomLevel)
    {
      double size = 256 * Math.Pow(2, zoomLevel);
      double sinLatitude = Math.Sin(location.Latitude * Math.PI / 180);
      return new Point((location.Longitude + 180) / 360 * size,
                       (0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI)) * size);
    }

    private static Location WorldToLocation(Point point, double zoomLevel)
    {
      double size = 256 * Math.Pow(2, zoomLevel);
      double y = 0.5 - point.Y / size;
      return new Location(90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI, point.X / size * 360 - 180);
    }

    private static void View_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      Map map = (Map)d;
      MapEventArgs args = new MapEventArgs();
      if (map.TargetViewChanged != null)
        map.TargetViewChanged(map, args);
      if (map.ViewChangeOnFrame != null)
        map.ViewChangeOnFrame(map, args);
      if (map.ViewChangeEnd != null)
        map.ViewChangeEnd(map, args);
    }
  }
}
