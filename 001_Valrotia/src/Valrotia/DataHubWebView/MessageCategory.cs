namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// No explicit values: Diagnostic is 0, and reordering members changes their numbers.
    /// </summary>
    public enum MessageCategory
    {
        Diagnostic,     // diagnostic messages
        Content,        // content change notifications (add, remove, change, rename)
        User            // user to user communications
    }
}
