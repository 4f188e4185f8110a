/*
 * Resizable dialog state that holds a list of items and a copy command, and passes right mouse
 * button presses and releases on to subscribers.
 */
namespace DataHubWebView.Core
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Input;

  public class MessageHistoryViewModel : BaseDialogViewModel
  {
    private IEnumerable listItems;
    private ICommand copyTraceToClipboardCommand;

    public IEnumerable ListItems
    {
      get { return listItems; }
      set
      {
        if (Equals(listItems, value)) return;
        listItems = value;
        OnPropertyChanged(nameof(ListItems));
      }
    }

    public ICommand CopyTraceToClipboardCommand
    {
      get { return copyTraceToClipboardCommand; }
      set
      {
        if (Equals(copyTraceToClipboardCommand, value)) return;
        copyTraceToClipboardCommand = value;
        OnPropertyChanged(nameof(CopyTraceToClipboardCommand));
      }
    }

    /// <summary>
    /// Each event starts with an empty handler, so the Invoke calls below never meet a null event,
    /// even with no subscribers.
    /// </summary>
    public event EventHandler<MouseButtonEventArgs> MouseRightButtonDownCallback = (sender, e)  => { };
    public event EventHandler<MouseButtonEventArgs> MouseRightButtonUpCallback = (sender, e)  => { };

    public MessageHistoryViewModel()
    {
      ResizeMode = ResizeMode.CanResizeWithGrip;
      // Manual stops the window from sizing itself to its content, so a size the user sets with
      // the grip is kept.
      SizeToContent = SizeToContent.Manual;
    }

    public void OnMouseRightButtonDown(MouseButtonEventArgs args)
    {
      // Raises the event with this view model as sender and hands the mouse args through
      // unchanged.
      MouseRightButtonDownCallback.Invoke(this, args);
    }

    public void OnMouseRightButtonUp(MouseButtonEventArgs args)
    {
      MouseRightButtonUpCallback.Invoke(this, args);
    }
  }
}
