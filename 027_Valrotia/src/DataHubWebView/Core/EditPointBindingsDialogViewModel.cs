/*
 * Dialog state holding two arrays of point names, a from list and a to list, on top of the shared
 * dialog fields.
 */
namespace DataHubWebView.Core
{
  using System.Windows;

  public class EditPointBindingsDialogViewModel : BaseDialogViewModel
  {
    private string[] fromPointNames;
    private string[] toPointNames;

    public string[] FromPointNames
    {
      get { return fromPointNames; }
      set
      {
        // Arrays compare by reference, so a new array with equal contents still raises a notice,
        // while editing elements in place raises none.
        if (Equals(fromPointNames, value)) return;
        fromPointNames = value;
        OnPropertyChanged(nameof(FromPointNames));
      }
    }

    public string[] ToPointNames
    {
      get { return toPointNames; }
      set
      {
        if (Equals(toPointNames, value)) return;
        toPointNames = value;
        OnPropertyChanged(nameof(ToPointNames));
      }
    }
  }
}
