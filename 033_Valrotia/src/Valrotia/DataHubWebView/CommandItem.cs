/*
 * Holds one recorded command: its name, parameter, display text, creation time, and the selected
 * element names and dirty flag taken before and after it runs. SetSelected stores the elements'
 * UniqueName strings, not the elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// Describes a command recorded in the command history.
  /// </summary>
  public class CommandItem
  {
    public string CommandName;
    public object CommandParameter;
    public string CommandText;
    public string NameOfSelectedElementBeforeCommand;
    public IList<string> NamesOfSelectedElementsBeforeCommand;
    public bool? IsDirtyBefore;
    public string NameOfSelectedElementAfterCommand;
    public IList<string> NamesOfSelectedElementsAfterCommand;
    public bool? IsDirtyAfter;
    public DateTime TimeAdded;

    public static CommandItem Empty
    {
      // Builds a new instance on every read, with an empty name and TimeAdded set at that moment,
      // so two reads never return the same object.
      get { return new CommandItem(String.Empty, null, null); }
    }

    public CommandItem(string commandName, object commandParameter = null, string commandText = null)
    {
      this.CommandName = commandName;
      this.CommandParameter = commandParameter;
      this.CommandText = commandText;
      this.TimeAdded = DateTime.Now;
    }

    public void SetSelectedBeforeCommand(DynamicElement selectedElement, ICollection<DynamicElement> selectedElements, bool isDirty)
    {
      SetSelected(selectedElement, selectedElements, isDirty, true);
    }

    public void SetSelectedAfterCommand(DynamicElement selectedElement, ICollection<DynamicElement> selectedElements, bool isDirty)
    {
      SetSelected(selectedElement, selectedElements, isDirty, false);
    }

    private void SetSelected(DynamicElement selectedElement, ICollection<DynamicElement> selectedElements, bool isDirty, bool isBefore)
    {
      // The casts to object make these null checks by reference, skipping any == overload on
      // DynamicElement; with no single element, the first of a non-empty collection is used
      // instead.
      if ((object)selectedElement == null && selectedElements != null && selectedElements.Count > 0)
      {
        selectedElement = selectedElements.First();
      }

      string selectedName = (object)selectedElement != null ? selectedElement.UniqueName : null;
      IList<string> selectedNames = selectedElements != null ? selectedElements.Select(de => de.UniqueName).ToList() : null;

      if (isBefore)
      {
        this.NameOfSelectedElementBeforeCommand = selectedName;
        this.NamesOfSelectedElementsBeforeCommand = selectedNames;
        this.IsDirtyBefore = isDirty;
      }

      // Runs for both calls, so a before call also fills the after fields until a later after call
      // overwrites them.
      this.NameOfSelectedElementAfterCommand = selectedName;
      this.NamesOfSelectedElementsAfterCommand = selectedNames;
      this.IsDirtyAfter = isDirty;
    }
  }
}
