/*
 * Five grouping choices, from None through the two nested orders of category and folder.
 */
namespace Valrotia.DataHubWebView
{
    public enum GroupControlsBy
    {
        None,
        Category,
        Folder,
        CategoryThenFolder,
        FolderThenCategory
    }
}
