/*
 * All as 0, then include-list and exclude-list category filtering.
 */
namespace Valrotia.DataHubWebView
{
    public enum OptionCategoryFilter
    {
        All,
        TheseCategories,
        NotTheseCategories
    }
}
