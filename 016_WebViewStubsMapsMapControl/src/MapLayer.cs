using System.Windows;
using System.Windows.Controls;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Stand-in for the Bing Maps layer: a panel whose children carry the location they stand at
  /// (or the rectangle they cover) and the point of the child that sits on that location.
  /// </summary>
  public class MapLayer : Canvas
  {
    public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached(
      "Position", typeof(Location), typeof(MapLayer), new PropertyMetadata(null));

    public static readonly DependencyProperty PositionOriginProperty = DependencyProperty.RegisterAttached(
      "PositionOrigin", typeof(PositionOrigin), typeof(MapLayer), new PropertyMetadata(PositionOrigin.TopLeft));

    public static readonly DependencyProperty PositionRectangleProperty = DependencyProperty.RegisterAttached(
      "PositionRectangle", typeof(LocationRect), typeof(MapLayer), new PropertyMetadata(null));

    public static Location GetPosition(DependencyObject element)
    {
      return (Location)element.GetValue(PositionProperty);
    }

    public static void SetPosition(DependencyObject element, Location value)
    {
      element.SetValue(PositionProperty, value);
    }

    public static PositionOrigin GetPositionOrigin(DependencyObject element)
    {
      return (PositionOrigin)element.GetValue(PositionOriginProperty);
    }

    public static void SetPositionOrigin(DependencyObject element, PositionOrigin value)
    {
      element.SetValue(PositionOriginProperty, value);
    }

    public static void SetPositionRectangle(DependencyObject element, LocationRect value)
    {
      element.SetValue(PositionRectangleProperty, value);
    }

    public void AddChild(UIElement element, Location location)
    {
      SetPosition(element, location);
      Children.Add(element);
    }

    public void AddChild(UIElement element, Location location, PositionOrigin origin)
    {
      SetPositionOrigin(element, origin);
      AddChild(element, location);
    }

    public void AddChild(UIElement element, LocationRect rectangle)
    {
      SetPositionRectangle(element, rectangle);
      Children.Add(element);
    }
  }
}
