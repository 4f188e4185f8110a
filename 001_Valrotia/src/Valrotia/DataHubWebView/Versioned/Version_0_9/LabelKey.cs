/*
 * Holds a label with its key in the 0.9 format; ConvertToCurrent copies both strings, nulls
 * included, into a new current LabelKey and returns it as object.
 */
using Valrotia.DataHubWebView.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_0_9
  {
  public class LabelKey : DependencyObject, Valrotia.DataHubWebView.IVersionedClassConverter
    {
    private string _Key;
    private string _Label;

    public string Key
        {
        get { return _Key; }
        set { _Key = value; }
        }

    public string Label
        {
        get { return _Label; }
        set { _Label = value; }
        }

    /// <summary>
    /// Explicit implementation, called through an IVersionedClassConverter cast such as the one in
    /// LocalizationResource's label loop.
    /// </summary>
    object Valrotia.DataHubWebView.IVersionedClassConverter.ConvertToCurrent()
      {
       /* The upgrader needs to parse this, at least the method signature */
         
         Valrotia.DataHubWebView.LabelKey result;
         result = new Valrotia.DataHubWebView.LabelKey();
         result.Key = this.Key;
         result.Label = this.Label;

         return result;
      }
    }
  }
