using System;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Stand-in for the Bing Maps event data of a view or mode change.
  /// </summary>
  public class MapEventArgs : EventArgs
  {
  }
}
