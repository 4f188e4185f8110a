/*
 * Grouping for properties: none, category, editor type or binding type.
 */
namespace Valrotia.DataHubWebView
{
    public enum GroupPropertiesBy
    {
        None = 0,
        Category = 1,
        EditorType = 2,
        BindingType = 3
    }
}
