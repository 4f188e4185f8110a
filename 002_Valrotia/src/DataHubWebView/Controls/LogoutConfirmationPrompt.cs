namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Used to determine if a confirmation prompt is displayed or not when logging out.
    /// </summary>
    public enum LogoutConfirmationPrompt
    {
        /// <summary>
        /// Never is 0, so an unset value shows no prompt.
        /// </summary>
        Never,
        Always,
        UnsavedChanges,
        // The name the run-mode control panel (004) gives its default.
        WhenDraft = UnsavedChanges
    }
}
