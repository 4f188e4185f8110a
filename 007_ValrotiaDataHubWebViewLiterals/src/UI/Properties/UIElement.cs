/*
 * Names two element properties, Opacity and Visibility, by their plain names.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Properties
{
    public static class UIElement
    {
        public const string Opacity = "Opacity";
        public const string Visibility = "Visibility";
    }
}
