/*
 * Holds the string keys for property explorer commands. These cover grouping, column visibility,
 * group expansion and view toggles. They also cover resetting values, clearing bindings, copying,
 * pasting, capturing a dynamic element and the parameter picker. Most values start with
 * COMMAND_PropertyExplorer_, but the capture and parameter picker keys sit directly under COMMAND_
 * and must stay unique among all command keys. Unlike the page and control explorers, this class
 * has no filter keys.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class PropertyExplorer
    {
        public const string ClearGrouping = "COMMAND_PropertyExplorer_ClearGrouping";
        public const string ApplyGrouping = "COMMAND_PropertyExplorer_ApplyGrouping";

        /// <summary>
        /// Each column toggle key is this prefix plus a column name, for example the prefix plus
        /// BindingTypeIcon. There are thirteen column keys in all. Unlike the control and page
        /// explorers, this grid has no ActionButton toggle.
        /// </summary>
        public const string ToggleGridColumnCommandPrefix = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_";
        public const string ToggleGridColumnVisibility_ErrorIndicator = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ErrorIndicator";
        public const string ToggleGridColumnVisibility_ActionCheckBox = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ActionCheckBox";
        public const string ToggleGridColumnVisibility_BindingTypeIcon = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingTypeIcon";
        public const string ToggleGridColumnVisibility_Label = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Label";
        public const string ToggleGridColumnVisibility_ParameterName = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ParameterName";
        public const string ToggleGridColumnVisibility_Category = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Category";
        public const string ToggleGridColumnVisibility_Value = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Value";
        public const string ToggleGridColumnVisibility_BindingType = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingType";
        public const string ToggleGridColumnVisibility_CurrentBindingExpression = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_CurrentBindingExpression";
        public const string ToggleGridColumnVisibility_Default = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Default";
        public const string ToggleGridColumnVisibility_TargetPath = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_TargetPath";
        public const string ToggleGridColumnVisibility_EditorType = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorType";
        public const string ToggleGridColumnVisibility_EditorTypeClass = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorTypeClass";

        public const string ExpandAllGroups = "COMMAND_PropertyExplorer_ExpandAllGroups";
        public const string CollapseAllGroups = "COMMAND_PropertyExplorer_CollapseAllGroups";
        public const string ExpandGroup = "COMMAND_PropertyExplorer_ExpandGroup";
        public const string CollapseGroup = "COMMAND_PropertyExplorer_CollapseGroup";

        /// <summary>
        /// ToggleShowBindingColumns and ToggleShowParameterNameColumn are keys of their own. They
        /// are separate from the per-column toggles above, though both concern columns.
        /// </summary>
        public const string ToggleShowCommonProperties = "COMMAND_PropertyExplorer_ToggleShowCommonProperties";
        public const string ToggleShowOnlyParametersWithErrors = "COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors";
        public const string ToggleShowScriptProperties = "COMMAND_PropertyExplorer_ToggleShowScriptProperties";
        public const string ToggleShowBindingColumns = "COMMAND_PropertyExplorer_ToggleShowBindingColumns";
        public const string ToggleShowParameterNameColumn = "COMMAND_PropertyExplorer_ToggleShowParameterNameColumn";
        public const string ToggleShowControlDescription = "COMMAND_PropertyExplorer_ToggleShowControlDescription";
        public const string ToggleShowPropertyExplorerGroupHeaderToolTips = "COMMAND_PropertyExplorer_ToggleShowPropertyExplorerGroupHeaderToolTips";
        /// <summary>
        /// ResetValueToDefault, ClearBindingExpressions and CopyAsReference share the explorer
        /// segment with the view toggles above, but they are actions, not on-off toggles.
        /// </summary>
        public const string ResetValueToDefault = "COMMAND_PropertyExplorer_ResetValueToDefault";
        public const string ClearBindingExpressions = "COMMAND_PropertyExplorer_ClearBindingExpressions";
        public const string CopyAsReference = "COMMAND_PropertyExplorer_CopyAsReference";

        /// <summary>
        /// Only TargetPath and Information have copy keys here, far fewer than the thirteen column
        /// keys.
        /// </summary>
        public const string CopyProperty_TargetPath = "COMMAND_PropertyExplorer_CopyProperty_TargetPath";
        public const string CopyProperty_Information = "COMMAND_PropertyExplorer_CopyProperty_Information";

        /// <summary>
        /// PasteValue and PasteLink are two separate paste keys, both distinct from the Edit key
        /// COMMAND_Paste.
        /// </summary>
        public const string PasteValue = "COMMAND_PropertyExplorer_PasteValue";
        public const string PasteLink = "COMMAND_PropertyExplorer_PasteLink";

        public const string CaptureDynamicElement = "COMMAND_CaptureDynamicElement";

        /// <summary>
        /// Like CaptureDynamicElement above, the parameter picker keys carry no PropertyExplorer_
        /// segment.
        /// </summary>
        public const string SubmitParameterPickerResult = "COMMAND_SubmitParameterPickerResult";
        public const string ToggleParameterPickerIncludeCommonProperties = "COMMAND_ToggleParameterPickerIncludeCommonProperties";
        public const string ToggleParameterPickerFilterMatchingType = "COMMAND_ToggleParameterPickerFilterMatchingType";
    }
}
