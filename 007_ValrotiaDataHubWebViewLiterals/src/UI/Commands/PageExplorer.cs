/*
 * Holds the string keys for page explorer commands. These cover filtering and grouping its grid,
 * toggling columns and expanding or collapsing groups. They also cover opening, copying or
 * deleting the selected page and copying page properties. Where actions match, the member names
 * match the control explorer's, but every value here begins with COMMAND_PageExplorer_. That
 * segment keeps the two sets apart.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class PageExplorer
    {
        public const string ToggleFilter = "COMMAND_PageExplorer_ToggleFilter";
        public const string ApplyFilter = "COMMAND_PageExplorer_ApplyFilter";
        public const string ClearFilter = "COMMAND_PageExplorer_ClearFilter";
        public const string ApplyGrouping = "COMMAND_PageExplorer_ApplyGrouping";
        public const string ClearGrouping = "COMMAND_PageExplorer_ClearGrouping";

        /// <summary>
        /// Each column toggle key is this prefix plus a column name; the prefix plus PageName gives
        /// ToggleGridColumnVisibility_PageName. The page grid has PageName and FileName columns,
        /// where the control grid has ControlName, Category, ConfigFileName and ControlFileName.
        /// </summary>
        public const string ToggleGridColumnCommandPrefix = "COMMAND_PageExplorer_ToggleGridColumnVisibility_";
        public const string ToggleGridColumnVisibility_ErrorIndicator = "COMMAND_PageExplorer_ToggleGridColumnVisibility_ErrorIndicator";
        public const string ToggleGridColumnVisibility_ActionButton = "COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionButton";
        public const string ToggleGridColumnVisibility_ActionCheckBox = "COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionCheckBox";
        public const string ToggleGridColumnVisibility_PageName = "COMMAND_PageExplorer_ToggleGridColumnVisibility_PageName";
        public const string ToggleGridColumnVisibility_Folder = "COMMAND_PageExplorer_ToggleGridColumnVisibility_Folder";
        public const string ToggleGridColumnVisibility_FileName = "COMMAND_PageExplorer_ToggleGridColumnVisibility_FileName";
        public const string ToggleGridColumnVisibility_Owner = "COMMAND_PageExplorer_ToggleGridColumnVisibility_Owner";
        public const string ToggleGridColumnVisibility_Description = "COMMAND_PageExplorer_ToggleGridColumnVisibility_Description";

        /// <summary>
        /// These expand and collapse keys mirror the control and property explorer ones but stay
        /// distinct through the PageExplorer_ segment.
        /// </summary>
        public const string ExpandAllGroups = "COMMAND_PageExplorer_ExpandAllGroups";
        public const string CollapseAllGroups = "COMMAND_PageExplorer_CollapseAllGroups";
        public const string ExpandGroup = "COMMAND_PageExplorer_ExpandGroup";
        public const string CollapseGroup = "COMMAND_PageExplorer_CollapseGroup";

        public const string OpenSelectedPage = "COMMAND_PageExplorer_OpenSelectedPage";
        public const string CopySelectedPage = "COMMAND_PageExplorer_CopySelectedPage";
        public const string DeleteSelectedPage = "COMMAND_PageExplorer_DeleteSelectedPage";

        /// <summary>
        /// FullPath and Information are the copy keys without a matching column toggle. Information
        /// also appears among the control and property explorer copy keys.
        /// </summary>
        public const string CopyProperty_PageName = "COMMAND_PageExplorer_CopyProperty_PageName";
        public const string CopyProperty_Folder = "COMMAND_PageExplorer_CopyProperty_Folder";
        public const string CopyProperty_FileName = "COMMAND_PageExplorer_CopyProperty_FileName";
        public const string CopyProperty_FullPath = "COMMAND_PageExplorer_CopyProperty_FullPath";
        public const string CopyProperty_Owner = "COMMAND_PageExplorer_CopyProperty_Owner";
        public const string CopyProperty_Description = "COMMAND_PageExplorer_CopyProperty_Description";
        public const string CopyProperty_Information = "COMMAND_PageExplorer_CopyProperty_Information";
    }
}
