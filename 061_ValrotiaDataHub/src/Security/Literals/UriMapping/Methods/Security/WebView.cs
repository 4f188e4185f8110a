/*
 * Holds lowercase URI method names for web client content, pages and settings, where
 * SetPageReadOnlyFlag and ClearPageReadOnlyFlag form a pair. GetContentItemList equals
 * DataHubCommands.WebView.GetContentItemList only when case is ignored.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Security {
    public static class WebView {
        public const string
            GetStartupParameters        = "getstartupparameters",
            GetContentItemList          = "getcontentitemlist",
            GetContentItem              = "getcontentitem",
            UploadContentItem           = "uploadcontentitem",
            GetUserSettings             = "getusersettings",
            SavePage                    = "savepage",
            DeletePage                  = "deletepage",
            RenamePage                  = "renamepage",
            SetPageReadOnlyFlag         = "setpagereadonlyflag",
            ClearPageReadOnlyFlag       = "clearpagereadonlyflag",
            GetBrandingData             = "getbrandingdata",

            LogClientActivity           = "logclientactivity";
    }
}
