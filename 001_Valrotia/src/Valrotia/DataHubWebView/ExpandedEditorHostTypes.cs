namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Normal is zero, so an unset host type means Normal, not a dialog.
    /// </summary>
    public enum ExpandedEditorHostTypes
    {
        Normal = 0,
        Dialog = 1,
        ResizableDialog = 2,
        // A non-modal dialog over the page.
        Overlay = 3,
        // The names the editors and the main view give the in-place (row details) host.
        None = Normal,
        StackedVertically = Normal
    }
}
