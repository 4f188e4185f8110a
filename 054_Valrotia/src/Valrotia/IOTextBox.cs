/*
 * A TextBox that blocks any typed character which would leave its text failing a chosen pattern,
 * and that can push Text to its binding source on every change. ValidatorRegex picks the pattern
 * for the current ValidationType, and both preview handlers test the text as it would look after
 * the keystroke. On Loaded the control hooks its window's messages and, when EveryKeystroke is
 * true, swaps its Text binding for a copy with a PropertyChanged trigger.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace Valrotia
{
	public class IOTextBox : TextBox
	{
		public string ValidationRegex
		{
			get { return (string)GetValue(ValidationRegexProperty); }
			set { SetValue(ValidationRegexProperty, value); }
		}

		public static readonly DependencyProperty ValidationRegexProperty =
			DependencyProperty.Register("ValidationRegex", typeof(string), typeof(IOTextBox), new PropertyMetadata(null, ValidationRegexChanged));

		private Regex CustomValidationRegex;
		/// <summary>
		/// Runs whenever ValidationRegex is set. A string is compiled once here, so an invalid
		/// pattern throws at assignment. Null clears the custom pattern, and Custom then validates
		/// nothing.
		/// </summary>
		private static void ValidationRegexChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var textbox = sender as IOTextBox;
			if (e.NewValue is string)
				textbox.CustomValidationRegex = new Regex(e.NewValue as string);
			else
				textbox.CustomValidationRegex = null;
		}

		public IOTextBoxValidationType ValidationType
		{
			get { return (IOTextBoxValidationType)GetValue(ValidationTypeProperty); }
			set { SetValue(ValidationTypeProperty, value); }
		}

		public static readonly DependencyProperty ValidationTypeProperty =
			DependencyProperty.Register("ValidationType", typeof(IOTextBoxValidationType), typeof(IOTextBox), new PropertyMetadata(IOTextBoxValidationType.None));

		public bool EveryKeystroke
		{
			get { return (bool)GetValue(EveryKeystrokeProperty); }
			set { SetValue(EveryKeystrokeProperty, value); }
		}

		public static readonly DependencyProperty EveryKeystrokeProperty =
			DependencyProperty.Register("EveryKeystroke", typeof(bool), typeof(IOTextBox), new PropertyMetadata(true));

		/// <summary>
		/// The numeric patterns use * so partial entries still match while typing: empty text, "-"
		/// for Integer or Real, and "." for the real kinds. For example, "-." passes RealRegex.
		/// </summary>
		private readonly Regex IntegerRegex = new Regex("^-?[0-9]*$");
		private readonly Regex PositiveIntegerRegex = new Regex("^[0-9]*$");
		private readonly Regex RealRegex = new Regex("^-?[0-9]*\\.?[0-9]*$");
		private readonly Regex PositiveRealRegex = new Regex("^[0-9]*\\.?[0-9]*$");
		/// <summary>
		/// Needs a leading letter or underscore, so typing "1" into an empty box is rejected while
		/// "_1" can be built.
		/// </summary>
		private readonly Regex IdentifierRegex = new Regex("^[_a-zA-Z]+[_a-zA-Z0-9]*$");

		public IOTextBox()
		{
			Loaded += (a, e) =>
			{
				if (PresentationSource.FromVisual(this) is HwndSource hwndSource)
					hwndSource.AddHook(ChildHwndSourceHook);

				if (EveryKeystroke)
				{
					BindingExpression be = GetBindingExpression(TextProperty);
					if (be != null)
					{
						// A Binding in use can no longer be modified, so a serialized copy is
						// changed and then replaces the original.
						Binding newBinding = CloneViaXamlSerialization(be.ParentBinding);
						newBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
						SetBinding(TextProperty, newBinding);
					}
				}
			};
		}

		/// <summary>
		/// Returns null for None, or for Custom with no pattern set, and both preview handlers
		/// treat that as allowing everything.
		/// </summary>
		private Regex ValidatorRegex()
		{
			Regex validator = null;
			switch (ValidationType)
			{
				case IOTextBoxValidationType.Integer:
					validator = IntegerRegex;
					break;
				case IOTextBoxValidationType.PositiveInteger:
					validator = PositiveIntegerRegex;
					break;
				case IOTextBoxValidationType.Real:
					validator = RealRegex;
					break;
				case IOTextBoxValidationType.PositiveReal:
					validator = PositiveRealRegex;
					break;
				case IOTextBoxValidationType.Identifier:
					validator = IdentifierRegex;
					break;
				case IOTextBoxValidationType.Custom:
					validator = CustomValidationRegex;
					break;
			}
			return validator;
		}

		#region disallowed keys
		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			base.OnPreviewTextInput(e);
			Regex validator = ValidatorRegex();
			if (validator != null)
			{
				// Builds the text as it would be after the keystroke, with the selection replaced
				// by the input. For example, Text "3.5" with the caret at 1 and no selection gives
				// "3..5" when "." is typed. That fails RealRegex, so marking it handled drops the
				// character.
				var value = Text.Substring(0, SelectionStart) + e.Text + Text.Substring(SelectionStart + SelectionLength);
				if (!validator.IsMatch(value))
				{
					e.Handled = true;
				}
			}
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// Space is checked here with the same replace-the-selection rule, and a rejected space
			// also skips the base handler.
			if (e.Key == Key.Space)
			{
				Regex validator = ValidatorRegex();
				if (validator != null)
				{
					var value = Text.Substring(0, SelectionStart) + ' ' + Text.Substring(SelectionStart + SelectionLength);
					if (!validator.IsMatch(value))
					{
						e.Handled = true;
					}
				}
			}
			if (!e.Handled)
			{
				base.OnPreviewKeyDown(e);
			}
		}

		private const uint DLGC_WANTARROWS = 1;
		private const uint DLGC_WANTTAB = 2;
		private const uint DLGC_WANTALLKEYS = 4;
		private const uint DLGC_HASSETSEL = 8;
		private const uint DLGC_WANTCHARS = 128;
		private const uint WM_GETDLGCODE = 135;
		/// <summary>
		/// Answers WM_GETDLGCODE with 128|1|8 = 137, asking for character and arrow messages. It
		/// sets handled so no other hook or window procedure answers. Other messages pass on
		/// untouched.
		/// </summary>
		private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == WM_GETDLGCODE)
			{
				handled = true;
				return new IntPtr(DLGC_WANTCHARS | DLGC_WANTARROWS | DLGC_HASSETSEL);
			}
			return IntPtr.Zero;
		}
		#endregion disallowed keys

		/// <summary>
		/// XamlWriterMode.Expression writes the binding as markup instead of its current value, and
		/// XamlReader then builds a fresh object from that text.
		/// </summary>
		public static Binding CloneViaXamlSerialization(BindingBase binding)
		{
			var sb = new StringBuilder();
			var xwSettings = new XmlWriterSettings()
			{
				Indent = true,
				ConformanceLevel = ConformanceLevel.Fragment,
				OmitXmlDeclaration = true,
				NamespaceHandling = NamespaceHandling.OmitDuplicates
			};
			XmlWriter xw = XmlWriter.Create(sb, xwSettings);
			var dsm = new XamlDesignerSerializationManager(xw);
			dsm.XamlWriterMode = XamlWriterMode.Expression;

			XamlWriter.Save(binding, dsm);

			var stringReader = new StringReader(sb.ToString());
			var xmlReader = XmlReader.Create(stringReader);
			var obj = XamlReader.Load(xmlReader);

			if (obj == null)
				throw new ArgumentNullException("Binding could not be cloned via Xaml Serialization Stack.");
			if (obj is BindingBase)
				return (Binding)obj;
			throw new InvalidOperationException("Binding could not be cast.");
		}
	}
}
