/*
 * Three background choices, page color, HTML background, or both together.
 */
namespace Valrotia.DataHubWebView
{
    public enum RunModeBackground
    {
        UsePageColor,
        UseHtmlBackground,
        UseBoth
    }
}
