/*
 * Holds the keys for creating, saving, saving as, saving a group as, deleting, referencing a
 * template and rebinding all parameters of controls. Unlike the explorer keys, these put the verb
 * straight after COMMAND_, as in COMMAND_SaveControl.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Controls
    {
        public const string Create = "COMMAND_CreateControl";
        public const string Save = "COMMAND_SaveControl";
        public const string SaveAs = "COMMAND_SaveControlAs";
        public const string SaveGroupAs = "COMMAND_SaveGroupedControlAs";
        public const string Delete = "COMMAND_DeleteControl";
        public const string ReferenceControlTemplate = "COMMAND_ReferenceControlTemplate";
        public const string RebindAllParameters = "COMMAND_RebindAllParameters";
    }
}
