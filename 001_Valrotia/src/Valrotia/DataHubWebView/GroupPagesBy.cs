/*
 * Grouping for pages by folder, owner, or both nested in either order.
 */
namespace Valrotia.DataHubWebView
{
    public enum GroupPagesBy
    {
        None = 0,
        Folder = 1,
        Owner = 2,
        FolderThenOwner = 3,
        OwnerThenFolder = 4
    }
}
