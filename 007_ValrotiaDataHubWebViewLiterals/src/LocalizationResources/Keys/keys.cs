/*
 * Maps symbolic C# names to the string keys of localized resources, grouped by the area that uses
 * them: the property explorer and its information messages, the status bar text, and theme values.
 * Every member is a const string, so its value is copied into each assembly that refers to it at
 * compile time, and changing a value reaches other assemblies only after they are rebuilt. The
 * values follow one prefix per group, PROPERTYEXPLORER_, PROPERTYEXPLORER_INFO_, STATUS_ and
 * THEME_, and that prefix is part of each key as it must appear in the resource file.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys
{
    /// <summary>
    /// Literals corresponding to resource keys in LocalizationResources\PropertyExplorer_LocalizationResources.
    /// </summary>
    public static class PropertyExplorer
    {
        /// <summary>
        /// PropertyExplorer keys carry the PROPERTYEXPLORER_ prefix, so MultipleElementsSelected
        /// here and StatusText.MultipleElementsSelected name two different resources despite
        /// sharing a member name; the _Description variants are separate keys of their own.
        /// </summary>
        public const string MultipleElementsSelected = "PROPERTYEXPLORER_MultipleElementsSelected";
        public const string MultipleElementsSelected_Description = "PROPERTYEXPLORER_MultipleElementsSelected_Description";
        public const string GroupOfElementsSelected = "PROPERTYEXPLORER_GroupOfElementsSelected";
        public const string GroupOfElementsSelected_Description = "PROPERTYEXPLORER_GroupOfElementsSelected_Description";
        public const string SelectedObjectType = "PROPERTYEXPLORER_SelectedObjectType";

        public const string BindingToolTip = "PROPERTYEXPLORER_BindingToolTip";
        public const string MultilineScriptBindingToolTip = "PROPERTYEXPLORER_MultilineScriptBindingToolTip";

        /// <summary>
        /// OutOfRange sits directly under PropertyExplorer, so its key has no INFO_ segment, unlike
        /// the information strings below.
        /// </summary>
        public const string OutOfRange = "PROPERTYEXPLORER_OutOfRange";

        /// <summary>
        /// The nested class puts INFO_ after the property explorer prefix, so ParameterIsReadOnly
        /// becomes PROPERTYEXPLORER_INFO_ParameterIsReadOnly; code refers to these as
        /// PropertyExplorer.InformationStrings members.
        /// </summary>
        public static class InformationStrings
        {
            public const string ParameterIsReadOnly = "PROPERTYEXPLORER_INFO_ParameterIsReadOnly";
            public const string DynamicElementHostIsNull = "PROPERTYEXPLORER_INFO_DynamicElementHostIsNull";
            public const string BindingExpressionIsNull = "PROPERTYEXPLORER_INFO_BindingExpressionIsNull";
            public const string InvalidBindingExpression = "PROPERTYEXPLORER_INFO_InvalidBindingExpression";
            public const string ReferencedElementDoesNotExist = "PROPERTYEXPLORER_INFO_ReferencedElementDoesNotExist";
            public const string ReferencedParameterDoesNotExist = "PROPERTYEXPLORER_INFO_ReferencedParameterDoesNotExist";
            public const string TargetIsNotADynamicElement = "PROPERTYEXPLORER_INFO_TargetIsNotADynamicElement";
            public const string TargetPathIsNull = "PROPERTYEXPLORER_INFO_TargetPathIsNull";
            public const string TargetPathIsInvalid = "PROPERTYEXPLORER_INFO_TargetPathIsInvalid";
            public const string DynamicElementIDDoesNotMapToAnything = "PROPERTYEXPLORER_INFO_DynamicElementIDDoesNotMapToAnything";
            public const string DynamicElementIDMustMapToSingle = "PROPERTYEXPLORER_INFO_DynamicElementIDMustMapToSingle";
            public const string BindingExpressionMapsToDataPoint = "PROPERTYEXPLORER_INFO_BindingExpressionMapsToDataPoint";
            public const string BindingExpressionReferencesSelf = "PROPERTYEXPLORER_INFO_BindingExpressionReferencesSelf";
            public const string BindingExpressionUsesDotNotation = "PROPERTYEXPLORER_INFO_BindingExpressionUsesDotNotation";
            public const string ControlDoesNotSupportThisBehavior = "PROPERTYEXPLORER_INFO_ControlDoesNotSupportThisBehavior";
            public const string FilenamePropertyIsReadOnly = "PROPERTYEXPLORER_INFO_FilenamePropertyIsReadOnly";
            public const string OwnerPropertyIsReadOnly = "PROPERTYEXPLORER_INFO_OwnerPropertyIsReadOnly";
            public const string DTCIgnoresVisibleInRunMode = "PROPERTYEXPLORER_INFO_DTCIgnoresVisibleInRunMode";
        }
    }

    /// <summary>
    /// Literals corresponding to resource keys in LocalizationResources\StatusText_LocalizationResources.
    /// </summary>
    public static class StatusText
    {
        /// <summary>
        /// Every StatusText value starts with STATUS_, and most of the rest repeats the member
        /// name, but not all do, so trace a key into the resource file by its value rather than by
        /// its member name.
        /// </summary>
        public const string InitializingApplication = "STATUS_InitializingApplication";
        public const string ValidatingCredentials = "STATUS_ValidatingCredentials";
        /// <summary>
        /// Many operations here come as a family of keys: the plain key, then Failed, FailedEmpty,
        /// Succeeded and NA, with some adding FailedIdentityMismatch; each suffix is a distinct
        /// resource entry, so a new family needs one resource entry per member.
        /// </summary>
        public const string ValidatingCredentialsFailedEmpty = "STATUS_ValidatingCredentialsFailedEmpty";
        public const string ValidatingCredentialsNA = "STATUS_ValidatingCredentialsNA";

        public const string LoadingUserProfileFailed = "STATUS_LoadingUserProfileFailed";
        public const string LoadingUserProfileFailedIdentityMismatch = "STATUS_LoadingUserProfileFailedIdentityMismatch";

        /// <summary>
        /// These five values end with an underscore, unlike the other StatusText keys; keep it when
        /// editing, since any resource key built from or matched against them includes it, and
        /// without it they would name different keys.
        /// </summary>
        public const string LoadingContent = "STATUS_LoadingContent_";
        public const string LoadingContentFailed = "STATUS_LoadingContentFailed_";
        public const string LoadingContentFailedEmpty = "STATUS_LoadingContentFailedEmpty_";
        public const string LoadingContentSucceeded = "STATUS_LoadingContentSucceeded_";
        public const string LoadingContentNA = "STATUS_LoadingContentNA_";
        /// <summary>
        /// LoadingFailedRetrying has no trailing underscore, although it sits with the
        /// LoadingContent keys; it is a complete key on its own.
        /// </summary>
        public const string LoadingFailedRetrying = "STATUS_LoadingFailedRetrying";

        public const string LoadingUserSettings = "STATUS_LoadingUserSettings";
        public const string LoadingUserSettingsFailed = "STATUS_LoadingUserSettingsFailed";
        public const string LoadingUserSettingsFailedEmpty = "STATUS_LoadingUserSettingsFailedEmpty";
        public const string LoadingUserSettingsSucceeded = "STATUS_LoadingUserSettingsSucceeded";
        public const string LoadingUserSettingsNA = "STATUS_LoadingUserSettingsNA";

        /// <summary>
        /// These member names start with LoadingControls, but the values drop that part: the
        /// resource keys are STATUS_ControlDefinitionMissing and STATUS_ControlParameterDropped.
        /// </summary>
        public const string LoadingControlsControlDefinitionMissing = "STATUS_ControlDefinitionMissing";
        public const string LoadingControlsControlParameterDropped = "STATUS_ControlParameterDropped";
        public const string LoadingControlXmlFailed = "STATUS_LoadingControlXmlFailed";

        public const string LoadingPermissions = "STATUS_LoadingPermissions";
        public const string LoadingPermissionsFailed = "STATUS_LoadingPermissionsFailed";
        public const string LoadingPermissionsFailedEmpty = "STATUS_LoadingPermissionsFailedEmpty";
        public const string LoadingPermissionsFailedIdentityMismatch = "STATUS_LoadingPermissionsFailedIdentityMismatch";
        public const string LoadingPermissionsSucceeded = "STATUS_LoadingPermissionsSucceeded";
        public const string LoadingPermissionsNA = "STATUS_LoadingPermissionsNA";

        /// <summary>
        /// Keys ending in FormatString are named for format patterns; where a caller fills
        /// placeholders, the placeholders in each resource entry must line up with the arguments it
        /// passes.
        /// </summary>
        public const string LoadingPageFormatString = "STATUS_LoadingPageFormatString";
        public const string LoadingPageLoadingControlXamlFormatString = "STATUS_LoadingPageLoadingControlXamlFormatString";
        public const string LoadingPageApplyingControlXamlFormatString = "STATUS_LoadingPageApplyingControlXamlFormatString";
        public const string PageFailedToLoad = "STATUS_PageFailedToLoad";
        public const string PageFailedToLoadCheckDataHub = "STATUS_PageFailedToLoadCheckDataHub";

        public const string SymbolMapFailedToLoad = "STATUS_SymbolMapFailedToLoad";

        public const string ControlAssemblyReadFailed = "STATUS_ControlAssemblyReadFailed";
        public const string ControlAssemblyLoadFailed = "STATUS_ControlAssemblyLoadFailed";

        public const string LanguageSupportFileReadFailed = "STATUS_LanguageSupportFileReadFailed";

        public const string XmlReadFailed = "STATUS_XmlReadFailed";
        public const string XmlReadSucceeded = "STATUS_XmlReadSucceeded";
        public const string FileUploadFailed = "STATUS_FileUploadFailed";

        /// <summary>
        /// These selection keys share member names with PropertyExplorer constants but resolve to
        /// STATUS_ keys, so the status bar and property explorer wording can differ.
        /// </summary>
        public const string SingleElementSelected = "STATUS_SingleElementSelected";
        public const string MultipleElementsSelected = "STATUS_MultipleElementsSelected";
        public const string GroupOfElementsSelected = "STATUS_GroupOfElementsSelected";
        public const string ElementSelected = "STATUS_ElementSelected";
        public const string ElementLocked = "STATUS_ElementLocked";
        public const string ElementIncludedInMultipleSelection = "STATUS_ElementIncludedInMultipleSelection";
        public const string ElementIncludedInMultipleSelectionAndLocked = "STATUS_ElementIncludedInMultipleSelectionAndLocked";
        public const string ElementIncludedInSelectedGroup = "STATUS_ElementIncludedInSelectedGroup";
        public const string ElementHasParameterBindingErrors = "STATUS_ElementHasParameterBindingErrors";
        public const string ElementHasConfigurationErrors = "STATUS_ElementHasConfigurationErrors";
        public const string ElementHasXamlErrors = "STATUS_ElementHasXamlErrors";
        public const string ElementHasPlatformSupportErrors = "STATUS_ElementHasPlatformSupportErrors";

        public const string ParameterPickerTargetElement = "STATUS_ParameterPickerTargetElement";

        /// <summary>
        /// The security parameter family mirrors the loading families, with Failed, FailedEmpty,
        /// Succeeded and NA variants.
        /// </summary>
        public const string SettingSecurityParameter = "STATUS_SettingSecurityParameter";
        public const string SettingSecurityParameterFailed = "STATUS_SettingSecurityParameterFailed";
        public const string SettingSecurityParameterFailedEmpty = "STATUS_SettingSecurityParameterFailedEmpty";
        public const string SettingSecurityParameterSucceeded = "STATUS_SettingSecurityParameterSucceeded";
        public const string SettingSecurityParameterNA = "STATUS_SettingSecurityParameterNA";

        public const string UnauthorizedData = "STATUS_UnauthorizedData";

        /// <summary>
        /// The values are STATUS_RetrievingProperties and STATUS_NoParametersWithErrors; the
        /// PropertiesDataGrid part of the member names is not in the key.
        /// </summary>
        public const string PropertiesDataGridRetrievingProperties = "STATUS_RetrievingProperties";
        public const string PropertiesDataGridNoParametersWithErrors = "STATUS_NoParametersWithErrors";

        /// <summary>
        /// Page operations each come as a triple of in-progress, Succeeded and Failed keys, without
        /// the FailedEmpty or NA variants used by the loading keys above.
        /// </summary>
        public const string OpeningPage = "STATUS_OpeningPage";
        public const string OpeningPageSucceeded = "STATUS_OpeningPageSucceeded";
        public const string OpeningPageFailed = "STATUS_OpeningPageFailed";

        public const string SavingPage = "STATUS_SavingPage";
        public const string SavingPageSucceeded = "STATUS_SavingPageSucceeded";
        public const string SavingPageFailed = "STATUS_SavingPageFailed";

        public const string DeletingPage = "STATUS_DeletingPage";
        public const string DeletingPageSucceeded = "STATUS_DeletingPageSucceeded";
        public const string DeletingPageFailed = "STATUS_DeletingPageFailed";

        public const string RenamingPage = "STATUS_RenamingPage";
        public const string RenamingPageSucceeded = "STATUS_RenamingPageSucceeded";
        public const string RenamingPageFailed = "STATUS_RenamingPageFailed";

        public const string CopyingPage = "STATUS_CopyingPage";
        public const string CopyingPageSucceeded = "STATUS_CopyingPageSucceeded";
        public const string CopyingPageFailed = "STATUS_CopyingPageFailed";

        public const string MovingPage = "STATUS_MovingPage";
        public const string MovingPageSucceeded = "STATUS_MovingPageSucceeded";
        public const string MovingPageFailed = "STATUS_MovingPageFailed";

        public const string ChangingPageProperties = "STATUS_ChangingPageProperties";
        public const string ChangingPagePropertiesSucceeded = "STATUS_ChangingPagePropertiesSucceeded";
        public const string ChangingPagePropertiesFailed = "STATUS_ChangingPagePropertiesFailed";

        /// <summary>
        /// ResettingConnection stands alone, with no Succeeded or Failed companion key.
        /// </summary>
        public const string ResettingConnection = "STATUS_ResettingConnection";
    }

    /// <summary>
    /// Literals corresponding to theme resource keys.
    /// </summary>
    public static class Theme
    {
        /// <summary>
        /// Prefix holds the THEME_ text that the theme key below begins with; UnassignedColor is
        /// written out in full as THEME_UnassignedColor rather than being built from Prefix.
        /// </summary>
        public const string Prefix = "THEME_";

        // these values are converted to their brush/color equivalents
        public const string UnassignedColor = "THEME_UnassignedColor";
    }

}
