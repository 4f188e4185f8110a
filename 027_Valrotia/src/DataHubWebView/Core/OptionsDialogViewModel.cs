/*
 * Resizable dialog state that shows a list of options through a collection view, plus a reset
 * label and a reset callback.
 */
namespace DataHubWebView.Core
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Data;

  public class OptionsDialogViewModel : BaseDialogViewModel
  {
    private string resetText;
    private Action<object> resetCallback;
    private ICollectionView options;

    public string ResetText
    {
      get { return resetText; }
      set
      {
        if (string.Equals(resetText, value, StringComparison.Ordinal)) return;
        resetText = value;
        OnPropertyChanged(nameof(ResetText));
      }
    }

    public Action<object> ResetCallback
    {
      get { return resetCallback; }
      set
      {
        if (Equals(resetCallback, value)) return;
        resetCallback = value;
        OnPropertyChanged(nameof(ResetCallback));
      }
    }

    public ICollectionView Options
    {
      get { return options; }
      private set
      {
        if (Equals(options, value)) return;
        options = value;
        OnPropertyChanged(nameof(Options));
      }
    }

    /// <summary>
    /// Options has a private setter, so this is the only way to fill it. WPF keeps one default view
    /// per collection, so passing the same list again gives the same view, and Equals then
    /// suppresses the notice.
    /// </summary>
    public void SetOptions(IList collection)
    {
      Options = CollectionViewSource.GetDefaultView(collection);
    }

    public OptionsDialogViewModel()
    {
      ResizeMode = ResizeMode.CanResizeWithGrip;
      // Manual lets the user resize freely instead of the base default of fitting to content.
      SizeToContent = SizeToContent.Manual;
    }
  }
}
