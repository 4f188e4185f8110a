/*
 * Icon shown in a dialog, numbered 0 to 16; Information is zero, so an unset icon field reads as
 * Information.
 */
namespace Valrotia.DataHubWebView
{
    public enum DialogIconType
    {
        Information = 0,
        ToolTip = 1,
        Question = 2,
        Input = 3,
        Warning = 4,
        Error = 5,
        UnrecoverableError = 6,
        History = 7,
        Save = 8,
        Options = 9,
        ScriptCookies = 10,
        HelpAbout = 11,
        Wait = 12,
        BrandedProductImage = 13,
        BrandedCompanyImage = 14,
        PropertyEditor = 15,
        Security = 16
    }
}
