/*
 * Grouping for options: none or by category.
 */
namespace Valrotia.DataHubWebView
{
    public enum GroupOptionsBy
    {
        None = 0,
        Category = 1
    }
}
