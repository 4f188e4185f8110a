/*
 * Holds the string keys for control explorer commands. These cover filtering and grouping its
 * grid, showing or hiding grid columns, and expanding or collapsing groups. They also cover
 * adding, copying, duplicating or deleting the selected control, and copying one of its
 * properties. Every value begins with COMMAND_ControlExplorer_, so it cannot collide with the page
 * or property explorer keys, which reuse many of these member names. Because these are const
 * fields, each value is compiled into every assembly that uses it, so a changed value needs those
 * callers rebuilt.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class ControlExplorer
    {
        public const string ToggleFilter = "COMMAND_ControlExplorer_ToggleFilter";
        public const string ApplyFilter = "COMMAND_ControlExplorer_ApplyFilter";
        public const string ClearFilter = "COMMAND_ControlExplorer_ClearFilter";
        public const string ClearGrouping = "COMMAND_ControlExplorer_ClearGrouping";
        public const string ApplyGrouping = "COMMAND_ControlExplorer_ApplyGrouping";

        /// <summary>
        /// This is the prefix shared by the column toggle keys below, and the prefix alone is not
        /// one of them. Appending a column name gives the full key: the prefix plus ErrorIndicator
        /// equals ToggleGridColumnVisibility_ErrorIndicator. A new column toggle must keep that
        /// exact spelling so that prefix plus column name still equals its key.
        /// </summary>
        public const string ToggleGridColumnCommandPrefix = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_";
        public const string ToggleGridColumnVisibility_ErrorIndicator = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ErrorIndicator";
        public const string ToggleGridColumnVisibility_ActionButton = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ActionButton";
        public const string ToggleGridColumnVisibility_ActionCheckBox = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ActionCheckBox";
        public const string ToggleGridColumnVisibility_ControlName = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlName";
        public const string ToggleGridColumnVisibility_Category = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Category";
        public const string ToggleGridColumnVisibility_Folder = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Folder";
        public const string ToggleGridColumnVisibility_ConfigFileName = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ConfigFileName";
        public const string ToggleGridColumnVisibility_ControlFileName = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlFileName";
        public const string ToggleGridColumnVisibility_Owner = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Owner";
        public const string ToggleGridColumnVisibility_Description = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_Description";

        /// <summary>
        /// The group expansion keys use the same member names as in the page and property
        /// explorers. Only the ControlExplorer_ segment in each value tells them apart.
        /// </summary>
        public const string ExpandAllGroups = "COMMAND_ControlExplorer_ExpandAllGroups";
        public const string CollapseAllGroups = "COMMAND_ControlExplorer_CollapseAllGroups";
        public const string ExpandGroup = "COMMAND_ControlExplorer_ExpandGroup";
        public const string CollapseGroup = "COMMAND_ControlExplorer_CollapseGroup";

        /// <summary>
        /// These keys act on a control from the toolbar or on the selected control. Their values
        /// are distinct from the Controls keys, which read COMMAND_ followed by the verb and
        /// Control.
        /// </summary>
        public const string CreateDragImage = "COMMAND_ControlExplorer_CreateDragImage";
        public const string AddControlFromControlToolbarToPage = "COMMAND_ControlExplorer_AddControlFromControlToolbarToPage";
        public const string AddSelectedControlToPage = "COMMAND_ControlExplorer_AddSelectedControlToPage";
        public const string CopySelectedControl = "COMMAND_ControlExplorer_CopySelectedControl";
        public const string DuplicateSelectedControl = "COMMAND_ControlExplorer_DuplicateSelectedControl";
        public const string DeleteSelectedControl = "COMMAND_ControlExplorer_DeleteSelectedControl";

        /// <summary>
        /// Most copy keys mirror a column name above: ControlName, Category, Folder,
        /// ConfigFileName, ControlFileName, Owner and Description. Their values use a CopyProperty_
        /// segment, so none of them starts with the column toggle prefix. Information has no column
        /// counterpart.
        /// </summary>
        public const string CopyProperty_ControlName = "COMMAND_ControlExplorer_CopyProperty_ControlName";
        public const string CopyProperty_Category = "COMMAND_ControlExplorer_CopyProperty_Category";
        public const string CopyProperty_Folder = "COMMAND_ControlExplorer_CopyProperty_Folder";
        public const string CopyProperty_ConfigFileName = "COMMAND_ControlExplorer_CopyProperty_ConfigFileName";
        public const string CopyProperty_ControlFileName = "COMMAND_ControlExplorer_CopyProperty_ControlFileName";
        public const string CopyProperty_Owner = "COMMAND_ControlExplorer_CopyProperty_Owner";
        public const string CopyProperty_Description = "COMMAND_ControlExplorer_CopyProperty_Description";
        public const string CopyProperty_Information = "COMMAND_ControlExplorer_CopyProperty_Information";
    }
}
