using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
  /// <summary>
  /// Has no members. Its look is defined entirely by its style.
  /// </summary>
  public class GaugeBackdrop : ContentControl
  {
  }
}
