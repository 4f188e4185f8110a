/*
 * Runs a save-as dialog that collects a file name and description, checks both as the user types,
 * and enables OK only while they pass. Any preset FileName and Description are copied into the
 * boxes on open. Input that passes the built-in checks is offered to FilenameValidationEvent
 * subscribers, who may change WarningMessage or IsFilenameValid on the sender. OK writes the text
 * back to the public fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;


namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Event data for FilenameValidationEvent; the dialog fills in only FileName, so the other
	/// fields stay null.
	/// </summary>
	public class FilenameValidationArgs : EventArgs
	{
		public string FileName;
		public string CategoryName;
		public string CollectionName;
		public string ControlName;

		public FilenameValidationArgs()
		{
		}

		public FilenameValidationArgs(string fileName, string collectionName, string categoryName, string controlName)
		{
			FileName = fileName;
			CollectionName = collectionName;
			CategoryName = categoryName;
			ControlName = controlName;
		}
	}


	public partial class DialogFileSaveAs : ChildWindow
	{
		public string FileName;
		public string Description;

		public delegate void FilenameEventHandler(object sender, FilenameValidationArgs e);
		private FilenameEventHandler OnCheck;
		public event FilenameEventHandler FilenameValidationEvent {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				OnCheck += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				OnCheck -= value;
			}
		}

		private bool m_FilenameIsValid;
		public bool IsFilenameValid {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_FilenameIsValid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_FilenameIsValid = value;
			}
		}

		private string m_ValidityMessage;
		public string ValidityMessage {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_ValidityMessage;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_ValidityMessage = value;
			}
		}

		private string m_WarningMessage;
		public string WarningMessage {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_WarningMessage;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_WarningMessage = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnOpened()
		{
			base.OnOpened();
			if (FileName != null)
				FileEntry.Text = FileName;
			FileEntry.TextChanged += new TextChangedEventHandler(ValidateInput);
			if (Description != null)
				DescEntry.Text = Description;
			DescEntry.TextChanged += new TextChangedEventHandler(ValidateInput);
			// Validates once on open so the status, warning and OK button match the prefilled text
			// before any edit; the method ignores its arguments, so nulls are fine.
			ValidateInput(null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// Copying the boxes back before setting DialogResult lets the caller read FileName and
			// Description once the dialog closes.
			FileName = FileEntry.Text;
			Description = DescEntry.Text;
			this.DialogResult = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ValidateInput(object sender, TextChangedEventArgs e)
		{
			// Cleared on each pass so a warning a subscriber set earlier does not linger.
			WarningMessage = "";
			string charSet = "[<>\"]";

			// File name can't be empty and may hold only word characters
			if (FileEntry.Text == "") {
				ValidityMessage = "Invalid file name";
				IsFilenameValid = false;
			} else if (System.Text.RegularExpressions.Regex.IsMatch(FileEntry.Text, @"\W")) {
				ValidityMessage = "Invalid file name";
				IsFilenameValid = false;
			} else if (System.Text.RegularExpressions.Regex.IsMatch(DescEntry.Text, charSet)) {
				ValidityMessage = "Invalid character in description";
				IsFilenameValid = false;
			} else {
				IsFilenameValid = true;
				// Subscribers run only after the built-in checks pass, and IsFilenameValid is read
				// again afterwards, so a subscriber can still reject the name by clearing it.
				if (OnCheck != null)
					OnCheck(this, new FilenameValidationArgs { 
						FileName = FileEntry.Text });
			}

			if (!IsFilenameValid) {
				StatusField.Text = ValidityMessage;
				OKButton.IsEnabled = false;
			}
			else {
				StatusField.Text = "";
				OKButton.IsEnabled = true;
			}
			WarningField.Text = WarningMessage;

		}
	}
}
