/*
 * Holds the keys for showing the tags common to the selected elements, selecting by tag, and
 * adding or removing tags. The values sit directly under COMMAND_ with no Tags_ segment.
 * SelectByTag must therefore stay distinct from DrawingSurface keys such as SelectByControlId.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Tags
    {
        public const string ShowCommonTagsForSelectedElements = "COMMAND_ShowCommonTagsForSelectedElements";
        public const string SelectByTag = "COMMAND_SelectByTag";
        public const string SelectElementsWithTags = "COMMAND_SelectElementsWithTags";
        public const string SelectElementsWithThisTag = "COMMAND_SelectElementsWithThisTag";
        public const string AddTagsToSelectedElements = "COMMAND_AddTagsToSelectedElements";
        public const string RemoveTags = "COMMAND_RemoveTags";
        public const string RemoveTagsFromSelectedElements = "COMMAND_RemoveTagsFromSelectedElements";
        public const string RemoveThisTagFromSelectedElements = "COMMAND_RemoveThisTagFromSelectedElements";
    }
}
