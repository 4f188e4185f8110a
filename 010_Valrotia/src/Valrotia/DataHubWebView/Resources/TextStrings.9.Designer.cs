namespace Valrotia.DataHubWebView.Resources {
    public partial class TextStrings {
        
        public static string STATUS_LoadingContentSucceeded_Media {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingContentSucceeded_Media", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingContentSucceeded_Page {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingContentSucceeded_Page", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingContentSucceeded_Script {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingContentSucceeded_Script", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingContentSucceeded_Symbol {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingContentSucceeded_Symbol", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingContentSucceeded_SymbolMap {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingContentSucceeded_SymbolMap", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingControlXmlFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingControlXmlFailed", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingFailedRetrying {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingFailedRetrying", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingLanguageSupportFileList_LanguageSupportFile {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingLanguageSupportFileList_LanguageSupportFile", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPageApplyingControlXamlFormatString {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPageApplyingControlXamlFormatString", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPageFormatString {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPageFormatString", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPageLoadingControlXamlFormatString {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPageLoadingControlXamlFormatString", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPermissions {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPermissions", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPermissionsFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPermissionsFailed", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPermissionsFailedEmpty {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPermissionsFailedEmpty", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPermissionsFailedIdentityMismatch {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPermissionsFailedIdentityMismatch", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPermissionsNA {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPermissionsNA", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingPermissionsSucceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingPermissionsSucceeded", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserProfile {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserProfile", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserProfileFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserProfileFailed", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserProfileFailedEmpty {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserProfileFailedEmpty", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserProfileFailedIdentityMismatch {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserProfileFailedIdentityMismatch", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserSettings {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserSettings", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserSettingsFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserSettingsFailed", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserSettingsFailedEmpty {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserSettingsFailedEmpty", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserSettingsNA {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserSettingsNA", resourceCulture);
            }
        }
        
        public static string STATUS_LoadingUserSettingsSucceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_LoadingUserSettingsSucceeded", resourceCulture);
            }
        }
        
        public static string STATUS_MovingPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_MovingPage", resourceCulture);
            }
        }
        
        public static string STATUS_MovingPageFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_MovingPageFailed", resourceCulture);
            }
        }
        
        public static string STATUS_MovingPageSucceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_MovingPageSucceeded", resourceCulture);
            }
        }
        
        public static string STATUS_MultipleElementsSelected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_MultipleElementsSelected", resourceCulture);
            }
        }
        
        public static string STATUS_NoParametersWithErrors {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_NoParametersWithErrors", resourceCulture);
            }
        }
        
        public static string STATUS_OpeningPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_OpeningPage", resourceCulture);
            }
        }
        
        public static string STATUS_OpeningPageFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_OpeningPageFailed", resourceCulture);
            }
        }
        
        public static string STATUS_OpeningPageSucceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_OpeningPageSucceeded", resourceCulture);
            }
        }
        
        public static string STATUS_PageFailedToLoad {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_PageFailedToLoad", resourceCulture);
            }
        }
        
        public static string STATUS_ParameterPickerTargetElement {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_ParameterPickerTargetElement", resourceCulture);
            }
        }
        
        public static string STATUS_RenamingPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_RenamingPage", resourceCulture);
            }
        }
        
        public static string STATUS_RenamingPageFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_RenamingPageFailed", resourceCulture);
            }
        }
        
        public static string STATUS_RenamingPageSucceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_RenamingPageSucceeded", resourceCulture);
            }
        }
        
        public static string STATUS_ResettingConnection {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_ResettingConnection", resourceCulture);
            }
        }
        
        public static string STATUS_RetrievingProperties {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_RetrievingProperties", resourceCulture);
            }
        }
        
        public static string STATUS_SavingPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_SavingPage", resourceCulture);
            }
        }
        
        public static string STATUS_SavingPageFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_SavingPageFailed", resourceCulture);
            }
        }
        
        public static string STATUS_SavingPageSucceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_SavingPageSucceeded", resourceCulture);
            }
        }
        
        public static string STATUS_SingleElementSelected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_SingleElementSelected", resourceCulture);
            }
        }
        
        public static string STATUS_SymbolMapFailedToLoad {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_SymbolMapFailedToLoad", resourceCulture);
            }
        }
        
        public static string STATUS_UnauthorizedData {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_UnauthorizedData", resourceCulture);
            }
        }
        
        public static string STATUS_ValidatingCredentials {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_ValidatingCredentials", resourceCulture);
            }
        }
        
        public static string STATUS_ValidatingCredentialsFailedEmpty {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_ValidatingCredentialsFailedEmpty", resourceCulture);
            }
        }
        
        public static string STATUS_ValidatingCredentialsNA {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_ValidatingCredentialsNA", resourceCulture);
            }
        }
        
        public static string STATUS_XmlReadFailed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_XmlReadFailed", resourceCulture);
            }
        }
        
        public static string STATUS_XmlReadSucceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("STATUS_XmlReadSucceeded", resourceCulture);
            }
        }
        
        public static string TEXT_DialogQueueThresholdReached {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_DialogQueueThresholdReached", resourceCulture);
            }
        }
        
        public static string TEXT_PageIsDirty {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_PageIsDirty", resourceCulture);
            }
        }
        
        public static string TEXT_PageIsNotDirty {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_PageIsNotDirty", resourceCulture);
            }
        }
        
        public static string TEXT_SavePageAs {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_SavePageAs", resourceCulture);
            }
        }
        
        public static string TEXT_UnhandledException_DuringInitialization {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_UnhandledException_DuringInitialization", resourceCulture);
            }
        }
        
        public static string TEXT_UnhandledException_Logged {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_UnhandledException_Logged", resourceCulture);
            }
        }
        
        public static string TEXT_UnhandledException_NotLogged {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_UnhandledException_NotLogged", resourceCulture);
            }
        }
        
        public static string TEXT_UnhandledException_Unrecoverable {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TEXT_UnhandledException_Unrecoverable", resourceCulture);
            }
        }
        
        public static string THEME_ThemeDarkColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeDarkColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeDarkOutlineColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeDarkOutlineColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeLightColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeLightColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeMediumColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeMediumColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeNeutralDarkColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeNeutralDarkColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeNeutralLightColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeNeutralLightColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeNeutralMediumColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeNeutralMediumColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeNeutralVeryDarkColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeNeutralVeryDarkColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeNeutralVeryLightColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeNeutralVeryLightColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeReverseTextColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeReverseTextColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeShadowColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeShadowColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeTextColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeTextColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeVeryDarkColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeVeryDarkColor", resourceCulture);
            }
        }
        
        public static string THEME_ThemeVeryLightColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_ThemeVeryLightColor", resourceCulture);
            }
        }
        
        public static string THEME_UnassignedColor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("THEME_UnassignedColor", resourceCulture);
            }
        }
        
        public static string TITLE_Banners {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Banners", resourceCulture);
            }
        }
        
        public static string TITLE_CompatibilityWarning {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_CompatibilityWarning", resourceCulture);
            }
        }
        
        public static string TITLE_ConfigurationError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_ConfigurationError", resourceCulture);
            }
        }
        
        public static string TITLE_Confirmation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Confirmation", resourceCulture);
            }
        }
        
        public static string TITLE_ContentEventHistory {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_ContentEventHistory", resourceCulture);
            }
        }
        
        public static string TITLE_DataHubProductName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_DataHubProductName", resourceCulture);
            }
        }
        
        public static string TITLE_DialogQueue {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_DialogQueue", resourceCulture);
            }
        }
        
        public static string TITLE_HelpAbout {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_HelpAbout", resourceCulture);
            }
        }
        
        public static string TITLE_IsolatedStorage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_IsolatedStorage", resourceCulture);
            }
        }
        
        public static string TITLE_Options {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Options", resourceCulture);
            }
        }
        
        public static string TITLE_PermissionContextChanged {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_PermissionContextChanged", resourceCulture);
            }
        }
        
        public static string TITLE_PermissionDenied {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_PermissionDenied", resourceCulture);
            }
        }
        
        public static string TITLE_PleaseWait {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_PleaseWait", resourceCulture);
            }
        }
        
        public static string TITLE_Reminder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Reminder", resourceCulture);
            }
        }
        
        public static string TITLE_RenamePage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_RenamePage", resourceCulture);
            }
        }
        
        public static string TITLE_SavePageAs {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_SavePageAs", resourceCulture);
            }
        }
        
        public static string TITLE_Tags_AddTags {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Tags_AddTags", resourceCulture);
            }
        }
        
        public static string TITLE_Tags_CommonTags {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Tags_CommonTags", resourceCulture);
            }
        }
        
        public static string TITLE_Tags_RemoveTags {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Tags_RemoveTags", resourceCulture);
            }
        }
        
        public static string TITLE_Tags_SelectTaggedElements {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Tags_SelectTaggedElements", resourceCulture);
            }
        }
        
        public static string TITLE_TraceFilterConfiguration {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_TraceFilterConfiguration", resourceCulture);
            }
        }
        
        public static string TITLE_Troubleshooting {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_Troubleshooting", resourceCulture);
            }
        }
        
        public static string TITLE_UnhandledException {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TITLE_UnhandledException", resourceCulture);
            }
        }
        
        public static string WARNING_ControlExistsSavingWillOverwrite {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_ControlExistsSavingWillOverwrite", resourceCulture);
            }
        }
        
        public static string WARNING_ControlNameNotUnique {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_ControlNameNotUnique", resourceCulture);
            }
        }
        
        public static string WARNING_NoControlSelected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_NoControlSelected", resourceCulture);
            }
        }
        
        public static string WARNING_NoPermissionToSaveControl {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_NoPermissionToSaveControl", resourceCulture);
            }
        }
        
        public static string WARNING_NoPermissionToSavePage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_NoPermissionToSavePage", resourceCulture);
            }
        }
        
        public static string WARNING_PageExistsSavingWillOverwrite {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_PageExistsSavingWillOverwrite", resourceCulture);
            }
        }
        
        public static string WARNING_PageOwnedByOtherUser {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_PageOwnedByOtherUser", resourceCulture);
            }
        }
        
        public static string WARNING_UnableToRenamePageAlreadyExists {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("WARNING_UnableToRenamePageAlreadyExists", resourceCulture);
            }
        }
    }
}
