using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
  /// <summary>
  /// Derives from Grid, not ContentControl, so it lays out children directly rather than through a
  /// template.
  /// </summary>
  public class GaugeTickCover : Grid
  {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public GaugeTickCover() {
    }
  }
}
