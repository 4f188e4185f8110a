namespace Valrotia.DataHubWebView.Resources {
    public partial class Commands {
        
        public static string COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlFileName {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlFileName", resourceCulture);
            }
        }
        
        public static string COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlName {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ControlExplorer_ToggleGridColumnVisibility_ControlName", resourceCulture);
            }
        }
        
        public static string COMMAND_ControlExplorer_ToggleGridColumnVisibility_Description {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ControlExplorer_ToggleGridColumnVisibility_Description", resourceCulture);
            }
        }
        
        public static string COMMAND_ControlExplorer_ToggleGridColumnVisibility_ErrorIndicator {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ControlExplorer_ToggleGridColumnVisibility_ErrorIndicator", resourceCulture);
            }
        }
        
        public static string COMMAND_ControlExplorer_ToggleGridColumnVisibility_Folder {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ControlExplorer_ToggleGridColumnVisibility_Folder", resourceCulture);
            }
        }
        
        public static string COMMAND_ControlExplorer_ToggleGridColumnVisibility_Owner {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ControlExplorer_ToggleGridColumnVisibility_Owner", resourceCulture);
            }
        }
        
        public static string COMMAND_Copy {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Copy", resourceCulture);
            }
        }
        
        public static string COMMAND_Copy_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Copy_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_Copy_Shortcut {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Copy_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_Copy_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Copy_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_CopySelectedMessageHistoryItem {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CopySelectedMessageHistoryItem", resourceCulture);
            }
        }
        
        public static string COMMAND_CopySelectedMessageHistoryItem_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CopySelectedMessageHistoryItem_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_CopySelectedMessageHistoryItem_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CopySelectedMessageHistoryItem_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_Create {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Create", resourceCulture);
            }
        }
        
        public static string COMMAND_Create_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Create_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_Create_Shortcut {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Create_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_Create_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Create_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateControl {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateControl", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateControl_UndoText {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateControl_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateMobilePage {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateMobilePage", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateMobilePage_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateMobilePage_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateMobilePage_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateMobilePage_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_CreatePage {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreatePage", resourceCulture);
            }
        }
        
        public static string COMMAND_CreatePage_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreatePage_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_CreatePage_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreatePage_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateSilverlightPage {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateSilverlightPage", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateSilverlightPage_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateSilverlightPage_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_CreateSilverlightPage_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_CreateSilverlightPage_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_Cut {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Cut", resourceCulture);
            }
        }
        
        public static string COMMAND_Cut_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Cut_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_Cut_Shortcut {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Cut_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_Cut_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Cut_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_DataHub_ToggleGlobalReadOnly {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DataHub_ToggleGlobalReadOnly", resourceCulture);
            }
        }
        
        public static string COMMAND_DataHub_ToggleGlobalReadOnly_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DataHub_ToggleGlobalReadOnly_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_DataHub_ToggleSuspendDesignModeUpdates {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DataHub_ToggleSuspendDesignModeUpdates", resourceCulture);
            }
        }
        
        public static string COMMAND_DataHub_ToggleSuspendDesignModeUpdates_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DataHub_ToggleSuspendDesignModeUpdates_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_DataHub_ToggleSuspendDesignModeUpdates_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DataHub_ToggleSuspendDesignModeUpdates_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_Delete {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Delete", resourceCulture);
            }
        }
        
        public static string COMMAND_Delete_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Delete_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_Delete_Shortcut {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Delete_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_DeleteControl {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DeleteControl", resourceCulture);
            }
        }
        
        public static string COMMAND_DeletePage {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DeletePage", resourceCulture);
            }
        }
        
        public static string COMMAND_DrawingSurface_ClearSelection {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DrawingSurface_ClearSelection", resourceCulture);
            }
        }
        
        public static string COMMAND_DrawingSurface_DeleteSelectedElements {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DrawingSurface_DeleteSelectedElements", resourceCulture);
            }
        }
        
        public static string COMMAND_DrawingSurface_DeleteSelectedElements_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DrawingSurface_DeleteSelectedElements_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_DrawingSurface_RenameSelectedElement {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_DrawingSurface_RenameSelectedElement", resourceCulture);
            }
        }
        
        public static string COMMAND_Duplicate {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Duplicate", resourceCulture);
            }
        }
        
        public static string COMMAND_Duplicate_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Duplicate_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_EnterRunMode {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_EnterRunMode", resourceCulture);
            }
        }
        
        public static string COMMAND_EnterRunMode_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_EnterRunMode_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_Exit {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Exit", resourceCulture);
            }
        }
        
        public static string COMMAND_ExitRunMode {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ExitRunMode", resourceCulture);
            }
        }
        
        public static string COMMAND_ExitRunMode_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ExitRunMode_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_Explorer_SavePreferredMaxWidth {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Explorer_SavePreferredMaxWidth", resourceCulture);
            }
        }
        
        public static string COMMAND_Explorer_SetBestFitWidth {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Explorer_SetBestFitWidth", resourceCulture);
            }
        }
        
        public static string COMMAND_Explorer_SetWidth {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Explorer_SetWidth", resourceCulture);
            }
        }
        
        public static string COMMAND_Explorer_TogglePreferredMaxWidth {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Explorer_TogglePreferredMaxWidth", resourceCulture);
            }
        }
        
        public static string COMMAND_Explorer_TogglePreferredMaxWidth_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Explorer_TogglePreferredMaxWidth_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FileBrowser {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FileBrowser", resourceCulture);
            }
        }
        
        public static string COMMAND_Find {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Find", resourceCulture);
            }
        }
        
        public static string COMMAND_Find_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Find_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_Find_Shortcut {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Find_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignBottom {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignBottom", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignBottom_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignBottom_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignBottom_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignBottom_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignCenter {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignCenter", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignCenter_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignCenter_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignCenter_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignCenter_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignLeft {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignLeft", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignLeft_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignLeft_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignLeft_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignLeft_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignMiddle {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignMiddle", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignMiddle_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignMiddle_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignMiddle_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignMiddle_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignRight {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignRight", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignRight_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignRight_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignRight_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignRight_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignTop {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignTop", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignTop_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignTop_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatAlignTop_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatAlignTop_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeBringForward {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeBringForward", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeBringForward_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeBringForward_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeBringForward_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeBringForward_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeBringToFront {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeBringToFront", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeBringToFront_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeBringToFront_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeBringToFront_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeBringToFront_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeCancelGroup {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeCancelGroup", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeCancelGroup_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeCancelGroup_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeGroup {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeGroup", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeGroup_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeGroup_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeRegroup {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeRegroup", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeRegroup_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeRegroup_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeSendBackward {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeSendBackward", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeSendBackward_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeSendBackward_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeSendBackward_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeSendBackward_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeSendToBack {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeSendToBack", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeSendToBack_Icon {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeSendToBack_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeSendToBack_ToolTip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeSendToBack_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeToggleShowUngroupReminder {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeToggleShowUngroupReminder", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeToggleShowUngroupReminder_Tooltip {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeToggleShowUngroupReminder_Tooltip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatArrangeUngroup {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeUngroup", resourceCulture);
            }
        }
    }
}
