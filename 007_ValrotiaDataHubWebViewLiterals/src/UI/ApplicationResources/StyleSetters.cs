/*
 * Holds one style setter key, equal to its member name.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class StyleSetters
    {
        public const string ShowItemCountsInDataGridRowHeaders = "ShowItemCountsInDataGridRowHeaders";
    }
}
