/*
 * Provides a combo-box editor for an image URI value, registered as the "imageuri" editor type. It
 * asks for its items from the "Images" source, with a null first item. When the template is
 * applied, the editor sets up the box and requests binding. User selections are reported back as
 * value updates. On each value change it selects the matching entry and records it as the backup
 * value on the attached page property or parameter. A value with no matching item, when a backup
 * exists, is reported as a deleted or inaccessible image file.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GardeBex;

using DataHubWebViewResources;


namespace Valrotia.DataHubWebView
	{
	[PropertyEditorType("imageuri")]
	public class ImageUriPickerPropertyEditor : PropertyEditor, IPropertyEditorParameterAwareness, IPropertyEditorPagePropertyAwareness, IPropertyEditorNeedsItemsSource
		{
		/// <summary>
		/// Found by name in the template and null until OnApplyTemplate runs, so other members
		/// check it before use.
		/// </summary>
		ComboBox ValueControl;	

		/// <summary>
		/// Kept separately so that a read-only setting made before the template exists is applied
		/// in OnApplyTemplate.
		/// </summary>
		bool m_IsReadOnly;

		Parameter m_Parameter;
		PageProperty m_PageProperty;

		public override void OnApplyTemplate()
			{
			base.OnApplyTemplate();
			ValueControl = GetTemplateChild("ValueControl") as ComboBox;
			ValueControl.ItemsSource = null;
			ValueControl.IsEnabled = !m_IsReadOnly;
			ValueControl.SelectedValuePath = "Key";
			ValueControl.SelectionChanged += new SelectionChangedEventHandler(ValueControl_SelectionChanged);
			FireBindingRequested(this);
			}

		void ValueControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
			FireValueUpdated(this);
			}

		public override string InitializationString
			{
			get
				{
				return null;
				}
			set
				{
				}
			}

		public override bool IsReadOnly
			{
			get
				{
				return m_IsReadOnly;
				}
			set
				{
				m_IsReadOnly = value;
				// IsEnabled is written only when it disagrees with the read-only state; for
				// example, read-only true while enabled is true sets it to false.
				if (ValueControl != null && ValueControl.IsEnabled == m_IsReadOnly)
					ValueControl.IsEnabled = !m_IsReadOnly;

				}
			}

		public override void Value_Changed()
			{
			if (ValueControl != null)
				{
				string baseValue = null;
				if (base.Value != null)
					{
					// A Uri is matched by its LocalPath, so the comparison is against item keys,
					// not against the full URI text.
					if (base.Value is Uri)
						baseValue = (base.Value as Uri).LocalPath;
					else
						baseValue = base.Value.ToString();

					if (ValueControl.SelectedValue == null || !object.Equals(ValueControl.SelectedValue, baseValue))
						ValueControl.SelectedValue = baseValue;
					}

				// A non-negative index means the value matched a list item, and the page property
				// takes precedence over the parameter when both are set.
				if (ValueControl.SelectedIndex >= 0)
					{
					if (m_PageProperty != null)
						{
						m_PageProperty.EditorBackupValue = ValueControl.SelectedValue;
						Helper.SetInformationString(m_PageProperty, null, false);
						return;
						}
					else if (m_Parameter != null)
						{
						m_Parameter.EditorBackupValue = ValueControl.SelectedValue;
						Helper.SetInformationString(m_Parameter, null, ParameterErrorType.InvalidValue, InformationStringType.Information);
						return;
						}
					else
						return;
					}

				// With nothing selected, a stored backup shows that an earlier value matched, so
				// its absence now is reported, with the page property again checked first.
				if (m_PageProperty != null && m_PageProperty.EditorBackupValue != null)
					{
					string informationString = string.Format("The image file '{0}' has been deleted or is no longer accessible.", m_PageProperty.EditorBackupValue);
					Helper.SetInformationString(m_PageProperty, informationString, true);
					return;
					}
				else if (m_Parameter != null && m_Parameter.EditorBackupValue != null)
					{
					string informationString = string.Format("The image file '{0}' has been deleted or is no longer accessible.", m_Parameter.EditorBackupValue);
					Helper.SetInformationString(m_Parameter, informationString, ParameterErrorType.InvalidValue, InformationStringType.Error, true, true);
					return;
					}
				else
					return;
				}
			}

		public override FrameworkElement GetValueControl()
			{
			return ValueControl;
			}

		public override string GetValueBindingPropertyPath()
			{
			return "SelectedValue";
			}

		public override bool CapturesBackupValue
			{
			get
				{
				return true;
				}
			}

		Parameter IPropertyEditorParameterAwareness.Parameter
			{
			get
				{
				return m_Parameter;
				}
			set
				{
				m_Parameter = value;
				}
			}

		bool IPropertyEditorParameterAwareness.BindNormally
			{
			get
				{
				return true;
				}
			}

		PageProperty IPropertyEditorPagePropertyAwareness.PageProperty
			{
			get
				{
				return m_PageProperty;
				}
			set
				{
				m_PageProperty = value;
				}
			}

		System.Windows.Controls.Primitives.Selector IPropertyEditorNeedsItemsSource.GetItemsControl()
			{
			return ValueControl;
			}

		string IPropertyEditorNeedsItemsSource.GetItemsSourceType()
			{
			return "Images";
			}

		bool IPropertyEditorNeedsItemsSource.IncludeNullAsFirstItem
			{
			get
				{
				return true;
				}
			}

		bool IPropertyEditorNeedsItemsSource.AllowPartialMatch
			{
			get
				{
				return true;
				}
			}
		}
	}
