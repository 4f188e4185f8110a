/*
 * Dialog state that adds one text result to the shared dialog fields; its setter skips notices for
 * ordinally equal strings.
 */
namespace DataHubWebView.Core
{
  using System;
  using System.Windows;

  public class InputDialogViewModel : BaseDialogViewModel
  {
    private string resultText;

    public string ResultText
    {
      get { return resultText; }
      set
      {
        if (string.Equals(resultText, value, StringComparison.Ordinal)) return;
        resultText = value;
        OnPropertyChanged(nameof(ResultText));
      }
    }
  }
}
