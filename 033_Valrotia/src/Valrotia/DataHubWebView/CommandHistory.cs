using Valrotia.DataHubWebView.Diagnostics;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// Provides methods for Undo and Redo.
  /// </summary>
  public class CommandHistory
  {
    public CommandHistory()
    {
      this.history = new LinkedList<CommandItem>();
    }
    private LinkedList<CommandItem> history;
    /// <summary>
    /// currentNode is the last applied command; null means the position is before the first entry.
    /// </summary>
    private LinkedListNode<CommandItem> currentNode;
    public CommandItem Current
    {
      get
      {
        if (currentNode == null)
          return null;
        else
          return currentNode.Value;
      }
    }

    public void Clear()
    {
      this.history.Clear();
      Trace.TraceVerbose("CommandHistory cleared", true);
      this.currentNode = null;
    }

    public bool CanUndo
    {
      get { return currentNode != null; }
    }

    /// <summary>
    /// CanRedo is false only when the last entry is current; when the list is empty both are null,
    /// so it is false.
    /// </summary>
    public bool CanRedo
    {
      get { return currentNode != this.history.Last; }
    }

    public string GetNextUndoCommandText()
    {
      if (history.Count == 0)
        return String.Empty;

      if (currentNode != null)
      {
        return this.currentNode.Value.CommandText;
      }

      return String.Empty;

    }

    public string GetNextRedoCommandText()
    {
      if (history.Count == 0)
        return String.Empty;

      if (currentNode == null)
        return history.First.Value.CommandText;

      if (currentNode.Next != null)
      {
        return currentNode.Next.Value.CommandText;
      }

      return String.Empty;
    }

    public IEnumerable<string> GetAllUndoCommandText()
    {
      List<string> undoList = new List<string>();
      LinkedListNode<CommandItem> copyNode = this.currentNode;
      while (copyNode != null && copyNode.Value != null)
      {
        undoList.Add(copyNode.Value.CommandText);
        copyNode = copyNode.Previous;
      }

      return undoList;
    }

    public IEnumerable<string> GetAllRedoCommandText()
    {
      List<string> redoList = new List<string>();
      LinkedListNode<CommandItem> copyNode = this.currentNode;
      while (copyNode != null && copyNode.Next != null && copyNode.Next.Value != null)
      {
        redoList.Add(copyNode.Next.Value.CommandText);
        copyNode = copyNode.Next;
      }

      return redoList;
    }

    public const string UNDO_MARKER = "***UNDO***";

    public CommandItem Undo()
    {
      if (history.Count == 0)
        return null;

      // A null position with entries present is treated as if the first entry were current, so
      // Undo returns the first item.
      if (currentNode == null && history.Count > 0)
      {
        Trace.TraceWarning(string.Format("currentNode is null, but history.Count={0}", history.Count), true);
        currentNode = history.First;
      }


      LinkedListNode<CommandItem> temp = currentNode;
      currentNode = currentNode.Previous;
      return temp.Value;
    }

    public CommandItem Redo()
    {
      if (history.Count == 0)
        return null;

      if (currentNode == history.Last)
        return null;

      LinkedListNode<CommandItem> redoNode;
      if (currentNode == null)
      {
        // The item returned by Redo sits one node past the current one and becomes current, so with
        // entries A B C and A current, B becomes current and B is returned.
        redoNode = this.history.First;
      }
      else
      {
        redoNode = currentNode.Next;
      }

      if (redoNode == null)
      {
        Trace.TraceWarning(string.Format("redoNode is null. Redo should not have been called."), true);
        return null;
      }

      this.currentNode = redoNode;

      // A redo that lands on an undo-marker entry removes that entry after returning it.
      if (redoNode.Value.CommandText == UNDO_MARKER)
      {
        this.currentNode = redoNode.Previous;
        history.Remove(redoNode);
      }

      return redoNode.Value;
    }

    public void Add(CommandItem item)
    {
      LinkedListNode<CommandItem> newNode = new LinkedListNode<CommandItem>(item);

      // Undo markers are always appended at the end; they do not move the position and do not cut
      // off the redo entries.
      if (item.CommandText == UNDO_MARKER)
      {
        history.AddLast(newNode);
        return;
      }

      // Adding at the start position puts the item first; both branches add it the same way.
      if (currentNode == null)
      {
        if (history.Count == 0)
        {
          history.AddFirst(newNode);
        }
        else
        {
          history.AddFirst(newNode);
        }
      }
      else if (currentNode == history.Last)
      {
        history.AddAfter(history.Last, newNode);
      }
      else
      {
        history.AddAfter(currentNode, newNode);
      }

      // Any old stuff after the node insert must be removed since the node insert is in the proper order.
      currentNode = newNode;

      // Everything after the new entry is removed, so a new command ends any redo branch.
      while (currentNode.Next != null)
      {
        history.Remove(currentNode.Next);
      }
    }

    public void RemoveLast()
    {
      // When scripts are writing to the editor and UI, its pretty easy for them to write to the history before UI events of command execution.
      // We need to account for this when we leave and switch scripts.
      if (currentNode == history.Last)
      {
        // Moves the position back first so it never points at the node that is about to be
        // removed.
        currentNode = currentNode.Previous;
      }

      // Throws InvalidOperationException when the history is empty.
      history.RemoveLast();
    }



  }
}
