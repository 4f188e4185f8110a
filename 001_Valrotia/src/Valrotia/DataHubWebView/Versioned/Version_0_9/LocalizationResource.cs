using Valrotia.DataHubWebView.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Versioned.Version_0_9
  {
  /// <summary>
  /// Holds one culture's label set in the 0.9 format and converts it, with every label, into the
  /// current LocalizationResource.
  /// </summary>
  public class LocalizationResource : DependencyObject, Valrotia.DataHubWebView.IVersionedClassConverter
    {
    private string _UICulture;
    private ObservableCollection<LabelKey> _LabelKeys;

    public string UICulture
        {
        get { return _UICulture; }
        set { _UICulture = value; }
        }

    public ObservableCollection<LabelKey> LabelKeys
        {
        get { return _LabelKeys; }
        set { _LabelKeys = value; }
        }

    object Valrotia.DataHubWebView.IVersionedClassConverter.ConvertToCurrent()
      {
       /* The upgrader needs to parse this, at least the method signature */
         
         Valrotia.DataHubWebView.LocalizationResource result;
         result = new Valrotia.DataHubWebView.LocalizationResource();
         result.UICulture = this.UICulture;
         
         // Labels keep their order. A null LabelKeys collection adds nothing, and an item that does
         // not convert to the current LabelKey is added as null.
         foreach ( var labelKey in this.LabelKeys ?? new ObservableCollection<LabelKey>() )
           result.LabelKeys.Add( ( (Valrotia.DataHubWebView.IVersionedClassConverter)labelKey ).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey );

         return result;
      }
    }
  }
