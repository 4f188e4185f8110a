namespace DataHubWebView.Core
{
  using System;
  using System.Windows.Input;

  /// <summary>
  /// A command that runs the given action; it can run whenever the optional test allows.
  /// </summary>
  public class RelayCommand : ICommand
  {
    private readonly Action m_Execute;
    private readonly Func<bool> m_CanExecute;

    public RelayCommand(Action execute) : this(execute, null)
    {
    }

    public RelayCommand(Action execute, Func<bool> canExecute)
    {
      m_Execute = execute;
      m_CanExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    public bool CanExecute(object parameter)
    {
      return m_CanExecute == null || m_CanExecute();
    }

    public void Execute(object parameter)
    {
      m_Execute();
    }
  }
}
