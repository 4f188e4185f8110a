using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
	[PropertyEditorType("enum")]
	public class EnumPropertyEditor : PropertyEditor
	{
		#region PropertyEditor overrides
		ComboBox ValueControl;

		#region OnApplyTemplate
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.ValueControl = this.GetTemplateChild("ValueControl") as ComboBox;

			// The choices may have been set before the template existed, so they are attached
			// here.
			this.ValueControl.ItemsSource = this.m_Choices;

			// Set readonly state
			this.ValueControl.IsEnabled = !this.m_IsReadOnly;

			// Removing the handler first keeps repeated template applications from subscribing it
			// twice, which would report each change more than once. Removing an unsubscribed
			// handler does nothing.
			this.ValueControl.SelectionChanged -= new SelectionChangedEventHandler(ValueControl_SelectionChanged);

			// End of the template generation. Make sure we get the values
			this.ValueControl.SelectionChanged += new SelectionChangedEventHandler(ValueControl_SelectionChanged);

			// Make sure the binding works
			this.FireBindingRequested(this);
		}
		#endregion // OnApplyTemplate

		#region ValueControl_SelectionChanged
		void ValueControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.FireValueUpdated(this, false);
		}
		#endregion // ValueControl_SelectionChanged

		#region InitializationString
		private string m_EnumType;
		private Collection<string> m_Choices;
		public override string InitializationString
		{
			get
			{
				return this.m_EnumType;
			}
			set
			{
				// Set the string
				this.m_EnumType = value;

				// Set the possible values
				if (string.IsNullOrEmpty(this.m_EnumType))
				{
					Trace.TraceWarning("InitializationString is null or empty. The name of an Enum is expected.", true);
					// Null it
					this.m_Choices = null;
				}
				else
				{
					// Get the names
					var items = EnumHelper.GetNamesAsStrings(this.m_EnumType);
					// When no names come back, the earlier choices stay in place.
					if (items != null)
					{
						// Make them values
						this.m_Choices = new Collection<string>(items);
					}
				}

				// Update the control
				if (this.ValueControl != null)
				{
					this.ValueControl.ItemsSource = this.m_Choices;
				}
			}
		}
		#endregion // InitializationString

		#region IsReadOnly
		private bool m_IsReadOnly;
		public override bool IsReadOnly
		{
			get
			{
				return this.m_IsReadOnly;
			}
			set
			{
				this.m_IsReadOnly = value;
				// IsEnabled is written only when it disagrees with the read-only flag.
				if (this.ValueControl != null && this.ValueControl.IsEnabled == this.m_IsReadOnly) this.ValueControl.IsEnabled = !this.m_IsReadOnly;
			}
		}
		#endregion // IsReadOnly

		#region Value_Changed handler
		public override void Value_Changed()
		{
			if(this.ValueControl == null) return;
			
			// this looks overly complicated but the SelectedValue was only set once on first load (for all situations) and then never again
			// a lot of these conditionals are to cover cases of nulls in cases where we can't set them to null
			if (this.m_Choices != null && this.m_Choices.Count > 0)
			{
				// With no choices loaded, the selection is left as it is. The value is compared as
				// a string and assigned only when it differs, so no redundant selection change is
				// raised.
				if (this.Value != null)
				{
					// This can be handled on the behavior by making it default to "" but since this list performs outside the behavior now this is necessary
					if (this.ValueControl.SelectedValue != null)
					{
						// check if they are different
						if (this.ValueControl.SelectedValue.ToString() != this.Value.ToString()) this.ValueControl.SelectedValue = this.Value.ToString(); 
					}
					else
					{ 
						this.ValueControl.SelectedValue = this.Value.ToString(); 
					}
				}
				else
				{
					// A null value clears the selection through the index.
					this.ValueControl.SelectedIndex = -1;
				}
			}
		}
		#endregion // Value_Changed handler

		#region GetValueControl
		public override FrameworkElement GetValueControl()
		{
			return this.ValueControl;
		}
		#endregion // GetValueControl

		#region GetValueBindingPropertString
		public override string GetValueBindingPropertyPath()
		{
			// This must name a ComboBox property, because the value binding targets it.
			return "SelectedValue";
		}
		#endregion // GetValueBindingPropertString
		#endregion // PropertyEditor overrides
	}
}
