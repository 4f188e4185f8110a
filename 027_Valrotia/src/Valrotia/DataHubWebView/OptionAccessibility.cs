namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Visibility levels for an option. None is zero, so it is the default.
    /// </summary>
    public enum OptionAccessibility
    {
        None,
        Public,
        Assembly,
        Module,
        DeclaringType
    }
}
