using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
	/// <summary>PropertyEditor for a Property that has a string value, that can be one out of a number of possible choices.</summary>
	[PropertyEditorType("stringlist")]
	public class StringListPropertyEditor : PropertyEditor
	{
		private ComboBox ValueControl;
		private string m_StringList;
		private Collection<string> m_Choices;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			ValueControl = (GetTemplateChild("ValueControl") as ComboBox);
			// Choices set through InitializationString before the template existed are applied
			// here; the setter only updates the combo box once it exists.
			ValueControl.ItemsSource = m_Choices;
			ValueControl.IsEnabled = !m_IsReadOnly;
			// Unsubscribing first keeps a repeated template application from attaching the handler
			// twice, which would report each selection change twice.
			ValueControl.SelectionChanged -= this.ValueControl_SelectionChanged;
			ValueControl.SelectionChanged += this.ValueControl_SelectionChanged;
			FireBindingRequested(this);
		}

		private void ValueControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			FireValueUpdated(this, false, null);
		}

		/// <summary>Gets or sets the InitializationString.</summary>
		/// <value>The InitializationString is a comma-delimited list of strings.</value>
		public override string InitializationString
		{
			get { return m_StringList; }
			set
			{
				m_StringList = value;
				if (string.IsNullOrEmpty(m_StringList))
				{
					Trace.TraceWarning("InitializationString is null or empty. A comma-delimited list of strings is expected.", true);
					// With no list there are no choices, and Value_Changed leaves the selection
					// untouched.
					m_Choices = null;
				}
				else
				{
					IList<string> l
					=
					m_StringList.Split(new string[] { "," }, StringSplitOptions.None).ToList<string>();

					// The string array resulting from splitting the original InitializationString
					// may have leading and trailing white space, which we remove here:
					l = l.Select(s => s.Trim()).ToList();

					m_Choices = new Collection<string>(l);
				}
				if (ValueControl != null)
					ValueControl.ItemsSource = m_Choices;
			}
		}

		private bool m_IsReadOnly;
		public override bool IsReadOnly
		{
			get { return m_IsReadOnly; }
			set
			{
				m_IsReadOnly = value;
				// The control is only touched when its enabled state disagrees with the new
				// read-only flag.
				if (ValueControl != null && ValueControl.IsEnabled == m_IsReadOnly)
					ValueControl.IsEnabled = !m_IsReadOnly;
			}
		}

		public override void Value_Changed()
		{
			if (ValueControl == null)
				return;
			if (m_Choices == null)
				return;
			if (m_Choices.Count <= 0)
				return;
			if (Value != null)
			{
				// Matching the current selection returns early, so no needless SelectedValue
				// assignment and no extra SelectionChanged report.
				if (ValueControl.SelectedValue != null)
				{
					if (this.ValueControl.SelectedValue.ToString() == this.Value.ToString())
						return;
				}
				// The value is compared and selected as a string, so a non-string value is matched
				// against the choices through its ToString text.
				ValueControl.SelectedValue = this.Value.ToString();
			}
			else
				ValueControl.SelectedIndex = -1;
		}

		public override FrameworkElement GetValueControl()
		{
			return ValueControl;
		}

		public override string GetValueBindingPropertyPath()
		{
			return "SelectedValue";
		}
	}
}
