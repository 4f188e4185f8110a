/*
 * Ties a content file to property bags, keyed first by Guid and then by property name.
 */
using System;
using System.Collections.Concurrent;
using System.IO;

namespace Valrotia.DataHub {
    public interface IWebServerContentUsageInfo {
        FileInfo FileInfo { get; }

        ConcurrentDictionary<Guid, ConcurrentDictionary<string, object>> SessionPropertyBag { get; }
    }
}
