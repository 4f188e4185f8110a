using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
  public class GaugeLabel : ContentControl
  {
    /// <summary>
    /// Typed as object and public, so whatever it holds is not checked here.
    /// </summary>
    public object m_TextBox;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void GaugeLabel_Loaded(object sender, RoutedEventArgs e) {
      // Unsubscribing inside the handler makes it run only once, even if the control is loaded
      // again after being removed and re-added.
      this.Loaded -= new RoutedEventHandler(this.GaugeLabel_Loaded);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnApplyTemplate() {
      // Only defers to the base class, so template parts come from the style alone.
      base.OnApplyTemplate();
    }
  }
}
