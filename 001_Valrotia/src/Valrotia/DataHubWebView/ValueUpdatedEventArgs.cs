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
    }
}
