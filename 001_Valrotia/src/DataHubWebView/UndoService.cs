namespace DataHubWebView
{
    using System.Collections.Generic;
    using System.Linq;
    using Valrotia.DataHubWebView;
    using DataHubWebView.Core;

    /// <summary>
    /// This class manages the undo and redo commands for the web view
    /// </summary>
    public class UndoService
    {
        // This variable determines whether we should ignore a request to add a command to the undo stack
        // When we are performing an undo, the undo functions call other functions that normally add commands
        // to the undo stack
        public bool IsUndoExecuting;

        // This variable determines whether we are in the process of executing a command
        // Certain functions (such as a drag into the explorer) need to know this, so as not to perform the function
        // if we are in the execute part of a command
        public bool IsExecuting;

        /// <summary>
        /// A stack for the undo commands
        /// </summary>
        public ObservableStack<UndoableWebViewCommand> UndoStack = new ObservableStack<UndoableWebViewCommand>();

        /// <summary>
        /// A stack for the redo commands
        /// </summary>
        public ObservableStack<UndoableWebViewCommand> RedoStack = new ObservableStack<UndoableWebViewCommand>();

        /// <summary>
        /// Gets a value indicating whether we can undo anything
        /// </summary>
        public bool CanUndo => UndoStack.Count > 0;

        /// <summary>
        /// Gets a value indicating whether we can redo anything
        /// </summary>
        public bool CanRedo => RedoStack.Count > 0;

        /// <summary>
        /// Performs an undo operation
        /// </summary>
        public void Undo()
        {
            // Do nothing if we cannot undo anything
            if (UndoStack.Count <= 0) return;

            // Get the last command from the undo stack
            UndoableWebViewCommand cmd = UndoStack.Pop();

            // Perform the undo
            cmd.Undo();

            // Pushing onto the redo stack is the only place redo entries come from, so a command
            // undone here can be replayed by Redo until the stacks are cleared.
            RedoStack.Push(cmd);
        }

        /// <summary>
        /// Performs a redo operation
        /// </summary>
        public void Redo()
        {
            // Do nothing if we have nothing to redo
            if (RedoStack.Count <= 0) return;

            // Get the last command from the redo stack
            UndoableWebViewCommand cmd = RedoStack.Pop();

            // Execute the command
            // Note that if "IsUndoExecuting" is true, then the command will NOT be put into the undo stack
            // We don't want redo operations to be undone
            cmd.Execute();
        }

        /// <summary>
        /// Disposes every command on both stacks and then empties them, so no command remains
        /// reachable after this call.
        /// </summary>
        public void ClearStacks()
        {
            // dispose of any resources used by any commands
            foreach (UndoableWebViewCommand cmd in UndoStack)
            {
                // Commands are disposed before the stacks are cleared because after Clear they can
                // no longer be reached.
                cmd.Dispose();
            }
            foreach (UndoableWebViewCommand cmd in RedoStack)
            {
                cmd.Dispose();
            }

            // Clearing both stacks makes CanUndo and CanRedo false.
            UndoStack.Clear();
            RedoStack.Clear();
        }

        /// <summary>
        /// This function updates any Dynamic Elements in the undo or redo stacks with Dynamic Elements from the supplied 
        /// list of dynamic elements
        /// It is used where the Dynamic Element's config has updated and it has been recreated
        /// </summary>
        /// <param name="deList">The list of Dynamic Elements</param>
        public void UpdateDynamicElementsInStack(List<DynamicElement> deList)
        {
            // Both stacks are updated with the same list, because a rebuilt element may be
            // recorded by commands waiting to be undone and by commands waiting to be redone.
            UpdateElementsInStack(deList, UndoStack);
            UpdateElementsInStack(deList, RedoStack);
        }

        /// <summary>
        /// Replaces each recorded element whose UniqueName matches an element in the supplied list,
        /// so that undo and redo act on the rebuilt instance rather than the discarded one.
        /// Elements with no match keep their old reference.
        /// </summary>
        private void UpdateElementsInStack(List<DynamicElement> deList, ObservableStack<UndoableWebViewCommand> stack)
        {
            for (int i = 0; i < stack.Count; i++)
            {
                // ElementAt walks the stack's enumeration for each index, so the whole pass costs
                // time quadratic in the stack depth.
                UndoableWebViewCommand command = stack.ElementAt(i);
                // For commands involving pasting (such as standard cut and paste, clipboard painter etc.)
                // we need to update the PastedElements
                PasteBaseCommand pasteBase = command as PasteBaseCommand;
                if (pasteBase != null)
                {
                    for (int j = 0; j < pasteBase.PastedElements.Count; j++)
                    {
                        // Matching is by UniqueName, not by reference, because the rebuilt element
                        // is a new object. If names repeat in the list, the first match wins.
                        DynamicElement newElement = deList.FirstOrDefault(x => x.UniqueName == pasteBase.PastedElements[j].DynamicElement.UniqueName);
                        if (newElement != null)
                        {
                            // Children of a rebuilt container are refreshed too, before the parent
                            // reference is swapped in.
                            UpdateChildElements(newElement, stack);
                            pasteBase.PastedElements[j].DynamicElement = newElement;
                        }
                    }
                }

                // Exactly the same process for the other lists of Dynamic Elements on the Undo (ElementsAffectedByCommand etc.)
                if (command.PreExecuteElements != null)
                {
                    for (int j = 0; j < command.PreExecuteElements.Count; j++)
                    {
                        DynamicElement newElement =
                            deList.FirstOrDefault(x => x.UniqueName == command.PreExecuteElements[j].UniqueName);
                        if (newElement != null)
                        {
                            UpdateChildElements(newElement, stack);
                            // The element is replaced in place at the same index, so the order of
                            // the recorded elements is kept.
                            command.PreExecuteElements[j] = newElement;
                        }
                    }
                }

                if (command.PostExecuteElements != null)
                {
                    for (int j = 0; j < command.PostExecuteElements.Count; j++)
                    {
                        DynamicElement newElement =
                            deList.FirstOrDefault(x => x.UniqueName == command.PostExecuteElements[j].UniqueName);
                        if (newElement != null)
                        {
                            UpdateChildElements(newElement, stack);
                            command.PostExecuteElements[j] = newElement;
                        }
                    }
                }

                // Similar processes for the Positions and Sizes
                if (command.PreExecuteElementPositions != null)
                {
                    // The loop reads the key count on every pass. A Remove followed by an Add
                    // keeps the count the same, so the loop bound does not change while entries
                    // are swapped.
                    for (int j = 0; j < command.PreExecuteElementPositions.Keys.Count; j++)
                    {
                        DynamicElement oldElement = command.PreExecuteElementPositions.Keys.ElementAt(j);
                        DynamicElement newElement =
                            deList.FirstOrDefault(x => x.UniqueName == oldElement.UniqueName);
                        if (newElement != null)
                        {
                            UpdateChildElements(newElement, stack);
                            // The recorded position is read before the old key is removed, then
                            // stored again under the new element. The new element does not get its
                            // own current position.
                            Core.Position position = command.PreExecuteElementPositions[oldElement];
                            // A dictionary key cannot be replaced in place, so the entry is
                            // removed and added again. Add throws if the new element is already a
                            // key.
                            command.PreExecuteElementPositions.Remove(oldElement);
                            command.PreExecuteElementPositions.Add(newElement, position);
                        }
                    }
                }

                if (command.PostExecuteElementPositions != null)
                {
                    for (int j = 0; j < command.PostExecuteElementPositions.Keys.Count ; j++)
                    {
                        DynamicElement oldElement = command.PostExecuteElementPositions.Keys.ElementAt(j);
                        DynamicElement newElement =
                            deList.FirstOrDefault(x => x.UniqueName == oldElement.UniqueName);
                        if (newElement != null)
                        {
                            UpdateChildElements(newElement, stack);
                            Core.Position position = command.PostExecuteElementPositions[oldElement];
                            command.PostExecuteElementPositions.Remove(oldElement);
                            command.PostExecuteElementPositions.Add(newElement, position);
                        }
                    }
                }

                if (command.PreExecuteElementSizes != null)
                {
                    for (int j = 0; j < command.PreExecuteElementSizes.Keys.Count; j++)
                    {
                        DynamicElement oldElement = command.PreExecuteElementSizes.Keys.ElementAt(j);
                        DynamicElement newElement =
                            deList.FirstOrDefault(x => x.UniqueName == oldElement.UniqueName);
                        if (newElement != null)
                        {
                            UpdateChildElements(newElement, stack);
                            // The size is carried over unchanged to the new key, in the same way
                            // as the positions.
                            System.Windows.Size size = command.PreExecuteElementSizes[oldElement];
                            command.PreExecuteElementSizes.Remove(oldElement);
                            command.PreExecuteElementSizes.Add(newElement, size);
                        }
                    }
                }

                if (command.PostExecuteElementSizes != null)
                {
                    for (int j = 0; j < command.PostExecuteElementSizes.Keys.Count; j++)
                    {
                        DynamicElement oldElement = command.PostExecuteElementSizes.Keys.ElementAt(j);
                        DynamicElement newElement =
                            deList.FirstOrDefault(x => x.UniqueName == oldElement.UniqueName);
                        if (newElement != null)
                        {
                            UpdateChildElements(newElement, stack);
                            System.Windows.Size size = command.PostExecuteElementSizes[oldElement];
                            command.PostExecuteElementSizes.Remove(oldElement);
                            command.PostExecuteElementSizes.Add(newElement, size);
                        }
                    }
                }

                // Only an exact PropertyCommand is handled here. Subclasses of PropertyCommand
                // fail this type equality test and keep their old Element.
                if (command.GetType() == typeof(PropertyCommand))
                {
                    DynamicElement newElement =
                        deList.FirstOrDefault(
                            x => x.UniqueName == ((PropertyCommand)command).Element.UniqueName);
                    if (newElement != null)
                    {
                        ((PropertyCommand)command).Element = newElement;
                    }
                }
            }
        }

        /// <summary>
        /// This function updates the new element's contained element
        /// </summary>
        /// <param name="newElement">The new element to check the contained elements for</param>
        /// <param name="stack">The stack to update</param>
        private void UpdateChildElements(DynamicElement newElement, ObservableStack<UndoableWebViewCommand> stack)
        {
            // Only containers with at least one child are searched further. Each child that has an
            // element is run through the whole stack pass again, as a one-item list.
            if (newElement.EditableObjectConfig.IsContainer && newElement.EditableObjectConfig.Children != null &&
                newElement.EditableObjectConfig.Children.Count > 0)
            {
                foreach (EditableObjectConfig child in newElement.EditableObjectConfig.Children)
                {
                    // Children without a DynamicElement have nothing to match by UniqueName, so
                    // they are skipped.
                    if (child.DynamicElement != null)
                        UpdateElementsInStack(new List<DynamicElement> { child.DynamicElement }, stack);
                }
            }
        }
    }
}
