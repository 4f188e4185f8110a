using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using Valrotia.Helper;
using System.Diagnostics.CodeAnalysis;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Property Editor allows editing of Parameter ScriptBindingExpression
    /// </summary>
    [PropertyEditorType("ScriptBindingExpression")]
    public class ScriptBindingExpressionPropertyEditor : PropertyEditor, IPropertyEditorParameterAwareness, IDisposable
    {
        /// <summary>
        /// Setting Parameter triggers Parameter_Changed, which hooks BindingType notifications and
        /// rebuilds the syntax-check script for the new parameter.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = 
            DependencyProperty.Register("Parameter", typeof(Parameter), typeof(ScriptBindingExpressionPropertyEditor), 
            new PropertyMetadata(null, new PropertyChangedCallback(Parameter_Changed)));

        TextBox BindingExpressionTextBox;
        Image SyntaxResultImage;
        Button ExecuteNowButton;
        Image ExecuteNowButtonImage;
        TextBlock ScriptResultMessageTextBlock;
        Button RevertButton;
        Button ApplyButton;
        ScriptExpression m_SyntaxCheckScriptExpression;
        SolidColorBrush m_DefaultTextBrush;
        SolidColorBrush m_ErrorTextBrush;

        public Parameter Parameter
        {
            get { return (Parameter)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        /// <summary>
        /// property changed handler 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void Parameter_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // register for notification when the binding type property changes on the parameter
            PropertyEditorHelper.RegisterForNotification("BindingType", (sender as ScriptBindingExpressionPropertyEditor).Parameter, BindingType_Changed);

            (sender as ScriptBindingExpressionPropertyEditor).SetControlTextAndVisibility();

            // The casts above already assume sender is this editor type; the callback is only
            // registered on it, so the cast does not come back null here.
            ScriptBindingExpressionPropertyEditor propertyEditor = sender as ScriptBindingExpressionPropertyEditor;
            if (propertyEditor.Parameter != null && propertyEditor.BindingExpressionTextBox != null)
            {
                // The old syntax-check script is disposed before replacement so that only one is
                // held at a time.
                if (propertyEditor.m_SyntaxCheckScriptExpression != null)
                    propertyEditor.m_SyntaxCheckScriptExpression.Dispose();

                // This runs after SetControlTextAndVisibility, so the textbox already holds the
                // new parameter's expression. Before the template is applied
                // BindingExpressionTextBox is still null, so the script is created by OnApplyTemplate.
                propertyEditor.m_SyntaxCheckScriptExpression = ScriptEditorHelper.CreateSyntaxCheckScriptExpression(propertyEditor, propertyEditor.BindingExpressionTextBox.Text);
            }
        }

        /// <summary>
        /// handle changes to the binding expression or binding type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void BindingType_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // script editor may have been removed and replaced with string editor when binding changed so reacquire it
            PropertyEditor propertyEditor = PropertyEditorHelper.GetPropertyEditor(sender as Parameter, PropertyEditorPurposes.ScriptBindingExpression);
            // The editor found may be a different type if the binding type switched it out, so it
            // is refreshed only when it is still a script editor.
            if (propertyEditor is ScriptBindingExpressionPropertyEditor)
                (propertyEditor as ScriptBindingExpressionPropertyEditor).SetControlTextAndVisibility();
        }

        #region IPropertyEditorParameterAwareness Members
        /// <summary>
        /// Returning false keeps the framework from binding this editor's value normally; the text
        /// is pushed to the parameter only through UpdateBindingExpression.
        /// </summary>
        bool IPropertyEditorParameterAwareness.BindNormally { get { return false; } }
        #endregion

        #region PropertyEditor members

        /// <summary>
        /// connect things once the visual control tree has been loaded
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // register for this editor's LostFocus event
            LostFocus += new RoutedEventHandler(PropertyEditor_LostFocus);

            // get a reference to the textbox
            BindingExpressionTextBox = GetTemplateChild("BindingExpressionTextBox") as TextBox;
            // m_IsReadOnly may have been set before the template existed, so it is copied onto the
            // textbox now.
            BindingExpressionTextBox.IsReadOnly = m_IsReadOnly;
            BindingExpressionTextBox.KeyUp += new KeyEventHandler(BindingExpressionTextBox_KeyUp);
            BindingExpressionTextBox.TextChanged += new TextChangedEventHandler(BindingExpressionTextBox_TextChanged);
            SyntaxResultImage = GetTemplateChild("SyntaxResultImage") as Image;
            ScriptResultMessageTextBlock = GetTemplateChild("ScriptResultMessageTextBlock") as TextBlock;

            ExecuteNowButton = GetTemplateChild("ExecuteNowButton") as Button;
            ExecuteNowButtonImage = GetTemplateChild("ExecuteNowButtonImage") as Image;
            ExecuteNowButtonImage.Source = ImageHelper.CreateBitmapImage(ExecuteNowButtonImage, ScriptEditorHelper.GetIconUri("RunScript"));
            ToolTipService.SetToolTip(ExecuteNowButton, ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_ExecuteNow"));
            ExecuteNowButton.Click += new RoutedEventHandler(ExecuteNowButton_Click);

            RevertButton = GetTemplateChild("RevertButton") as Button;
            // The revert icon is built in code and set as the button content, while the execute
            // icon is an image already in the template.
            Image oo = new Image();
            oo.Source = ImageHelper.CreateBitmapImage(RevertButton, ScriptEditorHelper.GetIconUri("Revert"));
            RevertButton.Content = oo;

            ToolTipService.SetToolTip(RevertButton, ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_Revert"));
            RevertButton.Click += new RoutedEventHandler(RevertButton_Click);
            ApplyButton = GetTemplateChild("ApplyButton") as Button;
            ApplyButton.Click += new RoutedEventHandler(ApplyButton_Click);

            // FireBindingRequested runs before CreateSyntaxCheckScriptExpression, which returns
            // without creating anything unless Parameter is set.
            FireBindingRequested(this);

            CreateSyntaxCheckScriptExpression();

            // The default brush is captured after the template is applied so CheckSyntax can
            // restore the template's own colour after an error.
            m_DefaultTextBrush = BindingExpressionTextBox.Foreground as SolidColorBrush;
            m_ErrorTextBrush = new SolidColorBrush(Colors.Red);
        }


        [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        private void PropertyEditor_Loaded(object sender, RoutedEventArgs e)
        {
            SetInitialFocus();
            CheckSyntax();
        }


        public override string InitializationString { get { return null; } set { } }

        bool m_IsReadOnly;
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

        /// <summary>
        /// called when the datahub value has changed so that controls in a custom property editor can be updated
        /// </summary>
        public override void Value_Changed()
        {
        }

        /// <summary>
        /// get the control that provides the binding for the standard Value property
        /// </summary>
        /// <returns></returns>
        public override FrameworkElement GetValueControl()
        {
            return null;
        }

        /// <summary>
        /// get the name of the value property that is the target of the standard Value binding
        /// </summary>
        /// <returns></returns>
        public override string GetValueBindingPropertyPath()
        {
            return null;
        }

        public override void ExpandedEditorVisibilityChanged(System.Windows.Visibility visibility)
        {
        }

        /// <summary>
        /// sets the initial focus to the editor.
        /// </summary>
        public override void SetInitialFocus() 
        {
            if (BindingExpressionTextBox != null)
                BindingExpressionTextBox.Focus();
        }

        /// <summary>
        /// Sets the control's Text property to the Parameter's ScriptBindingExpression and updates its read-only state.
        /// </summary>
        void SetControlTextAndVisibility()
        {
            if (BindingExpressionTextBox != null)
            {
                // The text is editable only when the parameter uses script binding; for a null
                // parameter or any other binding type it is forced read-only.
                bool isReadOnly = this.Parameter != null && this.Parameter.BindingType == ParameterBindingType.Script ? m_IsReadOnly : true;
                BindingExpressionTextBox.IsReadOnly = isReadOnly;
                // A null parameter leaves the textbox empty.
                BindingExpressionTextBox.Text = this.Parameter != null ? this.Parameter.ScriptBindingExpression : null;
            }
        }

        /// <summary>
        /// sets the passed script on the parameter
        /// </summary>
        void UpdateBindingExpression()
        {
            if (this.Parameter != null)
            {
                // The comparison avoids raising change notifications on the parameter when the
                // text is unchanged.
                if (this.Parameter.ScriptBindingExpression != BindingExpressionTextBox.Text)
                    this.Parameter.ScriptBindingExpression = BindingExpressionTextBox.Text;
            }
        }

        /// <summary>
        /// indicate what type of data the property editor controls - if null is returned then the Parameter.ValueType is used
        /// </summary>
        /// <returns></returns>
        public override System.Type GetValueDisplayType()
        {
            return typeof(string);
        }
        #endregion

        #region event handlers
        /// <summary>
        /// reset the script text to the Parameter's ScriptBindingExpression property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RevertButton_Click(object sender, RoutedEventArgs e)
        {
            BindingExpressionTextBox.Text = this.Parameter.ScriptBindingExpression;
        }

        void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateBindingExpression();
        }

        /// <summary>
        /// create a script expression using the element that contains the parameter
        /// </summary>
        void CreateSyntaxCheckScriptExpression()
        {
            if (m_SyntaxCheckScriptExpression != null)
            {
                m_SyntaxCheckScriptExpression.Dispose();
                m_SyntaxCheckScriptExpression = null;
            }

            // Parameter.Parent is dereferenced without a check; only the grandparent is tested for
            // null.
            if (this.Parameter != null && this.Parameter.Parent.Parent != null)
            {
                DynamicElement dynEl = this.Parameter.Parent.Parent.DynamicElement;

                // The script runs against the editor itself unless the hosting dynamic element
                // supplies a control container.
                DependencyObject el = this;
                if (dynEl != null && dynEl.ControlContainer != null)
                    el = dynEl.ControlContainer.Content as DependencyObject;

                string scriptName = string.Format("Syntax Checker for {0}", this.Parameter.ParameterName);
                m_SyntaxCheckScriptExpression = ScriptHelper.CreateScript(el, scriptName, null, false);
                m_SyntaxCheckScriptExpression.SuppressCompileErrors = true;
            }
        }

        /// <summary>
        /// compile the script text and update the visual indicators
        /// </summary>
        void CheckSyntax()
        {
            if (m_SyntaxCheckScriptExpression == null)
                return;
            // Assigning ScriptText recompiles; compile errors are suppressed, so any failure shows
            // up in CompileException rather than being thrown.
            m_SyntaxCheckScriptExpression.ScriptText = BindingExpressionTextBox.Text;
            bool result = m_SyntaxCheckScriptExpression.CompileException == null;
            BindingExpressionTextBox.Foreground = result ? m_DefaultTextBrush : m_ErrorTextBrush;
            if (result)
                SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri("SyntaxOK"));
            else
                SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri("SyntaxError"));
            // An empty script dims the indicator to a quarter opacity instead of hiding it.
            SyntaxResultImage.Opacity = string.IsNullOrEmpty(m_SyntaxCheckScriptExpression.ScriptText) ? 0.25 : 1.0;
            ToolTipService.SetToolTip(SyntaxResultImage, ResourceManagerHelper.GetResourceTextString(result ? "LABEL_ScriptSyntaxOK" : "LABEL_ScriptCompileError"));
            ScriptEditorHelper.SetScriptResultMessageText(ScriptResultMessageTextBlock, result ? null : m_SyntaxCheckScriptExpression.CompileException.Message);
            // Revert is enabled only while the textbox differs from the parameter's saved
            // expression.
            RevertButton.IsEnabled = this.Parameter != null && BindingExpressionTextBox.Text != this.Parameter.ScriptBindingExpression;
            // Apply and Execute stay disabled while the text does not compile, so a failing script
            // cannot be saved with these buttons.
            ApplyButton.IsEnabled = result;
            ExecuteNowButton.IsEnabled = result;
        }

        void ExecuteNowButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteNow();
        }

        /// <summary>
        /// compile the script text on the syntax script expression, set the visual indicators and if successful, run it
        /// </summary>
        void ExecuteNow()
        {
            if (m_SyntaxCheckScriptExpression == null)
                return;
            // Clearing the text first forces a fresh compile even when the text has not changed
            // since the last syntax check.
            m_SyntaxCheckScriptExpression.ScriptText = null;
            m_SyntaxCheckScriptExpression.ScriptText = BindingExpressionTextBox.Text;
            if (m_SyntaxCheckScriptExpression.CompileException == null)
            {
                object result = ScriptHelper.RunScript(m_SyntaxCheckScriptExpression);
                // Success after the run is judged only by CompileException.
                bool isSuccess = m_SyntaxCheckScriptExpression.CompileException == null;

                if (isSuccess)
                    SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri("SyntaxOK"));
                else
                    SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri("ScriptError"));

                ToolTipService.SetToolTip(SyntaxResultImage, ResourceManagerHelper.GetResourceTextString(isSuccess ? "LABEL_ScriptSyntaxOK" : "LABEL_ScriptExecuteError"));
                // The run result appears as the message; a null result clears it.
                ScriptEditorHelper.SetScriptResultMessageText(ScriptResultMessageTextBlock, result == null ? null : result.ToString());
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        void PropertyEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            object focusElement = Keyboard.FocusedElement;
            // LostFocus bubbles from child controls, so the expression is saved only when focus
            // has moved outside this editor. Moving between the textbox and the buttons does not
            // save.
            if (!(focusElement is DependencyObject) || !this.GetVisualDescendantsAndSelf().Contains(focusElement as DependencyObject))
                UpdateBindingExpression();
        }

        [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        void BindingExpressionTextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // Every keystroke recompiles the script so the indicator follows the text as it is
            // typed.
            CheckSyntax();
        }

        [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        void BindingExpressionTextBox_KeyUp(object sender, KeyEventArgs e)
        {
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Calling Dispose more than once has no effect.
            if (m_SyntaxCheckScriptExpression != null)
            {
                // The field is cleared so that later calls find null and do nothing.
                m_SyntaxCheckScriptExpression.Dispose();
                m_SyntaxCheckScriptExpression = null;
            }
        }

        #endregion
    }
}
