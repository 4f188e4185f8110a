/*
 * Shows a property value as read-only text. OnApplyTemplate looks up two text blocks from the
 * template, makes one of them visible according to ShowFirstLineOnly, and then requests binding.
 * Value_Changed writes the raw value into ValueControl's Tag, which is the binding path, and
 * writes its culture-invariant string into Text. Writes to IsReadOnly and InitializationString are
 * ignored.
 */
using Valrotia.Helper;
using System.Windows.Controls;
using System.Windows;

namespace Valrotia.DataHubWebView
{
	[PropertyEditorType("readonly")]
	public class ReadOnlyTextPropertyEditor : PropertyEditor
	{
		private System.Windows.Controls.TextBlock ValueControl;
		private System.Windows.Controls.TextBlock DisplayControl;

		/// <summary>
		/// Determines whether only the first line is shown.
		/// </summary>
		protected bool ShowFirstLineOnly { get; set; }

		/// <summary>
		/// Occurs when the template is being applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			ValueControl = GetTemplateChild("ValueControl") as TextBlock;
			DisplayControl = GetTemplateChild("DisplayControl") as TextBlock;

			if (ShowFirstLineOnly == false)
			{
				ValueControl.Visibility = Visibility.Visible;
				DisplayControl.Visibility = Visibility.Collapsed;
			}
			else
			{
				ValueControl.Visibility = Visibility.Collapsed;
				DisplayControl.Visibility = Visibility.Visible;
			}

			// Binding is requested only after the template parts are looked up, because
			// GetValueControl returns ValueControl, which is null before this point.
			base.FireBindingRequested(this);
		}

		public override string InitializationString
		{
			get
			{
				return null;
			}
			set { }
		}

		public override bool IsReadOnly
		{
			get { return true; }
			// The setter is ignored, so this editor stays read-only whatever a caller assigns.
			set { }
		}

		public override void Value_Changed()
		{
			// A value that arrives before the template is applied is not shown, because
			// ValueControl is still null then.
			if (ValueControl != null)
			{
				ValueControl.Tag = Value;
				ValueControl.Text = Value != null ? Value.ToStringCultureInvariant() : null;
			}
		}

		public override FrameworkElement GetValueControl()
		{
			return ValueControl;
		}

		public override string GetValueBindingPropertyPath()
		{
			return "Tag";
		}

	}
}
