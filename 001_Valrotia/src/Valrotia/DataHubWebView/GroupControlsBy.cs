/*
 * Grouping for controls: none, by category, by folder, or nested both ways.
 */
namespace Valrotia.DataHubWebView
{
    public enum GroupControlsBy
    {
        None = 0,
        Category = 1,
        Folder = 2,
        CategoryThenFolder = 3,
        FolderThenCategory = 4
    }
}
