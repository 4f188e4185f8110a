/*
 * Site-relative path to the elFinder file browser's HTML page.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment
{
    public static class elFinder
    {
        public const string FileBrowserUrl = "/elfinder/elfinder.RenreTix.html";
    }
}
