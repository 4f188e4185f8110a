namespace DataHubWebView
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	/// <summary>
	/// The remap bindings popup dialog.
	/// </summary>
    public partial class DialogRemapPointBindings : BaseDialogUserControl
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="DialogRemapPointBindings"/> class.
		/// </summary>
		public DialogRemapPointBindings()
        {
            // Builds the From, To and regular-expression controls declared in the XAML; the
            // handlers below depend on those elements existing.
            this.InitializeComponent();
        }

		/// <summary>
		/// Event handler for the From Expression text box.
		/// </summary>
		/// <param name="sender">the sender.</param>
		/// <param name="e">Routed event args.</param>
		private void DialogFocusTextBox_Loaded(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).Focus();
		}

		/// <summary>
		/// Event handler for the keyboard focus event on the user input textbox.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event args.</param>
		private void DialogTextBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).SelectAll();
		}

		/// <summary>
		/// Event handler for the mouse button event on the user input textbox.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event args.</param>
		private void DialogTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The handler may be attached to a non-TextBox, so the cast is checked rather than
			// assumed.
			TextBox textBoxSender = sender as TextBox;
			// Only the first click into an unfocused box is intercepted, so later clicks inside a
			// focused box still place the caret normally.
			if (textBoxSender != null && !textBoxSender.IsKeyboardFocusWithin)
			{
				textBoxSender.Focus();
				// Marking the click handled stops the default caret placement, which would
				// otherwise clear the select-all done on keyboard focus.
				e.Handled = true;
			}
		}
    }
}
