/*
 * Holds usage data for a served content file: its FileInfo and a thread-safe bag of named values
 * grouped by Guid. Create picks a page variant for WebPage content and a generic variant for every
 * other type. The subclasses' constructors are internal, so other assemblies obtain instances
 * through Create.
 */
using System.IO;
using System;
using System.Collections.Concurrent;

namespace Valrotia.DataHub
{
    public  abstract class WebServerContentUsageInfo : IWebServerContentUsageInfo
    {
        protected WebServerContentUsageInfo(FileInfo fi)
        {
            FileInfo = fi;
			// Each Guid maps to its own name-to-value dictionary, and the bag starts empty.
			SessionPropertyBag = new ConcurrentDictionary<Guid, ConcurrentDictionary<string, object>>();
		}

        public static WebServerContentUsageInfo Create(WebServerFileContentType contentType, FileInfo fi)
        {
            return contentType == WebServerFileContentType.WebPage ? new WebServerPageUsageInfo(fi) : (WebServerContentUsageInfo)new WebServerGenericUsageInfo(fi);
        }

        public FileInfo FileInfo { get; private set; }
        public ConcurrentDictionary<Guid, ConcurrentDictionary<string, object>> SessionPropertyBag { get; private set; }
    }

    public class WebServerPageUsageInfo : WebServerContentUsageInfo, IWebServerPageUsageInfo
    {
        internal WebServerPageUsageInfo(FileInfo fi) : base(fi)
        {
        }
    }

    public class WebServerGenericUsageInfo : WebServerContentUsageInfo, IWebServerGenericUsageInfo
    {
        internal WebServerGenericUsageInfo(FileInfo fi) : base(fi)
        {
        }
    }
}
