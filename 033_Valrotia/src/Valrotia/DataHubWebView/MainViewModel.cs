/*
 * Bindable state for the main view: current page details, a wait dialog, visibility flags, an
 * embedded flag, six alignment commands, a clipboard command, and undo and redo. Every settable
 * property compares the new value with the stored one and raises PropertyChanged only on a real
 * change, so assigning the same value again does not refresh bindings. The alignment and clipboard
 * commands come in from outside through their setters. Undo and redo are created on first read and
 * forward to the static UndoService.
 */
namespace Valrotia.DataHubWebView
{
    using global::DataHubWebView;
    using global::DataHubWebView.Core;
    using System.Windows;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class MainViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Null until the matching getter is first read.
        /// </summary>
        private ICommand _undoCommand;
        private ICommand _redoCommand;

        PageInformation pageInfo;

        public PageInformation PageInfo
        {
            get { return pageInfo; }
            set
            {
                // object.Equals accepts null on either side, so setting null twice raises no
                // event.
                if (object.Equals(pageInfo, value)) return;

                pageInfo = value;
                OnPropertyChanged("PageInfo");
            }
        }

        WaitDialogViewModel<ContentControl> waitDialogViewModel;

        public WaitDialogViewModel<ContentControl> WaitDialogViewModel
        {
            get { return waitDialogViewModel; }
            set
            {
                if (object.Equals(waitDialogViewModel, value)) return;

                waitDialogViewModel = value;
                OnPropertyChanged("WaitDialogViewModel");
            }
        }

        /// <summary>
        /// Visibility is an enum whose zero value is Visible, so the panel menu starts visible
        /// until something sets it.
        /// </summary>
        Visibility pagesPanelViewMenuVisibility;

        public Visibility PagesPanelViewMenuVisibility
        {
            get
            {
                return pagesPanelViewMenuVisibility;
            }
            set
            {
                // Compares enum values directly.
                if (pagesPanelViewMenuVisibility == value)
                    return;

                pagesPanelViewMenuVisibility = value;
                OnPropertyChanged("PagesPanelViewMenuVisibility");
            }
        }

        /// <summary>
        /// Each alignment has its own AlignCommand instance, and so its own undo history; nothing
        /// in this class creates them.
        /// </summary>
        AlignCommand alignLeftCommand;

        public AlignCommand AlignLeftCommand
        {
            get { return alignLeftCommand; }
            set
            {
                if (object.Equals(alignLeftCommand, value)) return;

                alignLeftCommand = value;
                OnPropertyChanged("AlignLeftCommand");
            }
        }

        AlignCommand alignRightCommand;

        public AlignCommand AlignRightCommand
        {
            get { return alignRightCommand; }
            set
            {
                if (object.Equals(alignRightCommand, value)) return;

                alignRightCommand = value;
                OnPropertyChanged("AlignRightCommand");
            }
        }

        AlignCommand alignTopCommand;

        public AlignCommand AlignTopCommand
        {
            get { return alignTopCommand; }
            set
            {
                if (object.Equals(alignTopCommand, value)) return;

                alignTopCommand = value;
                OnPropertyChanged("AlignTopCommand");
            }
        }

        AlignCommand alignBottomCommand;

        public AlignCommand AlignBottomCommand
        {
            get { return alignBottomCommand; }
            set
            {
                if (object.Equals(alignBottomCommand, value)) return;

                alignBottomCommand = value;
                OnPropertyChanged("AlignBottomCommand");
            }
        }

        AlignCommand alignCenterCommand;

        public AlignCommand AlignCenterCommand
        {
            get { return alignCenterCommand; }
            set
            {
                if (object.Equals(alignCenterCommand, value)) return;

                alignCenterCommand = value;
                OnPropertyChanged("AlignCenterCommand");
            }
        }

        AlignCommand alignMiddleCommand;

        public AlignCommand AlignMiddleCommand
        {
            get { return alignMiddleCommand; }
            set
            {
                if (object.Equals(alignMiddleCommand, value)) return;

                alignMiddleCommand = value;
                OnPropertyChanged("AlignMiddleCommand");
            }
        }

        /// <summary>
        /// Same change-only pattern as the alignment commands, but typed as a plain ICommand.
        /// </summary>
        private ICommand copyMessagesToClipboardCommand;

        public ICommand CopyMessagesToClipboardCommand
        {
            get { return copyMessagesToClipboardCommand; }
            set
            {
                if (object.Equals(copyMessagesToClipboardCommand, value)) return;

                copyMessagesToClipboardCommand = value;
                OnPropertyChanged("CopyMessagesToClipboardCommand");
            }
        }

        private bool isEmbedded;
        public bool IsEmbedded
        {
            get { return isEmbedded; }
            set
            {
                if (isEmbedded == value)
                    return;
                isEmbedded = value;
                OnPropertyChanged("IsEmbedded");
            }
        }

        /// <summary>
        /// Despite the Is prefix this holds a Visibility, and it starts as Visible because that is
        /// the enum's zero value.
        /// </summary>
        private Visibility isWorkAreaCoverVisible;
        public Visibility IsWorkAreaCoverVisible
        {
            get { return isWorkAreaCoverVisible; }
            set
            {
                if (isWorkAreaCoverVisible == value)
                    return;

                isWorkAreaCoverVisible = value;
                OnPropertyChanged("IsWorkAreaCoverVisible");
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                // Created once and cached, so every binding gets the same instance; its
                // can-execute check reads UndoService.CanUndo each time it is asked.
                if (_undoCommand == null)
                {
                    _undoCommand = new RelayCommand(() => UndoService.Undo(), () => UndoService.CanUndo);
                }
                return _undoCommand;
            }
        }

        public ICommand RedoCommand
        {
            get
            {
                if (_redoCommand == null)
                {
                    // Mirrors UndoCommand, using the redo side of UndoService.
                    _redoCommand = new RelayCommand(() => UndoService.Redo(), () => UndoService.CanRedo);
                }
                return _redoCommand;
            }
        }
    }
}
