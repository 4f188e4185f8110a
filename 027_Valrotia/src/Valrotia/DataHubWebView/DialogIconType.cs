namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Names the icon kinds a dialog can use. Information is the first member, so it is the value
    /// of zero that an unset field holds.
    /// </summary>
    public enum DialogIconType
    {
        Information,
        ToolTip,
        Question,
        Input,
        Warning,
        Error,
        UnrecoverableError,
        History,
        Save,
        Options,
        ScriptCookies,
        HelpAbout,
        Wait,
        BrandedProductImage,
        BrandedCompanyImage,
        PropertyEditor,
        Security
    }
}
