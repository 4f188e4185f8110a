/*
 * Maps a web content type to the permission name needed to upload it. Only Page, Control,
 * ControlAssembly, Image, Media and Script have one; every other type, including Symbol,
 * LanguageSupport, Branding and Any, yields null.
 */
namespace Valrotia.DataHub
{
    public static class PermissionHelper
    {
        public static string GetWebUploadPermissionLiteralFromContentType(WebServerFileContentType contentType)
        {
            switch (contentType)
            {
                case WebServerFileContentType.Page:             return "WebContent_UploadPage";
                case WebServerFileContentType.Control:          return "WebContent_UploadControl";
                case WebServerFileContentType.ControlAssembly:  return "WebContent_UploadControlAssembly";
                case WebServerFileContentType.Image:            return "WebContent_UploadImage";
                case WebServerFileContentType.Media:            return "WebContent_UploadMedia";
                case WebServerFileContentType.Script:           return "WebContent_UploadWebViewScript";
            }
            return null;
        }
    }
}
