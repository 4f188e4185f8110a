/*
 * Holds suffixes added to a command's resource key for its icon, undo text, shortcut and tooltip;
 * for example, Save plus _Icon gives Save_Icon.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources {
  public static class CommandKeySuffixes {
    public const string IconSuffix = @"_Icon";
    public const string UndoTextSuffix = @"_UndoText";
    public const string ShortcutSuffix = @"_Shortcut";
    public const string ToolTipSuffix = @"_ToolTip";
  }
}
