using System.Linq;
using System.Windows;

namespace Valrotia.DataHubWebView.Literals.UI {
	/// <summary>
	/// Command string literals.
	/// </summary>
	public static class Commands {
		#region Explorer
		/// <summary>
		/// Command string literals.
		/// </summary>
		public class Explorer {
			/// <summary>
			/// Command to set width.
			/// </summary>
			public const string SetWidth = "COMMAND_Explorer_SetWidth";

			/// <summary>
			/// Command to set best fit width.
			/// </summary>
			public const string SetBestFitWidth = "COMMAND_Explorer_SetBestFitWidth";

			/// <summary>
			/// Command to save preferred max width.
			/// </summary>
			public const string SavePreferredMaxWidth = "COMMAND_Explorer_SavePreferredMaxWidth";

			/// <summary>
			/// Command to toggle preferred max width.
			/// </summary>
			public const string TogglePreferredMaxWidth = "COMMAND_Explorer_TogglePreferredMaxWidth";
		}
		#endregion

		#region Banners
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Banners {
			/// <summary>
			/// string literal of the command to set the default banners.
			/// </summary>
			public const string SetDefaultBanners = "COMMAND_Banners_SetDefaultBanners";

			/// <summary>
			/// string literal of the command to set banners visibility to none.
			/// </summary>
			public const string SetNone = "COMMAND_Banners_SetNone";

			/// <summary>
			/// string literal of the command to set banners visibility to top.
			/// </summary>
			public const string SetTop = "COMMAND_Banners_SetTop";

			/// <summary>
			/// string literal of the command to set banners visibility to bottom.
			/// </summary>
			public const string SetBottom = "COMMAND_Banners_SetBottom";

			/// <summary>
			/// string literal of the command to set banners visibility to left.
			/// </summary>
			public const string SetLeft = "COMMAND_Banners_SetLeft";

			/// <summary>
			/// string literal of the command to set banners visibility to right.
			/// </summary>
			public const string SetRight = "COMMAND_Banners_SetRight";

			/// <summary>
			/// string literal of the command to toggle enable disable.
			/// </summary>
			public const string ToggleEnableDisable = "COMMAND_Banners_ToggleEnableDisable";

			/// <summary>
			/// string literal of the command to toggle show background.
			/// </summary>
			public const string ToggleShowBackground = "COMMAND_Banners_ToggleShowBackground";

			/// <summary>
			/// string literal of the command to toggle show labels.
			/// </summary>
			public const string ToggleShowLabels = "COMMAND_Banners_ToggleShowLabels";
			
			/// <summary>
			/// string literal of the command to toggle show content.
			/// </summary>
			public const string ToggleShowContent = "COMMAND_Banners_ToggleShowContent";
		}
		#endregion

		#region Branding
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Branding {
			/// <summary>
			/// string literal of the command to branded view help.
			/// </summary>
			public const string BrandedViewHelp = "COMMAND_HelpBrandedViewHelp";

			/// <summary>
			/// string literal of the command to branded about.
			/// </summary>
			public const string BrandedAbout = "COMMAND_HelpBrandedAbout";

			/// <summary>
			/// string literal of the command to branded about company.
			/// </summary>
			public const string BrandedAboutCompany = "COMMAND_HelpBrandedAboutCompany";
		}
		#endregion

		#region ConfirmationReasons
		/// <summary>
		/// confirmation reason string literals.
		/// </summary>
		public static class ConfirmationReasons {
			/// <summary>
			/// string literal of the prefix used in a command-confirmation resource key.
			/// </summary>
			public const string ConfirmationPrefix = "CONFIRM_";

			/// <summary>
			/// string literal of the confirmation reason suffix to use for a default confirmation message.
			/// </summary>
			public const string CommandDefault = "";

			/// <summary>
			/// string literal of the confirmation reason suffix to use for a confirmation due to a dirty model that must be rebound.
			/// </summary>
			public const string IsDirty = "_IsDirty";

			/// <summary>
			/// string literal of the confirmation reason suffix to use for a confirmation associated with a page change that forces run mode.
			/// </summary>
			public const string ForcesRunMode = "_ForcesRunMode";

			/// <summary>
			/// string literal of the confirmation reason suffix to use for a confirmation associated with a page change that forces a new page load.
			/// </summary>
			public const string ForcesNewPage = "_ForcesNewPage";
		}
        #endregion

        #region Connection
        /// <summary>
        /// Command string literals.
        /// </summary>
        public static class Connection {
            /// <summary>
            /// string literal of the command to reset the session.
            /// </summary>
            public const string ResetSession = "COMMAND_ResetSession";
        }
        #endregion

        #region ControlExplorer
        /// <summary>
        /// Command string literals.
        /// </summary>
        public static class ControlExplorer {
			/// <summary>
			/// string literal of the command to toggle filter.
			/// </summary>
			public const string ToggleFilter = "COMMAND_ControlExplorer_ToggleFilter";
			
			/// <summary>
			/// string literal of the command to apply filter.
			/// </summary>
			public const string ApplyFilter = "COMMAND_ControlExplorer_ApplyFilter";
			
			/// <summary>
			/// string literal of the command to clear filter.
			/// </summary>
			public const string ClearFilter = "COMMAND_ControlExplorer_ClearFilter";
			
			/// <summary>
			/// string literal of the command to clear grouping.
			/// </summary>
			public const string ClearGrouping = "COMMAND_ControlExplorer_ClearGrouping";
			
			/// <summary>
			/// string literal of the command to apply grouping.
			/// </summary>
			public const string ApplyGrouping = "COMMAND_ControlExplorer_ApplyGrouping";
			
			/// <summary>
			/// string literal of the command prefix for toggling grid column visibility.
			/// </summary>
			public const string ToggleGridColumnCommandPrefix = "COMMAND_ControlExplorer_ToggleGridColumnVisibility_";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--error indicator.
			/// </summary>
			public const string ToggleGridColumnVisibility_ErrorIndicator = ToggleGridColumnCommandPrefix + "ErrorIndicator";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--action button.
			/// </summary>
			public const string ToggleGridColumnVisibility_ActionButton = ToggleGridColumnCommandPrefix + "ActionButton";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--action check box.
			/// </summary>
			public const string ToggleGridColumnVisibility_ActionCheckBox = ToggleGridColumnCommandPrefix + "ActionCheckBox";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--control name.
			/// </summary>
			public const string ToggleGridColumnVisibility_ControlName = ToggleGridColumnCommandPrefix + "ControlName";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--category.
			/// </summary>
			public const string ToggleGridColumnVisibility_Category = ToggleGridColumnCommandPrefix + "Category";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--folder.
			/// </summary>
			public const string ToggleGridColumnVisibility_Folder = ToggleGridColumnCommandPrefix + "Folder";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--config file name.
			/// </summary>
			public const string ToggleGridColumnVisibility_ConfigFileName = ToggleGridColumnCommandPrefix + "ConfigFileName";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--control file name.
			/// </summary>
			public const string ToggleGridColumnVisibility_ControlFileName = ToggleGridColumnCommandPrefix + "ControlFileName";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--owner.
			/// </summary>
			public const string ToggleGridColumnVisibility_Owner = ToggleGridColumnCommandPrefix + "Owner";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--description.
			/// </summary>
			public const string ToggleGridColumnVisibility_Description = ToggleGridColumnCommandPrefix + "Description";

			/// <summary>
			/// string literal of the command to expand all groups.
			/// </summary>
			public const string ExpandAllGroups = "COMMAND_ControlExplorer_ExpandAllGroups";

			/// <summary>
			/// string literal of the command to collpase all groups.
			/// </summary>
			public const string CollapseAllGroups = "COMMAND_ControlExplorer_CollapseAllGroups";

			/// <summary>
			/// string literal of the command to expand group.
			/// </summary>
			public const string ExpandGroup = "COMMAND_ControlExplorer_ExpandGroup";

			/// <summary>
			/// string literal of the command to collapse group.
			/// </summary>
			public const string CollapseGroup = "COMMAND_ControlExplorer_CollapseGroup";

			/// <summary>
			/// string literal of the command to start a drag operation.
			/// </summary>
			public const string CreateDragImage = "COMMAND_ControlExplorer_CreateDragImage";

			/// <summary>
			/// string literal of the command to add a control from the control explorer toolbar to the page.
			/// </summary>
			public const string AddControlFromControlToolbarToPage = "COMMAND_ControlExplorer_AddControlFromControlToolbarToPage";

			/// <summary>
			/// string literal of the command to add selected control to the page.
			/// </summary>
			public const string AddSelectedControlToPage = "COMMAND_ControlExplorer_AddSelectedControlToPage";

			/// <summary>
			/// string literal of the command to copy selected control.
			/// </summary>
			public const string CopySelectedControl = "COMMAND_ControlExplorer_CopySelectedControl";

			/// <summary>
			/// string literal of the command to duplicate selected control.
			/// </summary>
			public const string DuplicateSelectedControl = "COMMAND_ControlExplorer_DuplicateSelectedControl";

			/// <summary>
			/// string literal of the command to delete selected control.
			/// </summary>
			public const string DeleteSelectedControl = "COMMAND_ControlExplorer_DeleteSelectedControl";

			/// <summary>
			/// string literal of the command to copy property--control name.
			/// </summary>
			public const string CopyProperty_ControlName = "COMMAND_ControlExplorer_CopyProperty_ControlName";

			/// <summary>
			/// string literal of the command to copy property--category.
			/// </summary>
			public const string CopyProperty_Category = "COMMAND_ControlExplorer_CopyProperty_Category";

			/// <summary>
			/// string literal of the command to copy property--folder.
			/// </summary>
			public const string CopyProperty_Folder = "COMMAND_ControlExplorer_CopyProperty_Folder";

			/// <summary>
			/// string literal of the command to copy property--config file name.
			/// </summary>
			public const string CopyProperty_ConfigFileName = "COMMAND_ControlExplorer_CopyProperty_ConfigFileName";

			/// <summary>
			/// string literal of the command to copy property--control file name.
			/// </summary>
			public const string CopyProperty_ControlFileName = "COMMAND_ControlExplorer_CopyProperty_ControlFileName";

			/// <summary>
			/// string literal of the command to copy property--owner.
			/// </summary>
			public const string CopyProperty_Owner = "COMMAND_ControlExplorer_CopyProperty_Owner";

			/// <summary>
			/// string literal of the command to copy property--description.
			/// </summary>
			public const string CopyProperty_Description = "COMMAND_ControlExplorer_CopyProperty_Description";

			/// <summary>
			/// string literal of the command to copy property--information.
			/// </summary>
			public const string CopyProperty_Information = "COMMAND_ControlExplorer_CopyProperty_Information";
		}
		#endregion

		#region Controls
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Controls {
			/// <summary>
			/// string literal of the command to create controls.
			/// </summary>
			public const string Create = "COMMAND_CreateControl";

			/// <summary>
			/// string literal of the command to save controls.
			/// </summary>
			public const string Save = "COMMAND_SaveControl";

			/// <summary>
			/// string literal of the command to save controls as.
			/// </summary>
			public const string SaveAs = "COMMAND_SaveControlAs";

			/// <summary>
			/// string literal of the command to save group as.
			/// </summary>
			public const string SaveGroupAs = "COMMAND_SaveGroupedControlAs";

			/// <summary>
			/// string literal of the command to delete controls.
			/// </summary>
			public const string Delete = "COMMAND_DeleteControl";

			/// <summary>
			/// string literal of the command to reference control template.
			/// </summary>
			public const string ReferenceControlTemplate = "COMMAND_ReferenceControlTemplate";

			/// <summary>
			/// string literal of the command to rebind all parameters.
			/// </summary>
			public const string RebindAllParameters = "COMMAND_RebindAllParameters";
		}
		#endregion

		#region DataHub
		/// <summary>
		/// Data hub string literals.
		/// </summary>
		public static class DataHub {
			/// <summary>
			/// string literal of the command to toggle global read only.
			/// </summary>
			public const string ToggleGlobalReadOnly = "COMMAND_DataHub_ToggleGlobalReadOnly";

			/// <summary>
			/// string literal of the command to toggle suspend design mode updates.
			/// </summary>
			public const string ToggleSuspendDesignModeUpdates = "COMMAND_DataHub_ToggleSuspendDesignModeUpdates";

		}

		#endregion

        #region Diagnostics
        /// <summary>
        /// Diagnostics command string literals.
        /// </summary>
        public static class Diagnostics {
            /// <summary>
            /// string literal of the command to output command mappings.
            /// </summary>
            public const string OutputCommandMappings = "COMMAND_OutputCommandMappings";

            /// <summary>
            /// string literal of the command to check command permissions.
            /// </summary>
            public const string CheckCommandPermissions = "COMMAND_CheckCommandPermissions";

            /// <summary>
            /// string literal of the command to configure the trace filter.
            /// </summary>
            public const string ConfigureTraceFilter = "COMMAND_ConfigureTraceFilter";

            /// <summary>
            /// string literal of the command to output mouse throttle metrics.
            /// </summary>
            public const string OutputMouseThrottleMetrics = "COMMAND_OutputMouseThrottleMetrics";

            /// <summary>
            /// string literal of the command to reset mouse throttle metrics.
            /// </summary>
            public const string ResetMouseThrottleMetrics = "COMMAND_ResetMouseThrottleMetrics";

            /// <summary>
            /// string literal of the command to toggle diagnostic tracing.
            /// </summary>
            public const string ToggleTraceLogging = "COMMAND_ToggleTraceLogging";

            /// <summary>
            /// string literal of the command to toggle save tool tips as application status messages.
            /// </summary>
            public const string ToggleSaveToolTipsAsApplicationStatusMessages = "COMMAND_ToggleSaveToolTipsAsApplicationStatusMessages";

            /// <summary>
            /// string literal of the command to toggle trace listener -- application status.
            /// </summary>
            public const string ToggleTraceListener_ApplicationStatus = "COMMAND_ToggleTraceListener_ApplicationStatus";

            /// <summary>
            /// string literal of the command to toggle trace listener -- connection status.
            /// </summary>
            public const string ToggleTraceListener_ConnectionStatus = "COMMAND_ToggleTraceListener_ConnectionStatus";

            /// <summary>
            /// string literal of the command to toggle trace listener -- verbose.
            /// </summary>
            public const string ToggleTraceListener_Verbose = "COMMAND_ToggleTraceListener_Verbose";

            /// <summary>
            /// string literal of the command to toggle trace listener -- info.
            /// </summary>
            public const string ToggleTraceListener_Information = "COMMAND_ToggleTraceListener_Information";

            /// <summary>
            /// string literal of the command to toggle trace listener -- warning.
            /// </summary>
            public const string ToggleTraceListener_Warning = "COMMAND_ToggleTraceListener_Warning";

            /// <summary>
            /// string literal of the command to toggle trace listener -- error.
            /// </summary>
            public const string ToggleTraceListener_Error = "COMMAND_ToggleTraceListener_Error";

            /// <summary>
            /// string of the command to toggle the script debug window.
            /// </summary>
            public const string ToggleScriptDebugWindow = "COMMAND_ToggleScriptDebugWindow";
        }
        #endregion

        #region DrawingSurface
        /// <summary>
        /// Command string literals.
        /// </summary>
        public static class DrawingSurface {
			/// <summary>
			/// string literal of the command to clear selection.
			/// </summary>
			public const string ClearSelection = "COMMAND_DrawingSurface_ClearSelection";

			/// <summary>
			/// string literal of the command to delete selected elements.
			/// </summary>
			public const string DeleteSelectedElements = "COMMAND_DrawingSurface_DeleteSelectedElements";

			/// <summary>
			/// string literal of the command to rename selected element.
			/// </summary>
			public const string RenameSelectedElement = "COMMAND_DrawingSurface_RenameSelectedElement";

			/// <summary>
			/// string literal of the command to select deeper.
			/// </summary>
			public const string SelectDeeper = "COMMAND_SelectDeeper";

			/// <summary>
			/// string literal of the command to select shallower.
			/// </summary>
			public const string SelectShallower = "COMMAND_SelectShallower";

			/// <summary>
			/// string literal of the command to select previous.
			/// </summary>
			public const string SelectPrevious = "COMMAND_SelectPrevious";

			/// <summary>
			/// string literal of the command to select next.
			/// </summary>
			public const string SelectNext = "COMMAND_SelectNext";

			/// <summary>
			/// string literal of the command to select all.
			/// </summary>
			public const string SelectAll = "COMMAND_SelectAll";

			/// <summary>
			/// string literal of the command to select by control id.
			/// </summary>
			public const string SelectByControlId = "COMMAND_SelectByControlId";

			/// <summary>
			/// string literal of the command to select by this control id.
			/// </summary>
			public const string SelectByThisControlId = "COMMAND_SelectByThisControlId";

			/// <summary>
			/// string literal of the command to move selected elements with mouse.
			/// </summary>
			public const string MoveSelectedElementsWithMouse = "COMMAND_MoveSelectedElementsWithMouse";

			/// <summary>
			/// string literal of the command to nudge left.
			/// </summary>
			public const string NudgeLeft = "COMMAND_NudgeLeft";

			/// <summary>
			/// string literal of the command to nudge left small.
			/// </summary>
			public const string NudgeLeftSmall = "COMMAND_NudgeLeftSmall";

			/// <summary>
			/// string literal of the command to nudge left medium.
			/// </summary>
			public const string NudgeLeftMedium = "COMMAND_NudgeLeftMedium";

			/// <summary>
			/// string literal of the command to nudge left large.
			/// </summary>
			public const string NudgeLeftLarge = "COMMAND_NudgeLeftLarge";

			/// <summary>
			/// string literal of the command to nudge right.
			/// </summary>
			public const string NudgeRight = "COMMAND_NudgeRight";

			/// <summary>
			/// string literal of the command to nudge right small.
			/// </summary>
			public const string NudgeRightSmall = "COMMAND_NudgeRightSmall";

			/// <summary>
			/// string literal of the command to nudge right medium.
			/// </summary>
			public const string NudgeRightMedium = "COMMAND_NudgeRightMedium";

			/// <summary>
			/// string literal of the command to nudge right large.
			/// </summary>
			public const string NudgeRightLarge = "COMMAND_NudgeRightLarge";

			/// <summary>
			/// string literal of the command to nudge up.
			/// </summary>
			public const string NudgeUp = "COMMAND_NudgeUp";

			/// <summary>
			/// string literal of the command to nudge up small.
			/// </summary>
			public const string NudgeUpSmall = "COMMAND_NudgeUpSmall";

			/// <summary>
			/// string literal of the command to nudge up medium.
			/// </summary>
			public const string NudgeUpMedium = "COMMAND_NudgeUpMedium";

			/// <summary>
			/// string literal of the command to nudge up large.
			/// </summary>
			public const string NudgeUpLarge = "COMMAND_NudgeUpLarge";

			/// <summary>
			/// string literal of the command to nudge down.
			/// </summary>
			public const string NudgeDown = "COMMAND_NudgeDown";

			/// <summary>
			/// string literal of the command to nudge down small.
			/// </summary>
			public const string NudgeDownSmall = "COMMAND_NudgeDownSmall";

			/// <summary>
			/// string literal of the command to nudge down medium.
			/// </summary>
			public const string NudgeDownMedium = "COMMAND_NudgeDownMedium";

			/// <summary>
			/// string literal of the command to nudge down large.
			/// </summary>
			public const string NudgeDownLarge = "COMMAND_NudgeDownLarge";

			/// <summary>
			/// string literal of the command to arrange named elements relative to.
			/// </summary>
			public const string ArrangeNamedElementsRelativeTo = "COMMAND_ArrangeNamedElementsRelativeTo";

			/// <summary>
			/// string literal of the command to arrange bring to front.
			/// </summary>
			public const string ArrangeBringToFront = "COMMAND_FormatArrangeBringToFront";

			/// <summary>
			/// string literal of the command to arrange send to back.
			/// </summary>
			public const string ArrangeSendToBack = "COMMAND_FormatArrangeSendToBack";

			/// <summary>
			/// string literal of the command to arrange bring forward.
			/// </summary>
			public const string ArrangeBringForward = "COMMAND_FormatArrangeBringForward";

			/// <summary>
			/// string literal of the command to arrange send backward.
			/// </summary>
			public const string ArrangeSendBackward = "COMMAND_FormatArrangeSendBackward";

			/// <summary>
			/// string literal of the command to arrange group.
			/// </summary>
			public const string ArrangeGroup = "COMMAND_FormatArrangeGroup";
			
			/// <summary>
			/// string literal of the command to lock group if child is locked.
			/// </summary>
			public const string LockGroupIfChildIsLocked = "COMMAND_LockGroupIfChildIsLocked";

			/// <summary>
			/// string literal of the command to arrange ungroup.
			/// </summary>
			public const string ArrangeUngroup = "COMMAND_FormatArrangeUngroup";

			/// <summary>
			/// string literal of the command to arrange cancel group.
			/// </summary>
			public const string ArrangeCancelGroup = "COMMAND_FormatArrangeCancelGroup";
			
			/// <summary>
			/// string literal of the command to toggle whether to show ungroup reminders.
			/// </summary>
			public const string ArrangeToggleShowUngroupReminder = "COMMAND_FormatArrangeToggleShowUngroupReminder";

			/// <summary>
			/// string literal of the command to add selection to container.
			/// </summary>
			public const string AddSelectionToContainer = "COMMAND_AddSelectionToContainer";

			/// <summary>
			/// string literal of the command to add selection to this container.
			/// </summary>
			public const string AddSelectionToThisContainer = "COMMAND_AddSelectionToThisContainer";

			/// <summary>
			/// string literal of the command to align left.
			/// </summary>
			public const string AlignLeft = "COMMAND_FormatAlignLeft";

			/// <summary>
			/// string literal of the command to align center.
			/// </summary>
			public const string AlignCenter = "COMMAND_FormatAlignCenter";

			/// <summary>
			/// string literal of the command to align right.
			/// </summary>
			public const string AlignRight = "COMMAND_FormatAlignRight";

			/// <summary>
			/// string literal of the command to align top.
			/// </summary>
			public const string AlignTop = "COMMAND_FormatAlignTop";

			/// <summary>
			/// string literal of the command to align middle.
			/// </summary>
			public const string AlignMiddle = "COMMAND_FormatAlignMiddle";

			/// <summary>
			/// string literal of the command to align bottom.
			/// </summary>
			public const string AlignBottom = "COMMAND_FormatAlignBottom";

			/// <summary>
			/// string literal of the command to toggle lock size and position.
			/// </summary>
			public const string ToggleLockSizeAndPosition = "COMMAND_ToggleLockSizeAndPosition";

			/// <summary>
			/// string literal of the command to toggle fit page.
			/// </summary>
			public const string ToggleFitPage = "COMMAND_ToggleFitPage";

			/// <summary>
			/// string literal of the command to toggle snap to grid.
			/// </summary>
			public const string ToggleSnapToGrid = "COMMAND_ToggleSnapToGrid";

			/// <summary>
			/// string literal of the command to toggle gridlines.
			/// </summary>
			public const string ToggleGridlines = "COMMAND_ToggleGridlines";

			/// <summary>
			/// string literal of the command to set gridline type.
			/// </summary>
			public const string SetGridlineType = "COMMAND_SetGridlineType";

			/// <summary>
			/// string literal of the command to toggle page information bubble.
			/// </summary>
			public const string TogglePageInformationBubble = "COMMAND_TogglePageInformationBubble";

			/// <summary>
			/// string literal of the command to toggle show page information button in run mode.
			/// </summary>
			public const string ToggleShowPageInformationButtonInRunMode = "COMMAND_ToggleShowPageInformationButtonInRunMode";

			/// <summary>
			/// string literal of the command for a shortcut key event.
			/// </summary>
			public const string ShortcutKeyPressed = "COMMAND_ShortcutKeyPressed";
        }
        #endregion

		#region Edit

		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Edit {
			/// <summary>
			/// string literal of the command to undo.
			/// </summary>
			public const string Undo = "COMMAND_Undo";

			/// <summary>
			/// string literal of the command to redo.
			/// </summary>
			public const string Redo = "COMMAND_Redo";

			/// <summary>
			/// string literal of the command to cut.
			/// </summary>
			public const string Cut = "COMMAND_Cut";

			/// <summary>
			/// string literal of the command to copy.
			/// </summary>
			public const string Copy = "COMMAND_Copy";

			/// <summary>
			/// string literal of the command to duplicate.
			/// </summary>
			public const string Duplicate = "COMMAND_Duplicate";

			/// <summary>
			/// string literal of the command to paste.
			/// </summary>
			public const string Paste = "COMMAND_Paste";

			/// <summary>
			/// string literal of the command to delete.
			/// </summary>
			public const string Delete = "COMMAND_Delete";

			/// <summary>
			/// string literal of the command to find.
			/// </summary>
			public const string Find = "COMMAND_Find";

			/// <summary>
			/// string literal of the command to replace.
			/// </summary>
			public const string Replace = "COMMAND_Replace";

			/// <summary>
			/// string literal of the command to insert a comment.
			/// </summary>
			public const string InsertComment = "COMMAND_InsertComment";

			/// <summary>
			/// string literal of the command to copy the selected message history item.
			/// </summary>
			public const string CopySelectedMessageHistoryItem = "COMMAND_CopySelectedMessageHistoryItem";
        }
		#endregion

		#region EditorMode
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class EditorMode {
			/// <summary>
			/// string literal of the command to enter run mode.
			/// </summary>
			public const string EnterRunMode = "COMMAND_EnterRunMode";

			/// <summary>
			/// string literal of the command to exit run mode.
			/// </summary>
			public const string ExitRunMode = "COMMAND_ExitRunMode";

			/// <summary>
			/// string literal of the command to toggle run mode.
			/// </summary>
			public const string ToggleRunMode = "COMMAND_ToggleRunMode";

			/// <summary>
			/// string literal of the command to toggle kiosk view.
			/// </summary>
			public const string ToggleKioskView = "COMMAND_ToggleKioskView";

			/// <summary>
			/// string literal of the command to toggle use full screen in run mode.
			/// </summary>
			public const string ToggleUseFullScreenInRunMode = "COMMAND_ToggleUseFullScreenInRunMode";

			/// <summary>
			/// string literal of the command to toggle use kiosk view in run mode.
			/// </summary>
			public const string ToggleUseKioskViewInRunMode = "COMMAND_ToggleUseKioskViewInRunMode";

			/// <summary>
			/// string literal of the command to toggle full screen.
			/// </summary>
			public const string ToggleFullScreen = "COMMAND_ToggleFullscreen";
		}
		#endregion

		#region File
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class File {
			/// <summary>
			/// string literal of the command to create a new page.
			/// </summary>
			public const string Create = "COMMAND_Create";

			/// <summary>
			/// string literal of the command to open a page from the hub.
			/// </summary>
			public const string Open = "COMMAND_Open";

			/// <summary>
			/// string literal of the command to save the current page to the hub with the same name.
			/// </summary>
			public const string Save = "COMMAND_Save";

			/// <summary>
			/// string literal of the command to save the current page to the hub using a different name.
			/// </summary>
			public const string SaveAs = "COMMAND_SaveAs";

			/// <summary>
			/// string literal of the command to exit the program.
			/// </summary>
			public const string Exit = "COMMAND_Exit";

			/// <summary>
			/// string literal of the command to upload the current page to personal my page directory using a different name.
			/// </summary>
			public const string UploadPageToMy = "COMMAND_UploadPageToMy";

			/// <summary>
			/// string literal of the command to upload an image to personal my image directory.
			/// </summary>
			public const string UploadImageToMy = "COMMAND_UploadImageToMy";

			/// <summary>
			/// string literal of the command to upload browse to a media file and upload it to personal my media directory.
			/// </summary>
			public const string UploadMediaToMy = "COMMAND_UploadMediaToMy";

			/// <summary>
			/// string literal of the command to upload browse to a script and upload it to personal my script directory.
			/// </summary>
			public const string UploadScriptToMy = "COMMAND_UploadScriptToMy";

			/// <summary>
			/// string literal of the command to upload the current page to personal shared page directory using a different name.
			/// </summary>
			public const string UploadPageToShared = "COMMAND_UploadPageToShared";

			/// <summary>
			/// string literal of the command to upload an image to personal shared image directory.
			/// </summary>
			public const string UploadImageToShared = "COMMAND_UploadImageToShared";

			/// <summary>
			/// string literal of the command to upload browse to a media file and upload it to personal shared media directory.
			/// </summary>
			public const string UploadMediaToShared = "COMMAND_UploadMediaToShared";

			/// <summary>
			/// string literal of the command to upload browse to a script and upload it to personal shared script directory.
			/// </summary>
			public const string UploadScriptToShared = "COMMAND_UploadScriptToShared";

			/// <summary>
			/// string literal of the command to show the file browser.
			/// </summary>
			public const string FileBrowser = "COMMAND_FileBrowser";
		}
		#endregion

		#region Format
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Format {
			/// <summary>
			/// string literal of the command to format text as Bold.
			/// </summary>
			public const string FormatTextBold = "COMMAND_FormatTextBold";

			/// <summary>
			/// string literal of the command to format text as Italic.
			/// </summary>
			public const string FormatTextItalic = "COMMAND_FormatTextItalic";

			/// <summary>
			/// string literal of the command to format text as Underline.
			/// </summary>
			public const string FormatTextUnderline = "COMMAND_FormatTextUnderline";

			/// <summary>
			/// string literal of the command to format text as Align Left.
			/// </summary>
			public const string FormatTextAlignLeft = "COMMAND_FormatTextAlignLeft";

			/// <summary>
			/// string literal of the command to format text as Align Center.
			/// </summary>
			public const string FormatTextAlignCenter = "COMMAND_FormatTextAlignCenter";

			/// <summary>
			/// string literal of the command to format text as Align Right.
			/// </summary>
			public const string FormatTextAlignRight = "COMMAND_FormatTextAlignRight";
		}
		#endregion

		#region Help
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Help {
			/// <summary>
			/// string literal of the command to view help.
			/// </summary>
			public const string ViewHelp = "COMMAND_HelpViewHelp";

			/// <summary>
			/// string literal of the command to about.
			/// </summary>
			public const string About = "COMMAND_HelpAbout";

			/// <summary>
			/// string literal of the command to about the valrotia data hub.
			/// </summary>
			public const string AboutTalmeNix = "COMMAND_HelpAboutTalmeNix";

			/// <summary>
			/// string literal of the command to about silverlight.
			/// </summary>
			public const string AboutSilverlight = "COMMAND_HelpAboutSilverlight";

			/// <summary>
			/// string literal of the command to navigate to url.
			/// </summary>
			public const string NavigateToUrl = "COMMAND_NavigateToUrl";

			/// <summary>
			/// string literal of the command to navigate to control help.
			/// </summary>
			public const string NavigateToControlHelp = "COMMAND_NavigateToControlHelp";
		}
		#endregion

		#region HtmlPage

		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class HtmlPage {
			/// <summary>
			/// string literal of the command to run javascript.
			/// </summary>
			public const string RunJavascript = "COMMAND_RunJavascript";
		}

		#endregion

		#region IsolatedStorage
		/// <summary>
		/// command string literals.
		/// </summary>
		public static class IsolatedStorage {
			/// <summary>
			/// string literal of the command to increase isolated storage quota.
			/// </summary>
			public const string IncreaseIsolatedStorageQuota = "COMMAND_IncreaseIsolatedStorageQuota";

			/// <summary>
			/// string literal of the command to purge log files.
			/// </summary>
			public const string PurgeOldLogFiles = "COMMAND_PurgeOldLogFiles";

			/// <summary>
			/// string literal of the command to purge log files without prompting (e.g. auto purge).
			/// </summary>
			public const string PurgeOldLogFilesNoPrompt = "COMMAND_PurgeOldLogFilesNoPrompt";
			
			/// <summary>
			/// string literal of the command to toggle automatically purging log files without prompting.
			/// </summary>
			public const string AutoPurgeLogFiles = "COMMAND_AutoPurgeLogFiles";
		}
        #endregion

        #region MessageExplorer
        /// <summary>
        /// Command string literals.
        /// </summary>
        public static class MessageExplorer {
			/// <summary>
			/// string literal of the command to apply filter.
			/// </summary>
			public const string ApplyFilter = "COMMAND_MessageExplorer_ApplyFilter";
			
			/// <summary>
			/// string literal of the command to clear messages.
			/// </summary>
			public const string ClearMessages = "COMMAND_MessageExplorer_ClearMessages";
			
			/// <summary>
			/// string literal of the command to clear messages before this timestamp.
			/// </summary>
			public const string ClearMessagesBeforeThisTimestamp = "COMMAND_MessageExplorer_ClearMessagesBeforeThisTimestamp";
			
			/// <summary>
			/// string literal of the command to send message.
			/// </summary>
			public const string SendMessage = "COMMAND_MessageExplorer_SendMessage";
			
			/// <summary>
			/// string literal of the command prefix for toggling grid column visibility.
			/// </summary>
			public const string ToggleGridColumnCommandPrefix = "COMMAND_MessageExplorer_ToggleGridColumnVisibility_";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--message type.
			/// </summary>
			public const string ToggleGridColumnVisibility_MessageType = ToggleGridColumnCommandPrefix + "MessageType";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--subtype.
			/// </summary>
			public const string ToggleGridColumnVisibility_Subtype = ToggleGridColumnCommandPrefix + "Subtype";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--message.
			/// </summary>
			public const string ToggleGridColumnVisibility_Message = ToggleGridColumnCommandPrefix + "Message";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--folder.
			/// </summary>
			public const string ToggleGridColumnVisibility_Folder = ToggleGridColumnCommandPrefix + "Folder";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--file name.
			/// </summary>
			public const string ToggleGridColumnVisibility_FileName = ToggleGridColumnCommandPrefix + "FileName";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--sender.
			/// </summary>
			public const string ToggleGridColumnVisibility_Sender = ToggleGridColumnCommandPrefix + "Sender";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--timestamp.
			/// </summary>
			public const string ToggleGridColumnVisibility_Timestamp = ToggleGridColumnCommandPrefix + "Timestamp";

			/// <summary>
			/// content event filter string literals.
			/// </summary>
			public static class ContentEventFilter {
				/// <summary>
				/// string literal of the command to toggle page content events.
				/// </summary>
				public const string TogglePage = "COMMAND_MessageExplorer_ContentEventFilter_TogglePage";

				/// <summary>
				/// string literal of the command to toggle control content events.
				/// </summary>
				public const string ToggleControl = "COMMAND_MessageExplorer_ContentEventFilter_ToggleControl";

				/// <summary>
				/// string literal of the command to toggle image content events.
				/// </summary>
				public const string ToggleImage = "COMMAND_MessageExplorer_ContentEventFilter_ToggleImage";

				/// <summary>
				/// string literal of the command to toggle media content events.
				/// </summary>
				public const string ToggleMedia = "COMMAND_MessageExplorer_ContentEventFilter_ToggleMedia";

				/// <summary>
				/// string literal of the command to toggle symbol content events.
				/// </summary>
				public const string ToggleSymbol = "COMMAND_MessageExplorer_ContentEventFilter_ToggleSymbol";

				/// <summary>
				/// string literal of the command to toggle script content events.
				/// </summary>
				public const string ToggleScript = "COMMAND_MessageExplorer_ContentEventFilter_ToggleScript";

				/// <summary>
				/// string literal of the command to toggle other content events.
				/// </summary>
				public const string ToggleOther = "COMMAND_MessageExplorer_ContentEventFilter_ToggleOther";

				/// <summary>
				/// string literal of the command to show all content events.
				/// </summary>
				public const string ShowAll = "COMMAND_MessageExplorer_ContentEventFilter_ShowAll";

				/// <summary>
				/// string literal of the command to show no content events.
				/// </summary>
				public const string ShowNone = "COMMAND_MessageExplorer_ContentEventFilter_ShowNone";
			}
		}
		#endregion

		#region Miscellaneous
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Miscellaneous {

			/// <summary>
			/// string literal for base key.
			/// </summary>
			public const string BaseKey = "COMMAND_";
			
			/// <summary>
			/// string literal of the command to cancel the pending operation.
			/// </summary>
			public const string CancelPendingOperation = "COMMAND_CancelPendingOperation";
		}
		#endregion

		#region Options
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Options {
			/// <summary>
			/// string literal of the command to change language.
			/// </summary>
			public const string ChangeLanguage = "COMMAND_ChangeLanguage";

			/// <summary>
			/// string literal of the command to change the theme.
			/// </summary>
			public const string ChangeTheme = "COMMAND_ChangeTheme";

			/// <summary>
			/// string literal of the command to show options dialog.
			/// </summary>
			public const string ShowOptionsDialog = "COMMAND_ShowOptionsDialog";

			/// <summary>
			/// string literal of the command to show options dialog at the trace configuration.
			/// </summary>
			public const string ShowOptionsDialog_TraceConfiguration = "COMMAND_ShowOptionsDialog_TraceConfiguration";

			/// <summary>
			/// string literal of the command to expand all groups.
			/// </summary>
			public const string ExpandAllGroups = "COMMAND_OptionsDialog_ExpandAllGroups";

			/// <summary>
			/// string literal of the command to collapse all groups.
			/// </summary>
			public const string CollapseAllGroups = "COMMAND_OptionsDialog_CollapseAllGroups";

			/// <summary>
			/// string literal of the command to show the script cookies dialog.
			/// </summary>
			public const string ShowScriptCookiesDialog = "COMMAND_ShowScriptCookiesDialog";
		}
		#endregion

		#region OptionsDataGrid
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class OptionsDataGrid {
			/// <summary>
			/// string literal of the command prefix for toggling grid column visibility.
			/// </summary>
			public const string ToggleGridColumnCommandPrefix = "COMMAND_OptionsDataGrid_ToggleGridColumnVisibility_";
		}
		#endregion

		#region PageExplorer
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class PageExplorer {
			/// <summary>
			/// string literal of the command to toggle filter.
			/// </summary>
			public const string ToggleFilter = "COMMAND_PageExplorer_ToggleFilter";

			/// <summary>
			/// string literal of the command to apply filter.
			/// </summary>
			public const string ApplyFilter = "COMMAND_PageExplorer_ApplyFilter";

			/// <summary>
			/// string literal of the command to clear filter.
			/// </summary>
			public const string ClearFilter = "COMMAND_PageExplorer_ClearFilter";

			/// <summary>
			/// string literal of the command to apply grouping.
			/// </summary>
			public const string ApplyGrouping = "COMMAND_PageExplorer_ApplyGrouping";

			/// <summary>
			/// string literal of the command to clear grouping.
			/// </summary>
			public const string ClearGrouping = "COMMAND_PageExplorer_ClearGrouping";

			/// <summary>
			/// string literal of the command to toggle show my pages only.
			/// </summary>
			public const string ToggleShowMyPagesOnly = "COMMAND_ToggleShowMyPagesOnly";

			/// <summary>
			/// string literal of the command to toggle show file properties.
			/// </summary>
			public const string ToggleShowFileProperties = "COMMAND_ToggleShowFileProperties";

			/// <summary>
			/// string literal of the command prefix for toggling grid column visibility.
			/// </summary>
			public const string ToggleGridColumnCommandPrefix = "COMMAND_PageExplorer_ToggleGridColumnVisibility_";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--error indicator.
			/// </summary>
			public const string ToggleGridColumnVisibility_ErrorIndicator = ToggleGridColumnCommandPrefix + "ErrorIndicator";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--action button.
			/// </summary>
			public const string ToggleGridColumnVisibility_ActionButton = ToggleGridColumnCommandPrefix + "ActionButton";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--action check box.
			/// </summary>
			public const string ToggleGridColumnVisibility_ActionCheckBox = ToggleGridColumnCommandPrefix + "ActionCheckBox";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--page name.
			/// </summary>
			public const string ToggleGridColumnVisibility_PageName = ToggleGridColumnCommandPrefix + "PageName";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--folder.
			/// </summary>
			public const string ToggleGridColumnVisibility_Folder = ToggleGridColumnCommandPrefix + "Folder";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--file name.
			/// </summary>
			public const string ToggleGridColumnVisibility_FileName = ToggleGridColumnCommandPrefix + "FileName";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--owner.
			/// </summary>
			public const string ToggleGridColumnVisibility_Owner = ToggleGridColumnCommandPrefix + "Owner";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--description.
			/// </summary>
			public const string ToggleGridColumnVisibility_Description = ToggleGridColumnCommandPrefix + "Description";

			/// <summary>
			/// string literal of the command to expand all groups.
			/// </summary>
			public const string ExpandAllGroups = "COMMAND_PageExplorer_ExpandAllGroups";

			/// <summary>
			/// string literal of the command to collapse all groups.
			/// </summary>
			public const string CollapseAllGroups = "COMMAND_PageExplorer_CollapseAllGroups";

			/// <summary>
			/// string literal of the command to expand group.
			/// </summary>
			public const string ExpandGroup = "COMMAND_PageExplorer_ExpandGroup";

			/// <summary>
			/// string literal of the command to collapse group.
			/// </summary>
			public const string CollapseGroup = "COMMAND_PageExplorer_CollapseGroup";

			/// <summary>
			/// string literal of the command to open selected page.
			/// </summary>
			public const string OpenSelectedPage = "COMMAND_PageExplorer_OpenSelectedPage";

			/// <summary>
			/// string literal of the command to open the selected page backup.
			/// </summary>
			public const string OpenSelectedPageBackup = "COMMAND_PageExplorer_OpenSelectedPageBackup";

			/// <summary>
			/// string literal of the command to cut selected page.
			/// </summary>
			public const string CutSelectedPage = "COMMAND_PageExplorer_CutSelectedPage";

			/// <summary>
			/// string literal of the command to copy selected page.
			/// </summary>
			public const string CopySelectedPage = "COMMAND_PageExplorer_CopySelectedPage";

			/// <summary>
			/// string literal of the command to paste selected page.
			/// </summary>
			public const string PasteSelectedPage = "COMMAND_PageExplorer_PasteSelectedPage";

			/// <summary>
			/// string literal of the command to delete selected page.
			/// </summary>
			public const string DeleteSelectedPage = "COMMAND_PageExplorer_DeleteSelectedPage";

			/// <summary>
			/// string literal of the command to rename selected page.
			/// </summary>
			public const string RenameSelectedPage = "COMMAND_PageExplorer_RenameSelectedPage";

			/// <summary>
			/// string literal of the command to set selected page read only flag.
			/// </summary>
			public const string SetSelectedPageReadOnlyFlag = "COMMAND_PageExplorer_SetSelectedPageReadOnlyFlag";

			/// <summary>
			/// string literal of the command to clear selected page read only flag.
			/// </summary>
			public const string ClearSelectedPageReadOnlyFlag = "COMMAND_PageExplorer_ClearSelectedPageReadOnlyFlag";

			/// <summary>
			/// string literal of the command to toggle selected page read only flag.
			/// </summary>
			public const string ToggleSelectedPageReadOnlyFlag = "COMMAND_PageExplorer_ToggleSelectedPageReadOnlyFlag";

			/// <summary>
			/// string literal of the command to copy property--page name.
			/// </summary>
			public const string CopyProperty_PageName = "COMMAND_PageExplorer_CopyProperty_PageName";

			/// <summary>
			/// string literal of the command to copy property--folder.
			/// </summary>
			public const string CopyProperty_Folder = "COMMAND_PageExplorer_CopyProperty_Folder";

			/// <summary>
			/// string literal of the command to copy property--file name.
			/// </summary>
			public const string CopyProperty_FileName = "COMMAND_PageExplorer_CopyProperty_FileName";

			/// <summary>
			/// string literal of the command to copy property--full page path.
			/// </summary>
			public const string CopyProperty_FullPath = "COMMAND_PageExplorer_CopyProperty_FullPath";

			/// <summary>
			/// string literal of the command to copy property--owner.
			/// </summary>
			public const string CopyProperty_Owner = "COMMAND_PageExplorer_CopyProperty_Owner";

			/// <summary>
			/// string literal of the command to copy property--description.
			/// </summary>
			public const string CopyProperty_Description = "COMMAND_PageExplorer_CopyProperty_Description";

			/// <summary>
			/// string literal of the command to copy property--information.
			/// </summary>
			public const string CopyProperty_Information = "COMMAND_PageExplorer_CopyProperty_Information";
		}
		#endregion

		#region Pages
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Pages {
			/// <summary>
			/// string literal of the command to create a new page.
			/// </summary>
			public const string Create = "COMMAND_CreatePage";

			/// <summary>
			/// string literal of the command to create a new mobile page.
			/// </summary>
			public const string CreateMobile = "COMMAND_CreateMobilePage";

			/// <summary>
			/// string literal of the command to create a new silverlight page.
			/// </summary>
			public const string CreateSilverlight = "COMMAND_CreateSilverlightPage";

            /// <summary>
            /// string literal of the command to create a desktop project
            /// </summary>
            public const string CreateDesktop = "COMMAND_CreateDesktopPage";

			/// <summary>
			/// string literal of the command to open a page.
			/// </summary>
			public const string Open = "COMMAND_OpenPage";

			/// <summary>
			/// string literal of the command to save a page.
			/// </summary>
			public const string Save = "COMMAND_SavePage";

			/// <summary>
			/// string literal of the command to save a page as.
			/// </summary>
			public const string SaveAs = "COMMAND_SavePageAs";

			/// <summary>
			/// string literal of the command to print a page.
			/// </summary>
			public const string Print = "COMMAND_PrintPage";

			/// <summary>
			/// string literal of the command to delete a page.
			/// </summary>
			public const string Delete = "COMMAND_DeletePage";

			/// <summary>
			/// string literal of the command to save user default page properties.
			/// </summary>
			public const string SaveUserDefaultPageProperties = "COMMAND_SaveUserDefaultPageProperties";

			/// <summary>
			/// string literal of the command to apply user default page properties.
			/// </summary>
			public const string ApplyUserDefaultPageProperties = "COMMAND_ApplyUserDefaultPageProperties";

			/// <summary>
			/// string literal of the command to open default page.
			/// </summary>
			public const string OpenDefaultPage = "COMMAND_OpenDefaultPage";

			/// <summary>
			/// string literal of the command to open backup page.
			/// </summary>
			public const string OpenPageBackup = "COMMAND_OpenPageBackup";

			/// <summary>
			/// string literal of the command to make backup page current.
			/// </summary>
			public const string MakeBackupPageCurrent = "COMMAND_MakeBackupPageCurrent";

			/// <summary>
			/// string literal of the command to restart.
			/// </summary>
			public const string Restart = "COMMAND_Restart";

			/// <summary>
			/// string literal of the command to reopen current page.
			/// </summary>
			public const string ReopenCurrentPage = "COMMAND_ReopenCurrentPage";

			/// <summary>
			/// string literal of the command to set page read only flag.
			/// </summary>
			public const string SetPageReadOnlyFlag = "COMMAND_SetPageReadOnlyFlag";

			/// <summary>
			/// string literal of the command to clear page read only flag.
			/// </summary>
			public const string ClearPageReadOnlyFlag = "COMMAND_ClearPageReadOnlyFlag";

			/// <summary>
			/// string literal of the command to toggle page read only flag.
			/// </summary>
			public const string TogglePageReadOnlyFlag = "COMMAND_TogglePageReadOnlyFlag";
		}
		#endregion

		#region PropertyExplorer
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class PropertyExplorer {
			/// <summary>
			/// string literal of the command to clear grouping.
			/// </summary>
			public const string ClearGrouping = "COMMAND_PropertyExplorer_ClearGrouping";
			
			/// <summary>
			/// string literal of the command to apply grouping.
			/// </summary>
			public const string ApplyGrouping = "COMMAND_PropertyExplorer_ApplyGrouping";
			
			/// <summary>
			/// string literal of the command prefix for toggling grid column visibility.
			/// </summary>
			public const string ToggleGridColumnCommandPrefix = "COMMAND_PropertyExplorer_ToggleGridColumnVisibility_";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--error indicator.
			/// </summary>
			public const string ToggleGridColumnVisibility_ErrorIndicator = ToggleGridColumnCommandPrefix + "ErrorIndicator";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--action check box.
			/// </summary>
			public const string ToggleGridColumnVisibility_ActionCheckBox = ToggleGridColumnCommandPrefix + "ActionCheckBox";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--binding type icon.
			/// </summary>
			public const string ToggleGridColumnVisibility_BindingTypeIcon = ToggleGridColumnCommandPrefix + "BindingTypeIcon";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--label.
			/// </summary>
			public const string ToggleGridColumnVisibility_Label = ToggleGridColumnCommandPrefix + "Label";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--parameter name.
			/// </summary>
			public const string ToggleGridColumnVisibility_ParameterName = ToggleGridColumnCommandPrefix + "ParameterName";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--category.
			/// </summary>
			public const string ToggleGridColumnVisibility_Category = ToggleGridColumnCommandPrefix + "Category";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--value.
			/// </summary>
			public const string ToggleGridColumnVisibility_Value = ToggleGridColumnCommandPrefix + "Value";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--binding type.
			/// </summary>
			public const string ToggleGridColumnVisibility_BindingType = ToggleGridColumnCommandPrefix + "BindingType";

			/// <summary>
			/// string literal of the command to toggle grid column visibility--current binding expression.
			/// </summary>
			public const string ToggleGridColumnVisibility_CurrentBindingExpression = ToggleGridColumnCommandPrefix + "CurrentBindingExpression";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--default.
			/// </summary>
			public const string ToggleGridColumnVisibility_Default = ToggleGridColumnCommandPrefix + "Default";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--target path.
			/// </summary>
			public const string ToggleGridColumnVisibility_TargetPath = ToggleGridColumnCommandPrefix + "TargetPath";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--editor type.
			/// </summary>
			public const string ToggleGridColumnVisibility_EditorType = ToggleGridColumnCommandPrefix + "EditorType";
			
			/// <summary>
			/// string literal of the command to toggle grid column visibility--editor type class.
			/// </summary>
			public const string ToggleGridColumnVisibility_EditorTypeClass = ToggleGridColumnCommandPrefix + "EditorTypeClass";
			
			/// <summary>
			/// string literal of the command to expand all groups.
			/// </summary>
			public const string ExpandAllGroups = "COMMAND_PropertyExplorer_ExpandAllGroups";
			
			/// <summary>
			/// string literal of the command to collpase all groups.
			/// </summary>
			public const string CollapseAllGroups = "COMMAND_PropertyExplorer_CollapseAllGroups";
			
			/// <summary>
			/// string literal of the command to expand group.
			/// </summary>
			public const string ExpandGroup = "COMMAND_PropertyExplorer_ExpandGroup";
			
			/// <summary>
			/// string literal of the command to collapse group.
			/// </summary>
			public const string CollapseGroup = "COMMAND_PropertyExplorer_CollapseGroup";
			
			/// <summary>
			/// string literal of the command to toggle show common properties.
			/// </summary>
			public const string ToggleShowCommonProperties = "COMMAND_PropertyExplorer_ToggleShowCommonProperties";
			
			/// <summary>
			/// string literal of the command to toggle show only parameters with errors.
			/// </summary>
			public const string ToggleShowOnlyParametersWithErrors = "COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors";
			
			/// <summary>
			/// string literal of the command to toggle show script properties.
			/// </summary>
			public const string ToggleShowScriptProperties = "COMMAND_PropertyExplorer_ToggleShowScriptProperties";
			
			/// <summary>
			/// string literal of the command to toggle show binding columns.
			/// </summary>
			public const string ToggleShowBindingColumns = "COMMAND_PropertyExplorer_ToggleShowBindingColumns";
			
			/// <summary>
			/// string literal of the command to toggle show parameter name column.
			/// </summary>
			public const string ToggleShowParameterNameColumn = "COMMAND_PropertyExplorer_ToggleShowParameterNameColumn";
			
			/// <summary>
			/// string literal of the command to toggle show control description.
			/// </summary>
			public const string ToggleShowControlDescription = "COMMAND_PropertyExplorer_ToggleShowControlDescription";
			
			/// <summary>
			/// string literal of the command to toggle show property explorer group header tool tips.
			/// </summary>
			public const string ToggleShowPropertyExplorerGroupHeaderToolTips = "COMMAND_PropertyExplorer_ToggleShowPropertyExplorerGroupHeaderToolTips";
			
			/// <summary>
			/// string literal of the command to reset value to default.
			/// </summary>
			public const string ResetValueToDefault = "COMMAND_PropertyExplorer_ResetValueToDefault";
			
			/// <summary>
			/// string literal of the command to clear binding expressions.
			/// </summary>
			public const string ClearBindingExpressions = "COMMAND_PropertyExplorer_ClearBindingExpressions";

			/// <summary>
			/// string literal of the command to copy as reference.
			/// </summary>
			public const string CopyAsReference = "COMMAND_PropertyExplorer_CopyAsReference";
			
			/// <summary>
			/// string literal of the command to copy property--target path.
			/// </summary>
			public const string CopyProperty_TargetPath = "COMMAND_PropertyExplorer_CopyProperty_TargetPath";
			
			/// <summary>
			/// string literal of the command to copy property--information.
			/// </summary>
			public const string CopyProperty_Information = "COMMAND_PropertyExplorer_CopyProperty_Information";

			/// <summary>
			/// string literal of the command to paste value.
			/// </summary>
			public const string PasteValue = "COMMAND_PropertyExplorer_PasteValue";
			
			/// <summary>
			/// string literal of the command to paste link.
			/// </summary>
			public const string PasteLink = "COMMAND_PropertyExplorer_PasteLink";
			
			/// <summary>
			/// string literal of the command to capture dynamic element.
			/// </summary>
			public const string CaptureDynamicElement = "COMMAND_CaptureDynamicElement";
			
			/// <summary>
			/// string literal of the command to submit parameter picker result.
			/// </summary>
			public const string SubmitParameterPickerResult = "COMMAND_SubmitParameterPickerResult";

			/// <summary>
			/// string literal of the command to toggle parameter picker include common properties.
			/// </summary>
			public const string ToggleParameterPickerIncludeCommonProperties = "COMMAND_ToggleParameterPickerIncludeCommonProperties";
			
			/// <summary>
			/// string literal of the command to toggle parameter picker filter matching type.
			/// </summary>
			public const string ToggleParameterPickerFilterMatchingType = "COMMAND_ToggleParameterPickerFilterMatchingType";
		}
		#endregion

		#region SavePageAsDataGrid
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class SavePageAsDataGrid {
			/// <summary>
			/// string literal of the command prefix for toggling grid column visibility.
			/// </summary>
			public const string ToggleGridColumnCommandPrefix = "COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_";
		}

		#endregion

		#region Security
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Security {
			/// <summary>
			/// string literal of the command to logout.
			/// </summary>
			public const string Logout = "COMMAND_SecurityLogout";
			
			/// <summary>
			/// string literal of the command to show change password dialog.
			/// </summary>
			public const string ShowChangePasswordDialog = "COMMAND_SecurityShowChangePasswordDialog";
			
			/// <summary>
			/// string literal of the command to show lock user dialog.
			/// </summary>
			public const string ShowLockUserDialog = "COMMAND_SecurityShowLockUserDialog";
			
			/// <summary>
			/// string literal of the command to change password.
			/// </summary>
			public const string ChangePassword = "COMMAND_SecurityChangePassword";
			
			/// <summary>
			/// string literal of the command to lock user.
			/// </summary>
			public const string LockUser = "COMMAND_SecurityLockUser";
		}
		#endregion

		#region Tags
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Tags {
			/// <summary>
			/// string literal of the command to show common tags for selected elements.
			/// </summary>
			public const string ShowCommonTagsForSelectedElements = "COMMAND_ShowCommonTagsForSelectedElements";

			/// <summary>
			/// string literal of the command to select by tag.
			/// </summary>
			public const string SelectByTag = "COMMAND_SelectByTag";
			
			/// <summary>
			/// string literal of the command to select elements with tags.
			/// </summary>
			public const string SelectElementsWithTags = "COMMAND_SelectElementsWithTags";
			
			/// <summary>
			/// string literal of the command to select elements with this tag.
			/// </summary>
			public const string SelectElementsWithThisTag = "COMMAND_SelectElementsWithThisTag";
			
			/// <summary>
			/// string literal of the command to add tags to selected elements.
			/// </summary>
			public const string AddTagsToSelectedElements = "COMMAND_AddTagsToSelectedElements";
			
			/// <summary>
			/// string literal of the command to remove tags.
			/// </summary>
			public const string RemoveTags = "COMMAND_RemoveTags";
			
			/// <summary>
			/// string literal of the command to remove tags from selected elements.
			/// </summary>
			public const string RemoveTagsFromSelectedElements = "COMMAND_RemoveTagsFromSelectedElements";

			/// <summary>
			/// string literal of the command to remove this tag from selected elements.
			/// </summary>
			public const string RemoveThisTagFromSelectedElements = "COMMAND_RemoveThisTagFromSelectedElements";
		}
		#endregion

		#region Test
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Test {
			/// <summary>
			/// string literal of the command to test command.
			/// </summary>
			public const string TestCommand = "COMMAND_TestCommand";
		}
		#endregion

		#region Toolbars
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Toolbars {
			/// <summary>
			/// string literal of the command to toggle standard toolbar visibility.
			/// </summary>
			public const string ToggleStandardToolbarVisibility = "COMMAND_ToggleStandardToolbarVisibility";

			/// <summary>
			/// string literal of the command to toggle language toolbar visibility.
			/// </summary>
			public const string ToggleLanguageToolbarVisibility = "COMMAND_ToggleLanguageToolbarVisibility";

			/// <summary>
			/// string literal of the command to toggle format toolbar visibility.
			/// </summary>
			public const string ToggleFormattingToolbarVisibility = "COMMAND_ToggleFormattingToolbarVisibility";
			
			/// <summary>
			/// string literal of the command to toggle draw toolbar visibility.
			/// </summary>
			public const string ToggleDrawingToolbarVisibility = "COMMAND_ToggleDrawingToolbarVisibility";
			
			/// <summary>
			/// string literal of the command to toggle align toolbar visibility.
			/// </summary>
			public const string ToggleArrangingToolbarVisibility = "COMMAND_ToggleArrangingToolbarVisibility";
			
			/// <summary>
			/// string literal of the command to toggle zoom toolbar visibility.
			/// </summary>
			public const string ToggleZoomToolbarVisibility = "COMMAND_ToggleZoomToolbarVisibility";
			
			/// <summary>
			/// string literal of the command to toggle page toolbar visibility.
			/// </summary>
			public const string TogglePageToolbarVisibility = "COMMAND_TogglePageToolbarVisibility";

			/// <summary>
			/// string literal of the command to toggle data toolbar visibility.
			/// </summary>
			public const string ToggleDataToolbarVisibility = "COMMAND_ToggleDataToolbarVisibility";

			/// <summary>
			/// string literal of the command to toggle tools toolbar visibility.
			/// </summary>
			public const string ToggleToolsToolbarVisibility = "COMMAND_ToggleToolsToolbarVisibility";

			/// <summary>
			/// string literal of the command to show control toolbar.
			/// </summary>
			public const string ShowControlToolbar = "COMMAND_ShowControlToolbar";

			/// <summary>
			/// string literal of the command to hide control toolbar.
			/// </summary>
			public const string HideControlToolbar = "COMMAND_HideControlToolbar";

			/// <summary>
			/// string literal of the command to toggle control toolbar visibility.
			/// </summary>
			public const string ToggleControlToolbarVisibility = "COMMAND_ToggleControlToolbarVisibility";

			/// <summary>
			/// string literal of the command to show all control toolbars.
			/// </summary>
			public const string ShowAllControlToolbars = "COMMAND_ShowAllControlToolbars";

			/// <summary>
			/// string literal of the command to hide all control toolbars.
			/// </summary>
			public const string HideAllControlToolbars = "COMMAND_HideAllControlToolbars";

			/// <summary>
			/// string literal of the command to set control toolbar icon size small.
			/// </summary>
			public const string SetControlToolbarIconSize_Small = "COMMAND_SetControlToolbarIconSize_Small";

			/// <summary>
			/// string literal of the command to set control toolbar icon size medium.
			/// </summary>
			public const string SetControlToolbarIconSize_Medium = "COMMAND_SetControlToolbarIconSize_Medium";

			/// <summary>
			/// string literal of the command to set control toolbar icon size large.
			/// </summary>
			public const string SetControlToolbarIconSize_Large = "COMMAND_SetControlToolbarIconSize_Large";
		}
		#endregion

		#region View
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class View {
			/// <summary>
			/// string literal of the command to view login.
			/// </summary>
			public const string ViewLogin = "COMMAND_ViewLogin";
			
			/// <summary>
			/// string literal of the command to view page explorer.
			/// </summary>
			public const string ViewPageExplorer = "COMMAND_ViewPageExplorer";
			
			/// <summary>
			/// string literal of the command to view controls.
			/// </summary>
			public const string ViewControls = "COMMAND_ViewControls";
			
			/// <summary>
			/// string literal of the command to view properties.
			/// </summary>
			public const string ViewProperties = "COMMAND_ViewProperties";
			
			/// <summary>
			/// string literal of the command to view scripts.
			/// </summary>
			public const string ViewScripts = "COMMAND_ViewScripts";
			
			/// <summary>
			/// string literal of the command to view messages.
			/// </summary>
			public const string ViewMessages = "COMMAND_ViewMessages";
			
			/// <summary>
			/// string literal of the command to toggle page explorer tab visibility.
			/// </summary>
			public const string TogglePagesTabVisibility = "COMMAND_TogglePagesTabVisibility";
			
			/// <summary>
			/// string literal of the command to toggle control explorer tab visibility.
			/// </summary>
			public const string ToggleControlsTabVisibility = "COMMAND_ToggleControlsTabVisibility";
			
			/// <summary>
			/// string literal of the command to toggle property explorer tab visibility.
			/// </summary>
			public const string TogglePropertiesTabVisibility = "COMMAND_TogglePropertiesTabVisibility";
			
			/// <summary>
			/// string literal of the command to toggle script explorer tab visibility.
			/// </summary>
			public const string ToggleScriptsTabVisibility = "COMMAND_ToggleScriptsTabVisibility";
			
			/// <summary>
			/// string literal of the command to toggle message explorer tab visibility.
			/// </summary>
			public const string ToggleMessagesTabVisibility = "COMMAND_ToggleMessagesTabVisibility";
			
			/// <summary>
			/// string literal of the command to view application message history.
			/// </summary>
			public const string ViewApplicationMessageHistory = "COMMAND_ViewApplicationMessageHistory";
			
			/// <summary>
			/// string literal of the command to view connection message history.
			/// </summary>
			public const string ViewConnectionMessageHistory = "COMMAND_ViewConnectionMessageHistory";
			
			/// <summary>
			/// string literal of the command to view trace history.
			/// </summary>
			public const string ViewTraceHistory = "COMMAND_ViewTraceHistory";
			
			/// <summary>
			/// string literal of the command to refresh.
			/// </summary>
			public const string Refresh = "COMMAND_Refresh";
			
			/// <summary>
			/// string literal of the command to refresh pages and controls.
			/// </summary>
			public const string RefreshPagesAndControls = "COMMAND_RefreshPagesAndControls";

			/// <summary>
			/// string literal of the command to refresh language support.
			/// </summary>
			public const string RefreshLanguageSupport = "COMMAND_RefreshLanguageSupport";
		}
		#endregion

		#region Zoom
		/// <summary>
		/// Command string literals.
		/// </summary>
		public static class Zoom {
			/// <summary>
			/// string literal of the command to Zoom Best Fit.
			/// </summary>
			public const string ZoomBestFit = "COMMAND_ZoomBestFit";

			/// <summary>
			/// string literal of the command to Zoom In.
			/// </summary>
			public const string ZoomIn = "COMMAND_ZoomIn";

			/// <summary>
			/// string literal of the command to Zoom Out.
			/// </summary>
			public const string ZoomOut = "COMMAND_ZoomOut";

			/// <summary>
			/// string literal of the command to Zoom 100%.
			/// </summary>
			public const string Zoom100 = "COMMAND_Zoom100";

			/// <summary>
			/// string literal of the command to Zoom %.
			/// </summary>
			public const string ZoomPercent = "COMMAND_ZoomPercent";

			/// <summary>
			/// string literal of the command to Zoom Max.
			/// </summary>
			public const string ZoomMax = "COMMAND_ZoomMax";

			/// <summary>
			/// string literal of the command to Zoom Min.
			/// </summary>
			public const string ZoomMin = "COMMAND_ZoomMin";

			/// <summary>
			/// string literal of the command to Zoom On Selected Control.
			/// </summary>
			public const string ToggleZoomOnSelectedControl = "COMMAND_ToggleZoomOnSelectedControl";

			/// <summary>
			/// string literal of the command to toggle zoom focal point.
			/// </summary>
			public const string ToggleZoomFocalPoint = "COMMAND_ToggleZoomFocalPoint";

			/// <summary>
			/// string literal of the command to set zoom focal point.
			/// </summary>
			public const string SetZoomFocalPoint = "COMMAND_SetZoomFocalPoint";

			/// <summary>
			/// string literal of the command to set zoom focal point here.
			/// </summary>
			public const string SetZoomFocalPointHere = "COMMAND_SetZoomFocalPointHere";

			/// <summary>
			/// string literal of the command to clear zoom focal point.
			/// </summary>
			public const string ClearZoomFocalPoint = "COMMAND_ClearZoomFocalPoint";
		}
		#endregion
	}
}
