/*
 * Declares contracts for a control whose commands and events are addressed by string name: callers
 * query, run and cancel commands, read status entries as CommandStatus values, and register or
 * unregister for events by name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
 /// <summary>
 /// One command's status, as an entry returned by GetCommandStatus.
 /// </summary>
 public class CommandStatus
 {
  public string CommandName { get; set; }
  public string Label { get; set; }
  public bool CanExecute { get; set; }
  public bool IsExecuting { get; set; }
 }

 public interface IControlCommands
 {
  bool CanExecute(string commandName);
  /// <summary>
  /// The parameter is typed as object, so this contract places no check on what a given command
  /// receives.
  /// </summary>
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
