namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Kinds of status. General is the first member, so it has the value zero.
    /// </summary>
    public enum StatusType
    {
        General,
        ToolTip,
        Connection,
        FileIO,
        ExternalComponent,
        Script,
    }
}
