#region Using Directives

using System;
using System.Runtime.CompilerServices;

#endregion

namespace Valrotia.DataHubWebView
{
    #region Classes

    /// <summary>
    /// One dialog's settings, plus its result and any login or save-as input it gathers.
    /// </summary>
    [SuppressIldasm]
    public class PopupDialogProperties
    {
        #region Public and Protected Fields

        public string Caption;
        public string Title;
        public DialogIconType Icon;
        public DialogContentType ContentType;
        public object ContentSource;
        public DialogButtons Buttons;
        public string CustomButtonText;

        public object DialogArgument;

        //
        // Dialog modality properties
        //
        public bool IsModal;
        public bool IsAsync;

        public object AsyncState;
        public Guid RequestId;

        //
        // Dialog execution properties
        //
        public bool OverrideRunSilently;
        public bool ShowImmediately;
        public bool IsCritical;

        public bool IsWaitDialog;

        public DateTime enqueueTimestamp;
        public DateTime dequeueTimestamp;

        // Expanded editor?
        public bool IsExpandedEditor;

        //
        // Secondary status
        //
        public DialogResult Result;
        public string ResultText;

        //
        // Login/password manager properties
        //
        public string OrganizationName;
        public string UserName;
        public string Password;
        public string NewPassword;
        public string RetypeNewPassword;

        //
        // Save As parameters
        //
        public string SavePageAs_Folder;
        public string SavePageAs_Filename;

        #endregion Public and Protected Fields

        #region Overridden Methods

        [SuppressIldasm]
        public override string ToString()
        {
            // Content shows string sources as their text, null as empty, and any other object only
            // by its type name. A StringBuilder source, for example, prints as
            // "System.Text.StringBuilder".
            return string.Format(
                "Title: {0}\nCaption: {1}\nIcon: {2}\nContentType: {3}\nContent: {4}\nRequest Id: {5}",
                this.Title,
                this.Caption,
                this.Icon.ToString(),
                this.ContentType.ToString(),
                this.ContentSource == null ?
                    string.Empty : this.ContentSource is string ?
                        this.ContentSource.ToString() : this.ContentSource.GetType().ToString(),
                this.RequestId);
        }

        [SuppressIldasm]
        /// <summary>
        /// "Sufficiently" equals means Title, Caption, Icon, ContentType, Buttons, IsModal and IsAsync are all equal.
        /// </summary>
        public bool SufficientlyEqualTo(PopupDialogProperties other)
        {
            // A null Title or Caption on this instance always yields false, so such dialogs never
            // match, not even themselves. Once Title is non-null, other must not be null. String
            // comparison is ordinal and case-sensitive.
            return
                this.Title != null && this.Title.Equals(other.Title) &&
                this.Caption != null && this.Caption.Equals(other.Caption) &&
                this.Icon.Equals(other.Icon) &&
                this.ContentType.Equals(other.ContentType) &&
                this.Buttons.Equals(other.Buttons) &&
                this.IsModal.Equals(other.IsModal) &&
                this.IsAsync.Equals(other.IsAsync);
        }

        #endregion Overridden Methods
    }

    #endregion Classes
}
