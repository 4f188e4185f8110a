using System;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Event args that are passed to when PropertyEditor.ValueUpdated is fired.
    /// Includes IPropertyEditor.IsPreview and IPropertyEditor.PreviewValue.
    /// </summary>
    public class ValueUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are public and settable and hold no state of their own.
        /// </summary>
        public bool IsPreview;
        public object PreviewValue;

        /// <summary>
        /// The value before and after the edit, for the property command's undo and redo.
        /// </summary>
        public object OldValue;
        public object NewValue;

        public ValueUpdatedEventArgs()
        {
        }

        public ValueUpdatedEventArgs(object oldValue, object newValue, bool isPreview, object previewValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
            IsPreview = isPreview;
            PreviewValue = previewValue;
        }
    }
}
