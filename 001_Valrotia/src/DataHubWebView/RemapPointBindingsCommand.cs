namespace DataHubWebView
{
    using System;
    using Valrotia.DataHubWebView;

    /// <summary>
    /// This command remaps Point expression strings..
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class RemapPointBindingsCommand : UndoableWebViewCommand
    {
        string fromExpression;

        public string FromExpression
        {
            get { return this.fromExpression; }
            set
            {
                // An ordinal comparison means a change of letter case alone still updates the
                // value and raises a notification.
                if (string.Equals(this.fromExpression, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.fromExpression = value;
                OnPropertyChanged(nameof(FromExpression));
            }
        }

        string replacement;

        public string Replacement
        {
            get { return this.replacement; }
            set
            {
                if (string.Equals(this.replacement, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.replacement = value;
                OnPropertyChanged(nameof(Replacement));
            }
        }

        private bool useRegEx = false;
        public bool UseRegEx
        {
            get { return this.useRegEx; }
            set 
            {
                if (this.useRegEx == value)
                {
                    return;
                }

                this.useRegEx = value;
                OnPropertyChanged(nameof(UseRegEx));
            }
        }


        /// <summary>
        /// Initializes a new instance of the RemapPointBindingsCommand class.
        /// </summary>
        public RemapPointBindingsCommand()
            : base()
        {
        }

        /// <summary>
        /// Gets the command text.
        /// </summary>
        public override string Text
        {
            get { return _("Re-map Bindings..."); }
        }

        /// <summary>
        /// Gets the command name.
        /// </summary>
        public override string Name
        {
            get { return "COMMAND_RemapPointBindingsForSelectedElements"; }
        }

        /// <summary>
        /// Gets the command tooltip.
        /// </summary>
        public override string Tooltip
        {
            get { return _("Globally re-map a Point Binding expression substring for all the selected elements"); }
        }

        /// <summary>
        /// Gets whether the page can execute a point mapping.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if it can; otherwise false.</returns>
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
            {
                return false;
            }

            if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the RemapPointBindingsForSelectedElements commnad.
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        public override void ExecuteInternal(object parameter)
        {
            // Reads FromExpression, Replacement and UseRegEx at run time, so they must be set
            // before the command runs.
            App.RemapPointBindingsForSelectedElements(this.FromExpression, this.Replacement, this.UseRegEx);
        }

        /// <summary>
        /// Left empty so the base post-execute event is not raised for this command.
        /// </summary>
        public override void PostExecute(object parameter)
        {
            // Disable during execution to ensure the event is not sent
        }

        /// <summary>
        /// Undo a the remap.
        /// </summary>
        public override void Undo()
        {
            try
            {
                // Flag is raised before remapping and cleared in finally, so it resets even when
                // Undo throws.
                CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = true;

                // Undo is only possible with both strings set and plain matching; otherwise it
                // throws NotSupportedException.
                if (this.FromExpression != null && this.Replacement != null && UseRegEx == false)
                {
                    // swap the values to return the state
                    App.RemapPointBindingsForSelectedElements(this.Replacement, this.FromExpression, false);
                }
                else
                {
                    throw new NotSupportedException("When using a Regular Expression, this command does not support Undo.");
                }
            }
            finally
            {
                CurrentCanvas.CanvasViewModel.UndoService.IsUndoExecuting = false;
            }            
        }
    }
}
