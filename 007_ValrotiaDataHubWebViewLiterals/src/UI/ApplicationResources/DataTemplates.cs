/*
 * Holds resource keys for two data templates; each value equals its member name.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class DataTemplates
    {
        public const string MessageHistoryDataTemplate = "MessageHistoryDataTemplate";
        public const string ContentEventHistoryDataTemplate = "ContentEventHistoryDataTemplate";
    }
}
