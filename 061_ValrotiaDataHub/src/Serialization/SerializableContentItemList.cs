/*
 * Describes the XML list of content item file infos, tagged with a content type and a user name.
 * The abstract base carries those two attributes for the list types, and this subclass adds the
 * wrapped Items array.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    [Serializable]
    [XmlRoot(ElementName = "ContentItemList", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public abstract class SerializableBaseList
    {
        [XmlAttribute]
        public WebServerFileContentType ContentType { get; set; }
        [XmlAttribute]
        public string User { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "ContentItemList", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public class SerializableContentItemList : SerializableBaseList
    {
        /// <summary>
        /// Serialized as one ContentItemListFileInfo element that holds one ContentItemFileInfo
        /// element per item.
        /// </summary>
        [XmlArray(ElementName = "ContentItemListFileInfo"), XmlArrayItem(ElementName = "ContentItemFileInfo")]
        public List<SerializableContentItemFileInfo> Items { get; set; }

        /// <summary>
        /// XmlSerializer creates instances through this constructor, so a document without a
        /// ContentType attribute is read back as Unknown.
        /// </summary>
        public SerializableContentItemList()
            : this(WebServerFileContentType.Unknown)
        {
        }

        public SerializableContentItemList(WebServerFileContentType contentType)
        {
            this.ContentType = contentType;
            this.Items = new List<SerializableContentItemFileInfo>();
        }
    }
}
