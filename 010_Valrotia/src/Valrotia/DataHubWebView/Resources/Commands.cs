/*
 * Exposes localized command strings as static, read-only properties. Each property fetches one
 * named entry from the class's ResourceManager, using resourceCulture. Nothing is stored in the
 * properties themselves: every read goes through ResourceManager.GetString. The text returned
 * therefore follows whichever resources and culture are in effect at that moment. Keys fall into
 * families by prefix (PageExplorer, Paste, Print, PropertyExplorer) and by suffix: a base command
 * key may have _Icon, _ToolTip or _Shortcut companions, or a set of ToggleGridColumnVisibility
 * entries with one key per column name.
 */
namespace Valrotia.DataHubWebView.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Commands {
        
        /// <summary>
        /// Each property follows one pattern: a static getter with no backing field that asks
        /// ResourceManager for the entry whose name equals the string literal, in resourceCulture.
        /// The literal, not the property name, decides what is looked up. Renaming the property
        /// keeps the text, but changing the literal without changing the resource entry makes
        /// GetString return null.
        /// </summary>
        public static string COMMAND_PageExplorer_ExpandGroup {
            // NoInlining stops the JIT from folding this getter into its callers. Every access to
            // the property is therefore a real call into this getter, and the lookup happens at
            // run time on each read.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // GetString walks the culture chain. With resourceCulture set to fr-CA, it tries
                // fr-CA, then fr, then the neutral resources, and returns the first match. If
                // resourceCulture is null, it starts from the calling thread's CurrentUICulture
                // instead.
                return ResourceManager.GetString("COMMAND_PageExplorer_ExpandGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading this property twice may give two different strings if the culture in effect
        /// changed between the reads. A caller that keeps the returned text in a field holds a
        /// snapshot and will not follow a later language change.
        /// </summary>
        public static string COMMAND_PageExplorer_OpenSelectedPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // If no resource set in the fallback chain holds this name, GetString returns null
                // rather than throwing, so callers that concatenate or measure the result must
                // allow for null. If even the neutral resources cannot be located, ResourceManager
                // throws MissingManifestResourceException.
                return ResourceManager.GetString("COMMAND_PageExplorer_OpenSelectedPage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Icon keys are read through the same GetString path as display text, so the entry comes
        /// back as a plain string and this getter turns it into no image or path object. If the
        /// entry were stored as a non-string resource, GetString would throw
        /// InvalidOperationException.
        /// </summary>
        public static string COMMAND_PageExplorer_OpenSelectedPage_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // ResourceManager keeps resource sets it has already loaded. Repeated reads of
                // this or any sibling property for the same culture reuse them instead of loading
                // the resources again.
                return ResourceManager.GetString("COMMAND_PageExplorer_OpenSelectedPage_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        /// OpenSelectedPageBackup is a key of its own, not a suffix companion of OpenSelectedPage:
        /// there is no underscore before Backup. Its text resolves independently of the two entries
        /// above and must be kept up separately.
        /// </summary>
        public static string COMMAND_PageExplorer_OpenSelectedPageBackup {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_OpenSelectedPageBackup", resourceCulture);
            }
        }
        
        /// <summary>
        /// PasteSelectedPage and COMMAND_Paste further down are two distinct resource names.
        /// Changing the text of one leaves the other as it was, because each getter passes only its
        /// own literal.
        /// </summary>
        public static string COMMAND_PageExplorer_PasteSelectedPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_PasteSelectedPage", resourceCulture);
            }
        }
        
        /// <summary>
        /// The _Icon suffix makes a separate resource name, so a base command and its icon are
        /// resolved independently. Either one can return null while the other resolves, for example
        /// when a culture's file translates only the base text and the neutral resources lack the
        /// icon entry.
        /// </summary>
        public static string COMMAND_PageExplorer_PasteSelectedPage_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_PasteSelectedPage_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        /// RenameSelectedPage has no _Icon or _ToolTip companion among these properties, so this
        /// class offers no such value for it.
        /// </summary>
        public static string COMMAND_PageExplorer_RenameSelectedPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_RenameSelectedPage", resourceCulture);
            }
        }
        
        /// <summary>
        /// ToggleFilter is the only PageExplorer command here with all three of base text, _Icon
        /// and _ToolTip. Each of the three is fetched by its own lookup, and they share no state.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleFilter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleFilter", resourceCulture);
            }
        }
        
        public static string COMMAND_PageExplorer_ToggleFilter_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleFilter_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PageExplorer_ToggleFilter_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleFilter_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PageExplorer ToggleGridColumnVisibility_ entries form a set of eight keys, with the
        /// suffixes ActionButton, ActionCheckBox, Description, ErrorIndicator, FileName, Folder,
        /// Owner and PageName. Adding another one means adding both a property here and a resource
        /// entry with the identical name.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionButton {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// ActionCheckBox also appears under the PropertyExplorer prefix further down. The two are
        /// separate resource names and can hold different texts.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionCheckBox {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_ActionCheckBox", resourceCulture);
            }
        }
        
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_Description {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// ErrorIndicator exists under both the PageExplorer and PropertyExplorer prefixes. As with
        /// ActionCheckBox, the prefix selects which entry is returned, so a change to one does not
        /// reach the other.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_ErrorIndicator {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_ErrorIndicator", resourceCulture);
            }
        }
        
        /// <summary>
        /// FileName and Folder are separate column keys. Each getter returns only its own entry,
        /// and none of these getters reads any file or folder.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_FileName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_FileName", resourceCulture);
            }
        }
        
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_Folder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_Folder", resourceCulture);
            }
        }
        
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_Owner {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_Owner", resourceCulture);
            }
        }
        
        /// <summary>
        /// PageName is the last of the eight PageExplorer column keys. The order of these
        /// properties has no effect on lookup; each one is found by name alone.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleGridColumnVisibility_PageName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleGridColumnVisibility_PageName", resourceCulture);
            }
        }
        
        /// <summary>
        /// By default ResourceManager matches names case-sensitively, unless its IgnoreCase flag is
        /// set. A resource named with different casing, such as Readonlyflag, would not be found
        /// for this literal.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleSelectedPageReadOnlyFlag {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleSelectedPageReadOnlyFlag", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property only returns text. Nothing in the getter reads or changes any toggle
        /// state, so calling it has no side effect beyond the resource lookup.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleShowFileProperties {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleShowFileProperties", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the two toggles above, ToggleShowMyPagesOnly has only a base entry here, with no
        /// _Icon or _ToolTip companion.
        /// </summary>
        public static string COMMAND_PageExplorer_ToggleShowMyPagesOnly {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorer_ToggleShowMyPagesOnly", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key has no underscore between PageExplorer and DeleteSelectedPage, unlike the other
        /// PageExplorer keys. Because lookup is by exact name, the resource entry must be spelled
        /// the same way. An entry named COMMAND_PageExplorer_DeleteSelectedPage_Icon would not be
        /// found by this getter.
        /// </summary>
        public static string COMMAND_PageExplorerDeleteSelectedPage_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PageExplorerDeleteSelectedPage_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        /// COMMAND_Paste is the only key here with a _Shortcut companion. With _Icon and _ToolTip
        /// it makes four entries that share the COMMAND_Paste prefix, each looked up on its own.
        /// </summary>
        public static string COMMAND_Paste {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Paste", resourceCulture);
            }
        }
        
        public static string COMMAND_Paste_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Paste_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        /// The shortcut comes back as the stored text, unparsed and unchecked by this getter. A
        /// translation that changes this entry changes exactly the string callers receive.
        /// </summary>
        public static string COMMAND_Paste_Shortcut {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Paste_Shortcut", resourceCulture);
            }
        }
        
        /// <summary>
        /// The tooltip is resolved through the culture chain separately from the base text. A
        /// culture may therefore supply a translated COMMAND_Paste while this entry still falls
        /// back to the neutral resources.
        /// </summary>
        public static string COMMAND_Paste_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Paste_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// COMMAND_Print and COMMAND_PrintPage are unrelated keys despite the shared stem, and only
        /// COMMAND_Print has an _Icon entry.
        /// </summary>
        public static string COMMAND_Print {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Print", resourceCulture);
            }
        }
        
        public static string COMMAND_Print_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_Print_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PrintPage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PrintPage", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PropertyExplorer keys begin here. Like the PageExplorer ones, each is a plain lookup
        /// that depends on no other property, so they can be read in any order with the same
        /// results.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ApplyGrouping {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ApplyGrouping", resourceCulture);
            }
        }
        
        /// <summary>
        /// ClearBindingExpressions has a _ToolTip companion but no _Icon.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ClearBindingExpressions {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ClearBindingExpressions", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ClearBindingExpressions_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ClearBindingExpressions_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ClearGrouping {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ClearGrouping", resourceCulture);
            }
        }
        
        /// <summary>
        /// CollapseAllGroups and ExpandAllGroups each have base, _Icon and _ToolTip entries, while
        /// CollapseGroup and ExpandGroup have only a base entry. The group keys are therefore not
        /// uniform, and callers cannot assume a suffix exists for every command.
        /// </summary>
        public static string COMMAND_PropertyExplorer_CollapseAllGroups {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CollapseAllGroups", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_CollapseAllGroups_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CollapseAllGroups_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_CollapseAllGroups_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CollapseAllGroups_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_CollapseGroup {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CollapseGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// CopyAsReference pairs a base entry with a _ToolTip. Both go through GetString with the
        /// same resourceCulture, so they fall back together only if both are missing from the more
        /// specific cultures.
        /// </summary>
        public static string COMMAND_PropertyExplorer_CopyAsReference {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CopyAsReference", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_CopyAsReference_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CopyAsReference_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three CopyProperty_ keys, BindingExpression, Information and TargetPath, have no
        /// bare COMMAND_PropertyExplorer_CopyProperty entry among these properties. Each suffixed
        /// name is a complete key on its own.
        /// </summary>
        public static string COMMAND_PropertyExplorer_CopyProperty_BindingExpression {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CopyProperty_BindingExpression", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_CopyProperty_Information {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CopyProperty_Information", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_CopyProperty_TargetPath {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_CopyProperty_TargetPath", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ExpandAllGroups {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ExpandAllGroups", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ExpandAllGroups_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ExpandAllGroups_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ExpandAllGroups_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ExpandAllGroups_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// This ExpandGroup key differs from COMMAND_PageExplorer_ExpandGroup at the top only by
        /// prefix. Each getter passes its full literal, so the two entries are looked up
        /// separately.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ExpandGroup {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ExpandGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// PasteLink and PasteValue each have a base entry and a _ToolTip companion, giving four
        /// separate names. Neither is related to COMMAND_Paste or its shortcut entry.
        /// </summary>
        public static string COMMAND_PropertyExplorer_PasteLink {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_PasteLink", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_PasteLink_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_PasteLink_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_PasteValue {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_PasteValue", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_PasteValue_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_PasteValue_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// ResetValueToDefault and ShowPropertyBuilder have only base entries in this class.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ResetValueToDefault {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ResetValueToDefault", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ShowPropertyBuilder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ShowPropertyBuilder", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PropertyExplorer ToggleGridColumnVisibility_ set has sixteen keys, from
        /// ActionCheckBox through Value. Only ActionCheckBox and ErrorIndicator share a suffix with
        /// the PageExplorer set; the prefix keeps all of them distinct.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ActionCheckBox {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ActionCheckBox", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingExpressions {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingExpressions", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingType {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingType", resourceCulture);
            }
        }
        
        /// <summary>
        /// BindingTypeIcon ends in Icon with no underscore. It is therefore a column key within the
        /// ToggleGridColumnVisibility set, not an _Icon companion of BindingType.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingTypeIcon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_BindingTypeIcon", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Category {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Category", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_CategoryLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_CategoryLabel", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_CurrentBindingExpression {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_CurrentBindingExpression", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Default {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Default", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorType {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorType", resourceCulture);
            }
        }
        
        /// <summary>
        /// EditorType and EditorTypeClass are separate keys. The shorter name is not a prefix match
        /// for the longer one, because GetString compares whole names.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorTypeClass {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_EditorTypeClass", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ErrorIndicator {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ErrorIndicator", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Label {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Label", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ParameterName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_ParameterName", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_PropertyName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_PropertyName", resourceCulture);
            }
        }
        
        /// <summary>
        /// This TargetPath key and COMMAND_PropertyExplorer_CopyProperty_TargetPath above end the
        /// same way but are separate entries, so their texts can differ.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_TargetPath {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_TargetPath", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Value {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleGridColumnVisibility_Value", resourceCulture);
            }
        }
        
        /// <summary>
        /// ToggleShowBindingColumns has base, _Icon and _ToolTip entries, like
        /// ToggleShowCommonProperties and ToggleShowParameterNameColumn below.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleShowBindingColumns {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowBindingColumns", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowBindingColumns_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowBindingColumns_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowBindingColumns_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowBindingColumns_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowCommonProperties {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowCommonProperties", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowCommonProperties_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowCommonProperties_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowCommonProperties_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowCommonProperties_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// ToggleShowControlDescription has a _ToolTip but no _Icon, as does
        /// ToggleShowOnlyParametersWithErrors below.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleShowControlDescription {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowControlDescription", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowControlDescription_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowControlDescription_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors_ToolTip", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowParameterNameColumn {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowParameterNameColumn", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowParameterNameColumn_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowParameterNameColumn_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowParameterNameColumn_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowParameterNameColumn_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// In the key below, the ToolTips inside the command name is part of the name itself. The
        /// trailing _ToolTip on the next key marks its companion entry, so these two getters read
        /// two different names.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleShowPropertyExplorerGroupHeaderToolTips {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowPropertyExplorerGroupHeaderToolTips", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowPropertyExplorerGroupHeaderToolTips_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowPropertyExplorerGroupHeaderToolTips_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// ToggleShowScriptProperties has an _Icon but no _ToolTip, the reverse of
        /// ToggleShowControlDescription.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ToggleShowScriptProperties {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowScriptProperties", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ToggleShowScriptProperties_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ToggleShowScriptProperties_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewAlphabetical and ViewCategorized each come with an _Icon companion only.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ViewAlphabetical {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ViewAlphabetical", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ViewAlphabetical_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ViewAlphabetical_Icon", resourceCulture);
            }
        }
        
        public static string COMMAND_PropertyExplorer_ViewCategorized {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ViewCategorized", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with every property above, a missing entry shows up only when this getter runs, as a
        /// null return. Nothing checks at build time that the literal names an existing resource.
        /// </summary>
        public static string COMMAND_PropertyExplorer_ViewCategorized_Icon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("COMMAND_PropertyExplorer_ViewCategorized_Icon", resourceCulture);
            }
        }
    }
}
