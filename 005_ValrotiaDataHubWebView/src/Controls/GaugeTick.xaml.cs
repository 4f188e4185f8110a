using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
  /// <summary>
  /// A content host with no members of its own, so its look comes entirely from its style and
  /// template.
  /// </summary>
  public class GaugeTick : ContentControl
  {
  }
}
