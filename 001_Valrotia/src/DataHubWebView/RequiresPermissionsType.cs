namespace DataHubWebView
{
    /// <summary>
    /// How the permissions of a Requires*Permissions attribute are checked: any one of them or all
    /// of them, and whether in the current page's permission context.
    /// </summary>
    public enum RequiresPermissionsType
    {
        Any,
        All,
        AnyContext,
        AllContext
    }
}
