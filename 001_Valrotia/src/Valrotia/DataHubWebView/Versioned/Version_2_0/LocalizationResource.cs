/*
 * Groups the label entries for one UI culture in the Version_2_0 shape and converts them into a
 * new Valrotia.DataHubWebView.LocalizationResource. The culture string is set in the object
 * initializer. Each LabelKey is then converted through its own ConvertToCurrent and appended in
 * its original order.
 */
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
  public class LocalizationResource : DependencyObject, IVersionedClassConverter
  {
    private string _UICulture;
    private ObservableCollection<LabelKey> _LabelKeys;

    public string UICulture
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _UICulture; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _UICulture = value; }
    }
    public ObservableCollection<LabelKey> LabelKeys
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _LabelKeys; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _LabelKeys = value; }
    }

    object IVersionedClassConverter.ConvertToCurrent()
    {
      var obj =  new Valrotia.DataHubWebView.LocalizationResource()
      {
UICulture=this.UICulture
};
      // Nothing is added if LabelKeys is null. Duplicate keys are copied as they are, without merging.
      foreach (var item in this.LabelKeys ?? new ObservableCollection<LabelKey>())
      {
        // The as cast gives null if the result is not a Valrotia.DataHubWebView.LabelKey, and that
        // null is still appended. The target's LabelKeys list must already exist when the object
        // is constructed, or Add throws.
        obj.LabelKeys.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);
      }
      return obj;
    }
  }
}
