/*
 * Implements a radio button whose checked state comes from comparing a bindable InputValue with
 * its own OutputValue, and which writes OutputValue into InputValue when the user checks it. Both
 * values pass through GetDataHubCompatibleValue, and a change to either property reruns
 * RecomputeCheckState, which in design mode also warns when buttons sharing a ControlId disagree
 * on binding. The host supplies the application, page and element through the IHostAware setters.
 * Until those references are set, the binding check and the group uncheck do nothing. After
 * initialization, a checked button unchecks every other button on the page that has the same
 * ControlId.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using Valrotia.Helper;
using Valrotia.DataHubWebView;
using System.Windows.Threading;
using System.Windows.Browser;
using System.Globalization;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHRadioButton : RadioButton , IHostAware , IControlInitialization , IControlSizing , IDisposable
    {
        public DHRadioButton()
        {
            DefaultStyleKey = typeof(DHRadioButton);
            Loaded += DHRadioButton_Loaded;
        }

        #region Dependency Properties

        // Using a DependencyProperty as the backing store for OnCheckedScript.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OnCheckedScriptProperty = DependencyProperty.Register("OnCheckedScript", typeof(string), typeof(DHRadioButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// A change refreshes the cached normalized output and then re-evaluates whether this
        /// button is checked.
        /// </summary>
        public static readonly DependencyProperty OutputValueProperty = DependencyProperty.Register("OutputValue", typeof(object), typeof(DHRadioButton),
            new PropertyMetadata(null, new PropertyChangedCallback(OutputValuePropertyChanged)));

        // This is stored OUTSIDE of the DependencyProperty because it is INTERNAL ONLY, and so that it does not bind
        private Object _DataHubCompatibleOutput;
        /// <summary>
        /// Cached from OutputValue on every change so the comparison and the Unchecked handler need
        /// not convert again; _OutputAsDouble is meaningful only while _OutputIsNumber is true.
        /// </summary>
        private Boolean _OutputIsNumber;
        private Double _OutputAsDouble;

        public string OnCheckedScript
        {
            get { return (string)GetValue(OnCheckedScriptProperty); }
            set { SetValue(OnCheckedScriptProperty, value); }
        }

        public object OutputValue
        {
            get { return (object)GetValue(OutputValueProperty); }
            set { SetValue(OutputValueProperty, value); }
        }

        private static void OutputValuePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var dhRadioButton = sender as DHRadioButton;
            // The normalized output and the numeric cache must be set before RecomputeCheckState
            // runs, because it compares against them.
            dhRadioButton._DataHubCompatibleOutput = dhRadioButton.GetDataHubCompatibleValue(e.NewValue);
            dhRadioButton._OutputIsNumber = e.NewValue.IsNumeric();
            if (dhRadioButton._OutputIsNumber)
                dhRadioButton._OutputAsDouble = Convert.ToDouble(dhRadioButton._DataHubCompatibleOutput, NumberFormatInfo.InvariantInfo);
            dhRadioButton.RecomputeCheckState();
        }

        private const string PARAMETER_InputValue = "InputValue";
        /// <summary>
        /// Any change re-evaluates the checked state against the current OutputValue.
        /// </summary>
        public static readonly DependencyProperty InputValueProperty = DependencyProperty.Register(
            PARAMETER_InputValue, typeof(object), typeof(DHRadioButton),
            new PropertyMetadata(null, new PropertyChangedCallback(InputValuePropertyChanged)));
        public object InputValue
        {
            get { return (object)GetValue(InputValueProperty); }
            set { SetValue(InputValueProperty, value); }
        }
        private static void InputValuePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var dhRadioButton = sender as DHRadioButton;
            dhRadioButton.RecomputeCheckState();
        }

        #endregion

        #region Constructor, Removal and Loading methods

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void DHRadioButton_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached only after loading, so an IsChecked set by
            // RecomputeCheckState before load does not write InputValue back. The Loaded handler
            // then detaches itself so a later Loaded does not subscribe twice.
            this.Checked += DHRadioButton_Checked;
            this.Unchecked += DHRadioButton_Unchecked;
            Loaded -= DHRadioButton_Loaded;
        }

        #endregion

        #region Checking

        /// <summary>
        /// Convert the value to a datahub-compliant value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected object GetDataHubCompatibleValue(object value)
        {
            if (value == null)
                return null;

            // Floating values are tested first so they keep their fraction. Integers are narrowed
            // to Int32, and Convert.ToInt32 throws OverflowException for values outside that
            // range.
            if (value.IsFloat())
                return Convert.ToDouble(value, NumberFormatInfo.InvariantInfo);
            if (value.IsInteger())
                return Convert.ToInt32(value);

            if (value is String)
                return (String)value;

            // Booleans become 1 or 0, so an OutputValue of true matches an int InputValue of 1 by
            // plain Equals.
            if (value is Boolean)
                return ((Boolean)value) ? 1 : 0;

            // Every other type is compared by its string form.
            return value.ToString();
        }

        private void DHRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Writing InputValue raises InputValuePropertyChanged, which reruns
            // RecomputeCheckState and confirms the checked state.
            InputValue = GetDataHubCompatibleValue(OutputValue);
        }

        private void DHRadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Runs only when there is no InputValue parameter or it has no binding; a bound
            // InputValue is left untouched. The value written is 1 when the output is numeric zero
            // and 0 otherwise, e.g. an output of 5 gives 0 and an output of 0 gives 1.
            if ( m_InputValueParameter == null || this.m_InputValueParameter.BindingType == BindingType.None )
                InputValue = ( _OutputIsNumber && _OutputAsDouble == 0 ) ? 1 : 0;
        }

        protected void RecomputeCheckState()
        {
            // Any exception from normalization or conversion is swallowed and leaves IsChecked
            // unchanged. The binding check below still runs.
            try
            {
                var newValue = GetDataHubCompatibleValue(InputValue);
                // A null input always means unchecked. Boxed Equals is type-sensitive, so a double
                // 1.0 does not equal an int 1. A numeric input that fails Equals is therefore
                // compared again as a double against _OutputAsDouble.
                if (InputValue == null)
                  this.IsChecked = false;
                else if (newValue.Equals(_DataHubCompatibleOutput))
                    // First check against Strings
                    this.IsChecked = true;
                else if (newValue.IsNumeric())
                {
                    // Then check if numeric -- either value may be int,double or float
                    if (_OutputIsNumber && Convert.ToDouble(newValue, NumberFormatInfo.InvariantInfo) == _OutputAsDouble)
                        this.IsChecked = true;
                    else
                        this.IsChecked = false;
                }
                else
                    this.IsChecked = false;
            }
            catch
            {
            }

            CheckInputValueBindingConsistency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckInputValueBindingConsistency()
        {
            // Runs only in the design editor, and only once the application, page, element and
            // InputValue parameter have all been supplied.
            if (this.m_HostingApplication != null && this.m_HostingApplication.EditorMode == EditorModes.Design && this.m_HostingPage != null && this.m_HostingElement != null && this.m_InputValueParameter != null )
            {
                // True when any other element with this element's ControlId has a binding on the
                // parameter of the same name. This element itself is excluded by reference.
                bool hasSiblings = this.m_HostingPage.GetElementsWithControlId(this.m_HostingElement.ControlId, true).Where(e => (this.m_HostingElement != e)).Any(e => (e.GetParameter(this.m_InputValueParameter.ParameterName).BindingType != BindingType.None));
                // Either mismatch sets a warning on this button's parameter, and a consistent
                // group clears it by passing null.
                if ( this.m_InputValueParameter.BindingType == BindingType.None && hasSiblings )
                    this.m_InputValueParameter.SetInformationString(string.Format(
                        "At least one other button in this group uses a binding for its {0} property, but this button does not. All buttons in the same logical group should use the same binding.",
                        this.m_InputValueParameter.Label),true,true,true);
                else if ( this.m_InputValueParameter.BindingType != BindingType.None && !hasSiblings )
                    this.m_InputValueParameter.SetInformationString(string.Format(
                        "This button uses a binding for its {0} property, but none of the other buttons in this group use the same binding. All buttons in the same logical group should use the same binding.",
                        this.m_InputValueParameter.Label),true,true,true);
                else
                    this.m_InputValueParameter.SetInformationString(null, false, false, false);
            }
        }

        private void CheckGroupCheckStateConsistency()
        {
            RecomputeCheckState();

            // A null IsChecked counts as unchecked.
            if (this.IsChecked ?? false)
                UncheckAllOtherButtonsInGroup();
        }

        #endregion

        #region Mutuality

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UncheckAllOtherButtonsInGroup()
        {
            if (this.m_HostingPage != null && this.m_HostingElement != null)
            {
                var elements = this.m_HostingPage.GetElementsWithControlId(this.m_HostingElement.ControlId, true)
                  .Where(e => (this.m_HostingElement != e));

                foreach (var element in elements)
                {
                    // Both a ToggleButton and a DHRadioButton must be found in the sibling's
                    // visual tree. The sibling's Unchecked handler is then called directly, so its
                    // fallback InputValue is also written when it has no binding.
                    var toggleButton = (element as FrameworkElement).FindVisualChild<FrameworkElement>(typeof(ToggleButton), null) as ToggleButton;
                    var radioButton = (element as FrameworkElement).FindVisualChild<FrameworkElement>(typeof(DHRadioButton), null) as DHRadioButton;
                    if (toggleButton != null)
                    {
                        if (radioButton != null)
                        {
                            toggleButton.IsChecked = false;
                            radioButton.DHRadioButton_Unchecked(this, new RoutedEventArgs());
                        }
                    }
                }
            }
        }

        #endregion

        #region IHostAware

        private IApplication m_HostingApplication = null;
        private IPage m_HostingPage = null;
        private IPageElement m_HostingElement = null;
        private IPageElementParameter m_InputValueParameter = null;

        private const string PARAMETER_IsChecked = "IsChecked";
        private IPageElementParameter m_IsCheckedParameter = null;

        public void SetHostingApplication(IApplication hostingApplication)
        {
            m_HostingApplication = hostingApplication;
        }

        public void SetHostingPage(IPage hostingPage)
        {
            m_HostingPage = hostingPage;
        }

        public void SetHostingElement(IPageElement hostingElement)
        {
            m_HostingElement = hostingElement;

            if (m_HostingElement != null)
            {
                // Both parameters are looked up once per hosting element and reused by the binding
                // check and the Unchecked handler.
                m_IsCheckedParameter = hostingElement.GetParameter(this, PARAMETER_IsChecked);
                m_InputValueParameter = hostingElement.GetParameter(this, PARAMETER_InputValue);
            }
        }

		#endregion

		#region IControlInitialization

		private string m_InitializationString;
		/// <summary>
		/// The value is only stored and returned.
		/// </summary>
		string IControlInitialization.InitializationString
		{
			get
			{
				return m_InitializationString;
			}
			set
			{
				m_InitializationString = value;
			}
		}

		/// <summary>
		/// Initialization may run repeatedly, because InitializationComplete recomputes everything
		/// from the current values on each call.
		/// </summary>
		bool IControlInitialization.CanInitializeMoreThanOnce
		{
			get { return true; }
		}

		void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
		{
            // Derives the checked state from InputValue and, if checked, makes this the only
            // checked button in its ControlId group.
            CheckGroupCheckStateConsistency();
		}

		#endregion

		#region IControlSizing

		bool IControlSizing.CanResize
		{
			get { return true; }
		}

		bool IControlSizing.NeedsResizeNotification
		{
			get { return true; }
		}

		void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
		{
			// Averages the width and height ratios, e.g. 100x50 resized to 150x50 gives (1.5 + 1)
			// / 2 = 1.25. The factor is computed before the guard but used only when both old
			// dimensions are positive.
			var scaleFactor = (((newSize.Width / oldSize.Width) + (newSize.Height / oldSize.Height)) / 2);

			// Scales the font of this control and of its direct visual children that are Controls;
			// deeper descendants are not visited.
			if (isScalingAdjustment && oldSize.Width > 0 && oldSize.Height > 0)
				foreach (var child in Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(this)).Select(i => VisualTreeHelper.GetChild(this, i)).Prepend(this))
					if (child is Control)
						(child as Control).FontSize *= scaleFactor;
		}

		#endregion

		#region IDisposable Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Hands this control to ScriptHelper.DropObject.
			ScriptHelper.DropObject(this);
		}

		#endregion
	}
}
