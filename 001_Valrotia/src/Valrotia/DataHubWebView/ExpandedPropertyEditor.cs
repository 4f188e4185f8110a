/*
 * Base class for expanded property editors whose template supplies OK, Cancel and Apply buttons.
 * OK and Apply read the current value through GetValueFromEditor. When that value differs from
 * Value, they store it, fire the update and copy it into the normal PropertyEditor in the same
 * DataGrid row. OK and Cancel then signal that the expanded editor is dismissed. OnApplyTemplate
 * must run before any click, because it wires the handlers.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView
{
    public abstract class ExpandedPropertyEditor : PropertyEditor
    {
        protected Button OKButton;
        protected Button CancelButton;
        protected Button ApplyButton;

        /// <summary>
        /// Gets the PropertyEditor control's current value from the PropertyEditorControl.Value DependencyProperty.
        /// Used by OKButton_Click and ApplyButton_Click.
        /// </summary>
        protected abstract object GetValueFromEditor();

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain all three parts under these exact names and as Buttons,
            // because a missing part gives null here and the subscriptions below dereference it.
            this.OKButton = this.GetTemplateChild("OKButton") as Button;
            this.CancelButton = this.GetTemplateChild("CancelButton") as Button;
            this.ApplyButton = this.GetTemplateChild("ApplyButton") as Button;

            this.OKButton.Click += new RoutedEventHandler(this.OKButton_Click);
            this.CancelButton.Click += new RoutedEventHandler(this.CancelButton_Click);
            this.ApplyButton.Click += new RoutedEventHandler(this.ApplyButton_Click);
        }

        protected virtual void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // get the up-to-date value from the editor itself
            object value = this.GetValueFromEditor();

            // Two nulls count as equal, and otherwise Equals decides: a Value of 5 with an editor
            // value of 5 fires nothing, while a null Value with an editor value of "x" updates.
            if (this.Value == null && value == null)
            {
                // skip FireValueUpdated
            }
            else if (this.Value != null && this.Value.Equals(value))
            {
                // skip FireValueUpdated
            }
            else
            {
                this.Value = value;
                this.FireValueUpdated(this, false, null);
                this.UpdateValueInAssociatedNormalEditor(value);
            }

            // Dismissal is raised whether or not the value changed.
            FireExpandedEditorDismissed(this);
        }

        protected virtual void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel does not read the editor; it runs Value_Changed for the current Value and
            // then dismisses.
            this.Value_Changed();
            FireExpandedEditorDismissed(this);
        }

        /// <summary>
        /// This works like OK but leaves the expanded editor open.
        /// </summary>
        protected virtual void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // get the up-to-date value from the editor itself
            object value = GetValueFromEditor();

            if (this.Value == null && value == null)
            {
                // skip FireValueUpdated
            }
            else if (this.Value != null && this.Value.Equals(value))
            {
                // skip FireValueUpdated
            }
            else
            {
                this.Value = value;
                this.FireValueUpdated(this, false, null);
                this.UpdateValueInAssociatedNormalEditor(value);
            }
        }

        public void UpdateValueInAssociatedNormalEditor(object value)
        {
            PropertyEditor editor = this.GetAssociatedNormalPropertyEditor();
            // Because != on object compares references, a boxed value equal to the editor's
            // current one is still assigned.
            if (editor != null && editor.Value != value)
                editor.Value = value;
        }

        /// <summary>
        /// Gets the PropertyEditor that is associated with this (ExpandedPropertyEditor) control.
        /// </summary>
        protected virtual PropertyEditor GetAssociatedNormalPropertyEditor()
        {
            // The normal editor is found by going up to the containing row, then down to its cells
            // presenter and a PropertyEditor under it; a missing step returns null, so outside a
            // DataGrid no editor is updated.
            DataGridRow row = this.FindVisualParent<DataGridRow>();
            if (row == null)
                return null;
            DataGridCellsPresenter presenter = row.FindVisualChild<DataGridCellsPresenter>();
            if (presenter != null)
                return presenter.FindVisualChild<PropertyEditor>();
            else
                return null;
        }

    }
}
