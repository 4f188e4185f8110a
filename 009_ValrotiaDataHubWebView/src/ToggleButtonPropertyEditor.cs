using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
	/// <summary>PropertyEditor for a Property that has a numeric or a Boolean value. The value, as represented by the property editor to the user, can either be checked or unchecked.</summary>
	[PropertyEditorType("togglebutton"), PropertyEditorValueType("bool")]
	public class ToggleButtonPropertyEditor : PropertyEditor, IDisposable
	{
		private System.Windows.Controls.Primitives.ToggleButton ValueControl;
		private Image ButtonImage;
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			ValueControl = (GetTemplateChild("ValueControl") as System.Windows.Controls.Primitives.ToggleButton);
			ValueControl.IsEnabled = !m_IsReadOnly;
			ValueControl.Checked += new RoutedEventHandler(ValueControl_CheckedChanged);
			ValueControl.Unchecked += new RoutedEventHandler(ValueControl_CheckedChanged);
			ButtonImage = (GetTemplateChild("ButtonImage") as System.Windows.Controls.Image);
			SetButtonImage();
			FireBindingRequested(this);
		}

		protected virtual bool m_AutoResetAfterSettingChecked { get { return false; } }

		private void ValueControl_CheckedChanged(object sender, RoutedEventArgs e)
		{
			FireValueUpdated(this, false, null);
			// Only the simple button resets itself; a plain toggle keeps its checked state.
			if (ValueControl.IsChecked == true && m_AutoResetAfterSettingChecked)
			{
			// The reset is queued rather than done inline, so the uncheck happens after the
			// current Checked handling and value report have finished. It then raises Unchecked,
			// which reports the value once more.
			System.Windows.Threading.StaticDispatcher.BeginInvoke(
				new MethodInvokerWithNoArguments(ResetValueControl), new object[0]);
			}
		}

		private void ResetValueControl()
		{
			ValueControl.IsChecked = (bool?)false;
		}

		private string m_InitializationString;
		/// <summary>Gets or sets the InitializationString.</summary>
		/// <value>The InitializationString "Select" shows a properties icon on the button.</value>
		public override string InitializationString
		{
			get { return m_InitializationString; }
			set
			{
				m_InitializationString = value;
				SetButtonImage();
			}
		}

		private void SetButtonImage()
		{
			if (ButtonImage == null)
				return;
			// An empty InitializationString leaves the image as it is, with no warning.
			if (string.IsNullOrEmpty(m_InitializationString))
				return;
			switch (m_InitializationString)
			{
				// "Select" is the only recognised string; any other non-empty value keeps the
				// current image and logs a warning.
				case "Select":
					ButtonImage.Source = ImageHelper.CreateBitmapImage(ButtonImage, new Uri("Icons/16/Properties.png", UriKind.Relative));
					break;
				default:
					Trace.TraceWarning(string.Format("Unexpected InitializationString ('{0}').", m_InitializationString), true);
					break;
			}
		}

		private bool m_IsReadOnly;
		public override bool IsReadOnly
		{
			get { return m_IsReadOnly; }
			set
			{
				m_IsReadOnly = value;
				if (ValueControl != null)
					ValueControl.IsEnabled = !m_IsReadOnly;
			}
		}

		public override void Value_Changed()
		{
			// Anything that is neither "true" nor a number ends up unchecked.
			bool wantChecked = false;
			if (ValueControl == null)
				return;
			if (Value != null)
			{
				// "true" matches in any letter case. Otherwise the text is parsed as an
				// invariant-culture number, so "1", "-2.5" and "1e3" check the button and "0" or
				// "0.0" leave it unchecked.
				if (!(Value.ToString().ToLower() == "true"))
				{
					double x;
					if (double.TryParse(
						Value.ToString(),
						NumberStyles.Float,
						System.Globalization.CultureInfo.InvariantCulture.NumberFormat,
						out x))
					{
						if (x != 0)
							wantChecked = true;
					}
				}
				else
					wantChecked = true;
			}
			ValueControl.IsChecked = wantChecked;
		}

		public override FrameworkElement GetValueControl()
		{
			return ValueControl;
		}

		public override string GetValueBindingPropertyPath()
		{
			return "IsChecked";
		}

		public void Dispose()
		{
			// Releases the button image loaded in SetButtonImage.
			if (ButtonImage != null)
				ImageHelper.ReleaseBitmapImage(ButtonImage, ButtonImage.Source);
		}
	}

	/// <summary>PropertyEditor for a Property that has a numeric or a Boolean value. The value, as represented by the property editor to the user, can either be checked or unchecked.</summary>
	/// <remarks>This is only so we can have two kinds of property
	/// editors, that don't differ much at the Silverlight level.
	/// </remarks>
	[PropertyEditorType("simplebutton")]
	public class SimpleButtonPropertyEditor : ToggleButtonPropertyEditor
	{
		/// <summary>
		/// Makes this editor act as a push button: each press reports a checked value and then
		/// springs back to unchecked.
		/// </summary>
		protected override bool m_AutoResetAfterSettingChecked { get { return true; } }
	}
}
