/*
 * Edits a property value as text in a TextBox, for the editor types listed in the attributes.
 * Value_Changed converts Value to a string through TextEditorTypeConverter and puts it in
 * ValueControl. User edits are committed by copying the box text into the DelayedText dependency
 * property, which is the binding path, and then firing a value update. IsImmediate picks when the
 * commit happens: on every text change, or only on Enter and lost focus. The assigned Parameter's
 * read-only flag and binding type, together with UseEllipsisForKnownPatterns, decide whether the
 * editable box or DisplayControl is visible. Most members dereference the template parts, so
 * OnApplyTemplate has to run first.
 */
using Valrotia.Helper;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("range")]
    [PropertyEditorType("timespan")]
    [PropertyEditorType("duration")]
    [PropertyEditorType("general")]
    [PropertyEditorType("repeatbehavior")]
    [PropertyEditorType("size")]
    [PropertyEditorType("point")]
    [PropertyEditorType("repeatbehaviornotimespan")]
    public class TextPropertyEditor : PropertyEditor, IPropertyEditorParameterAwareness
    {
    	/// <summary>
    	/// When true, TextChanged commits on every edit and SubmitChanges does nothing. When false,
    	/// commits happen only on Enter or lost focus.
    	/// </summary>
    	public bool IsImmediate { get; protected set; }
		public bool UseEllipsisForKnownPatterns { get; protected set; }

		private TextEditorTypeConverter Converter = new TextEditorTypeConverter();

		/// <summary>
		/// Occurs when the template is applied.
		/// </summary>
        public override void OnApplyTemplate()
        {
	        base.OnApplyTemplate();

	        ValueControl = GetTemplateChild("ValueControl") as TextBox;
	        DisplayControl = GetTemplateChild("DisplayControl") as TextBox;

			// The IsReadOnly setter skips the box while it is null, so this copies over any
			// read-only flag that was set before the template existed.
			ValueControl.IsReadOnly = m_IsReadOnly;

			ValueControl.GotFocus += ValueControl_GotFocus;
			ValueControl.KeyDown += ValueControl_KeyDown;
			ValueControl.KeyUp += ValueControl_KeyUp;
			ValueControl.LostFocus += ValueControl_LostFocus;
			ValueControl.TextChanged += ValueControl_TextChanged;

            // A multiline subclass accepts Return and scrolls vertically. Single-line editors wrap
            // their text and hide the scrollbar instead.
            if (this is MultilineTextPropertyEditor)
            {
                ValueControl.AcceptsReturn = true;
                ValueControl.TextWrapping = TextWrapping.NoWrap;
                ValueControl.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            else
            {
                ValueControl.AcceptsReturn = false;
                ValueControl.TextWrapping = TextWrapping.Wrap;
                ValueControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

			base.FireBindingRequested(this);
        }

        private void ValueControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The comparison skips the update when DelayedText already matches the box, for
            // example right after Value_Changed stores the same string in both.
            if (IsImmediate == true)
                if (DelayedText != ValueControl.Text)
                {
                    DelayedText = ValueControl.Text;

                    base.FireValueUpdated(this, false, null);
                }
        }

		private void SubmitChanges()
		{
            // The while loop with a break acts as an if: its body runs at most once, and only when
            // the editor is not immediate.
            while (IsImmediate != true)
            {
                if (DelayedText != ValueControl.Text)
                {
                    // Assigning DelayedText is the commit itself. DelayedText_Changed then writes
                    // the same text back into the box.
                    DelayedText = ValueControl.Text;

	                base.FireValueUpdated(this, false, null);
                }
                break;
            }
        }

		void ValueControl_LostFocus(object sender, RoutedEventArgs e)
		{
		     SubmitChanges();
		}

        private void ValueControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_IsReadOnly != true)
            {
                if (e.Key == Key.Enter)
                {
                    // Ctrl+Enter replaces the selection with a newline instead of committing.
                    // Marking the event handled stops further handling of that key. A plain Enter
                    // falls through to SubmitChanges.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        ValueControl.SelectedText = "\n";
                        e.Handled = true;

                        return;
                    }

                    SubmitChanges();
                }
            }
		}

		void ValueControl_KeyUp(object sender, KeyEventArgs e)
		{
            if (m_IsReadOnly != true)
            {
                // Ctrl+Tab, detected on key up, replaces the selection with a tab character.
                if (e.Key == Key.Tab)
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        ValueControl.SelectedText = "\t";
                        e.Handled = true;
                    }
            }

		}

        public override string InitializationString
        {
            get
            {
                return null;
            }
            set { }
        }

        /// <summary>
        /// The flag is kept apart from the TextBox so it can be set before the template exists.
        /// </summary>
        bool m_IsReadOnly;

        public override bool IsReadOnly
        {
            get { return m_IsReadOnly; }
            set
            {
                m_IsReadOnly = value;

                while (ValueControl != null)
                {
                    ValueControl.IsReadOnly = m_IsReadOnly;
                    break;
                }
            }
        }

        public override void Value_Changed()
        {
            // A null Value leaves the previous text in the box unchanged.
            if (ValueControl != null)
                if (Value != null)
                {
                    // DelayedText receives the same string as the box, so a later Enter or lost
                    // focus does not fire an update unless the user has changed the text.
                    string s = Converter.Convert(Value, GetValueDisplayType(), null, null).ToStringCultureInvariant();
                    ValueControl.Text = s;
                    DelayedText = s;
                    SetDisplayControl();
                }
        }

        public override FrameworkElement GetValueControl()
        {
            // The editor itself is returned because the binding path, DelayedText, is a property
            // of this editor and not of the TextBox.
            return this;
        }
        
        public override string GetValueBindingPropertyPath()
        {
            return "DelayedText";
        }
        
        public override Type GetValueDisplayType()
        {
            return typeof(string);
        }

        void ValueControl_GotFocus(object sender, RoutedEventArgs e)
        {
            ValueControl.SelectAll();
        }

        /// <summary>
        /// Sets the visiblity of the textbox containing the text being edited.
        /// </summary>
        void SetDisplayControl()
        {
            // The editable box is shown when ellipsis is off, when there is no parameter, or when
            // the parameter is writable with the default binding type. Example: with
            // UseEllipsisForKnownPatterns true and a read-only parameter, DisplayControl is shown
            // instead.
            if (UseEllipsisForKnownPatterns == false
                || m_Parameter == null
                || (m_Parameter.IsReadOnly == false && m_Parameter.BindingType == default(ParameterBindingType)))
            {
                ValueControl.Visibility = Visibility.Visible;
                DisplayControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                ValueControl.Visibility = Visibility.Collapsed;
                DisplayControl.Visibility = Visibility.Visible;
            }
        }


		private System.Windows.Controls.TextBox DisplayControl;
		private System.Windows.Controls.TextBox ValueControl;

		/// <summary>
		/// DelayedText Dependency Property
		/// </summary>
		public static readonly DependencyProperty DelayedTextProperty =
			DependencyProperty.Register("DelayedText", typeof(string), typeof(TextPropertyEditor),
				new PropertyMetadata((string)(string.Empty), new PropertyChangedCallback(DelayedText_Changed)));

		/// <summary>
		/// Gets or sets the DelayedText property. This dependency property 
		/// holds the text that has been committed from the editor.
		/// </summary>
		public string DelayedText
		{
			get { return (string)GetValue(DelayedTextProperty); }
			set { SetValue(DelayedTextProperty, value); }
		}

		/// <summary>
		/// Handles changes to the DelayedText property.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which
		/// the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that
		/// tracks changes to the effective value of this property.</param>
		private static void DelayedText_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as TextPropertyEditor;
			// A null new value becomes an empty string in the box.
			control.ValueControl.Text = e.NewValue == null ? string.Empty : e.NewValue.ToStringCultureInvariant();
		}

		#region IPropertyEditorParameterAwareness Members

        Parameter m_Parameter;
        
        Parameter IPropertyEditorParameterAwareness.Parameter
        {
            get
            {
                return m_Parameter;
            }
            set
            {
                // The handler is detached from the previous parameter, so only binding-type
                // changes on the current parameter update visibility.
                if (m_Parameter != null)
                    m_Parameter.BindingTypeChanged -= Parameter_BindingTypeChanged;

                m_Parameter = value;

                if (m_Parameter != null)
                    m_Parameter.BindingTypeChanged += Parameter_BindingTypeChanged;
            }
        }

		bool IPropertyEditorParameterAwareness.BindNormally
		{
			get { return true; }
		}

		#endregion

        void Parameter_BindingTypeChanged(object sender, BindingTypeChangedEventArgs e)
        {
            // When the binding type changes, visibility is worked out again using the same rules
            // as after a value change.
            SetDisplayControl();
        }
    }

}
