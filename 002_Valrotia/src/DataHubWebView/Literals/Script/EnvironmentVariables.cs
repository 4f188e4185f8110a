/*
 * Names of script environment variables. Each value is the field's own name with a "WV." prefix;
 * for example, Zoom is "WV.Zoom" and IsConnected is "WV.IsConnected". Only the names are defined
 * here, not the values they hold.
 */
namespace Valrotia.DataHubWebView.Literals.Script
{
    //------------------------------------------------------------------------------------
    //  Important: There is a corresponding definition in ControllingDevice.cs (DataHub)
    //------------------------------------------------------------------------------------

    public static class EnvironmentVariables
    {
        /// <summary>
        /// Every value carries the same "WV." prefix, so keep it on any new entry.
        /// </summary>
        public const string ApplicationTitle            = @"WV.ApplicationTitle";
        public const string OrganizationName            = @"WV.OrganizationName";
        public const string OrganizationShortName       = @"WV.OrganizationShortName";
        public const string UserName                    = @"WV.UserName";
        public const string FullUserName                = @"WV.FullUserName";
        public const string PageName                    = @"WV.PageName";
        public const string PageDescription             = @"WV.PageDescription";
        public const string IsRunMode                   = @"WV.IsRunMode";
        public const string IsKioskView                 = @"WV.IsKioskView";
        public const string DefaultPageName             = @"WV.DefaultPageName";
        public const string CultureEnglishName          = @"WV.CultureEnglishName";
        public const string CultureNativeName           = @"WV.CultureNativeName";
        public const string Language                    = @"WV.Language";
        public const string Zoom                        = @"WV.Zoom";
        public const string AllowZoomInKioskView        = @"WV.AllowZoomInKioskView";
        public const string HostingBrowser              = @"WV.HostingBrowser";
        public const string IsMobileDevice              = @"WV.IsMobileDevice";
        public const string ScriptingLanguage           = @"WV.ScriptingLanguage";
        public const string ClientPlatform              = @"WV.ClientPlatform";
        public const string IsConnected                 = @"WV.IsConnected";
        public const string IsCloudConfiguration        = @"WV.IsCloudConfiguration";

    }
}
