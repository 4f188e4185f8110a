/*
 * Two grouping choices, None as 0 and Category as 1.
 */
namespace Valrotia.DataHubWebView
{
    public enum GroupOptionsBy
    {
        None,
        Category
    }
}
