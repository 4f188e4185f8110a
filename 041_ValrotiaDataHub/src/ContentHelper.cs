/*
 * Lists local content items of one type once the content manager reports ready: page paths as web
 * paths, or the sorted, distinct names of folders sitting directly in a folder named Branding. Any
 * other content type, or a manager that is missing or not ready, raises an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Valrotia.DataHub.Security;
    	
namespace Valrotia.DataHub
{
    public static class ContentHelper
    {
        public static List<string> GetContentItemList(WebServerFileContentType contentType)
        {
            // A null ContentManager counts as not ready and falls through to the exception.
            if (ManagerAccessor.ContentManager?.IsReady ?? false)
            {
                switch (contentType)
                {
                    case WebServerFileContentType.dha:
                        List<string> x1 = ContentOperations.GetPageList(null, "Local", null, true).Items
                            .Select(x => PathHelper.ConvertToWebPath(Path.Combine(x.Folder, x.FileName))).ToList();
                        return x1;

                    case WebServerFileContentType.BrandingTheme:
                        // Item folders are reduced to distinct directories, and only those whose
                        // parent is named "Branding" are kept, so ".../Branding/Dark" yields
                        // "Dark".
                        List<string> x2 = ContentOperations.GetContentItemList(null, "Local", WebServerFileContentType.BrandingTheme, null, true).Items
                            .Select(x => x.Folder).Distinct().ToList()
                            .Select(x => new DirectoryInfo(x)).Where(x => x.Parent?.Name == "Branding").Select(x => x.Name).Distinct()
                            .OrderBy(x => x).ToList();
                        return x2;

                    default:
                        throw new Exception($"ContentType '{contentType}' not supported");
                }
            }

            throw new Exception("Content Manager is not ready");
        }

    }
}
