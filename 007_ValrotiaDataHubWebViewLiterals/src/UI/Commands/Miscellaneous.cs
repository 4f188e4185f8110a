/*
 * BaseKey is the leading part of every command value in these classes. ConfirmationPrefix and
 * LogoutIsDirtySuffix are the only values that lack it.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Miscellaneous
    {
        public const string BaseKey = "COMMAND_";
        public const string ConfirmationPrefix = "CONFIRM_";
        public const string LogoutIsDirtySuffix = "_IsDirty";

        public const string CancelPendingOperation = "COMMAND_CancelPendingOperation";
    }
}
