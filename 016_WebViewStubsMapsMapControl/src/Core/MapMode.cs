namespace WebView.Stubs.Maps.MapControl.Core
{
  /// <summary>
  /// Carries no state, so every instance made here is interchangeable with any other.
  /// </summary>
  public class MapMode
  {
    public MapMode()
    {
    }
  }
}
