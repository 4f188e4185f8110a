namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Stand-in for the Bing Maps position origin: the point of an element, as fractions of its
  /// width and height, that sits on the element's location.
  /// </summary>
  public struct PositionOrigin
  {
    public PositionOrigin(double x, double y)
    {
      X = x;
      Y = y;
    }

    public double X;
    public double Y;

    public static PositionOrigin TopLeft { get { return new PositionOrigin(0, 0); } }
    public static PositionOrigin TopCenter { get { return new PositionOrigin(0.5, 0); } }
    public static PositionOrigin TopRight { get { return new PositionOrigin(1, 0); } }
    public static PositionOrigin CenterLeft { get { return new PositionOrigin(0, 0.5); } }
    public static PositionOrigin Center { get { return new PositionOrigin(0.5, 0.5); } }
    public static PositionOrigin CenterRight { get { return new PositionOrigin(1, 0.5); } }
    public static PositionOrigin BottomLeft { get { return new PositionOrigin(0, 1); } }
    public static PositionOrigin BottomCenter { get { return new PositionOrigin(0.5, 1); } }
    public static PositionOrigin BottomRight { get { return new PositionOrigin(1, 1); } }
  }
}
