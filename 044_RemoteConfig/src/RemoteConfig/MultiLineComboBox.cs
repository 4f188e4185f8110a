/*
 * Editable ComboBox whose text box fills the control's height and takes multi-line text.
 * OnApplyTemplate finds the text box, and the key handling below relies on it. Up and Down change
 * the selection only when the text is empty, fully selected or has one line; otherwise they stay
 * with the text box. Tab inserts spaces up to the next multiple of four instead of moving focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using TextChangedEventArgs = System.Windows.Controls.TextChangedEventArgs;
using TextBox = System.Windows.Controls.TextBox;

namespace RemoteConfig
{
	public class MultiLineComboBox : ComboBox
	{
		public TextBox ComboText
		{
			get { return (TextBox)GetValue(ComboTextProperty); }
			set { SetValue(ComboTextProperty, value); }
		}

		// Using a DependencyProperty as the backing store for ComboText.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty ComboTextProperty =
			DependencyProperty.Register("ComboText", typeof(TextBox), typeof(MultiLineComboBox), new UIPropertyMetadata(null));


		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The template parts are not loaded yet so we need to find them
			ComboText = GetTemplateChild("PART_EditableTextBox") as TextBox;
			if (ComboText != null)
			{
				// One-way binding to the combo's ActualHeight makes the text box grow and shrink
				// with the control.
				Binding binding = new Binding(nameof(ActualHeight));
				binding.Mode = BindingMode.OneWay;
				binding.Source = this;
				ComboText.SetBinding(HeightProperty, binding);
				ComboText.AcceptsReturn = true;
				ComboText.PreviewKeyDown += ComboText_PreviewKeyDown;
				ComboText.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
				ComboText.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			}
		}

		/// <summary>
		/// Runs before the text box handles the key: Return turns AcceptsReturn off for that press,
		/// and any other key turns it back on.
		/// </summary>
		private void ComboText_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				ComboText.AcceptsReturn = false;
			}
			else
			{
				ComboText.AcceptsReturn = true;
			}
		}


		/// <summary>
		/// Only multi-line text that is not fully selected keeps the arrow keys for moving the
		/// caret.
		/// </summary>
		private bool ShouldSelectOnUpDown()
		{
			if (string.IsNullOrEmpty(ComboText.Text))
			{
				return true;
			}

			if (ComboText.SelectedText == ComboText.Text)
			{
				return true;
			}

			if (!ComboText.Text.Contains("\n"))
			{
				return true;
			}

			return false;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// In that case base handling is skipped, so the combo does not change selection and
			// the key goes on to the text box.
			if ((e.Key == Key.Up || e.Key == Key.Down) && !ShouldSelectOnUpDown())
			{
			}
			else
			{
				if (e.Key == Key.Tab)
				{
					var position = ComboText.SelectionStart;
					// SelectionStart counts from the start of the whole text. At position 6 this
					// inserts 2 spaces to reach 8. At position 8 it inserts a full 4.
					var numChars = 4 - (position % 4);
					InsertText(new String(' ', numChars));
					e.Handled = true;
				}
				else
				{
					base.OnPreviewKeyDown(e);
				}
			}
		}

		/// <summary>
		/// Replaces any selection with the new text and leaves the caret just after it. For "abcd"
		/// with 2 characters selected from index 1, inserting "X" gives "aXd" with the caret at 2.
		/// </summary>
		public void InsertText(string newText)
		{
			var text = ComboText.Text;
			var insertPosition = ComboText.SelectionStart;
			if (ComboText.SelectionLength > 0)
			{
				text = text.Remove(insertPosition, ComboText.SelectionLength);
			}

			text = text.Insert(insertPosition, newText);
			ComboText.Text = text;
			ComboText.SelectionStart = insertPosition + newText.Length;
			ComboText.SelectionLength = 0;
		}
	}


}
