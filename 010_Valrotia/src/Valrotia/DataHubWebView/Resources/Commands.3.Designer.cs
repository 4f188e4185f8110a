namespace Valrotia.DataHubWebView.Resources {
    public partial class Commands {
        
        public static string COMMAND_FormatArrangeUngroup_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatArrangeUngroup_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignCenter {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignCenter", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignCenter_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignCenter_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignCenter_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignCenter_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignCenter_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignCenter_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignLeft {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignLeft", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignLeft_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignLeft_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignLeft_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignLeft_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignLeft_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignLeft_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignRight {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignRight", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignRight_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignRight_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignRight_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignRight_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextAlignRight_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextAlignRight_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextBold {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextBold", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextBold_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextBold_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextBold_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextBold_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextBold_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextBold_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextItalic {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextItalic", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextItalic_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextItalic_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextItalic_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextItalic_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextItalic_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextItalic_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextUnderline {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextUnderline", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextUnderline_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextUnderline_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextUnderline_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextUnderline_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_FormatTextUnderline_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_FormatTextUnderline_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpAbout {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpAbout", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpAbout_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpAbout_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpAboutTalmeNix {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpAboutTalmeNix", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpAboutTalmeNix_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpAboutTalmeNix_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpAboutSilverlight {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpAboutSilverlight", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpAboutSilverlight_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpAboutSilverlight_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpBrandedAbout {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpBrandedAbout", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpBrandedAbout_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpBrandedAbout_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpBrandedAboutCompany {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpBrandedAboutCompany", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpBrandedAboutCompany_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpBrandedAboutCompany_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpBrandedViewHelp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpBrandedViewHelp", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpBrandedViewHelp_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpBrandedViewHelp_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpViewHelp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpViewHelp", resourceCulture);
            }
        }
        
        public static string COMMAND_HelpViewHelp_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HelpViewHelp_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_HideAllControlToolbars {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HideAllControlToolbars", resourceCulture);
            }
        }
        
        public static string COMMAND_HideAllControlToolbars_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HideAllControlToolbars_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_HideControlToolbar {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_HideControlToolbar", resourceCulture);
            }
        }
        
        public static string COMMAND_IncreaseIsolatedStorageQuota {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_IncreaseIsolatedStorageQuota", resourceCulture);
            }
        }
        
        public static string COMMAND_IncreaseIsolatedStorageQuota_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_IncreaseIsolatedStorageQuota_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_InsertComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_InsertComment", resourceCulture);
            }
        }
        
        public static string COMMAND_InsertComment_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_InsertComment_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_InsertComment_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_InsertComment_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_LockGroupIfChildIsLocked {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_LockGroupIfChildIsLocked", resourceCulture);
            }
        }
        
        public static string COMMAND_MakeBackupPageCurrent {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MakeBackupPageCurrent", resourceCulture);
            }
        }
        
        public static string COMMAND_MakeBackupPageCurrent_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MakeBackupPageCurrent_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ApplyFilter {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ApplyFilter", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ClearMessages {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ClearMessages", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ClearMessages_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ClearMessages_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ClearMessages_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ClearMessages_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ClearMessagesBeforeThisTimestamp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ClearMessagesBeforeThisTimestamp", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ClearMessagesBeforeThisTimestamp_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ClearMessagesBeforeThisTimestamp_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_SendMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_SendMessage", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_SendMessage_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_SendMessage_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ToggleGridColumnVisibility_FileName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ToggleGridColumnVisibility_FileName", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ToggleGridColumnVisibility_Folder {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ToggleGridColumnVisibility_Folder", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ToggleGridColumnVisibility_Message {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ToggleGridColumnVisibility_Message", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ToggleGridColumnVisibility_MessageType {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ToggleGridColumnVisibility_MessageType", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ToggleGridColumnVisibility_Sender {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ToggleGridColumnVisibility_Sender", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ToggleGridColumnVisibility_Subtype {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ToggleGridColumnVisibility_Subtype", resourceCulture);
            }
        }
        
        public static string COMMAND_MessageExplorer_ToggleGridColumnVisibility_Timestamp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MessageExplorer_ToggleGridColumnVisibility_Timestamp", resourceCulture);
            }
        }
        
        public static string COMMAND_MoveSelectedElementsWithMouse {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_MoveSelectedElementsWithMouse", resourceCulture);
            }
        }
        
        public static string COMMAND_NavigateToControlHelp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NavigateToControlHelp", resourceCulture);
            }
        }
        
        public static string COMMAND_NavigateToUrl {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NavigateToUrl", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDown {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDown", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDown_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDown_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDown_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDown_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDown_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDown_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownLarge {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownLarge", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownLarge_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownLarge_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownLarge_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownLarge_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownLarge_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownLarge_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownLarge_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownLarge_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownMedium {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownMedium", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownMedium_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownMedium_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownMedium_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownMedium_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownMedium_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownMedium_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownMedium_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownMedium_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownSmall {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownSmall", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownSmall_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownSmall_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownSmall_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownSmall_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownSmall_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownSmall_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeDownSmall_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeDownSmall_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeft {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeft", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeft_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeft_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeft_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeft_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeft_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeft_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftLarge {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftLarge", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftLarge_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftLarge_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftLarge_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftLarge_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftLarge_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftLarge_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftLarge_UndoText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftLarge_UndoText", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftMedium {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftMedium", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftMedium_Icon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftMedium_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_NudgeLeftMedium_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_NudgeLeftMedium_Shortcut", resourceCulture);
            }
        }
    }
}
