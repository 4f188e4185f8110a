using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
  /// <summary>
  /// Has no members, so the needle's appearance comes only from its template.
  /// </summary>
  public class GaugeNeedle : ContentControl
  {
  }
}
