/*
 * A two-state button: the boolean IsActivated selects between paired settings (Text1/Text2,
 * Value1/Value2, Foreground1/2, Background1/2, BackgroundGradientPrimaryColor1/2). RecomputeState
 * copies the chosen set into Content, Value, Foreground, Background and the template's gradient
 * shape. Nearly every property change funnels into RecomputeState through its change callback, so
 * the visuals follow whichever setting moved last. IsActivated can change from a click when
 * IsToggle is true, from a mouse press and release when it is false, from CheckBoxes found in the
 * template, or from a write to Value, which maps back to a state. When the host reports a scaling
 * resize through IControlSizing, font sizes are multiplied by the average growth of width and
 * height.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Media;
using System.Linq;
using Valrotia.Helper;
namespace Valrotia.DataHubWebView.Controls
{
	public class DHButton : Button, IControlSizing
	{
		public DHButton()
		{
		    // DefaultStyleKey makes the control use the style keyed by DHButton. OnApplyTemplate
		    // later looks in that style's template for the BackgroundGradient shape and for
		    // CheckBoxes.
		    DefaultStyleKey = typeof(DHButton);
		    // Change callbacks can run before the template exists, so the state is recomputed once
		    // more at Loaded.
		    Loaded += DHButton_Loaded;
		}

		/// <summary>
		/// Template part found by name in OnApplyTemplate. It stays null until then, or when the
		/// template has no Shape by that name, and ApplyBackgroundGradientPrimaryColor checks for
		/// that.
		/// </summary>
		private Shape BackgroundGradient;
		public static readonly DependencyProperty Value1Property = DependencyProperty.Register("Value1", typeof(double), typeof(DHButton), new PropertyMetadata(0.0, ConfigurationChangedCallback));
		public static readonly DependencyProperty Value2Property = DependencyProperty.Register("Value2", typeof(double), typeof(DHButton), new PropertyMetadata(1.0, ConfigurationChangedCallback));
		/// <summary>
		/// Value is both an output and an input: RecomputeState writes Value1 or Value2 into it,
		/// and ValueChangedCallback turns an outside write back into IsActivated.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(DHButton), new PropertyMetadata(0.0, ValueChangedCallback));
		/// <summary>
		/// Defaults to true, so a new button flips on each click rather than being active only
		/// while pressed.
		/// </summary>
		public static readonly DependencyProperty IsToggleProperty = DependencyProperty.Register("IsToggle", typeof(bool), typeof(DHButton), new PropertyMetadata(true, IsToggleChangedCallback));
		public static readonly DependencyProperty Text1Property = DependencyProperty.Register("Text1", typeof(string), typeof(DHButton), new PropertyMetadata(ConfigurationChangedCallback));
		public static readonly DependencyProperty Text2Property = DependencyProperty.Register("Text2", typeof(string), typeof(DHButton), new PropertyMetadata(ConfigurationChangedCallback));
		public static readonly DependencyProperty Foreground1Property = DependencyProperty.Register("Foreground1", typeof(Color), typeof(DHButton), new PropertyMetadata(ConfigurationChangedCallback));
		public static readonly DependencyProperty Foreground2Property = DependencyProperty.Register("Foreground2", typeof(Color), typeof(DHButton), new PropertyMetadata(ConfigurationChangedCallback));
		public static readonly DependencyProperty Background1Property = DependencyProperty.Register("Background1", typeof(Color), typeof(DHButton), new PropertyMetadata(ConfigurationChangedCallback));
		public static readonly DependencyProperty Background2Property = DependencyProperty.Register("Background2", typeof(Color), typeof(DHButton), new PropertyMetadata(ConfigurationChangedCallback));
		/// <summary>
		/// Holds the color currently applied to the gradient. RecomputeState overwrites it from
		/// BackgroundGradientPrimaryColor1 or 2, so a value set directly lasts only until that
		/// recompute, which its own callback starts at once.
		/// </summary>
		public static readonly DependencyProperty BackgroundGradientPrimaryColorProperty = DependencyProperty.Register("BackgroundGradientPrimaryColor", typeof(Color), typeof(DHButton), new PropertyMetadata(Colors.White, ConfigurationChangedCallback));
		public static readonly DependencyProperty BackgroundGradientPrimaryColor1Property = DependencyProperty.Register("BackgroundGradientPrimaryColor1", typeof(Color), typeof(DHButton), new PropertyMetadata(Colors.White, ConfigurationChangedCallback));
		public static readonly DependencyProperty BackgroundGradientPrimaryColor2Property = DependencyProperty.Register("BackgroundGradientPrimaryColor2", typeof(Color), typeof(DHButton), new PropertyMetadata(Colors.White, ConfigurationChangedCallback));
		/// <summary>
		/// The single state switch; its callback redraws everything through RecomputeState.
		/// </summary>
		public static readonly DependencyProperty IsActivatedProperty = DependencyProperty.Register("IsActivated", typeof(bool), typeof(DHButton), new PropertyMetadata(false, IsActivatedChangedCallback));
		/// <summary>
		/// Registered without metadata; the CurrentState getter below reads IsActivatedProperty
		/// instead of this property.
		/// </summary>
		public static readonly DependencyProperty CurrentStateProperty = DependencyProperty.Register("CurrentState", typeof(string), typeof(DHButton), null);
		public static readonly DependencyProperty UseStateTransitionsProperty = DependencyProperty.Register("UseStateTransitions", typeof(bool), typeof(DHButton), new PropertyMetadata(true));
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DHButton_Loaded(object sender, RoutedEventArgs e)
		{
			// The handler detaches itself first, so the recompute runs only for the first Loaded
			// event and not on later reloads.
			base.Loaded -= DHButton_Loaded;
			RecomputeState();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Every CheckBox in the template gets a Click handler that feeds its checked state
			// into IsActivated. RecomputeState later pushes IsActivated back into the same
			// CheckBoxes, which keeps both sides in step.
			foreach (DependencyObject visualDescendant in this.SearchVisualTree(typeof(DependencyObject)))
			{
				if (visualDescendant is CheckBox)
				{
					(visualDescendant as CheckBox).Click += TemplateCheckBox_Click;
				}
			}
			// Looked up after the base call so the template's children exist; a part that is
			// missing or is not a Shape leaves the field null.
			BackgroundGradient = (GetTemplateChild("BackgroundGradient") as Shape);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void TemplateCheckBox_Click(object sender, RoutedEventArgs e)
		{
			CheckBox obj = sender as CheckBox;
			if (obj != null)
			{
				// An indeterminate (null) IsChecked is ignored, leaving IsActivated as it was.
				bool? isChecked = obj.IsChecked;
				if (isChecked.HasValue)
				{
					isChecked = obj.IsChecked;
					IsActivated = isChecked.Value;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// Momentary mode: the button counts as activated only between press and release.
			if (!IsToggle)
			{
				// The change is handed to StaticDispatcher.BeginInvoke rather than made directly
				// in the mouse handler, after the base class has handled the press.
				StaticDispatcher.BeginInvoke(delegate
				{
					IsActivated = true;
				});
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (!IsToggle)
			{
				StaticDispatcher.BeginInvoke(delegate
				{
					IsActivated = false;
				});
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnClick()
		{
			base.OnClick();
			// In toggle mode each completed click inverts the state, and the IsActivated callback
			// redraws. The mouse handlers above do nothing in this mode.
			if (IsToggle)
			{
				IsActivated = (!IsActivated);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void RecomputeState()
		{
			// The chosen color is stored first and then pushed into the gradient. Storing it
			// re-enters RecomputeState through its callback, and that nested pass stops because
			// the value no longer changes.
			BackgroundGradientPrimaryColor = ((!IsActivated) ? BackgroundGradientPrimaryColor1 : BackgroundGradientPrimaryColor2);
			ApplyBackgroundGradientPrimaryColor(BackgroundGradientPrimaryColor);
			// Pushes the state into the template's CheckBoxes so a toggle made by click or by
			// Value shows there too.
			foreach (DependencyObject visualDescendant in this.SearchVisualTree(typeof(DependencyObject)))
			{
				if (visualDescendant is CheckBox)
				{
					(visualDescendant as CheckBox).IsChecked = IsActivated;
				}
			}
			base.Content = (IsActivated ? Text2 : Text1);
			// Setting Value here re-enters ValueChangedCallback. Since Value1 maps to inactive and
			// anything else to active, the state is left alone as long as Value1 and Value2
			// differ.
			Value = (IsActivated ? Value2 : Value1);
			// New brushes are built from the chosen colors on every recompute. A Foreground or
			// Background set directly on the control is replaced the next time state is
			// recomputed.
			base.Foreground = new SolidColorBrush((!IsActivated) ? Foreground1 : Foreground2);
			base.Background = new SolidColorBrush((!IsActivated) ? Background1 : Background2);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyBackgroundGradientPrimaryColor(Color color)
		{
			if (BackgroundGradient != null)
			{
				// Only a GradientBrush fill is recolored; a solid or missing fill is left as the
				// template defined it.
				GradientBrush gradientBrush = BackgroundGradient.Fill as GradientBrush;
				if (gradientBrush != null)
				{
					foreach (GradientStop gradientStop in gradientBrush.GradientStops)
					{
						// Each stop keeps its own alpha and takes the RGB of the given color, so
						// the gradient keeps its fade while changing hue. For example, a stop of
						// #80FFFFFF with color #FF102030 becomes #80102030.
						gradientStop.Color = Color.FromArgb(gradientStop.Color.A, color.R, color.G, color.B);
					}
				}
			}
		}

		/// <summary>
		/// Shared by the text, value and color properties: any change recomputes the whole state
		/// rather than patching one visual.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void ConfigurationChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as DHButton).RecomputeState();
		}

		public double Value1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (double)GetValue(Value1Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Value1Property, value);
			}
		}

		public double Value2
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (double)GetValue(Value2Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Value2Property, value);
			}
		}

		public double Value
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (double)GetValue(ValueProperty);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(ValueProperty, value);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DHButton obj = d as DHButton;
			bool isActivated = obj.IsActivated;
			bool flag;
			// Only an exact match with Value1 means inactive; any other number, including one
			// between the two, means active. With Value1 = 0 and Value2 = 1, writing 0.5 activates
			// the button, and the resulting RecomputeState replaces Value with 1.
			if ((double)e.NewValue == obj.Value1)
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
			// IsActivated is written only when it differs, so a Value that already agrees with the
			// state causes no further redraw.
			if (isActivated != flag)
			{
				obj.IsActivated = flag;
			}
		}

		public bool IsToggle
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (bool)GetValue(IsToggleProperty);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IsToggleProperty, value);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void IsToggleChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DHButton obj = (d as DHButton);
			// Switching to momentary mode turns the button off, since in that mode only a press
			// turns it on. RecomputeState then runs even if IsActivated was already false, so the
			// visuals follow the current settings.
			if (!(bool)e.NewValue)
			{
				obj.IsActivated = false;
			}
			obj.RecomputeState();
		}

		public string Text1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetValue(Text1Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Text1Property, value);
			}
		}

		public string Text2
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetValue(Text2Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Text2Property, value);
			}
		}

		public Color Foreground1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (Color)GetValue(Foreground1Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Foreground1Property, value);
			}
		}

		public Color Foreground2
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (Color)GetValue(Foreground2Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Foreground2Property, value);
			}
		}

		public Color Background1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (Color)GetValue(Background1Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Background1Property, value);
			}
		}

		public Color Background2
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (Color)GetValue(Background2Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Background2Property, value);
			}
		}

		public Color BackgroundGradientPrimaryColor
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (Color)GetValue(BackgroundGradientPrimaryColorProperty);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(BackgroundGradientPrimaryColorProperty, value);
			}
		}

		public Color BackgroundGradientPrimaryColor1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (Color)GetValue(BackgroundGradientPrimaryColor1Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(BackgroundGradientPrimaryColor1Property, value);
			}
		}

		public Color BackgroundGradientPrimaryColor2
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (Color)GetValue(BackgroundGradientPrimaryColor2Property);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(BackgroundGradientPrimaryColor2Property, value);
			}
		}

		public bool IsActivated
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (bool)GetValue(IsActivatedProperty);

			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IsActivatedProperty, value);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void IsActivatedChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as DHButton).RecomputeState();
		}

		public string CurrentState
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Returns IsActivated as the text "True" or "False".
				return GetValue(IsActivatedProperty).ToString();
			}
		}

		public bool UseStateTransitions
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (bool)GetValue(UseStateTransitionsProperty);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SetValue(UseStateTransitionsProperty, value);
			}
		}

		/// <summary>
		/// The control accepts resizing and asks to be told of each resize, which arrives through
		/// ControlResized below.
		/// </summary>
		bool IControlSizing.CanResize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}

		bool IControlSizing.NeedsResizeNotification
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
		{
			// Only scaling adjustments change font sizes. A zero old width or height is skipped,
			// which avoids dividing by zero.
			if (isScalingAdjustment && oldSize.Height > 0.0 && oldSize.Width > 0.0)
			{
				// The scale factor is the mean of the width and height ratios. From 100x40 to
				// 150x50 gives (1.5 + 1.25) / 2 = 1.375, so a FontSize of 12 becomes 16.5.
				// Repeated adjustments compound, since each multiplies the current size.
				double num = (newSize.Width / oldSize.Width + newSize.Height / oldSize.Height) / 2.0;
				// Visits this control and its direct visual children only, not deeper descendants.
				// Each one that is a Control has its FontSize scaled.
				foreach (DependencyObject visualChildrenAndSelf in Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(this)).Select(i => VisualTreeHelper.GetChild(this, i)).Prepend(this))
				{
					if (visualChildrenAndSelf is Control)
					{
						(visualChildrenAndSelf as Control).FontSize *= num;
					}
				}
			}
		}
	}
}
