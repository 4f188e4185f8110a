/*
 * Holds the keys for drawing surface commands. These cover clearing and changing the selection,
 * nudging, arranging, grouping, aligning and locking elements, grid settings, the page information
 * bubble and shortcut key presses. Only the first three values carry a DrawingSurface_ segment;
 * the rest sit directly under COMMAND_. The arrange and align values use a Format segment that
 * their member names leave out.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class DrawingSurface
    {
        public const string ClearSelection = "COMMAND_DrawingSurface_ClearSelection";
        public const string DeleteSelectedElements = "COMMAND_DrawingSurface_DeleteSelectedElements";
        public const string RenameSelectedElement = "COMMAND_DrawingSurface_RenameSelectedElement";
        /// <summary>
        /// The selection keys from here on name no surface. Each must therefore stay unique among
        /// all COMMAND_ values, including the Tags keys such as COMMAND_SelectByTag.
        /// </summary>
        public const string SelectDeeper = "COMMAND_SelectDeeper";
        public const string SelectShallower = "COMMAND_SelectShallower";
        public const string SelectPrevious = "COMMAND_SelectPrevious";
        public const string SelectNext = "COMMAND_SelectNext";
        public const string SelectAll = "COMMAND_SelectAll";
        public const string SelectByControlId = "COMMAND_SelectByControlId";
        public const string SelectByThisControlId = "COMMAND_SelectByThisControlId";
        public const string MoveSelectedElementsWithMouse = "COMMAND_MoveSelectedElementsWithMouse";

        /// <summary>
        /// Nudge keys come in four steps per direction: an unsized key plus Small, Medium and
        /// Large. Each is built as Nudge, then the direction, then the size, giving sixteen keys
        /// for left, right, up and down.
        /// </summary>
        public const string NudgeLeft = "COMMAND_NudgeLeft";
        public const string NudgeLeftSmall = "COMMAND_NudgeLeftSmall";
        public const string NudgeLeftMedium = "COMMAND_NudgeLeftMedium";
        public const string NudgeLeftLarge = "COMMAND_NudgeLeftLarge";
        public const string NudgeRight = "COMMAND_NudgeRight";
        public const string NudgeRightSmall = "COMMAND_NudgeRightSmall";
        public const string NudgeRightMedium = "COMMAND_NudgeRightMedium";
        public const string NudgeRightLarge = "COMMAND_NudgeRightLarge";
        public const string NudgeUp = "COMMAND_NudgeUp";
        public const string NudgeUpSmall = "COMMAND_NudgeUpSmall";
        public const string NudgeUpMedium = "COMMAND_NudgeUpMedium";
        public const string NudgeUpLarge = "COMMAND_NudgeUpLarge";
        public const string NudgeDown = "COMMAND_NudgeDown";
        public const string NudgeDownSmall = "COMMAND_NudgeDownSmall";
        public const string NudgeDownMedium = "COMMAND_NudgeDownMedium";
        public const string NudgeDownLarge = "COMMAND_NudgeDownLarge";

        public const string ArrangeNamedElementsRelativeTo = "COMMAND_ArrangeNamedElementsRelativeTo";
        /// <summary>
        /// The arrange and group values start with COMMAND_FormatArrange, although their member
        /// names drop Format. LockGroupIfChildIsLocked sits among them without that start.
        /// </summary>
        public const string ArrangeBringToFront = "COMMAND_FormatArrangeBringToFront";
        public const string ArrangeSendToBack = "COMMAND_FormatArrangeSendToBack";
        public const string ArrangeBringForward = "COMMAND_FormatArrangeBringForward";
        public const string ArrangeSendBackward = "COMMAND_FormatArrangeSendBackward";
        public const string ArrangeGroup = "COMMAND_FormatArrangeGroup";
        public const string LockGroupIfChildIsLocked = "COMMAND_LockGroupIfChildIsLocked";
        public const string ArrangeUngroup = "COMMAND_FormatArrangeUngroup";
        public const string ArrangeCancelGroup = "COMMAND_FormatArrangeCancelGroup";
        public const string ArrangeToggleShowUngroupReminder = "COMMAND_FormatArrangeToggleShowUngroupReminder";

        /// <summary>
        /// These element alignment values start with COMMAND_FormatAlign. They are distinct strings
        /// from the text alignment keys in Format, which start with COMMAND_FormatTextAlign.
        /// </summary>
        public const string AlignLeft = "COMMAND_FormatAlignLeft";
        public const string AlignCenter = "COMMAND_FormatAlignCenter";
        public const string AlignRight = "COMMAND_FormatAlignRight";
        public const string AlignTop = "COMMAND_FormatAlignTop";
        public const string AlignMiddle = "COMMAND_FormatAlignMiddle";
        public const string AlignBottom = "COMMAND_FormatAlignBottom";

        /// <summary>
        /// These keys control locking and the grid. SetGridlineType is the only setter among them;
        /// the others are toggles.
        /// </summary>
        public const string ToggleLockSizeAndPosition = "COMMAND_ToggleLockSizeAndPosition";
        public const string ToggleSnapToGrid = "COMMAND_ToggleSnapToGrid";
        public const string ToggleGridlines = "COMMAND_ToggleGridlines";
        public const string SetGridlineType = "COMMAND_SetGridlineType";

        public const string TogglePageInformationBubble = "COMMAND_TogglePageInformationBubble";
        public const string ToggleShowPageInformationButtonInRunMode = "COMMAND_ToggleShowPageInformationButtonInRunMode";

        /// <summary>
        /// This is a single key for shortcut key presses, separate from the per-action keys above.
        /// </summary>
        public const string ShortcutKeyPressed = "COMMAND_ShortcutKeyPressed";
    }
}
