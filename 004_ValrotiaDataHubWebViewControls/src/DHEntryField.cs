/*
 * A WPF text box that shows a bound Value as text formatted by FormatString, and writes text the
 * user types back into Value as an int, a double or a string. Value and FormatString changes go
 * through ObjectValueChanged, which stores the current value and redraws the text only when the
 * box is read-only or not focused, so typing in progress is never overwritten. Edits raise a flag
 * in TextChanged. Submitting by key or losing focus then parses the text, and Escape restores the
 * stored value. ValidationType with the minimum, maximum and pattern properties rebuilds a
 * validator that gates parsing and is attached to any Text binding. Once hosted, the control reads
 * page element parameters and gives the format string parameter help text that suits the kind of
 * value shown.
 */
using Valrotia.Helper;
using DataHubWebView;
using DataHubWebView.Core;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Valrotia.DataHubWebView.Controls
{
  /// <summary>
  /// The constructor sets the control as its own DataContext, so bindings in its template resolve
  /// against its own properties.
  /// </summary>
  public class DHEntryField : TextBox, IControlSizing, IHostAware, IDisposable
  {
    #region Private Fields

    // Timer to implement variance between keystrokes
    private DispatcherTimer m_SteadyTimer;
    /// <summary>
    /// Null for ValidationType NONE or any type CreateValidator does not list; IsValid treats null
    /// as valid. It is rebuilt whenever ValidationType, InputMinimum, InputMaximum or InputPattern
    /// changes.
    /// </summary>
    private BaseValidator m_Validator;
    // Keep track of whether the user has entered something in the text box.  If they
    // have not, we do not need to update the value - bug #35836
    private bool m_UserHasEnteredSomething = false;
    private object m_OldValue = 0;
    /// <summary>
    /// The value last pushed in through Value or FormatString; Escape and an unedited focus loss
    /// redraw from it. Numeric values are kept as double unless FormatString is "@", e.g. int 42 is
    /// stored as 42.0.
    /// </summary>
    private object m_CurrentValue = 0;

    #region IHostAware member variables
    private IApplication m_HostingApplication;
    private IPage m_HostingPage;
    /// <summary>
    /// Set through IHostAware; when not null, SetHostingElement uses it to fetch the three
    /// parameters below.
    /// </summary>
    private IPageElement m_HostingElement;

    // Parameters
    private const string PARAMETER_Value = "Value";
    private const string PARAMETER_FormatString = "FormatString";
    private const string PARAMETER_VerticalAlignment = "VerticalContentAlignment";
    /// <summary>
    /// These stay null until a hosting element supplies them; UpdateText writes help text only to
    /// the format string parameter and skips it when that is null.
    /// </summary>
    private IPageElementParameter m_ValueParameter;
    private IPageElementParameter m_FormatStringParameter;
    private IPageElementParameter m_VerticalAlignmentParameter;

    /// <summary>
    /// Built in SetHostingElement only when both the Value and FormatString parameters exist,
    /// otherwise they stay null; UpdateText picks one of the three by the kind of value being
    /// shown.
    /// </summary>
    private string INFOSTRING_Numeric;
    private string INFOSTRING_DateTime;
    private string INFOSTRING_Text;
    #endregion // IHostAware member variables
    #endregion // Private Fields

    #region Readonly Dependency Properties

    /// <summary>
    /// Kept private, so outside code can read the state through the getter but has no public field
    /// to set it with.
    /// </summary>
    private static readonly DependencyProperty InputValidityCurrentStateProperty =
      DependencyProperty.Register("InputValidityCurrentState", typeof(string), typeof(DHEntryField),
      new PropertyMetadata(null));

    public string InputValidityCurrentState
    {
      get { return (string)GetValue(InputValidityCurrentStateProperty); }
    }

    #endregion // Readonly Dependency Properties

    #region Dependency Properties

    #region UseStateTransitions
    /// <summary>
    /// Determine if state transitions should be used
    /// </summary>
    public static readonly DependencyProperty UseStateTransitionsProperty =
      DependencyProperty.Register("UseStateTransitions", typeof(bool), typeof(DHEntryField),
      new PropertyMetadata(true));

    public bool UseStateTransitions
    {
      get { return (bool)GetValue(UseStateTransitionsProperty); }
      set { SetValue(UseStateTransitionsProperty, value); }
    }
    #endregion // UseStateTransitions

    #region SteadyTime
    /// <summary>
    /// <see cref="SteadyTime"/>
    /// </summary>
    public static readonly DependencyProperty SteadyTimeProperty =
      DependencyProperty.Register("SteadyTime", typeof(double), typeof(DHEntryField),
      new PropertyMetadata(0.5));

    public double SteadyTime
    {
      get { return (double)GetValue(SteadyTimeProperty); }
      set { SetValue(SteadyTimeProperty, value); }
    }
    #endregion

    #region TransitionTime
    /// <summary>
    /// Determine the amount of time the transition to the other state should claim
    /// </summary>
    public static readonly DependencyProperty TransitionTimeProperty =
      DependencyProperty.Register("TransitionTime", typeof(double), typeof(DHEntryField));

    public double TransitionTime
    {
      get { return (double)GetValue(TransitionTimeProperty); }
      set { SetValue(TransitionTimeProperty, value); }
    }
    #endregion // TransitionTime

    #region InvalidColor
    /// <summary>
    /// Determine the color to use when the value is invalid
    /// </summary>
    public static readonly DependencyProperty InvalidColorProperty =
      DependencyProperty.Register("InvalidColor", typeof(Brush), typeof(DHEntryField));

    public Brush InvalidColor
    {
      get { return (Brush)GetValue(InvalidColorProperty); }
      set { SetValue(InvalidColorProperty, value); }
    }
    #endregion

    #region Value
    /// <summary>
    /// Value to edit
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register("Value", typeof(object), typeof(DHEntryField),
      new PropertyMetadata(null, OnValueChanged));

    /// <summary>
    /// Setting it runs OnValueChanged and so ObjectValueChanged; a submit in UpdateUserEnteredText
    /// writes back through here and takes the same path.
    /// </summary>
    public object Value
    {
      get { return GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }
    #endregion // Value

    #region FormatString

    public static readonly DependencyProperty FormatStringProperty =
           DependencyProperty.Register("FormatString", typeof(string),
                          typeof(DHEntryField),
            new PropertyMetadata(FormatString_Changed));

    public string FormatString
    {
      get { return (string)GetValue(FormatStringProperty); }
      set
      {
        SetValue(FormatStringProperty, value);
        // Setting through this wrapper formats twice when the value changes, once in
        // FormatString_Changed and once here; bindings and styles bypass the wrapper and reach
        // only the callback.
        ObjectValueChanged(Value);
      }
    }

    /// <summary>
    /// The metadata gives no default, so FormatString starts as null, which UpdateText handles like
    /// an empty format.
    /// </summary>
    private static void FormatString_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      (sender as DHEntryField).ObjectValueChanged((sender as DHEntryField).Value);
    }

    #endregion

    #region InputMinimum
    /// <summary>
    /// <see cref="InputMinimum"/>
    /// </summary>
    public static readonly DependencyProperty InputMinimumProperty =
      DependencyProperty.Register("InputMinimum", typeof(double), typeof(DHEntryField),
      new PropertyMetadata(0.0, onValidationTypeChanged));

    /// <summary>
    /// For ValidatorType.INT the bound is cast to int, which truncates, e.g. 2.9 becomes 2.
    /// </summary>
    public double InputMinimum
    {
      get { return (double)GetValue(InputMinimumProperty); }
      set { SetValue(InputMinimumProperty, value); }
    }
    #endregion // InputMinimum

    #region InputMaximum
    /// <summary>
    /// <see cref="InputMaximum"/>
    /// </summary>
    public static readonly DependencyProperty InputMaximumProperty =
      DependencyProperty.Register("InputMaximum", typeof(double), typeof(DHEntryField),
      new PropertyMetadata(100.0, onValidationTypeChanged));

    public double InputMaximum
    {
      get { return (double)GetValue(InputMaximumProperty); }
      set { SetValue(InputMaximumProperty, value); }
    }
    #endregion // InputMaximum

    #region InputPattern
    /// <summary>
    /// Expose the validator's pattern attribute
    /// </summary>
    public static readonly DependencyProperty InputPatternProperty =
      DependencyProperty.Register("InputPattern", typeof(string), typeof(DHEntryField),
      new PropertyMetadata(string.Empty, onValidationTypeChanged));

    public string InputPattern
    {
      get { return (string)GetValue(InputPatternProperty); }
      set { SetValue(InputPatternProperty, value); }
    }
    #endregion // InputPattern

    #region ValidationType

    /// <summary>
    /// Determine the type of validator to use
    /// </summary>
    public static readonly DependencyProperty ValidationTypeProperty =
      DependencyProperty.Register("ValidationType", typeof(ValidatorType), typeof(DHEntryField),
      new PropertyMetadata(ValidatorType.NONE, onValidationTypeChanged));

    /// <summary>
    /// The default NONE leaves m_Validator null, so all text passes IsValid.
    /// </summary>
    public ValidatorType ValidationType
    {
      get { return (ValidatorType)GetValue(ValidationTypeProperty); }
      set { SetValue(ValidationTypeProperty, value); }
    }
    #endregion // ValidationType

    #region SubmitType
    /// <summary>
    /// Determine the user interaction that causes the control to submit its value
    /// </summary>
    public static readonly DependencyProperty SubmitTypeProperty =
      DependencyProperty.Register("SubmitType", typeof(SubmitType), typeof(DHEntryField),
      new PropertyMetadata(SubmitType.RETURN, onSubmitTypeChanged));

    /// <summary>
    /// RETURN submits on Enter without Ctrl, and CONTROL_RETURN only on Ctrl+Enter. Any other Enter
    /// inserts a line feed, so a value outside these two never submits by key.
    /// </summary>
    public SubmitType SubmitType
    {
      get { return (SubmitType)GetValue(SubmitTypeProperty); }
      set { SetValue(SubmitTypeProperty, value); }
    }
    #endregion // SubmitType

    #region AcceptsTab
    /// <summary>
    /// Determine if the control accepts the tab key to add a tab character
    /// </summary>
    public static readonly DependencyProperty AcceptsTabProperty =
      DependencyProperty.Register("AcceptsTab", typeof(bool), typeof(DHEntryField),
      new PropertyMetadata(false, onAcceptsTabChanged));

    /// <summary>
    /// Hides TextBox.AcceptsTab with a separate property; TextEntry_KeyDown inserts the tab itself,
    /// and the base property keeps its own value.
    /// </summary>
    public new bool AcceptsTab
    {
      get { return (bool)GetValue(AcceptsTabProperty); }
      set { SetValue(AcceptsTabProperty, value); }
    }
    #endregion // AcceptsTab

    #region AllowUserInput

    public static readonly DependencyProperty AllowUserInputProperty =
      DependencyProperty.Register("AllowUserInput", typeof(bool), typeof(DHEntryField),
      new PropertyMetadata(false, onAllowUserInputChanged));

    /// <summary>
    /// The callback runs only on change, so the default false does not set IsReadOnly on its own;
    /// only a change to false does.
    /// </summary>
    public bool AllowUserInput
    {
      get { return (bool)GetValue(AllowUserInputProperty); }
      set { SetValue(AllowUserInputProperty, value); }
    }

    #endregion

    #endregion // Dependency Properties

    #region Constructors
    public DHEntryField()
    {
      // Makes WPF look up the theme style keyed by this type rather than the TextBox style.
      DefaultStyleKey = typeof(DHEntryField);

      m_SteadyTimer = new DispatcherTimer();
      // The tick handler only stops the timer, and ObjectValueChanged also stops it on each value
      // change.
      m_SteadyTimer.Tick += ReturnToSteady;

      // The handler unsubscribes itself, so it runs for the first Loaded only.
      Loaded += DHEntryField_Loaded;

      DataContext = this;
    }
    #endregion // Constructors

    #region Dependency Property Callbacks

    #region Value

    private void ReturnToSteady(object sender, EventArgs e)
    {
      m_SteadyTimer.Stop();
    }

    private void DHEntryField_Loaded(object sender, RoutedEventArgs e)
    {
      Loaded -= DHEntryField_Loaded;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      KeyDown += new KeyEventHandler(TextEntry_KeyDown);
      LostFocus += new RoutedEventHandler(TextEntry_LostFocus);
      TextChanged += TextEntry_TextChanged;
      // The same handler serves the tunnelling preview pass, so it sees Return and Tab before
      // TextBox does. Setting e.Handled there keeps the bubbling KeyDown from calling it a second
      // time for those keys.
      PreviewKeyDown += new KeyEventHandler(TextEntry_KeyDown);
    }

    /// <summary>
    /// Raises IsHitTestVisible only when input is allowed and never lowers it.
    /// </summary>
    private void UpdateHitTestVisibility()
    {
      if (AllowUserInput)
        IsHitTestVisible = true;
    }


    public static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((DHEntryField)d).ObjectValueChanged(e.NewValue);
    }


    /// <summary>
    /// When validation fails, nothing is written and Value keeps its old content while the typed
    /// text stays shown. With FormatString "@" the text goes back unchanged as a string, so "5"
    /// stays "5".
    /// </summary>
    private void UpdateUserEnteredText()
    {
      if (IsValid())
      {
        /// Bug 53200: don't try and strip invalid characters if the FormatString
        /// is set to the at-sign. Else, the slash and/or comma get stripped off.
        if (this.FormatString != null && this.FormatString.Equals("@"))
        {
          Value = Text;
          return;
        }

        // try int conversion - need to do this due to the logic for the default format string.
        int intValue;
        // Order matters: "5" becomes int 5 and "5.5" becomes double 5.5. Both parses use the
        // invariant culture, matching the displayed text.
        bool isInt = int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue);
        // Integer style rejects separators and decimals, so "1,234" and "5.5" fall through to the
        // double parse.
        if (isInt) { Value = intValue; return; }

        // try float/double conversion
        double doubleValue;
        // AllowThousands lets "1,234.5" parse to 1234.5; text that neither parse accepts, e.g.
        // "abc", is stored as a string.
        bool isDouble = double.TryParse(Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleValue);
        if (isDouble) { Value = doubleValue; return; }

        // no float or int conversion - just pass the string back to value
        Value = Text;
      }
    }

    /// <summary>
    /// Chooses a formatting route by value type and FormatString, then picks help text for the
    /// format parameter. Any exception from either step is caught at the end and the text falls
    /// back to the value's invariant form.
    /// </summary>
    private void UpdateText(object value)
    {
      try
      {
        // Null and whitespace-only strings both show as an empty box before any format is tried.
        if (value == null || (value is string && value.ToString().Trim() == string.Empty))
        {
          Text = string.Empty;
        }
        else if (string.IsNullOrEmpty(FormatString))
        {
          // default to invariant culture just in case
          Text = value.ToStringCultureInvariant();
        }
        else if (FormatString == "@")
        {
          // Plain ToString uses the current culture, unlike the invariant defaults of the other
          // routes.
          Text = value.ToString();
        }
        else if (value is DateTime)
        {
          Text = ((DateTime)value).ToString(FormatString);
        }
        else
        {
          double number;
          DateTime dateTime;
          // double.ToString is called through reflection, so a bad format arrives wrapped in
          // TargetInvocationException, which the catch unwraps.
          if (value.IsFloat())
          {
            try
            {
              number = Convert.ToDouble(value);
              var minfo = number.GetType().GetMethod("ToString", new Type[] { typeof(string), typeof(IFormatProvider) });
              Text = (string)minfo.Invoke(number, new object[] { FormatString, CultureInfo.InvariantCulture.NumberFormat });
            }
            catch (TargetInvocationException tiex)
            {
              // A format the double rejects is retried on the value as a long; Convert.ToInt64
              // rounds to the nearest integer and to even on a tie, e.g. 2.5 gives 2.
              if (tiex.InnerException is FormatException)
              {
                //the formatstring doesn't seem to have supported by the float - let's try an int
                long lnum = Convert.ToInt64(value);
                var minfo = lnum.GetType().GetMethod("ToString", new Type[] { typeof(string), typeof(IFormatProvider) });
                Text = (string)minfo.Invoke(lnum, new object[] { FormatString, CultureInfo.InvariantCulture.NumberFormat });
              }
              else
              {
                // Any other inner exception reaches the outer catch, which shows the invariant
                // text.
                throw tiex;
              }
            }
          }
          else if (DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeLocal, out dateTime))
          {
            Text = dateTime.ToString(FormatString);
          }
          else if (value is string)
            Text = string.Format(FormatString, value);
          else
          {
            // Other types are formatted through any public ToString(string) they declare, found by
            // reflection.
            var minfo = value.GetType().GetMethod("ToString", new Type[] { typeof(string) });
            if (minfo != null)
              Text = (string)minfo.Invoke(value, new object[] { FormatString });
            else
              Text = value.ToStringCultureInvariant(); // unknown type. really it should not happen but let's put a default string
          }
        }

        // Follows the same order as the formatting routes, so a string whose text parses as a date
        // gets the date help and not the text help. It also runs when FormatString is empty or
        // "@".
        string informationString = INFOSTRING_Numeric;
        if (value is DateTime)
        {
          informationString = INFOSTRING_DateTime;
        }
        else if (value.IsFloat())
        {
          informationString = INFOSTRING_Numeric;
        }
        else if (DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeLocal, out DateTime parsedDateTime))
        {
          informationString = INFOSTRING_DateTime;
        }
        else if (value is string)
        {
          informationString = INFOSTRING_Text;
        }
        else
        {
          informationString = INFOSTRING_Numeric;
        }
        // Runs only once a hosting element has supplied the parameter.
        if (m_FormatStringParameter != null)
        {
          //ceilingVisible: always visible
          //tooltipVisible: read only, thus no tooltip
          //can Be accented: yes (if string should be shown at fast prefilling) 
          m_FormatStringParameter.SetInformationString(informationString, false, true, true);
        }
      }
      catch
      {
        //updates the text with string itself
        Text = value.ToStringCultureInvariant();
      }
    }

    #endregion

    #region InputMinimum / InputMaximum / Pattern

    /// <summary>
    /// Called from the shared callback of ValidationType, InputMinimum, InputMaximum and
    /// InputPattern, so each change replaces the validator.
    /// </summary>
    private void CreateValidator()
    {
      switch (this.ValidationType)
      {
        case ValidatorType.DOUBLE:
          m_Validator = new global::DataHubWebView.Core.DoubleValidator(InputMinimum, InputMaximum);
          break;
        case ValidatorType.INT:
          // Truncating casts, e.g. minimum 0.5 and maximum 99.9 give the range 0 to 99.
          m_Validator = new IntegerValidator((int)InputMinimum, (int)InputMaximum);
          break;
        case ValidatorType.PATTERN:
          m_Validator = new global::DataHubWebView.Core.StringValidator(InputPattern);
          break;
        default:
          m_Validator = null;
          break;
      }

      // When Text has no binding, the validator is used only by IsValid on submit or focus loss.
      Binding binding = BindingOperations.GetBinding(this, TextProperty);
      if (binding != null)
      {
        // Clearing removes every rule on the binding, including any added elsewhere, before the
        // new one goes in.
        binding.ValidationRules.Clear();
        if (m_Validator != null)
        {
          // Makes the rule also run when the source pushes a value into Text, not only when Text
          // is written back.
          m_Validator.ValidatesOnTargetUpdated = true;
          binding.ValidationRules.Add(m_Validator);
        }
        // Pushes the current text through the new rules at once, so the validation state matches
        // the new settings.
        this.GetBindingExpression(TextProperty).UpdateSource();
      }
    }

    private bool IsValid()
    {
      // Validate is called with a null culture, so the rule receives no culture information.
      return !(m_Validator is BaseValidator) || m_Validator.Validate(Text, null).IsValid;
    }

    #endregion // InputMin/Max/Pattern

    #region FormatString

    /// <summary>
    /// Keeps both fields in step with the converted double.
    /// </summary>
    private void NumericValueChanged(double value)
    {
      m_CurrentValue = value;
      m_OldValue = value;
    }


    /// <summary>
    /// Reached from the Value callback, the FormatString callback and setter. Redrawing the text is
    /// skipped while the user is editing with focus.
    /// </summary>
    private void ObjectValueChanged(object value)
    {
      m_SteadyTimer.Stop();
      m_CurrentValue = value;
      // With "@" the value keeps its original type, so UpdateText shows its plain ToString, and
      // the text is written back unparsed.
      if (FormatString == null || !FormatString.Equals("@"))
      {
        if (value.IsNumeric())
        {
          NumericValueChanged(Convert.ToDouble(value, CultureInfo.InvariantCulture.NumberFormat));
        }
      }

      // Only update the text if the control is readonly (otherwise the entered users entered data is erased)
      if (IsReadOnly || FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this)) != this)
      {
        UpdateText(m_CurrentValue);
      }
    }

    /// <summary>
    /// The flag is set only for changes made while the box has focus and is editable; redraws while
    /// unfocused do not set it.
    /// </summary>
    private void TextEntry_TextChanged(object sender, RoutedEventArgs e)
    {
      if (!IsReadOnly && FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this)) == this)
      {
        m_UserHasEnteredSomething = true;
      }
    }

    private void TextEntry_LostFocus(object sender, RoutedEventArgs e)
    {
      // The flag is cleared here, so only the loss of focus that follows an edit parses the
      // text.
      if (m_UserHasEnteredSomething)
      {
        m_UserHasEnteredSomething = false;
        // If the user has pressed Enter, the value will automatically have been updated.
        // However, if they have not (i.e. they have clicked on something else without doing that)
        // then the value is no longer the same as the text in the box
        UpdateUserEnteredText();
      }
      else
      {
        //throw away the old value and show the current value
        UpdateText(m_CurrentValue);
      }
    }

    private void TextEntry_KeyDown(object sender, KeyEventArgs e)
    {
      // E.g. with RETURN, Ctrl+Enter yields false and inserts a line feed; with CONTROL_RETURN,
      // plain Enter yields false likewise.
      bool submitFlag =
          ((SubmitType == SubmitType.RETURN) && ((Keyboard.Modifiers & ModifierKeys.Control) == 0))
          ||
          ((SubmitType == SubmitType.CONTROL_RETURN) && ((Keyboard.Modifiers & ModifierKeys.Control) != 0));

      //Checking preview key first
      if (e.Key == Key.Tab && (AcceptsTab))
      {
        // Insert a tab
        SelectedText = "\t";
        e.Handled = true;
      }
      else if ((e.Key == Key.Return) && (!submitFlag))
      {
        // Insert a LF, avoiding the text control's default behaviour of inserting a CRLF.
        SelectedText = "\n";
        e.Handled = true;
      }
      else if ((e.Key == Key.Return) && (submitFlag))           // Value requested by way of submit.
      {
        // Clearing the flag first means the focus loss that follows does not parse the same text
        // again.
        m_UserHasEnteredSomething = false;
        UpdateUserEnteredText();
        // Selecting everything after a submit lets the next typing replace the whole entry.
        this.SelectAll();
        e.Handled = true;
      }
      else if (e.Key == Key.Escape)
      {
        m_UserHasEnteredSomething = false;
        // Discards the edit by redrawing from the stored value.
        UpdateText(m_CurrentValue);
        e.Handled = true;
      }
    }
    #endregion // FormatString

    #region ValidationType

    /// <summary>
    /// Shared by the four validation properties, and each one rebuilds the validator from the
    /// current values of all four.
    /// </summary>
    private static void onValidationTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      (obj as DHEntryField).CreateValidator();
    }

    #endregion // ValidationType

    #region SubmitType

    private static void onSubmitTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {

    }

    #endregion // SubmitType

    #region AcceptsTab

    private static void onAcceptsTabChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {

    }

    #endregion // AcceptsTab

    #region AllowUserInput

    /// <summary>
    /// Setting it to false forces IsReadOnly true; setting it back to true leaves IsReadOnly as it
    /// is and only makes the control hit-test visible.
    /// </summary>
    private static void onAllowUserInputChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      var cntl = obj as DHEntryField;
      if (cntl != null)
      {
        if (cntl.AllowUserInput == false)
          cntl.IsReadOnly = true;
        cntl.UpdateHitTestVisibility();
      }
    }
    #endregion // AllowUserInput

    #endregion // Property Callbacks

    #region Interface Implementations

    #region IControlSizing
    /// <summary>
    /// Reports to the host that the control can be resized and wants to be told of size changes.
    /// </summary>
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
    }
    #endregion // IControlSizing

    #region IDisposable
    public void Dispose()
    {
    }
    #endregion // IDisposable

    #region Hosting

    void IHostAware.SetHostingApplication(IApplication hostingApplication)
    {
      m_HostingApplication = hostingApplication;
    }

    void IHostAware.SetHostingPage(IPage hostingPage)
    {
      m_HostingPage = hostingPage;
    }

    /// <summary>
    /// Fetches the parameters through the element, passing this control, and builds the help texts
    /// used later by UpdateText.
    /// </summary>
    void IHostAware.SetHostingElement(IPageElement hostingElement)
    {
      m_HostingElement = hostingElement;

      if (m_HostingElement != null)
      {
        m_ValueParameter = hostingElement.GetParameter(this, PARAMETER_Value);
        m_FormatStringParameter = hostingElement.GetParameter(this, PARAMETER_FormatString);
        m_VerticalAlignmentParameter = hostingElement.GetParameter(this, PARAMETER_VerticalAlignment);

        // Both parameters are needed, since the help text quotes the Value parameter's label and
        // is shown on the FormatString parameter.
        if ((m_ValueParameter != null) && (m_FormatStringParameter != null))
        {
          // Sample inputs for the help text; each example pairs a format string with the output of
          // applying it to these values, computed here in the current culture.
          double pi = 0.1234;
          double someNumber = 5678;
          DateTime date1 = DateTime.Parse("December 14, 1989 14:57", CultureInfo.InvariantCulture);
          DateTime date2 = DateTime.Parse("April 29, 1993 15:04", CultureInfo.InvariantCulture);
          string exampleString = "Down";

          // The Value parameter's label fills {0}, so the help names the input the user is
          // formatting.
          INFOSTRING_Numeric =
              string.Format(
                  "Format Strings depend on the value being formatted."
                  + "\n\n" + "The current Input Value requires a standard or custom numeric format string."
                  + "\n\n" + "Standard numeric format strings are used to format common numeric types"
                  + "\n" + "e.g. for {0} of {1}:"
                  + "\n\t• {2} => {3}"
                  + "\n\t• {4} => {5}"
                  + "\n\n" + "Custom numeric format strings consist of one or more custom numeric specifiers"
                  + "\n" + "e.g. for {0} of {6}:"
                  + "\n\t• {7} => {8}"
                  + "\n\t• {9} => {10}"
                  + "\n\n" + "Two- and three-part custom numeric format strings are also valid. Use semi-colons to delimit the parts."
                  + "\n\t• Use a two-part format to differentiate between positive and negative values."
                  + "\n\t• Use a three-part format to differentiate positive, negative and zero values."
              , m_ValueParameter.Label, pi, "E2", pi.ToString("E2"), "P2", pi.ToString("P2"), someNumber, "#,##0.00", someNumber.ToString("#,##0.00"), "There are 0 data points", someNumber.ToString("There are 0 data points"));
          INFOSTRING_DateTime =
              string.Format(
                  "Format Strings depend on the value being formatted."
                  + "\n\n" + "The current Input Value requires a standard or custom date and time format string."
                  + "\n\n" + "Standard date and time format strings use a single format specifier"
                  + "\n" + "e.g. for {0} of {1}:"
                  + "\n\t• {2} => {3}"
                  + "\n\t• {4} => {5}"
                  + "\n\t• {6} => {7}"
                  + "\n\n" + "Custom date and time format strings contain more than one character"
                  + "\n" + "e.g. for {0} of {8}:"
                  + "\n\t• {9} => {10}"
                  + "\n\t• {11} => {12}"
                  + "\n\t• {13} => {14}"
              , m_ValueParameter.Label, date1.ToString("MMMM d, yyyy HH:mm tt"), "d", date1.ToString("d"), "D", date1.ToString("D"), "f", date1.ToString("f"), date2.ToString("MMMM d, yyyy HH:mm tt"), "yy-MM-dd", date2.ToString("yy-MM-dd"), "dddd MMMM d, yyyy", date2.ToString("dddd MMMM d, yyyy"), "yyyy-MM-dd hh:mm tt", date2.ToString("yyyy-MM-dd hh:mm tt"));
          // The doubled braces in '{{0}}' make string.Format emit a literal {0} placeholder in the
          // help text.
          INFOSTRING_Text =
            string.Format(
                "Format Strings depend on the value being formatted."
                + "\n\n" + "The current Input Value requires a composite format string, which consists of text intermixed with the '{{0}}' placeholder representing the {0}, e.g. for {0} of '{1}':"
                + "\n\t• {2} => {3}"
                + "\n\t• {4} => {5}"
            , m_ValueParameter.Label, exampleString, "Trend is {0}", string.Format("Trend is {0}", exampleString), "{0} two flights of stairs", string.Format("{0} two flights of stairs", exampleString));
        }
      }
    }

    #endregion // Hosting

    #endregion // Interface Implementations
  }
}
