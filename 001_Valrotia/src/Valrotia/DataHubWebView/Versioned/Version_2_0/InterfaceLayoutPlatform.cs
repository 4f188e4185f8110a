/*
 * Records whether a layout targets one platform, in the Version_2_0 shape. It converts into a new
 * Valrotia.DataHubWebView.InterfaceLayoutPlatform by copying the Platform name and the IsTargeted
 * flag as they are. InterfaceLayout.ConvertToCurrent calls it for each item in its PlatformSupport
 * list.
 */
using System.Windows.Markup;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
  public class InterfaceLayoutPlatform : DependencyObject, IVersionedClassConverter
  {
    private string _Platform;
    private bool _IsTargeted;

    public string Platform
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Platform; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Platform = value; }
    }
    public bool IsTargeted
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _IsTargeted; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _IsTargeted = value; }
    }

    object IVersionedClassConverter.ConvertToCurrent()
    {
      return new Valrotia.DataHubWebView.InterfaceLayoutPlatform()
      {
Platform=this.Platform,
IsTargeted=this.IsTargeted
};
    }
  }
}
