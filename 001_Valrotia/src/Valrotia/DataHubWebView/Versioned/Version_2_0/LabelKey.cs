/*
 * Pairs a lookup key with its display label in the Version_2_0 shape and converts the pair into a
 * new Valrotia.DataHubWebView.LabelKey, copying both strings unchanged, nulls included.
 * LocalizationResource.ConvertToCurrent calls it for every entry in its LabelKeys list.
 */
using System.Windows.Markup;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
  public class LabelKey : DependencyObject, IVersionedClassConverter
  {
    private string _Key;
    private string _Label;

    public string Key
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Key; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Key = value; }
    }
    public string Label
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Label; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Label = value; }
    }

    object IVersionedClassConverter.ConvertToCurrent()
    {
      return new Valrotia.DataHubWebView.LabelKey()
      {
Key=this.Key,
Label=this.Label
};
    }
  }
}
