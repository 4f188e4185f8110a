/*
 * Shows a parameter or page-property value as read-only summary text in a templated text box, next
 * to a button that raises a request for an expanded editor. Changes to Parameter, PageProperty,
 * IsReadOnly or the value all lead to SetControlTextAndVisibility, which does nothing until
 * OnApplyTemplate has found both template parts. OnApplyTemplate then calls FireBindingRequested.
 * When both are set, Parameter wins over PageProperty. Collection values, and any value shown by a
 * CollectionCountPropertyEditor, appear as a count followed by a singular or plural noun.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using Valrotia.DataHubWebView.Helpers;
using System.Collections;
using System.Collections.Generic;
using Valrotia.DataHubWebView.Controls;

#endregion Using Directives

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The attribute registers this editor under the "builder" editor type key.
    /// </summary>
    [PropertyEditorType("builder")]
    public class BuilderPropertyEditor : PropertyEditor, IPropertyEditorParameterAwareness, IPropertyEditorPagePropertyAwareness
    {
        #region Member Variables

        private TextBox BuilderTextBox;
        private Button BuilderButton;

        #endregion Member Variables

        #region Dependency Properties

        #region Parameter

        public static readonly DependencyProperty ParameterProperty =
            DependencyProperty.Register("Parameter", typeof(Parameter), typeof(BuilderPropertyEditor), new PropertyMetadata(null, new PropertyChangedCallback(Parameter_Changed)));

        public Parameter Parameter
        {
            get
            {
                return (Parameter)GetValue(ParameterProperty);
            }
            set
            {
                SetValue(ParameterProperty, value);
            }
        }

        /// <summary>
        /// The callback is registered only on this type, so sender is this editor or a subclass of
        /// it.
        /// </summary>
        private static void Parameter_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var builderPropertyEditor = sender as BuilderPropertyEditor;

            builderPropertyEditor.SetControlTextAndVisibility();
        }

        /// <summary>
        /// Returns false through the explicit interface member, so the value is reachable only
        /// through IPropertyEditorParameterAwareness.
        /// </summary>
        bool IPropertyEditorParameterAwareness.BindNormally { get { return false; } }

        #endregion Parameter

        #region PageProperty

        public static readonly DependencyProperty PagePropertyProperty =
            DependencyProperty.Register("PageProperty", typeof(PageProperty), typeof(BuilderPropertyEditor), new PropertyMetadata(null, new PropertyChangedCallback(PageProperty_Changed)));

        public PageProperty PageProperty
        {
            get
            {
                return (PageProperty)GetValue(PagePropertyProperty);
            }
            set
            {
                SetValue(PagePropertyProperty, value);
            }
        }

        private static void PageProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var builderPropertyEditor = sender as BuilderPropertyEditor;

            builderPropertyEditor.SetControlTextAndVisibility();
        }

        #endregion PageProperty

        #endregion Dependency Properties

        #region Construction

        static BuilderPropertyEditor()
        {
        }

        #endregion Construction

        #region Control Events

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Both parts are looked up by name in the control template. The text box is disabled,
            // so its text changes only through SetControlTextAndVisibility.
            BuilderTextBox = GetTemplateChild("BuilderTextBox") as TextBox;
            BuilderTextBox.IsEnabled = false;

            BuilderButton = GetTemplateChild("BuilderButton") as Button;
            // The button's first enabled state comes from the read-only flag.
            BuilderButton.IsEnabled = !m_IsReadOnly;
            BuilderButton.Click += new RoutedEventHandler(BuilderButton_Click);

            FireBindingRequested(this);
        }

        private void BuilderPropertyEditor_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion Control Events

        #region Value Overrides

        public override string InitializationString
        {
            get
            {
                // The builder has no initialization string: the getter returns null and the setter
                // ignores what it is given.
                return null;
            }
            set
            {
            }
        }

        private bool m_IsReadOnly;
        public override bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            set
            {
                m_IsReadOnly = value;
                // Redraws at once so the new flag takes effect; before the template is applied
                // this call returns without doing anything.
                SetControlTextAndVisibility();
            }
        }

        public override void Value_Changed()
        {
            SetControlTextAndVisibility();
        }

        #endregion Value Overrides

        #region PropertyEditor Implementations

        /// <summary>
        /// Returns null because the editor draws itself from Parameter or PageProperty rather than
        /// exposing one bound value control or binding path.
        /// </summary>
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
            return;
        }

        /// <summary>
        /// Asks the host to stack the expanded editor vertically.
        /// </summary>
        public override ExpandedEditorHostTypes ExpandedEditorHostType { get { return ExpandedEditorHostTypes.StackedVertically; } }
        #endregion

        #region PropertyEditor Overrides

        public override void SetInitialFocus()
        {
        }

        #endregion PropertyEditor Overrides

        #region Misc Methods

        /// <summary>
        /// Defaults to false, which keeps the button collapsed in the Parameter branch unless a
        /// subclass sets it.
        /// </summary>
        protected bool m_ShowBuilderButton;
        private void SetControlTextAndVisibility()
        {
            // Guards calls made before OnApplyTemplate has run.
            if (BuilderTextBox == null)
                return;

            var editor = this;

            if (editor.Parameter != null)
            {
                var parameter = editor.Parameter;

                BuilderTextBox.IsReadOnly = true;

                BuilderButton.IsEnabled = true;

                BuilderButton.Visibility = m_ShowBuilderButton ? Visibility.Visible : Visibility.Collapsed;

                // A CollectionCountPropertyEditor skips both early exits, so it always shows a
                // count, even for null or non-collection values.
                if (parameter.Value == null && !(editor is CollectionCountPropertyEditor))
                {
                    BuilderTextBox.Text = string.Empty;

                    return;
                }

                if (!(parameter.Value is ICollection) && !(editor is CollectionCountPropertyEditor))
                {
                    BuilderTextBox.Text = parameter.Value.ToString();

                    return;
                }

                // The count starts at 1 for any non-null value and 0 for null. A collection value
                // replaces it with its own Count. Otherwise, when EditorItemsSourceParameterName
                // is set, the parameter of that name is fetched through the grandparent, and its
                // collection's Count is used.
                var count = parameter.Value != null ? 1 : 0;

                if (parameter.Value is ICollection)
                {
                    count = (parameter.Value as ICollection).Count;
                }
                else if (!String.IsNullOrEmpty(parameter.EditorItemsSourceParameterName))
                {
                    var itemsSourceParameter = parameter.Parent != null && parameter.Parent.Parent != null ? parameter.Parent.Parent.GetParameter(parameter.EditorItemsSourceParameterName) : null;

                    if (itemsSourceParameter != null && itemsSourceParameter.Value is ICollection)
                    {
                        count = (itemsSourceParameter.Value as ICollection).Count;
                    }
                }

                // For example, count 3 with EditorArgument "Row" shows "3 Rows", count 1 with no
                // argument shows "1 Item", and count 0 shows "0 Items".
                BuilderTextBox.Text = String.Format("{0} {1}{2}", count, String.IsNullOrEmpty(parameter.EditorArgument) ? "Item" : parameter.EditorArgument, count == 1 ? string.Empty : "s");

                return;
            }
            else
            if (editor.PageProperty != null)
            {
                var pageProperty = editor.PageProperty;

                BuilderTextBox.IsReadOnly = true;

                // Page properties are display-only, so the button is disabled and collapsed.
                BuilderButton.IsEnabled = false;

                BuilderButton.Visibility = Visibility.Collapsed;

                if (pageProperty.Value == null)
                {
                    BuilderTextBox.Text = string.Empty;

                    return;
                }

                if (!(pageProperty.Value is ICollection))
                {
                    BuilderTextBox.Text = pageProperty.Value.ToString();

                    return;
                }

                var count = (pageProperty.Value as ICollection).Count;

                // This branch runs only when Parameter is null, so the noun is always "Item". For
                // example, a two-element collection shows "2 Items".
                BuilderTextBox.Text = String.Format("{0} {1}{2}", count, Parameter == null || String.IsNullOrEmpty(Parameter.EditorArgument) ? "Item" : Parameter.EditorArgument, count == 1 ? string.Empty : "s");
            }
        }

        #endregion Misc Methods

        #region Button Events

        private void BuilderButton_Click(object sender, RoutedEventArgs e)
        {
            // The request passes this editor, and the host shows the expanded editor using
            // ExpandedEditorHostType.
            FireExpandedEditorRequested(this);
        }

        #endregion Button Events
    }
}
