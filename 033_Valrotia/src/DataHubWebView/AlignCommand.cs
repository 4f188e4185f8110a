/*
 * Aligns the edit canvas's selected elements and records enough to undo each alignment. Execute
 * copies every selected element's four canvas offsets into a new map and pushes that map onto a
 * private history stack. It then asks the canvas to align the selection and pushes the command
 * itself onto the shared undo stack. Undo pops the newest map and hands it to the canvas to put
 * the elements back. The same instance can sit on the undo stack several times, and the history
 * stack keeps one map per push, newest first.
 */
namespace DataHubWebView
{
    using Valrotia.DataHubWebView;
    using DataHubWebView.Core;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class AlignCommand : ISupportsUndoCommand, ICommand
    {
        private EditCanvas _canvas;
        private ElementAlign _alignment;

        /// <summary>
        /// Refers to the map filled by the latest Execute, which is the same object as the top of
        /// the history stack; it is empty until the first Execute.
        /// </summary>
        Dictionary<DynamicElement, Position> _elementCurrentPositions;

        /// <summary>
        /// One saved position map per Execute, so each undo entry restores its own positions.
        /// </summary>
        private Stack<Dictionary<DynamicElement, Position>> _positionHistory = new Stack<Dictionary<DynamicElement, Position>>();

        public AlignCommand(EditCanvas canvas, ElementAlign alignment)
        {
            _canvas = canvas;
            _alignment = alignment;
            _elementCurrentPositions = new Dictionary<DynamicElement, Position>();
        }

        /// <summary>
        /// Forwards handlers to CommandManager.RequerySuggested, so WPF re-queries CanExecute on
        /// its own triggers and this class never raises the event itself.
        /// </summary>
        public event System.EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Passing false does nothing; only true forces WPF to re-query every command.
        /// </summary>
        public void RaiseCanExecuteChanged(bool force)
        {
            if (force)
                CommandManager.InvalidateRequerySuggested();
        }

        public bool CanExecute(object parameter)
        {
            return _canvas.SelectedElements.Count > 0;
        }

        public void Execute(object parameter)
        {
            // Checked again because Execute can be called without CanExecute; an empty selection
            // leaves both stacks untouched.
            if (_canvas.SelectedElements.Count > 0)
            {
                // A fresh map per run, kept on the history so every alignment can be undone.
                _elementCurrentPositions = new Dictionary<DynamicElement, Position>();
                _positionHistory.Push(_elementCurrentPositions);
                foreach (DynamicElement e in _canvas.SelectedElements)
                {
                    // An offset that was never set is stored as NaN, the default of the attached
                    // properties.
                    Position p = new Position()
                    {
                        Left = Canvas.GetLeft(e),
                        Right = Canvas.GetRight(e),
                        Top = Canvas.GetTop(e),
                        Bottom = Canvas.GetBottom(e)
                    };
                    // Dictionary.Add throws on a duplicate key, so each element must appear only
                    // once in the selection.
                    _elementCurrentPositions.Add(e, p);
                }

                _canvas.AlignSelectedElements(_alignment);

                // Pushed only after the snapshot and the alignment, so every undo entry for this
                // command has a map on the history stack.
                UndoService.UndoStack.Push(this);
            }
        }

        public void Undo()
        {
            // Restores the positions saved by the matching Execute, whatever the current selection.
            if (_positionHistory.Count > 0)
                _canvas.ArrangeElementsToPosition(_positionHistory.Pop());
        }
    }
}
