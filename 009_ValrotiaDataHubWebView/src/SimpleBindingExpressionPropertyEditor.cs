using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Edits Parameter.SimpleBindingExpression through a TextBox; the text box is writable only
	/// while the parameter's BindingType is SimpleBindingExpression and the editor is not
	/// read-only.
	/// </summary>
	[PropertyEditorType("SimpleBindingExpression")]
	public class SimpleBindingExpressionPropertyEditor : PropertyEditor, IPropertyEditorParameterAwareness
	{
		#region Parameter

		/// <summary>Identifies the <see cref="Parameter"/> dependency property</summary>
		public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter",
			typeof(Parameter), typeof(SimpleBindingExpressionPropertyEditor),
			new PropertyMetadata(null, new PropertyChangedCallback(Parameter_Changed)));

		/// <summary>
		/// Gets or sets the associated parameter of this SimpleBindingExpressionPropertyEditor. This
		/// is a dependency property.
		/// </summary>
		public Parameter Parameter
		{
			get { return (Parameter) GetValue(ParameterProperty); }
			set { SetValue(ParameterProperty, value); }
		}

		/// <summary>
		/// This static method is called when <see cref="Parameter"/> changes to a new value.
		/// </summary>
		/// <param name="sender"><see cref="DependencyObject"/>This parameter is required by <see cref="PropertyMetadata"/></param>
		/// <param name="e"><see cref="DependencyPropertyChangedEventArgs"/>Specifies the old and new value.</param>
		static void Parameter_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Register for notifications of when the given parameter's BindingType property changes. We can use
			// BindingType to tell if SimpleBindingExpression is to be used.
			PropertyEditorHelper.RegisterForNotification("BindingType", (sender as SimpleBindingExpressionPropertyEditor).Parameter as DependencyObject, BindingType_Changed);
			(sender as SimpleBindingExpressionPropertyEditor).SetControlTextAndVisibility();
		}

		/// <summary>
		/// This static method is called when <see cref="Parameter.BindingType"/> changes to a new value, indirectly via DependencyPropertyChangedEventArgs.
		/// </summary>
		/// <param name="sender"><see cref="DependencyObject"/>This parameter is required by <see cref="PropertyMetadata"/></param>
		/// <param name="e"><see cref="DependencyPropertyChangedEventArgs"/>Specifies the old and new value.</param>
		static void BindingType_Changed( DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// The sender is the Parameter, not the editor, so the editor has to be looked up for
			// the WpfDataForm purpose; nothing happens if none is found.
			SimpleBindingExpressionPropertyEditor p;
			if((p = PropertyEditorHelper.GetPropertyEditor( (sender as Parameter), PropertyEditorPurposes.SimpleBindingExpression ) as SimpleBindingExpressionPropertyEditor) != null)
			{
				p.SetControlTextAndVisibility();
			}
		}

		/// <summary>
		/// Show that we do not wish to bind <see cref="Parameter.Value"/>, only <see cref="Parameter.SimpleBindingExpression"/>
		/// </summary>
		bool IPropertyEditorParameterAwareness.BindNormally { get { return false; } }
		#endregion Parameter
		#region Parts

		/// <summary>
		/// Both parts are null until OnApplyTemplate runs, so code that touches them checks
		/// BindingExpressionTextBox first.
		/// </summary>
		TextBox BindingExpressionTextBox;
		Button ParameterPickerButton;

		/// <summary>
		/// When the XAML template for this editor has been loaded, initialize the TextBox and Button the XAML contains.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			BindingExpressionTextBox = GetTemplateChild("BindingExpressionTextBox") as TextBox;
			BindingExpressionTextBox.GotFocus += new RoutedEventHandler(BindingExpressionTextBox_GotFocus);
			BindingExpressionTextBox.LostFocus += new RoutedEventHandler(BindingExpressionTextBox_LostFocus);
			BindingExpressionTextBox.KeyUp += new KeyEventHandler(BindingExpressionTextBox_KeyUp);
			ParameterPickerButton = GetTemplateChild("ParameterPickerButton") as Button;
			ParameterPickerButton.Click += new RoutedEventHandler(ParameterPickerButton_Click);
			// IsReadOnly may have been set before the template loaded, so the stored flag is
			// applied here.
			SetControlTextAndVisibility();
			// Binding is requested only after the parts exist and their handlers are attached.
			FireBindingRequested(this);
		}

		void SimpleBindingExpressionPropertyEditor_Loaded(object sender, RoutedEventArgs e)
		{
			SetInitialFocus();
		}

		#endregion Parts

		#region IPropertyEditor

		/// <summary>
		/// Get or set our InitializationString. This is not used by this editor.
		/// </summary>
		public override string InitializationString { get { return null; } set { } }

		/// <summary>
		/// Kept separately because IsReadOnly can be set before the template parts exist.
		/// </summary>
		bool m_IsReadOnly;

		/// <summary>
		/// Get or set a value indicating whether this editor is read-only or read-write.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				return m_IsReadOnly;
			}
			set
			{
				m_IsReadOnly = value;
				// Refreshes both controls, since read-only combines with BindingType to decide
				// whether editing is allowed.
				SetControlTextAndVisibility();
			}
		}

		/// <summary>
		/// Called when something has happened to <see cref="PropertyEditor.Value"/>. The current value can
		/// optionally be transferred to <see cref="PropertyEditor.ValueControl"/>.
		/// </summary>
		public override void Value_Changed()
		{
		}

		/// <summary>
		/// Obtain the main user control responsible for displaying the property's value.
		/// </summary>
		public override FrameworkElement GetValueControl()
		{
			return null;
		}

		/// <summary>
		/// Obtain the path of the property of <see cref="PropertyEditor.ValueControl"/> that is bound to <see cref="PropertyEditor.Value"/>
		/// </summary>
		public override string GetValueBindingPropertyPath()
		{
			return null;
		}

		/// <summary>
		/// Called when the visibility of the child editor control is changed by the containing editor, such as when it is shown or hidden.
		/// </summary>
		/// <param name="visibility"><see cref="Visibility"/>The new visibibility of the child editor's root element</param>
		public override void ExpandedEditorVisibilityChanged (Visibility visibility)
		{
		}

		/// <summary>
		/// This is called when it is determined by the containing system that the editor should take focus in a way that will
		/// probably draw the user's attention.
		/// </summary>
		public override void SetInitialFocus()
		{
			if (BindingExpressionTextBox != null)
				BindingExpressionTextBox.Focus();
		}

		#endregion IPropertyEditor

		#region Private
		void SetControlTextAndVisibility()
		{
			bool enabled = false;
			// A null Parameter or any other BindingType leaves the controls disabled whatever the
			// read-only flag says.
			if (Parameter != null && Parameter.BindingType == ParameterBindingType.Simple)
			{
				enabled = !m_IsReadOnly;
			}
			// Only the text box is checked; the picker button is assumed to be present whenever
			// the text box is.
			if (BindingExpressionTextBox != null)
			{
				BindingExpressionTextBox.IsReadOnly = !enabled;
				ParameterPickerButton.IsEnabled = enabled;
				BindingExpressionTextBox.Text = Parameter != null ? Parameter.SimpleBindingExpression : string.Empty;
			}
		}

		void UpdateBindingExpression()
		{
			if (Parameter!=null)
			{
				// Writes only on a real change, so focus loss or Enter without edits raises no
				// change notification on the parameter.
				if(Parameter.SimpleBindingExpression != BindingExpressionTextBox.Text)
				{
					Parameter.SimpleBindingExpression = BindingExpressionTextBox.Text;
				}
			}
		}

		void BindingExpressionTextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			// Selecting all on focus lets typing replace the whole expression.
			BindingExpressionTextBox.SelectAll();
		}
		void BindingExpressionTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			UpdateBindingExpression();
		}
		void BindingExpressionTextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Enter commits without leaving the field; LostFocus commits otherwise.
			if(e.Key == System.Windows.Input.Key.Enter)
			{
				UpdateBindingExpression();
			}
		}
		void ParameterPickerButton_Click(object sender, RoutedEventArgs e)
		{
			FireParameterPickerRequested(this);
		}
		#endregion Private
	}
}
