namespace DataHubWebView
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Controls;

    /// <summary>
    /// Not undoable; GroupCommand calls it by name after a group is built from locked children.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class LockGroupCommand : WebViewCommand
    {
        /// <summary>
        /// Gets the text.
        /// </summary>
        public override string Text
        {
            get { return _("Lock New Group"); }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public override string Name
        {
            get { return "COMMAND_LockGroupIfChildIsLocked"; }
        }

        /// <summary>
        /// The can execute internal.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// The can execute internal.
        /// </returns>
        public override bool CanExecuteInternal(object parameter)
        {
            // Design, run or kiosk mode is required.
            if (!App.ViewModel.IsDesignRunOrKioskMode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The execute internal.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public override void ExecuteInternal(object parameter)
        {
            // A null parameter does nothing, so it only works when given the new group.
            if (parameter != null)
            {
                this.PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);

                // The lock happens only through the confirmation callback; with the setting off,
                // the group stays unlocked.
                if (App.ViewModel.ConfirmLockGroupIfChildIsLocked)
                {
                    DataHubWebView.Core.Common.ConfirmCommand(
                        new DataHubWebView.Core.CommandArguments(Name, parameter, ConfirmationReasonFlags.CommandDefault),
                            ConfirmationReasonFlags.CommandDefault,
                            null,
                            DialogButtons.OK | DialogButtons.Cancel,
                            this.ExecuteLock);
                }
            }
        }

        /// <summary>
        /// The that will be executed when a group is made pf locked items.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private void ExecuteLock(object parameter)
        {
            // Only a single container element is locked, so a plain multi-element selection is
            // left alone.
            if (this.PreExecuteElements.Count == 1 && this.PreExecuteElements.First().GetInterface(typeof(IControlContainer)) is IControlContainer)
            {
                // Passes true to lock the size and position of the currently selected group.
                this.CurrentCanvas.CanvasViewModel.Commands["COMMAND_ToggleLockSizeAndPosition"].Execute(true);
            }
        }
    }
}
