namespace RemoteConfig.Extras
{
	using System;

	using System.Windows;
	using System.Windows.Controls;

	// This control is needed because otherwise unsetting the value for a 
	// RadioButton neglects to clear the background.  This behavior is NOT
	// exhibited by a CheckBox.
	public class DataBoundRadioButton : RadioButton
	{
		public DataBoundRadioButton() : base()
		{
			Loaded += DataBoundRadioButton_Loaded;
		}

		private void DataBoundRadioButton_Loaded(object sender, RoutedEventArgs e)
		{
			// Detaching at once keeps a repeated Loaded from adding a second Closed handler.
			Loaded -= DataBoundRadioButton_Loaded;
			Window window = Window.GetWindow(this);
			// can be null if converted to a string and shown on screen instead
			if (window != null)
				window.Closed += MyWindow_Closed;
		}

		private void MyWindow_Closed(object sender, System.EventArgs e)
		{
			Window.GetWindow(this).Closed -= MyWindow_Closed;
			// Dropping the IsChecked value on close is what clears the background, as the class
			// comment describes.
			ClearValue(RadioButton.IsCheckedProperty);
		}
	}
}
