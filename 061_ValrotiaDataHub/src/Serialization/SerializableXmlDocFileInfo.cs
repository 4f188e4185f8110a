/*
 * Holds the shared XML layer for types that describe XML documents: an abstract list base with no
 * members of its own, and a file info that adds ownership, edit history and storage flags to the
 * basic location. The page and control file infos derive from the file info, and the page and
 * control lists derive from the list base. Dates are kept as strings copied straight from the
 * source, so their format is whatever the source supplied.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    [Serializable]
    [XmlRoot(ElementName = "XmlDocItemList", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public abstract class SerializableXmlDocList : SerializableBaseList
    {
        protected SerializableXmlDocList()
        {
        }
    }

    [Serializable]
    [XmlRoot(ElementName = "ContentItemFileInfo", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public class SerializableXmlDocFileInfo : SerializableBaseFileInfo
    {
        [XmlAttribute]
        public string Owner;
        [XmlAttribute]
        public string Description;

        [XmlAttribute]
        public string LastEditedBy;
        [XmlAttribute]
        public string LastEditedDateTime;

        /// <summary>
        /// The three flags default to false and are always written as attributes, whereas null
        /// strings are omitted.
        /// </summary>
        [XmlAttribute]
        public bool IsZipped;
        [XmlAttribute]
        public bool HasBackup;
        [XmlAttribute]
        public bool IsBackup;
        [XmlAttribute]
        public string BackupDateTime;

        public SerializableXmlDocFileInfo()
            : base()
        {
        }

        public SerializableXmlDocFileInfo(IWebServerXmlContentFileInfo xmlDocFileInfo, bool isPersonalItem)
            : base(xmlDocFileInfo, isPersonalItem)
        {
            // Without a source only the base constructor's values remain; with one, all eight
            // fields are copied as given.
            if (xmlDocFileInfo != null) 
            {
                Owner = xmlDocFileInfo.Owner;
                Description = xmlDocFileInfo.Description;
                LastEditedBy = xmlDocFileInfo.LastEditedBy;
                LastEditedDateTime = xmlDocFileInfo.LastEditedDateTime;
                IsZipped = xmlDocFileInfo.IsZipped;
                HasBackup = xmlDocFileInfo.HasBackup;
                IsBackup = xmlDocFileInfo.IsBackup;
                BackupDateTime = xmlDocFileInfo.BackupDateTime;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}/{1}", Folder, FileName);
        }
    }
}
