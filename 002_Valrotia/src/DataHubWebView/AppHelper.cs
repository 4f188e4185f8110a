using System.Runtime.CompilerServices;
using System.Windows;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
#pragma warning disable 1591

  /// <summary>
  /// Provides static support methods for the application.
  /// </summary>
  public static class AppHelper
  {
    /// <summary>
    /// Gets the IApplication object that is the child of the Application object.
    /// </summary>
    /// <returns>The IApplication object, or null.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IApplication GetApplication()
    {
      // The "as" cast yields null instead of throwing when the root visual is unset or does not
      // implement IApplication.
      return Application.Current?.MainWindow?.Content as IApplication;
    }
  }
#pragma warning restore 1591
}
