/*
 * Folder paths built by joining constants at compile time. Only WebServerRootFolder,
 * SilverlightRootFolder and OrganizationFolderFormatString begin with a slash; the Content paths
 * are relative.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment
{
    public static class ServerFolders
    {
        public const string WebServerRootFolder         = @"/";
        public const string SilverlightRootFolder       = WebServerRootFolder + @"Silverlight/";

        
        public const string ContentRootFolder           = @"Content/";
        public const string ContentCommonRootFolder     = ContentRootFolder + @"Common/";
        public const string ControlsFolder              = ContentRootFolder;

        public const string BrandingFolder              = ContentCommonRootFolder + @"Branding";
        public const string LanguageSupportFolder       = ContentCommonRootFolder + @"LanguageSupport";

        /// <summary>
        /// A composite format taking one argument: string.Format with "abc" gives
        /// "/Content/Organizations/abc", with no trailing slash.
        /// </summary>
        public const string OrganizationFolderFormatString  = WebServerRootFolder + ContentRootFolder + @"Organizations/{0}";
    }
}
