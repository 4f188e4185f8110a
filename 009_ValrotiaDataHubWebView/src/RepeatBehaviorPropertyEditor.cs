/*
 * Edits a WPF RepeatBehavior through three radio-button choices: an iteration count, a duration,
 * or Forever. When the template is applied, the editor finds its named parts, wires their events,
 * and may collapse unwanted rows. An incoming Value flows through Value_Changed, which parses its
 * invariant string form and has UpdateEditorControls check a radio button and fill its text box.
 * GetValueFromEditor does the reverse, turning the checked option and its text back into a
 * RepeatBehavior. Focus handlers keep the checked radio button in step with whichever text box the
 * user is typing in.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.Helper;
using Valrotia.DataHubWebView.Diagnostics;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
	[PropertyEditorType("repeatbehavior")]
	public class RepeatBehaviorPropertyEditor : ExpandedPropertyEditor
	{

		private Grid ContentGrid;

		private RadioButton IterationsRadioButton;

		private RadioButton TimespanRadioButton;

		private RadioButton ForeverRadioButton;

		private TextBox IterationsTextBox;

		private TextBox TimespanTextBox;

		/// <summary>
		/// Holds the read-only state even before the template exists, so OnApplyTemplate can push
		/// it to the controls afterwards.
		/// </summary>
		private bool m_IsReadOnly;

		/// <summary>
		/// These flags default to false, and each false flag collapses its grid row in
		/// OnApplyTemplate.
		/// </summary>
		protected bool IncludeIterations;

		protected bool IncludeTimespan;

		protected bool IncludeForever;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			this.IterationsRadioButton = base.GetTemplateChild("RepeatBehaviorType_Iterations") as RadioButton;
			this.TimespanRadioButton = base.GetTemplateChild("RepeatBehaviorType_Timespan") as RadioButton;
			this.ForeverRadioButton = base.GetTemplateChild("RepeatBehaviorType_Forever") as RadioButton;
			this.IterationsRadioButton.Click += new RoutedEventHandler(this.RadioButton_Click);
			this.TimespanRadioButton.Click += new RoutedEventHandler(this.RadioButton_Click);
			this.ForeverRadioButton.Click += new RoutedEventHandler(this.RadioButton_Click);
			this.IterationsTextBox = base.GetTemplateChild("RepeatBehavior_Iterations") as TextBox;
			this.TimespanTextBox = base.GetTemplateChild("RepeatBehavior_Timespan") as TextBox;
			this.IterationsTextBox.GotFocus += new RoutedEventHandler(this.TextBox_GotFocus);
			this.TimespanTextBox.GotFocus += new RoutedEventHandler(this.TextBox_GotFocus);
			this.IterationsTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
			this.TimespanTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
			this.ContentGrid = base.GetTemplateChild("ContentGrid") as Grid;
			// Rows are collapsed only when the grid has exactly three rows, in the order
			// iterations, timespan, forever.
			if (this.ContentGrid != null && this.ContentGrid.RowDefinitions.Count == 3)
			{
				if (!this.IncludeIterations)
				{
					this.ContentGrid.RowDefinitions[0].Height = new GridLength((double)0);
				}
				if (!this.IncludeTimespan)
				{
					this.ContentGrid.RowDefinitions[1].Height = new GridLength((double)0);
				}
				if (!this.IncludeForever)
				{
					this.ContentGrid.RowDefinitions[2].Height = new GridLength((double)0);
				}
			}
			// A read-only value set before the template was applied reached no controls, so it is
			// applied again here.
			if (this.m_IsReadOnly)
			{
				this.IsReadOnly = true;
			}
			// Raised last, after every part is wired, so a value arriving through it can fill the
			// controls.
			base.FireBindingRequested(this);
		}

		public override string InitializationString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// No initialization string is produced, and any value assigned is ignored.
				return null;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public override bool IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.m_IsReadOnly;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.m_IsReadOnly = value;
				// Only the iterations button is tested, so the other parts are assumed to be
				// present once it is.
				if (this.IterationsRadioButton != null)
				{
					this.IterationsRadioButton.IsEnabled = !this.m_IsReadOnly;
					this.TimespanRadioButton.IsEnabled = !this.m_IsReadOnly;
					this.ForeverRadioButton.IsEnabled = !this.m_IsReadOnly;
					this.IterationsTextBox.IsEnabled = !this.m_IsReadOnly;
					this.TimespanTextBox.IsEnabled = !this.m_IsReadOnly;
					this.OKButton.IsEnabled = !this.m_IsReadOnly;
					// Cancel stays enabled whether or not the editor is read-only.
					this.CancelButton.IsEnabled = true;
					this.ApplyButton.IsEnabled = !this.m_IsReadOnly;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Value_Changed()
		{
			if (base.Value != null)
			{
				string groupKey = base.Value.ToStringCultureInvariant();
				// The string form decides the case: Forever's own text, a number or time without a
				// trailing "x" (a duration), or a trailing "x" (a count, for example "3x").
				if (groupKey == RepeatBehavior.Forever.ToString())
				{
					RepeatBehavior behavior = RepeatBehavior.Forever;
					this.UpdateEditorControls(behavior);
				}
				else if (!groupKey.EndsWith("x", StringComparison.OrdinalIgnoreCase))
				{
					TimeSpan timeSpan = TimeSpan.Zero;
					double timespan;
					if (double.TryParse(groupKey, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out timespan))
					{
						// Convert.ToInt32 rounds to the nearest whole number, so the milliseconds
						// can come out negative. For "2.7", seconds is 3 and num is -300, and the
						// TimeSpan is still 2.7 s.
						int seconds = Convert.ToInt32(timespan);
						int num = Convert.ToInt32((timespan - (double)seconds) * 1000.0);
						timeSpan = new TimeSpan(0, 0, 0, seconds, num);
					}
					else
					{
						// Handles text such as "0:0:5". If this parse also fails, the duration
						// stays zero.
						TimeSpan.TryParse(groupKey, out timeSpan);
					}
					RepeatBehavior behavior2 = new RepeatBehavior(timeSpan);
					this.UpdateEditorControls(behavior2);
				}
				else
				{
					double repeatCount = 0.0;
					// Strips the trailing "x" before parsing. If parsing fails, the count is 0.
					double.TryParse(groupKey.Substring(0, groupKey.Length - 1), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out repeatCount);
					RepeatBehavior behavior4 = new RepeatBehavior(repeatCount);
					this.UpdateEditorControls(behavior4);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RadioButton_Click(object sender, RoutedEventArgs e)
		{
			// Forever has no text box, so clicking it moves no focus.
			if (sender == this.IterationsRadioButton)
			{
				this.IterationsTextBox.Focus();
			}
			else if (sender == this.TimespanRadioButton)
			{
				this.TimespanTextBox.Focus();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			if ((object)sender == this.IterationsTextBox)
			{
				bool? iterationsIsChecked = this.IterationsRadioButton.IsChecked;
				// A null (indeterminate) check state is left unchanged.
				if (iterationsIsChecked.HasValue && !(bool)iterationsIsChecked)
				{
					this.IterationsRadioButton.IsChecked = true;
				}
				(sender as TextBox).SelectAll();
			}
			else if ((object)sender == this.TimespanTextBox)
			{
				bool? timespanIsChecked = this.TimespanRadioButton.IsChecked;
				if (timespanIsChecked.HasValue && !(bool)timespanIsChecked)
				{
					this.TimespanRadioButton.IsChecked = true;
				}
				(sender as TextBox).SelectAll();
			}
			else
			{
				(sender as TextBox).SelectAll();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override object GetValueFromEditor()
		{
			// The options are tested in a fixed order: iterations, then timespan, then forever.
			bool? iterationsIsChecked = this.IterationsRadioButton.IsChecked;
			if (iterationsIsChecked.HasValue && (bool)iterationsIsChecked)
			{
				double repeatCount = 0.0;
				double.TryParse(this.IterationsTextBox.Text, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out repeatCount);
				return new RepeatBehavior(repeatCount);
			}
			bool? timespanIsChecked = this.TimespanRadioButton.IsChecked;
			if (timespanIsChecked.HasValue && (bool)timespanIsChecked)
			{
				double totalSeconds;
				TimeSpan timeSpan;
				if (double.TryParse(this.TimespanTextBox.Text, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out totalSeconds))
				{
					// Uses the same seconds-and-milliseconds split as Value_Changed. Very large
					// numbers make Convert.ToInt32 throw an OverflowException.
					int seconds = Convert.ToInt32(totalSeconds);
					int num = Convert.ToInt32((totalSeconds - (double)seconds) * 1000.0);
					timeSpan = new TimeSpan(0, 0, 0, seconds, num);
				}
				else
				{
					TimeSpan.TryParse(this.TimespanTextBox.Text, out timeSpan);
				}
				return new RepeatBehavior(timeSpan);
			}
			bool? foreverIsChecked = this.ForeverRadioButton.IsChecked;
			if (foreverIsChecked.HasValue && (bool)foreverIsChecked)
			{
				return RepeatBehavior.Forever;
			}
			Trace.TraceWarning("At least one option must be selected.", true);
			// When no option is checked, a warning is traced and null is returned instead of a
			// RepeatBehavior.
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateEditorControls(RepeatBehavior repeatBehavior)
		{
			// Does nothing before the template is applied.
			if (this.IterationsRadioButton != null)
			{
				if (repeatBehavior.HasCount)
				{
					this.IterationsRadioButton.IsChecked = true;
					this.IterationsTextBox.Text = repeatBehavior.Count.ToString();
					this.IterationsTextBox.Focus();
				}
				else if (!repeatBehavior.HasDuration)
				{
					if (repeatBehavior != RepeatBehavior.Forever)
					{
						repeatBehavior = RepeatBehavior.Forever;
						this.ForeverRadioButton.IsChecked = true;
					}
					else
					{
						this.ForeverRadioButton.IsChecked = true;
					}
				}
				else
				{
					this.TimespanRadioButton.IsChecked = true;
					// TimeSpan.ToString gives text such as "00:00:02.5000000". Because this is not
					// a plain number, reading it back goes through TimeSpan.TryParse.
					this.TimespanTextBox.Text = repeatBehavior.Duration.ToString();
					this.TimespanTextBox.Focus();
				}
			}
		}

	}
}
