/*
 * Background source in run mode: page color, HTML background, or both.
 */
namespace Valrotia.DataHubWebView
{
    public enum RunModeBackground
    {
        UsePageColor = 0,
        UseHtmlBackground = 1,
        UseBoth = 2
    }
}
