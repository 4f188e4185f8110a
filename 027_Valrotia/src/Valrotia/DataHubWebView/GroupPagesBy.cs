namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Five page grouping choices, including both nested orders of folder and owner.
    /// </summary>
    public enum GroupPagesBy
    {
        None,
        Folder,
        Owner,
        FolderThenOwner,
        OwnerThenFolder
    }
}
