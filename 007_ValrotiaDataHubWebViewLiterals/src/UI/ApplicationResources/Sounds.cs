/*
 * Maps sound events to sound resource keys, where member names and values differ: for example,
 * CommandNotAccepted uses BeepSound and Question uses DingSound. Input and Popup both hold
 * PopupSound, so they play the same resource.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class Sounds
    {
        public const string CommandNotAccepted = "BeepSound";
        public const string Information = "InformationBarSound";
        public const string Notify = "NotifySound";
        public const string Warning = "WarningSound";
        public const string Error = "ErrorSound";
        public const string Question = "DingSound";

        /// <summary>
        /// Same value as Popup below.
        /// </summary>
        public const string Input = "PopupSound";
        public const string Balloon = "BalloonSound";

        public const string StartNavigation = "StartNavigationSound";
        public const string MenuItemClick = "MenuItemClickSound";
        public const string Popup = "PopupSound";
        public const string PopupBlocked = "PopupBlockedSound";
        public const string CommandComplete = "CommandCompleteSound";
        public const string Wait = "WaitSound";
    }
}
