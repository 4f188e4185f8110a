/*
 * XML list of control file infos whose ContentType starts as Control; the items go in a
 * ControlListFileInfo element, one ControlFileInfo element each.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    [Serializable]
    [XmlRoot(ElementName = "ControlList", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public class SerializableControlList : SerializableXmlDocList
    {
        [XmlArray(ElementName = "ControlListFileInfo"), XmlArrayItem(ElementName = "ControlFileInfo")]
        public List<SerializableControlFileInfo> Items { get; set; }

        public SerializableControlList()
        {
            // A ContentType attribute in a document being read still overwrites this value.
            ContentType = WebServerFileContentType.Control;
            Items = new List<SerializableControlFileInfo>();
        }
    }
}
