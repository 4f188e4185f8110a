using System;
using Valrotia.DataHubWebView;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using EditorModes = Valrotia.DataHubWebView.EditorModes;

namespace DataHubWebView
{
    /// <summary>
    /// Base class for commands that provide Undo functionality.
    /// </summary>
    public abstract class UndoableWebViewCommand : WebViewCommand, IUndoable
    {
        public override bool IsUndoable
        {
            get { return true; }
        }

        public override bool IsUndoableInRunMode
        {
            get { return false; }
        }

        /// <summary>
        /// Undoable commands must override this; the base throws whenever IsUndoable is true.
        /// </summary>
        public virtual void Undo()
        {
            if (this.IsUndoable)
            {
                throw new NotImplementedException("Command is marked as undoable but Undo has not been implemented.");
            }
        }

        public override void PostExecute(object parameter)
        {
            base.PostExecute(parameter);
            if (this.IsUndoable)
            {
                // Commands are recorded only in page edit mode unless a subclass allows undo in
                // run mode.
                if (App.ViewModel.CurrentEditorMode == EditorModes.Design || this.IsUndoableInRunMode)
                {
                    //if a new command has been submmitted after executing undo, clear the redo stack because this creates a new db layer command version creation past, so
                    //we can't go back now.
                    if (parameter != null && //if we're executing a redo command we don't want to clear the redo stack.
                        (CurrentCanvas.CanvasViewModel.UndoService.RedoStack.Count > 0))
                    {
                        foreach (UndoableWebViewCommand command in CurrentCanvas.CanvasViewModel.UndoService.RedoStack)
                        {
                            command.Dispose();
                        }
                        CurrentCanvas.CanvasViewModel.UndoService.RedoStack.Clear();
                    }

                    // A shallow copy goes on the stack so later changes to this command's own
                    // fields do not alter the recorded entry, though reference members are still
                    // shared.
                    var postExecutedCommand = Copy();
                    CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Push(postExecutedCommand);
                }
            }
        }

        public override void PreExecute()
        {
            base.PreExecute();
        }

        /// <summary>
        /// This method copies the important members of a given object and returns the copied object as the same type of the given object.
        /// The returned object is NOT a deep copy.
        /// </summary>
        private UndoableWebViewCommand Copy()
        {
            // The instance created here is not used; the returned copy comes from MemberwiseClone.
            var newObj = Activator.CreateInstance(this.GetType());
            return MemberwiseClone() as UndoableWebViewCommand;
        }
    }
}
