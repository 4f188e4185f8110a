/*
 * A WPF expanded property editor for script values. It shows the script text in a text box and
 * recompiles it on every edit through one held syntax-check expression. It then shows the result
 * as text colour, an icon, a tooltip and a message, and can run the script on demand.
 * OnApplyTemplate fetches the template parts and wires the events. Setting PageProperty or
 * Parameter to a non-null value replaces the held expression after disposing the old one, and
 * Dispose releases it. When focus leaves for an element outside the editor, the apply handler
 * runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Valrotia.Helper;
using System.Windows.Media;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("script")]
    public class ExpandedScriptPropertyEditor : ExpandedPropertyEditor, IPropertyEditorPagePropertyAwareness, IPropertyEditorParameterAwareness, IDisposable
    {
        /// <summary>
        /// Returns the instance that CheckSyntax and ExecuteNow work on; it is null until Value,
        /// PageProperty or Parameter supplies one, and again after Dispose.
        /// </summary>
        public ScriptExpression CurrentScriptExpression => m_SyntaxCheckScriptExpression;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            LostFocus += PropertyEditor_LostFocus;

            EditorGrid = GetTemplateChild("ExpandedScriptPropertyEditorGrid") as Grid;

            ScriptTextTextBox = GetTemplateChild("ScriptTextTextBox") as TextBox;

            // The read-only state is copied from the field because the IsReadOnly setter may have
            // run before the text box existed.
            ScriptTextTextBox.IsReadOnly = m_IsReadOnly;

            ScriptTextTextBox.KeyUp += ScriptTextTextBox_KeyUp;
            ScriptTextTextBox.TextChanged += ScriptTextTextBox_TextChanged;

            SyntaxResultImage = GetTemplateChild("SyntaxResultImage") as Image;

            ScriptResultMessageTextBlock = GetTemplateChild("ScriptResultMessageTextBlock") as TextBlock;

            ExecuteNowButton = GetTemplateChild("ExecuteNowButton") as Button;
            ExecuteNowButtonImage = GetTemplateChild("ExecuteNowButtonImage") as Image;
            ExecuteNowButtonImage.Source = ImageHelper.CreateBitmapImage(ExecuteNowButtonImage, ScriptEditorHelper.GetIconUri("RunScript"));

            ToolTipService.SetToolTip(ExecuteNowButton, ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_ExecuteNow"));
            ExecuteNowButton.Click += ExecuteNowButton_Click;

            // The brushes, image, message block and Execute button must all be set before the text
            // assignment below, since that assignment raises TextChanged and CheckSyntax uses all
            // of them.
            m_DefaultTextBrush = ScriptTextTextBox.Foreground as SolidColorBrush;
            m_ErrorTextBrush = new SolidColorBrush(Colors.Red);

            // Only a ScriptExpression value is edited in place: the held expression becomes that
            // object and the buttons are hidden. Any other value requests a binding and returns
            // early, leaving the buttons visible and the row height unchanged.
            if (Value is ScriptExpression)
            {
                m_SyntaxCheckScriptExpression = Value as ScriptExpression;

                ScriptTextTextBox.Text = m_SyntaxCheckScriptExpression.ScriptText;
            }
            else
            {
                FireBindingRequested(this);

                return;
            }

            ExecuteNowButton.Visibility = Visibility.Collapsed;

            OKButton.Visibility = Visibility.Collapsed;
            CancelButton.Visibility = Visibility.Collapsed;
            ApplyButton.Visibility = Visibility.Collapsed;

            // Row 0 gets all remaining height once the buttons are gone.
            EditorGrid.RowDefinitions[0].Height = new GridLength(1.0, GridUnitType.Star);
        }

        private void PropertyEditor_Loaded(object sender, RoutedEventArgs e)
        {
            CheckSyntax();
        }

        public override void ExpandedEditorVisibilityChanged(Visibility visibility)
        {
            if (visibility == Visibility.Visible)
            {
                SetInitialFocus();
            }
        }

        public override void SetInitialFocus()
        {
            if (ScriptTextTextBox != null)
            {
                ScriptTextTextBox.Focus();
            }
        }

        /// <summary>
        /// Always reads as null, and any assigned value is discarded.
        /// </summary>
        public override String InitializationString
        {
            get
            {
                return (null);
            }
            set
            {
            }

        }

        public override Boolean IsReadOnly
        {
            get
            {
                return (m_IsReadOnly);
            }
            set
            {
                m_IsReadOnly = value;

                // OKButton is null until the template is applied, so nothing is touched before
                // then. Cancel stays enabled even when read-only so the user can still leave the
                // editor.
                if (OKButton != null)
                {
                    OKButton.IsEnabled = !m_IsReadOnly;

                    CancelButton.IsEnabled = true;
                    ApplyButton.IsEnabled = !m_IsReadOnly;
                }
            }

        }

        /// <summary>
        /// Does nothing before the template exists or when Value is a ScriptExpression. Otherwise
        /// it shows a string value as text and any other value, including null, as empty text.
        /// </summary>
        public override void Value_Changed()
        {
            if (ScriptTextTextBox == null)
            {
                return;
            }

            if (Value is ScriptExpression)
            {
                return;
            }

            ScriptTextTextBox.Text = Value is string ? (Value as string) : String.Empty;
        }

        public PageProperty PageProperty
        {
            get { return (GetValue(PagePropertyProperty) as PageProperty); }
            set { SetValue(PagePropertyProperty, value); }
        }
        public static readonly DependencyProperty PagePropertyProperty = DependencyProperty.Register("PageProperty", typeof(PageProperty), typeof(ExpandedScriptPropertyEditor),
            new PropertyMetadata(null, PageProperty_Changed));
        private static void PageProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var c = sender as ExpandedScriptPropertyEditor;

            if (c.PageProperty != null)
            {
                if (c.m_SyntaxCheckScriptExpression != null)
                {
                    c.m_SyntaxCheckScriptExpression.Dispose();
                }

                // The old syntax-check expression is disposed and replaced by one built from the
                // current text, so only one instance is ever held. Before the template is applied
                // there is no text box, so an empty text is used.
                c.m_SyntaxCheckScriptExpression = ScriptEditorHelper.CreateSyntaxCheckScriptExpression((IPropertyEditorPagePropertyAwareness)c, c.ScriptTextTextBox?.Text ?? String.Empty);
            }
        }

        public Parameter Parameter
        {
            get { return (GetValue(ParameterProperty) as Parameter); }
            set { SetValue(ParameterProperty, value); }
        }
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(Parameter), typeof(ExpandedScriptPropertyEditor),
            new PropertyMetadata(null, Parameter_Changed));
        /// <summary>
        /// Works like PageProperty_Changed, but the cast selects the parameter-aware overload of
        /// the helper. Setting Parameter to null keeps the current expression.
        /// </summary>
        private static void Parameter_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var c = sender as ExpandedScriptPropertyEditor;

            if (c.Parameter != null)
            {
                if (c.m_SyntaxCheckScriptExpression != null)
                {
                    c.m_SyntaxCheckScriptExpression.Dispose();
                }

                c.m_SyntaxCheckScriptExpression = ScriptEditorHelper.CreateSyntaxCheckScriptExpression((IPropertyEditorParameterAwareness)c, c.ScriptTextTextBox?.Text ?? String.Empty);
            }
        }

        bool IPropertyEditorParameterAwareness.BindNormally => true;

        /// <summary>
        /// The stored value is the trimmed text, so "  x + 1 \n" is saved as "x + 1".
        /// </summary>
        protected override Object GetValueFromEditor() => ScriptTextTextBox.Text.Trim();

        public override Type GetValueDisplayType() => typeof(String);


        /// <summary>
        /// LostFocus also arrives when focus moves between this editor's own children, such as from
        /// the text box to the Execute button. Applying is skipped if the newly focused element is
        /// this control or one of its visual descendants.
        /// </summary>
        private void PropertyEditor_LostFocus(Object sender, RoutedEventArgs e)
        {
            var focusedElement = Keyboard.FocusedElement;
            if (focusedElement is DependencyObject)
            {
                if (this.GetVisualDescendantsAndSelf().Contains(focusedElement as DependencyObject))
                {
                    return;
                }
            }

            ApplyButton_Click(sender, e);
        }

        private void ScriptTextTextBox_TextChanged(Object sender, RoutedEventArgs e)
        {
            CheckSyntax();
        }

        private void ScriptTextTextBox_KeyUp(Object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// The loop always breaks after one pass, so it acts as a null check. The held expression
        /// compiles the current text, and a null CompileException counts as valid syntax.
        /// </summary>
        private void CheckSyntax()
        {
            while (m_SyntaxCheckScriptExpression != null)
            {
                m_SyntaxCheckScriptExpression.ScriptText = ScriptTextTextBox.Text;

                var syntaxOk = m_SyntaxCheckScriptExpression.CompileException == null;

                ScriptTextTextBox.Foreground = syntaxOk ? m_DefaultTextBrush : m_ErrorTextBrush;

                var resultImageAssetName = syntaxOk ? "SyntaxOK" : "SyntaxError";
                SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri(resultImageAssetName));

                // With empty text the icon is drawn at quarter opacity, so it reads as neutral
                // rather than as a result.
                SyntaxResultImage.Opacity = String.IsNullOrEmpty(m_SyntaxCheckScriptExpression.ScriptText) ? 0.25 : 1.0;

                ToolTipService.SetToolTip(SyntaxResultImage, ResourceManagerHelper.GetResourceTextString(syntaxOk ? "LABEL_ScriptSyntaxOK" : "LABEL_ScriptCompileError"));

                // On success the message is cleared with null; on failure it shows the compiler's
                // message.
                ScriptEditorHelper.SetScriptResultMessageText(ScriptResultMessageTextBlock, syntaxOk ? null : m_SyntaxCheckScriptExpression.CompileException.Message);

                // Running is only possible while the text compiles.
                ExecuteNowButton.IsEnabled = syntaxOk;

                break;
            }
        }

        private void ExecuteNowButton_Click(Object sender, RoutedEventArgs e)
        {
            ExecuteNow();
        }

        /// <summary>
        /// Nothing happens when no expression is held.
        /// </summary>
        private void ExecuteNow()
        {
            if (m_SyntaxCheckScriptExpression == null)
            {
                return;
            }

            // The text is copied in and CheckSyntax is called first, so the run uses the current
            // text and the display reflects its compile result. The loop body runs at most once,
            // and only when that compile succeeded.
            m_SyntaxCheckScriptExpression.ScriptText = ScriptTextTextBox.Text;

            CheckSyntax();

            while (m_SyntaxCheckScriptExpression.CompileException == null)
            {
                var result = ScriptHelper.RunScript(m_SyntaxCheckScriptExpression);

                // The icon and tooltip are chosen by reading CompileException again after the run.
                // The message shows the run's result as text, or is cleared when the result is
                // null.
                var ok = m_SyntaxCheckScriptExpression.CompileException == null;

                var resourceImageAssetName = ok ? "SyntaxOK" : "ScriptError";
                SyntaxResultImage.Source = ImageHelper.CreateBitmapImage(SyntaxResultImage, ScriptEditorHelper.GetIconUri(resourceImageAssetName));

                ToolTipService.SetToolTip(SyntaxResultImage, ResourceManagerHelper.GetResourceTextString(ok ? "LABEL_ScriptSyntaxOK" : "LABEL_ScriptExecuteError"));

                ScriptEditorHelper.SetScriptResultMessageText(ScriptResultMessageTextBlock, result == null ? null : result.ToString());

                break;
            }
        }
        
        /// <summary>
        /// The held expression is disposed and set to null, so calling Dispose a second time does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            while (m_SyntaxCheckScriptExpression != null)
            {
                m_SyntaxCheckScriptExpression.Dispose();
                m_SyntaxCheckScriptExpression = null;

                break;
            }
        }

        /// <summary>
        /// Template parts are null until OnApplyTemplate assigns them.
        /// </summary>
        private Grid EditorGrid;
        private TextBox ScriptTextTextBox;
        private Image SyntaxResultImage;
        private Button ExecuteNowButton;
        private Image ExecuteNowButtonImage;
        private TextBlock ScriptResultMessageTextBlock;

        /// <summary>
        /// This is either the ScriptExpression taken from Value or one built by ScriptEditorHelper.
        /// Dispose and the property-change callbacks dispose whichever one is held.
        /// </summary>
        private ScriptExpression m_SyntaxCheckScriptExpression;

        private SolidColorBrush m_DefaultTextBrush;
        private SolidColorBrush m_ErrorTextBrush;

        private Boolean m_IsReadOnly;
    }
}
