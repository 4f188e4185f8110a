/*
 * Edits a parameter's point binding for a data-hub property editor, where the text either names a
 * data point from an autocomplete list or, when it starts with "=", is a script expression.
 * Template parts are looked up in OnApplyTemplate, and SetControlTextAndVisibility fills them from
 * Parameter whenever the parameter, its BindingType or the read-only flag changes. Typing raises
 * TextChanged, which resizes the script button row and runs CheckSyntax; a valid script is also
 * executed through the same shared m_SyntaxCheckScriptExpression. The text is committed back to
 * Parameter by UpdateBindingExpression on Enter, Apply, closing the dropdown, changing the
 * attribute, or focus leaving the editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Valrotia.Helper;
using Valrotia.DataHubWebView.PropertyEditors;
using Valrotia.DataHubWebView.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using GardeBex;

namespace Valrotia.DataHubWebView
{
    // Inside the namespace, so DataHubAPI is the WebView API and not the namespace Valrotia.DataHubAPI.
    using Valrotia.DHSilverlightAPI;

    /// <summary>
    /// Property editor for the "PointBindingExpression" editor type; it writes
    /// Parameter.PointBindingExpression and Parameter.DataPointAttribute itself and does not expose
    /// a value control.
    /// </summary>
    [PropertyEditorType("PointBindingExpression")]
    public class PointBindingExpressionPropertyEditor : PropertyEditor, IPropertyEditorParameterAwareness, IDisposable
    {
        #region Parameter
        public Parameter Parameter
        {
            get { return (Parameter)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(Parameter), typeof(PointBindingExpressionPropertyEditor),
            new PropertyMetadata(null, new PropertyChangedCallback(Parameter_Changed)));

        /// <summary>
        /// Each time a new Parameter is assigned, the editor subscribes to that parameter's
        /// BindingType changes and then refreshes the controls, so enablement follows the new
        /// parameter straight away.
        /// </summary>
        static void Parameter_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PropertyEditorHelper.RegisterForNotification("BindingType", (sender as PointBindingExpressionPropertyEditor).Parameter, BindingType_Changed);
            (sender as PointBindingExpressionPropertyEditor).SetControlTextAndVisibility();
        }

        /// <summary>
        /// The sender here is the Parameter, not the editor, so the editor is found again through
        /// PropertyEditorHelper by its purpose; if no such editor is registered, nothing happens.
        /// </summary>
        static void BindingType_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointBindingExpressionPropertyEditor scriptEditor =
                PropertyEditorHelper.GetPropertyEditor(sender as Parameter, PropertyEditorPurposes.PointBindingExpression) as PointBindingExpressionPropertyEditor;

            if (scriptEditor != null)
                scriptEditor.SetControlTextAndVisibility();
        }
        #endregion Parameter

        #region IPropertyEditorParameterAwareness Members

        /// <summary>
        /// Returns false to the property-editor framework, since this editor commits its text to
        /// Parameter itself in UpdateBindingExpression rather than through a value binding.
        /// </summary>
        bool IPropertyEditorParameterAwareness.BindNormally
        {
            get { return false; }
        }

        #endregion

        #region Member variables

        AutoCompleteBox BindingExpressionAutoCompleteBox;
        ComboBox PointAttributeComboBox;
        Button PointPickerButton;
        /// <summary>
        /// The inner TextBox of the autocomplete box; it is found only in the Loaded handler, so it
        /// stays null before then and CheckSyntax checks it before recolouring text.
        /// </summary>
        TextBox m_AutoCompleteTextBox;
        RowDefinition PointBindingExpressionButtonRowDefinition;
        Image SyntaxResultImage;
        Button ExecuteNowButton;
        TextBlock ScriptResultMessageTextBlock;
        Button RevertButton;
        Button ApplyButton;

        bool m_IsReadOnly = false;
        /// <summary>
        /// One script object serves both syntax checking and execution; it is recreated in
        /// CreateSyntaxCheckScriptExpression and released in Dispose.
        /// </summary>
        ScriptExpression m_SyntaxCheckScriptExpression;
        SolidColorBrush m_DefaultTextBrush, m_ErrorTextBrush;
        /// <summary>
        /// Holds the point most recently taken from the autocomplete selection in
        /// UpdateBindingExpression.
        /// </summary>
        DataHubPoint m_Point;
        #endregion Member variables

        #region Overrides

        /// <summary>
        /// Finds every template part and wires its events before FireBindingRequested and the
        /// script creation run. The default brush is read from the autocomplete box's Foreground so
        /// that CheckSyntax can switch between it and red.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            LostFocus += PropertyEditor_LostFocus;

            BindingExpressionAutoCompleteBox = GetTemplateChild("BindingExpressionAutoCompleteBox") as AutoCompleteBox;

            BindingExpressionAutoCompleteBox.IsEnabled = !m_IsReadOnly;
            BindingExpressionAutoCompleteBox.KeyUp += BindingExpressionAutoCompleteBox_KeyUp;
            BindingExpressionAutoCompleteBox.TextChanged += BindingExpressionAutoCompleteBox_TextChanged;
            BindingExpressionAutoCompleteBox.DropDownClosed += BindingExpressionAutoCompleteBox_DropDownClosed;
            BindingExpressionAutoCompleteBox.Populating += BindingExpressionAutoCompleteBox_Populating;

            PointAttributeComboBox = GetTemplateChild("PointAttributeComboBox") as ComboBox;

            PointAttributeComboBox.SelectionChanged += PointAttributeComboBox_SelectionChanged;

            PointPickerButton = GetTemplateChild("PointPickerButton") as Button;

            PointPickerButton.IsEnabled = !m_IsReadOnly;

            PointPickerButton.Click += PointPickerButton_Click;

            PointBindingExpressionButtonRowDefinition = GetTemplateChild("PointBindingExpressionButtonRowDefinition") as RowDefinition;
            SyntaxResultImage = GetTemplateChild("SyntaxResultImage") as Image;
            ScriptResultMessageTextBlock = GetTemplateChild("ScriptResultMessageTextBlock") as TextBlock;
            ExecuteNowButton = GetTemplateChild("ExecuteNowButton") as Button;

            ExecuteNowButton.Content = new Image { Source = ImageHelper.CreateBitmapImage(ExecuteNowButton, ScriptEditorHelper.GetIconUri("RunScript")) };
            ExecuteNowButton.SetValue(ToolTipService.ToolTipProperty, ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_ExecuteNow"));

            ExecuteNowButton.Click += ExecuteNowButton_Click;

            // The execute and apply buttons start hidden; they sit in the button row that
            // TextChanged opens only for "=" text.
            ExecuteNowButton.Visibility = Visibility.Collapsed;

            RevertButton = GetTemplateChild("RevertButton") as Button;

            RevertButton.Content = new Image { Source = ImageHelper.CreateBitmapImage(RevertButton, ScriptEditorHelper.GetIconUri("Revert")) };
            RevertButton.SetValue(ToolTipService.ToolTipProperty, ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_Revert"));

            RevertButton.Click += RevertButton_Click;

            ApplyButton = GetTemplateChild("ApplyButton") as Button;

            ApplyButton.Click += ApplyButton_Click;

            ApplyButton.Visibility = Visibility.Collapsed;

            FireBindingRequested(this);

            CreateSyntaxCheckScriptExpression();

            m_DefaultTextBrush = BindingExpressionAutoCompleteBox.Foreground as SolidColorBrush;
            m_ErrorTextBrush = new SolidColorBrush(Colors.Red);
        }

        /// <summary>
        /// Runs after the visual tree exists, which is the earliest point at which the autocomplete
        /// box's inner TextBox (named "Text") can be found; the syntax check then colours the
        /// initial text.
        /// </summary>
        private void PointBindingExpressionPropertyEditor_Loaded(object sender, RoutedEventArgs e)
        {
            m_AutoCompleteTextBox = BindingExpressionAutoCompleteBox.FindVisualChild<AutoCompleteBox>(typeof(TextBox), "Text") as TextBox;

            SetInitialFocus();
            CheckSyntax();
        }
        /// <summary>
        /// Cancels filling the dropdown when more than 500 points contain the typed text; for
        /// example typing "T" with 600 names containing "T" shows no list until the text narrows
        /// the matches.
        /// </summary>
        private void BindingExpressionAutoCompleteBox_Populating(object sender, PopulatingEventArgs e)
        {
            var source = (sender as AutoCompleteBox).ItemsSource as ObservableCollection<DataHubPoint>;

            if (source != null && source.Count(p => p.Name.Contains(e.Parameter)) > 500)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// This editor takes no initialization string: the getter returns null and assignments are
        /// ignored.
        /// </summary>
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

        /// <summary>
        /// Setting this flag refreshes the controls at once, so a change while the template is
        /// applied enables or disables them immediately.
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

                SetControlTextAndVisibility();
            }
        }

        public override void Value_Changed()
        {
        }

        public override FrameworkElement GetValueControl()
        {
            return null;
        }

        public override string GetValueBindingPropertyPath()
        {
            return null;
        }

        public override void ExpandedEditorVisibilityChanged(Visibility visibility)
        {
        }

        public override void SetInitialFocus()
        {
            if (BindingExpressionAutoCompleteBox != null)
                BindingExpressionAutoCompleteBox.Focus();
        }

        #endregion Overrides

        /// <summary>
        /// The input controls are enabled only when a Parameter exists, its BindingType is Point,
        /// and the editor is not read-only. The null check on the autocomplete box skips all work
        /// until the template has been applied.
        /// </summary>
        private void SetControlTextAndVisibility()
        {
            bool isEnabled =
                ((this.Parameter != null) && (this.Parameter.BindingType == ParameterBindingType.Point)) ?
                !m_IsReadOnly : false;

            if (BindingExpressionAutoCompleteBox != null)
            {
                BindingExpressionAutoCompleteBox.IsEnabled = isEnabled;

                PointPickerButton.IsEnabled = isEnabled;

                // Copies the stored expression into the box; this replaces any uncommitted text
                // the user typed.
                BindingExpressionAutoCompleteBox.Text = this.Parameter.PointBindingExpression;

                // Both item lists are assigned only once, the first time they are still null, and
                // are not reloaded on later refreshes.
                if (BindingExpressionAutoCompleteBox.ItemsSource == null)
                    BindingExpressionAutoCompleteBox.ItemsSource = DataHubAPI.getObservablePointAndVarList();

                if (PointAttributeComboBox.ItemsSource == null)
                    PointAttributeComboBox.ItemsSource = this.Parameter.GetApplicableDataHubPointAttributes();

                // A parameter whose attribute is NotSet gets its default first, so the combo box
                // always selects a concrete attribute.
                if (this.Parameter.DataPointAttribute == DataHubPointAttributes.NotSet)
                    this.Parameter.SetDefaultDataPointAttribute();

                PointAttributeComboBox.SelectedItem = this.Parameter.DataPointAttribute;
            }
        }

        /// <summary>
        /// Commits the autocomplete box to Parameter. A selected point wins: its name and the
        /// chosen attribute are written, each only when it differs from the stored value. Otherwise
        /// typed text that differs from the stored expression is matched by exact name against the
        /// point list.
        /// </summary>
        private void UpdateBindingExpression()
        {
            if (this.Parameter != null)
            {
                CheckSyntax();

                if (BindingExpressionAutoCompleteBox.SelectedItem != null)
                {
                    m_Point = (DataHubPoint)BindingExpressionAutoCompleteBox.SelectedItem;

                    if (this.Parameter.PointBindingExpression != m_Point.Name)
                        this.Parameter.PointBindingExpression = m_Point.Name;

                    if (PointAttributeComboBox.SelectedItem != null &&
                        PointAttributeComboBox.SelectedItem is DataHubPointAttributes)
                    {
                        if (this.Parameter.DataPointAttribute != (DataHubPointAttributes)PointAttributeComboBox.SelectedItem)
                            this.Parameter.DataPointAttribute = (DataHubPointAttributes)PointAttributeComboBox.SelectedItem;
                    }
                }
                else if (BindingExpressionAutoCompleteBox.Text != this.Parameter.PointBindingExpression)
                {
                    if (!string.IsNullOrEmpty(BindingExpressionAutoCompleteBox.Text))
                    {
                        DataHubPoint dataItem = null;

                        // Leading spaces and tabs are trimmed before the "=" test and the name
                        // match, so "  =Tank" still counts as a script.
                        string textValue = BindingExpressionAutoCompleteBox.Text.TrimStart(new char[] { ' ', '\t' });

                        bool itemNotFoundAndWillHandleScriptSyntax = false;

                        var itemsSource = BindingExpressionAutoCompleteBox.ItemsSource as ObservableCollection<DataHubPoint>;

                        // A leading "=" marks script text; it is removed, along with the
                        // whitespace after it, before the name lookup. For example "= Tank1"
                        // becomes "Tank1": if a point named "Tank1" exists, the plain name "Tank1"
                        // is stored, otherwise "=Tank1" is stored as a script.
                        if (textValue.Length > 0 && textValue[0] == '=')
                        {
                            itemNotFoundAndWillHandleScriptSyntax = true;

                            textValue = textValue.Substring(1).TrimStart(new char[] { ' ', '\t' });
                        }

                        // The comparison uses string.Equals, which is exact and case-sensitive, so
                        // "tank1" does not match a point named "Tank1".
                        foreach (var item in itemsSource)
                        {
                            if (item.Name.Equals(textValue))
                            {
                                dataItem = item;

                                break;
                            }
                        }

                        if (dataItem != null)
                        {
                            this.Parameter.PointBindingExpression = textValue;

                            BindingExpressionAutoCompleteBox.Text = this.Parameter.PointBindingExpression;
                        }
                        else if (itemNotFoundAndWillHandleScriptSyntax)
                        {
                            this.Parameter.PointBindingExpression = "=" + textValue;

                            BindingExpressionAutoCompleteBox.Text = this.Parameter.PointBindingExpression;
                        }
                        else
                        {
                            this.Parameter.PointBindingExpression = string.Empty;

                            BindingExpressionAutoCompleteBox.Text = string.Empty;
                            this.Parameter.SetDefaultDataPointAttribute();
                        }
                    }
                    else
                    {
                        BindingExpressionAutoCompleteBox.Text = this.Parameter.PointBindingExpression;
                    }
                }
            }
        }
        /// <summary>
        /// Discards uncommitted edits by showing the stored expression again; nothing is written to
        /// Parameter.
        /// </summary>
        private void RevertButton_Click(object sender, RoutedEventArgs e)
        {
            BindingExpressionAutoCompleteBox.Text = this.Parameter.PointBindingExpression;
        }
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateBindingExpression();
        }

        /// <summary>
        /// Disposes any earlier script before building a new one. Scripts resolve variables against
        /// the dynamic element's control container content when there is one, otherwise against
        /// this editor. Compile and runtime errors are suppressed in the script, and CheckSyntax
        /// and ExecuteNow read them and show them in this editor instead.
        /// </summary>
        private void CreateSyntaxCheckScriptExpression()
        {
            if (m_SyntaxCheckScriptExpression != null)
                m_SyntaxCheckScriptExpression.Dispose();

            // Without a Parameter or a grandparent the script stays null; CheckSyntax then skips
            // "=" text, and ExecuteNow on "=" text would fail.
            if (this.Parameter != null && this.Parameter.Parent.Parent != null)
            {
                DynamicElement dynamicElement = this.Parameter.Parent.Parent.DynamicElement;

                DependencyObject variableContext = this;

                if (dynamicElement != null && dynamicElement.ControlContainer != null)
                    variableContext = dynamicElement.ControlContainer.Content as DependencyObject;

                string compilationString = string.Format("Syntax Checker for {0}", this.Parameter.ParameterName);

                m_SyntaxCheckScriptExpression = ScriptHelper.CreateScript(variableContext, compilationString, null, false);
                m_SyntaxCheckScriptExpression.SuppressCompileErrors = true;
                m_SyntaxCheckScriptExpression.SuppressRuntimeErrors = true;
            }
        }

        private bool IsScriptExpression()
        {
            return BindingExpressionAutoCompleteBox.Text.StartsWith("=");
        }

        /// <summary>
        /// For "=" text, the part after the "=" is assigned to the script and CompileException
        /// decides the colour, icon, tooltip and message, and enables Apply and Execute. For plain
        /// text, the text turns red unless it exactly equals a point name.
        /// </summary>
        private void CheckSyntax()
        {
            bool isOK = true;

            if (IsScriptExpression())
            {
                if (m_SyntaxCheckScriptExpression == null)
                    return;

                m_SyntaxCheckScriptExpression.ScriptText = BindingExpressionAutoCompleteBox.Text.Substring(1);

                isOK = (m_SyntaxCheckScriptExpression.CompileException == null);

                if (m_AutoCompleteTextBox != null)
                    m_AutoCompleteTextBox.Foreground = isOK ? m_DefaultTextBrush : m_ErrorTextBrush;

                string result = isOK ? "SyntaxOK" : "SyntaxError";

                SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri(result));
                // An empty script, such as the text "=", dims the icon to 0.25 opacity rather than
                // hiding it.
                SyntaxResultImage.Opacity = (string.IsNullOrEmpty(m_SyntaxCheckScriptExpression.ScriptText)) ? 0.25 : 1.0;
                SyntaxResultImage.SetValue(ToolTipService.ToolTipProperty, ResourceManagerHelper.GetResourceTextString(isOK ? "LABEL_ScriptSyntaxOK" : "LABEL_ScriptCompileError"));

                ScriptEditorHelper.SetScriptResultMessageText(ScriptResultMessageTextBlock, isOK ? null : m_SyntaxCheckScriptExpression.CompileException.Message);

                // Revert is enabled only while the box differs from the committed expression.
                RevertButton.IsEnabled = (this.Parameter != null && BindingExpressionAutoCompleteBox.Text != this.Parameter.PointBindingExpression);

                ApplyButton.IsEnabled = isOK;

                ExecuteNowButton.IsEnabled = isOK;

                // A script that compiles is run straight away, so with valid script text every
                // change in the text runs it.
                if (isOK)
                    ExecuteNow();
            }
            else
            {
                bool isFound = (BindingExpressionAutoCompleteBox.ItemsSource as ObservableCollection<DataHubPoint>).Select(p => p.Name).Contains(BindingExpressionAutoCompleteBox.Text);

                if (m_AutoCompleteTextBox != null)
                    m_AutoCompleteTextBox.Foreground = isFound ? m_DefaultTextBrush : m_ErrorTextBrush;
            }
        }

        private void ExecuteNowButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteNow();
        }

        /// <summary>
        /// Does nothing for plain point text. For script text it compiles again from the current
        /// box and runs the script only when compiling succeeds, then shows the result's ToString,
        /// or clears the message when the result is null.
        /// </summary>
        private void ExecuteNow()
        {
            if (IsScriptExpression())
            {
                m_SyntaxCheckScriptExpression.ScriptText = BindingExpressionAutoCompleteBox.Text.Substring(1);

                if (m_SyntaxCheckScriptExpression.CompileException == null)
                {
                    var scriptResult = ScriptHelper.RunScript(m_SyntaxCheckScriptExpression);

                    // The same CompileException check picks the icon after the run; the message
                    // area shows the run's result rather than an error text.
                    bool isOK = (m_SyntaxCheckScriptExpression.CompileException == null);

                    string result = isOK ? "SyntaxOK" : "ScriptError";

                    SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri(result));

                    SyntaxResultImage.SetValue(ToolTipService.ToolTipProperty, ResourceManagerHelper.GetResourceTextString(isOK ? "LABEL_ScriptSyntaxOK" : "LABEL_ScriptExecuteError"));

                    ScriptEditorHelper.SetScriptResultMessageText(ScriptResultMessageTextBlock, (scriptResult == null) ? null : scriptResult.ToString());
                }
            }
        }

        /// <summary>
        /// LostFocus bubbles up from the child controls, so moving focus between this editor's own
        /// parts is ignored; the binding is committed only when focus lands outside the editor.
        /// </summary>
        private void PropertyEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            object obj = Keyboard.FocusedElement;

            if (obj is DependencyObject)
            {
                if (this.GetVisualDescendantsAndSelf().Contains(obj as DependencyObject))
                    return;
            }

            UpdateBindingExpression();
        }

        private void BindingExpressionAutoCompleteBox_Focus(object sender, RoutedEventArgs e)
        {
            IsScriptExpression();
        }

        /// <summary>
        /// Enter commits the text first and then runs it, so the script that runs is the one just
        /// committed.
        /// </summary>
        private void BindingExpressionAutoCompleteBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                UpdateBindingExpression();
                ExecuteNow();
            }
        }

        private void BindingExpressionAutoCompleteBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // Script text opens the button row to 33 units high and any other text collapses it to
            // 0; the height is only reassigned when it actually changes.
            double newHeight = (BindingExpressionAutoCompleteBox.Text.StartsWith("=")) ? 33 : 0;

            if (PointBindingExpressionButtonRowDefinition.Height.Value != newHeight)
                PointBindingExpressionButtonRowDefinition.Height = new GridLength(newHeight);

            CheckSyntax();
        }
        /// <summary>
        /// Choosing from the dropdown commits at once, but only when both a point and an attribute
        /// are selected.
        /// </summary>
        private void BindingExpressionAutoCompleteBox_DropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if ((BindingExpressionAutoCompleteBox.SelectedItem != null) && (PointAttributeComboBox.SelectedItem != null))
                UpdateBindingExpression();
        }

        /// <summary>
        /// Changing the attribute commits only once a point is also selected; picking an attribute
        /// alone while the text is typed does not write anything.
        /// </summary>
        private void PointAttributeComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (BindingExpressionAutoCompleteBox.SelectedItem != null && PointAttributeComboBox.SelectedItem != null)
            {
                UpdateBindingExpression();
            }
        }
        private void PointPickerButton_Click(object sender, RoutedEventArgs e)
        {
            FirePointPickerRequested(this);
        }

        /// <summary>
        /// The field is set to null after disposal, so a second Dispose call, or a later
        /// CreateSyntaxCheckScriptExpression, does not dispose the same script again.
        /// </summary>
        public void Dispose()
        {
            if (m_SyntaxCheckScriptExpression != null)
            {
                m_SyntaxCheckScriptExpression.Dispose();
                m_SyntaxCheckScriptExpression = null;
            }
        }
    }
}
