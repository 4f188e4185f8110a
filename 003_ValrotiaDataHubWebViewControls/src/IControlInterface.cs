using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
 /// <summary>
 /// Every property is private, so code outside this class can neither set nor read a status;
 /// entries returned by GetCommandStatus carry no readable data to callers.
 /// </summary>
 public class CommandStatus
 {
  private string CommandName { get; set; }
  private string Label { get; set; }
  private bool CanExecute { get; set; }
  private bool IsExecuting { get; set; }
 }

 /// <summary>
 /// Commands are identified only by name strings.
 /// </summary>
 public interface IControlCommands
 {
  bool CanExecute(string commandName);
  void Execute(string commandName, object parameter);
  bool IsExecuting (string commandName);
  bool CancelExecution(string commandName);
  string[] GetCommands();
  IDictionary<string, CommandStatus> GetCommandStatus();
 }

 public interface IControlNotification
 {
  string[] GetEvents();
  void RegisterForNotification(string eventName);
  void UnregisterForNotification(string eventName);
 }

}
