/*
 * Carries to event handlers a snapshot of a DHShiningLight's on state, its flashing state and its
 * primary colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView.Controls
{
  public class ShiningLightEventArgs : EventArgs
  {
    public bool IsLightOn;
    public bool IsLightFlashing;
    public Color OldColor;
    public Color NewColor;

    public ShiningLightEventArgs(DHShiningLight light)
    {
      IsLightOn = light.IsLightOn;
      IsLightFlashing = light.IsLightFlashing;
      // OldColor is not set here and keeps its default unless a caller assigns it.
      NewColor = light.PrimaryLightColor;
    }
  }
}
