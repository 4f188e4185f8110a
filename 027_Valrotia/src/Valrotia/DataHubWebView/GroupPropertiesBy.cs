namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Four property grouping choices, with None as 0 and no grouping.
    /// </summary>
    public enum GroupPropertiesBy
    {
        None,
        Category,
        EditorType,
        BindingType
    }
}
