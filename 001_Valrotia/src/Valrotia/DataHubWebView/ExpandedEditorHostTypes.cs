namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Normal is zero, so an unset host type means Normal, not a dialog.
    /// </summary>
    public enum ExpandedEditorHostTypes
    {
        Normal = 0,
        Dialog = 1,
        ResizableDialog = 2
    }
}
