/*
 * View model for a property editor dialog, holding the object being edited, a path string, the
 * apply button's caption and a callback for applying changes. Each setter returns early when the
 * new value equals the stored one and otherwise calls OnPropertyChanged with the property's name.
 * Nothing in this class invokes the callback itself.
 */
using System;
using System.Windows;

namespace DataHubWebView.Core
{
    public class PropertyEditorDialogViewModel : BaseDialogViewModel
    {
        private object _property = null;
        private string _propertyPath = null;
        /// <summary>
        /// Caption starts as "Apply" until a caller sets another text.
        /// </summary>
        private string _applyText = "Apply";
        private Action<object> _applyCallback = null;

        public object Property
        {
            get
            {
                return _property;
            }
            set
            {
                // object.Equals defers to the stored object's Equals override, so assigning a
                // distinct but equal object keeps the old instance and raises no notification.
                if (object.Equals(this._property, value))
                {
                    return;
                }
                this._property = value;
                this.OnPropertyChanged(nameof(Property));
            }
        }

        public string PropertyPath
        {
            get
            {
                return _propertyPath;
            }
            set
            {
                // string.Equals is an ordinal, case-sensitive comparison, and two nulls count as
                // equal, so setting null on a null path does nothing.
                if (string.Equals(this._propertyPath, value))
                {
                    return;
                }
                this._propertyPath = value;
                this.OnPropertyChanged(nameof(PropertyPath));
            }
        }

        public string ApplyText
        {
            get
            {
                return _applyText;
            }
            set
            {
                if (string.Equals(this._applyText, value))
                {
                    return;
                }
                this._applyText = value;
                this.OnPropertyChanged(nameof(ApplyText));
            }
        }

        public Action<object> ApplyCallback
        {
            get
            {
                return _applyCallback;
            }
            set
            {
                // Delegate equality compares target and method, so assigning a new delegate that
                // wraps the same method on the same target is skipped.
                if (object.Equals(this._applyCallback, value))
                {
                    return;
                }
                this._applyCallback = value;
                this.OnPropertyChanged(nameof(ApplyCallback));
            }
        }
    }
}
