namespace DataHubWebView.Core
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Threading;

  /// <summary>
  /// Base class for the view model pattern.
  /// </summary>
  public class BaseViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public BaseViewModel()
    {
    }

    protected void OnPropertyChanged(string propertyName)
    {
      // With no subscribers this does nothing; handlers run on the thread that set the property.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
