/*
 * XML list of page file infos, created with ContentType Page; the items are wrapped in a Pages
 * element with one PageConfig element per page, matching the root name of
 * SerializablePageFileInfo.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    [Serializable]
    [XmlRoot(ElementName="PageList", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public class SerializablePageList : SerializableXmlDocList
    {
        [XmlArray(ElementName="Pages"), XmlArrayItem(ElementName="PageConfig")]
        public List<SerializablePageFileInfo> Items { get; set; }

        public SerializablePageList()
        {
            ContentType = WebServerFileContentType.Page;
            Items = new List<SerializablePageFileInfo>();
        }
    }
}
