/*
 * Holds two style resource keys, each equal to its member name.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class Styles
    {
        public const string GlossyButtonStyle = "GlossyButtonStyle";
        public const string ToolbarBorderStyle = "ToolbarBorderStyle";
    }
}
