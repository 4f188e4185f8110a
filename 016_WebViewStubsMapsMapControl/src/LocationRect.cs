namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Has no fields, so a parsed rectangle never carries bounds.
  /// </summary>
  public class LocationRect
  {
    public LocationRect()
    {
    }
  }
}
