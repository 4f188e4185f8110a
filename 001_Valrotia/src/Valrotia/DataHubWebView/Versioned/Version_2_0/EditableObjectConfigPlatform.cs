/*
 * Holds one platform entry of an editable object's configuration in the Version_2_0 shape and
 * turns it into a new Valrotia.DataHubWebView.EditableObjectConfigPlatform. The three properties
 * are plain field wrappers with no change notification, and ConvertToCurrent copies each of them
 * across as it is, including null strings and a false flag.
 */
using System.Windows.Markup;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
  public class EditableObjectConfigPlatform : DependencyObject, IVersionedClassConverter
  {
    private string _Platform;
    private bool _IsSupported;
    private string _ControlFileName;

    public string Platform
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Platform; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Platform = value; }
    }
    public bool IsSupported
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _IsSupported; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _IsSupported = value; }
    }
    public string ControlFileName
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _ControlFileName; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _ControlFileName = value; }
    }

    /// <summary>
    /// Explicit implementation, so callers must hold an IVersionedClassConverter reference to reach
    /// it, and they get the result back typed as object.
    /// </summary>
    object IVersionedClassConverter.ConvertToCurrent()
    {
      return new Valrotia.DataHubWebView.EditableObjectConfigPlatform()
      {
Platform=this.Platform,
IsSupported=this.IsSupported,
ControlFileName=this.ControlFileName
};
    }
  }
}
