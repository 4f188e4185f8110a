namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// File actions. None is zero, so it is the default.
    /// </summary>
    public enum FileOperation
    {
        None,
        Open,
        Save,
        Delete,
        Rename,
        Move,
        Copy,
        PropertyChange
    }
}
