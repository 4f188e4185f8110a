/*
 * Button sets for a dialog; the Custom variants are numbered from 8.
 */
namespace Valrotia.DataHubWebView
{
    public enum DialogButtons
    {
        OK = 0,
        OKCancel = 1,
        YesNo = 2,
        YesNoCancel = 3,
        OKCustom = 8,
        OKCancelCustom = 9,
        YesNoCustom = 10
    }
}
