namespace Valrotia.DataHubWebView.Resources {
    public partial class Commands {
        
        public static string COMMAND_Zoom100 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Zoom100", resourceCulture);
            }
        }
        
        public static string COMMAND_Zoom100_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Zoom100_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomBestFit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomBestFit", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomBestFit_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomBestFit_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomBestFit_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomBestFit_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomIn {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomIn", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomIn_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomIn_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomIn_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomIn_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomMax {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomMax", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomMax_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomMax_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomMin {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomMin", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomMin_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomMin_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomOut {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomOut", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomOut_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomOut_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomOut_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomOut_Shortcut", resourceCulture);
            }
        }
        
        public static string COMMAND_ZoomPercent {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_ZoomPercent", resourceCulture);
            }
        }
        
        public static string LABEL_FilterText_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LABEL_FilterText_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_Banners {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Banners", resourceCulture);
            }
        }
        
        public static string MENUITEM_Banners_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Banners_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_BannersInEffect {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_BannersInEffect", resourceCulture);
            }
        }
        
        public static string MENUITEM_ControlToolbars {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ControlToolbars", resourceCulture);
            }
        }
        
        public static string MENUITEM_Data {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Data", resourceCulture);
            }
        }
        
        public static string MENUITEM_Edit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Edit", resourceCulture);
            }
        }
        
        public static string MENUITEM_Edit_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Edit_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_File {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_File", resourceCulture);
            }
        }
        
        public static string MENUITEM_File_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_File_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_Format {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Format", resourceCulture);
            }
        }
        
        public static string MENUITEM_FormatAlign {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_FormatAlign", resourceCulture);
            }
        }
        
        public static string MENUITEM_FormatArrange {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_FormatArrange", resourceCulture);
            }
        }
        
        public static string MENUITEM_FormatOrder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_FormatOrder", resourceCulture);
            }
        }
        
        public static string MENUITEM_FunctionalityToolbars {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_FunctionalityToolbars", resourceCulture);
            }
        }
        
        public static string MENUITEM_Help {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Help", resourceCulture);
            }
        }
        
        public static string MENUITEM_Insert {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Insert", resourceCulture);
            }
        }
        
        public static string MENUITEM_New {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_New", resourceCulture);
            }
        }
        
        public static string MENUITEM_New_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_New_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_Page {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Page", resourceCulture);
            }
        }
        
        public static string MENUITEM_Page_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Page_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_RemoveTags {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_RemoveTags", resourceCulture);
            }
        }
        
        public static string MENUITEM_RunModeOptions {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_RunModeOptions", resourceCulture);
            }
        }
        
        public static string MENUITEM_Select {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Select", resourceCulture);
            }
        }
        
        public static string MENUITEM_Select_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Select_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_Tags {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Tags", resourceCulture);
            }
        }
        
        public static string MENUITEM_Tags_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Tags_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_Tools {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Tools", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsConnection {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsConnection", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsDiagnostics {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsDiagnostics", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsDiagnostics_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsDiagnostics_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsDiagnosticsTraceConfiguration {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsDiagnosticsTraceConfiguration", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsDiagnosticsTraceConfiguration_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsDiagnosticsTraceConfiguration_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsDiagnosticsViewTraceHistoryFilter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsDiagnosticsViewTraceHistoryFilter", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsSecurity {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsSecurity", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsTesting {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsTesting", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsTheme {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsTheme", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsTheme_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsTheme_Icon", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsThemeBlue {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsThemeBlue", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsThemeBrown {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsThemeBrown", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsThemeGreen {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsThemeGreen", resourceCulture);
            }
        }
        
        public static string MENUITEM_ToolsThemeLormelin {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ToolsThemeLormelin", resourceCulture);
            }
        }
        
        public static string MENUITEM_Upload {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Upload", resourceCulture);
            }
        }
        
        public static string MENUITEM_Upload_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_Upload_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_UploadToMy {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_UploadToMy", resourceCulture);
            }
        }
        
        public static string MENUITEM_UploadToMy_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_UploadToMy_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_UploadToShared {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_UploadToShared", resourceCulture);
            }
        }
        
        public static string MENUITEM_UploadToShared_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_UploadToShared_ToolTip", resourceCulture);
            }
        }
        
        public static string MENUITEM_View {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_View", resourceCulture);
            }
        }
        
        public static string MENUITEM_ViewToolbars {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ViewToolbars", resourceCulture);
            }
        }
        
        public static string MENUITEM_ViewZoom {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MENUITEM_ViewZoom", resourceCulture);
            }
        }
    }
}
