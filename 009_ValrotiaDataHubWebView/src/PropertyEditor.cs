using System;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The base of the designer's property editors. The property grid (PropertyEditorContainer)
    /// writes the edited property's value into Value, which the editor shows through
    /// Value_Changed; an edit made in the editor goes back through FireValueUpdated (and
    /// GetValueControl/GetValueBindingPropertyPath, where the grid binds the property directly).
    /// </summary>
    public abstract class PropertyEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(PropertyEditor), new PropertyMetadata(null, OnValueChanged));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PropertyEditor).Value_Changed();
        }

        public event EventHandler BindingRequested;
        public event ValueUpdatedEventHandler ValueUpdated;
        public event EventHandler ExpandedEditorRequested;
        public event EventHandler ExpandedEditorDismissed;
        public event EventHandler PointPickerRequested;
        public event EventHandler PointPickerDismissed;
        public event EventHandler ParameterPickerRequested;
        public event EventHandler ParameterPickerDismissed;
        public event EventHandler ScriptBuilderRequested;
        public event EventHandler ScriptBuilderDismissed;

        /// <summary>The editor's settings from the property's editor type class.</summary>
        public virtual string InitializationString { get; set; }

        public virtual bool IsReadOnly { get; set; }

        /// <summary>Whether the editor offers an expanded (drop-down) editor.</summary>
        public virtual bool IsExpandedEditorAvailable { get; set; }

        /// <summary>
        /// How the expanded editor is shown: in place below the property (the default) or in a
        /// dialog.
        /// </summary>
        public virtual ExpandedEditorHostTypes ExpandedEditorHostType { get { return ExpandedEditorHostTypes.Normal; } }

        /// <summary>Whether an empty selection keeps the value it had (the item pickers).</summary>
        public virtual bool CapturesBackupValue
        {
            get { return false; }
        }

        /// <summary>Shows the new Value in the editor's controls.</summary>
        public virtual void Value_Changed()
        {
        }

        /// <summary>The element whose property the grid binds to the edited property.</summary>
        public virtual FrameworkElement GetValueControl()
        {
            return this;
        }

        public virtual string GetValueBindingPropertyPath()
        {
            return "Value";
        }

        /// <summary>The type the grid converts the property's value to before showing it.</summary>
        public virtual Type GetValueDisplayType()
        {
            return null;
        }

        public virtual void SetInitialFocus()
        {
            Focus();
        }

        public virtual void ExpandedEditorVisibilityChanged(Visibility visibility)
        {
        }

        protected void FireBindingRequested(object sender)
        {
            if (BindingRequested != null)
                BindingRequested(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Asks the property grid to bind the editor's value control again.
        /// </summary>
        public void RequestBinding()
        {
            FireBindingRequested(this);
        }

        /// <summary>
        /// Tells the grid that Value holds an edit; a preview (a colour being dragged) carries the
        /// value it shows.
        /// </summary>
        protected void FireValueUpdated(object sender, bool isPreview = false, object previewValue = null)
        {
            if (ValueUpdated != null)
                ValueUpdated(sender, new ValueUpdatedEventArgs { IsPreview = isPreview, PreviewValue = previewValue });
        }

        protected void FireExpandedEditorRequested(object sender)
        {
            if (ExpandedEditorRequested != null)
                ExpandedEditorRequested(sender, EventArgs.Empty);
        }

        protected void FireExpandedEditorDismissed(object sender)
        {
            if (ExpandedEditorDismissed != null)
                ExpandedEditorDismissed(sender, EventArgs.Empty);
        }

        protected void FirePointPickerRequested(object sender)
        {
            if (PointPickerRequested != null)
                PointPickerRequested(sender, EventArgs.Empty);
        }

        protected void FireParameterPickerRequested(object sender)
        {
            if (ParameterPickerRequested != null)
                ParameterPickerRequested(sender, EventArgs.Empty);
        }
    }
}
