/*
 * Generic view model for a wait dialog, holding a loading indicator of any type T, the visibility
 * of a cancel button and a callback for cancelling. As in the other dialog models, setters ignore
 * equal values and call OnPropertyChanged otherwise. The callback is only stored here, and nothing
 * in this class invokes it.
 */
using System;
using System.Windows;

namespace DataHubWebView.Core
{
    public class WaitDialogViewModel<T> : BaseDialogViewModel
    {
        /// <summary>
        /// default(T) is null for reference types and the zero value for value types.
        /// </summary>
        private T _loadingIndicator = default(T);
        /// <summary>
        /// Not initialized, so it starts at Visibility's zero value, Visible, and the cancel button
        /// is shown unless a caller hides it.
        /// </summary>
        private Visibility _showCancelButton;
        private Action<object> _cancelCallback = null;

        public T LoadingIndicator
        {
            get
            {
                return _loadingIndicator;
            }
            set
            {
                // object.Equals boxes value-type indicators and compares them by value, and it
                // falls back to the type's Equals for reference types.
                if (object.Equals(this._loadingIndicator, value))
                {
                    return;
                }
                this._loadingIndicator = value;
                this.OnPropertyChanged(nameof(LoadingIndicator));
            }
        }

        public Visibility ShowCancelButton
        {
            get
            {
                return _showCancelButton;
            }
            set
            {
                // Plain enum comparison, so setting Collapsed twice raises only one notification.
                if (this._showCancelButton == value)
                {
                    return;
                }
                this._showCancelButton = value;
                this.OnPropertyChanged(nameof(ShowCancelButton));
            }
        }

        public Action<object> CancelCallback
        {
            get
            {
                return _cancelCallback;
            }
            set
            {
                if (object.Equals(this._cancelCallback, value))
                {
                    return;
                }
                this._cancelCallback = value;
                this.OnPropertyChanged(nameof(CancelCallback));
            }
        }
    }
}
