/*
 * Severity of an information string: Information, Warning or Error, numbered 0 to 2.
 */
namespace Valrotia.DataHubWebView
{
    public enum InformationStringType
    {
        Information = 0,
        Warning = 1,
        Error = 2
    }
}
