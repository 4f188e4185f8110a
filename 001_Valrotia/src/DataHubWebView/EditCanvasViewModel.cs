/*
 * Holds the editing state for one drawing canvas: a name-keyed command table, copied element
 * configs with a paste counter, and an undo service. Each settable property raises a change
 * notification only when the new value differs from the stored one, and assigning an equal value
 * does nothing.
 */
using Valrotia.DataHubWebView;
using DataHubWebView.Core;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DataHubWebView
{
    /// <summary>
    /// Model to perform actions in the Drawing Surface
    /// </summary>
    public class EditCanvasViewModel : BaseViewModel
    {
        Dictionary<string, WebViewCommand> _Commands;
        public Dictionary<string, WebViewCommand> Commands
        {
            get { return _Commands; }
            set
            {
                // object.Equals compares these collections by reference. Adding to or removing
                // from the existing dictionary or collection never runs this setter, so no
                // notification is raised for Commands.
                if (object.Equals(_Commands, value))
                    return;

                _Commands = value;
                OnPropertyChanged(BaseViewModel.PropertyName(() => Commands));
            }
        }

        ObservableCollection<EditableObjectConfig> _CopiedElements;
        public ObservableCollection<EditableObjectConfig> CopiedElements
        {
            get { return _CopiedElements; }
            set
            {
                if (object.Equals(_CopiedElements, value))
                    return;

                _CopiedElements = value;
                OnPropertyChanged(BaseViewModel.PropertyName(() => CopiedElements));
            }
        }

        int _PasteCount;
        public int PasteCount
        {
            get { return _PasteCount; }
            set
            {
                if (_PasteCount == value)
                    return;

                _PasteCount = value;
                OnPropertyChanged(BaseViewModel.PropertyName(() => PasteCount));
            }
        }

        /// <summary>
        /// Get-only and created once in the constructor, so one undo service lasts as long as this
        /// view model.
        /// </summary>
        public UndoService UndoService { get; }

        public EditCanvasViewModel()
        {
            this.UndoService = new UndoService();
        }
    }
}
