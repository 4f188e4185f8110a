/*
 * Resource folder paths inside the DataHubWebView assembly, written in the
 * "/assembly;component/path" form.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment
{
    public static class ProjectFolders
    {
        public const string IconsFolder     = "/DataHubWebView;component/Icons";
        public const string ImagesFolder    = "/DataHubWebView;component/Images";
    }
}
