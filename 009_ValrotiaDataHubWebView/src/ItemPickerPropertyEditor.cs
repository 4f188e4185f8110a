using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// A <see cref="PropertyEditor"/> that shows a <see cref="ComboBox"/> and an optional associated <see cref="Button"/>
	/// to pick symbols or pages or media registered with the hub.
	/// </summary>
	[PropertyEditorType("itempicker")]
	[PropertyEditorType("selectpages")]
	public class ItemPickerPropertyEditor : PropertyEditor, IPropertyEditorParameterAwareness, IPropertyEditorPagePropertyAwareness, IPropertyEditorNeedsItemsSource
	{
		/// <summary>
		/// The <see cref="FrameworkElement"/> in which to show the value of the property being edited.
		/// </summary>
		protected ComboBox ValueControl;
		/// <summary>
		/// Read-only state is stored here because it may be set before ValueControl exists.
		/// </summary>
		bool m_IsReadOnly;
		Parameter m_Parameter;
		PageProperty m_PageProperty;

		#region IPropertyEditor
		public override void OnApplyTemplate ()
		{
			base.OnApplyTemplate ();
			ValueControl = GetTemplateChild ("ValueControl") as ComboBox;
			ValueControl.ItemsSource = null;
			ValueControl.IsEnabled = !m_IsReadOnly;
			// Items are expected to expose "Key"; SelectedValue, and so the bound Value, is that
			// key.
			ValueControl.SelectedValuePath = "Key";
			ValueControl.SelectionChanged += new SelectionChangedEventHandler (ValueControl_SelectionChanged);
		}

		void ItemPickerPropertyEditor_Loaded (object sender, EventArgs e)
		{
			// Unhooks itself so binding is requested only once, even if the control is loaded
			// again.
			Loaded -= ItemPickerPropertyEditor_Loaded;
			FireBindingRequested (this);
		}

		void ValueControl_SelectionChanged (object sender, SelectionChangedEventArgs e)
		{
			FireValueUpdated(this);
		}

		/// <summary>
		/// Get or set our InitializationString. This is not used by base.
		/// </summary>
		public override string InitializationString{ get { return null; } set { } }

		/// <summary>
		/// Get or set a value indicating whether this editor is read-only or read-write. The default value is false.
		/// </summary>
		public override bool IsReadOnly
		{
			get { return m_IsReadOnly; }
			set
			{
				m_IsReadOnly = value;
				// Enabled and read-only should always be opposites; the property is written only
				// when they match, meaning they are out of step.
				if (ValueControl != null && ValueControl.IsEnabled == m_IsReadOnly)
					ValueControl.IsEnabled = !m_IsReadOnly;
			}
		}

		/// <summary>
		/// Called when something has happened to <see cref="PropertyEditor.Value"/>. The current value can
		/// optionally be transferred to <see cref="PropertyEditor.ValueControl"/>.
		/// </summary>
		public override void Value_Changed()
		{
			if (ValueControl != null && Value != null)
			{
				string s = Value.ToString ();
				// Value is compared as a string, so a non-string Value matches only an item key
				// equal to its ToString().
				if (ValueControl.SelectedValue == null || !object.Equals (ValueControl.SelectedValue, s))
				{
					ValueControl.SelectedValue = s;
					// A non-empty value that no item's key matches leaves SelectedValue null; this
					// is how a reference to an item that no longer exists is detected.
					if (ValueControl.SelectedValue == null && !string.IsNullOrEmpty (s))
					{
						string labelString = "{0} referred to '{1}' -- that file no longer exists or is inaccessible.";
						InformationStringType stringType = InformationStringType.Error;
						if (m_Parameter != null)
						{
							string text = string.Format(labelString, m_Parameter.Parent.Parent.GetLocalizationResourceLabel (m_Parameter.ParameterName, m_Parameter.Label), m_Parameter.Value.ToString());
							Helper.SetInformationString<Parameter> (m_Parameter,
												 text,
												 ParameterErrorType.InvalidValue, stringType);
						}
					}
				}
			}

			// With a valid selection the backup value is saved and any earlier message is cleared.
			// A PageProperty takes precedence and returns early, so the Parameter is left
			// untouched.
			if (ValueControl != null && ValueControl.SelectedIndex >= 0)
			{
				if (m_PageProperty != null)
				{
					m_PageProperty.EditorBackupValue = ValueControl.SelectedValue;
					Helper.SetInformationString<PageProperty> (m_PageProperty, null );
					return;
				}

				if (m_Parameter != null)
				{
					m_Parameter.EditorBackupValue = ValueControl.SelectedValue;
					Helper.SetInformationString<Parameter> (m_Parameter, null, ParameterErrorType.InvalidValue, InformationStringType.Information);
				}
			}
		}
		/// <summary>
		/// Obtain the main user control responsible for displaying the property's value.
		/// </summary>
		public override FrameworkElement GetValueControl ()
		{
			return ValueControl;
		}

		/// <summary>
		/// Obtain the path of the property of <see cref="PropertyEditor.ValueControl"/> that is bound to <see cref="PropertyEditor.Value"/>
		/// </summary>
		public override string GetValueBindingPropertyPath ()
		{
			return "SelectedValue";
		}

		/// <summary>
		/// Returns true if the editing control of this editor puts the backup value for a PageProperty into this editor
		/// rather than strictly from the Parameter when it needs to.
		/// </summary>
		public override bool CapturesBackupValue { get { return true;}}
		#endregion
		#region IPropertyEditorNeedsItemsSource
		Selector IPropertyEditorNeedsItemsSource.GetItemsControl() { return ValueControl; }
		/// <summary>
		/// Empty here; subclasses that implement the interface again supply their own source name.
		/// </summary>
		string IPropertyEditorNeedsItemsSource.GetItemsSourceType() { return string.Empty; }
		bool IPropertyEditorNeedsItemsSource.IncludeNullAsFirstItem { get{ return true; }}
		bool IPropertyEditorNeedsItemsSource.AllowPartialMatch { get{ return false; }}

		#endregion
		#region IPropertyEditorNeedsParameter
		Parameter IPropertyEditorParameterAwareness.Parameter { get { return m_Parameter; }
															   set { m_Parameter = value; } }
		bool IPropertyEditorParameterAwareness.BindNormally { get { return true;}}
		#endregion IPropertyEditorNeedsParameter
		#region IPropertyEditorNeedsPageProperty
		PageProperty IPropertyEditorPagePropertyAwareness.PageProperty { get { return m_PageProperty; }
															   set { m_PageProperty = value; } }
		#endregion IPropertyEditorNeedsPageProperty
    }
}
