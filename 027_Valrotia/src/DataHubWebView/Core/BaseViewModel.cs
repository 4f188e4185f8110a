namespace DataHubWebView.Core
{
  using System;
  using System.ComponentModel;
  using System.Linq.Expressions;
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

    protected void OnPropertyChanged<T>(Expression<Func<T>> property)
    {
      OnPropertyChanged(PropertyName(property));
    }

    /// <summary>
    /// The name of the property the expression reads, e.g. "Commands" for () => Commands.
    /// </summary>
    public static string PropertyName<T>(Expression<Func<T>> property)
    {
      return ((MemberExpression)property.Body).Member.Name;
    }
  }
}
