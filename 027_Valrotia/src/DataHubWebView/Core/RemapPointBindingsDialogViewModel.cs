/*
 * Dialog state holding a from-expression, a replacement string and a UseRegEx flag; nothing here
 * applies them, it only stores the values and raises change notices.
 */
namespace DataHubWebView.Core
{
  using System;
  using System.Windows;

  public class RemapPointBindingsDialogViewModel : BaseDialogViewModel
  {
    private string fromExpression;
    private string replacement;
    private bool useRegEx;

    public string FromExpression
    {
      get { return fromExpression; }
      set
      {
        if (string.Equals(fromExpression, value, StringComparison.Ordinal)) return;
        fromExpression = value;
        OnPropertyChanged(nameof(FromExpression));
      }
    }

    public string Replacement
    {
      get { return replacement; }
      set
      {
        if (string.Equals(replacement, value, StringComparison.Ordinal)) return;
        replacement = value;
        OnPropertyChanged(nameof(Replacement));
      }
    }

    public bool UseRegEx
    {
      get { return useRegEx; }
      set
      {
        // A plain bool comparison, so a notice fires only when the flag actually flips, for
        // example from false to true.
        if (useRegEx == value) return;
        useRegEx = value;
        OnPropertyChanged(nameof(UseRegEx));
      }
    }
  }
}
