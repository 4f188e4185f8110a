/*
 * Defines the XML form of a content file's location and flags. The base class copies folder, file
 * name and read-only state from an IWebServerContentFileInfo and takes the personal flag from the
 * caller, and the derived class adds only the ContentItemFileInfo root name and namespace. The
 * parameterless constructors let XmlSerializer create instances, and the copying constructors
 * build one from live file info.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    [Serializable]
    public class SerializableBaseFileInfo
    {
        [XmlAttribute]
        public string Folder;
        [XmlAttribute]
        public string FileName;
        [XmlAttribute]
        public bool IsPersonalItem;
        [XmlAttribute]
        public bool IsReadOnly;

        public SerializableBaseFileInfo()
        {
        }

        public SerializableBaseFileInfo(IWebServerContentFileInfo contentFileInfo, bool isPersonalItem)
        {
            // A null source leaves every field at its default, including IsPersonalItem, which
            // then stays false whatever was passed.
            if (contentFileInfo != null)
            {
                FileName = contentFileInfo.FileName;
                IsPersonalItem = isPersonalItem;
                IsReadOnly = contentFileInfo.IsReadOnly;
                Folder = contentFileInfo.Folder;
            }
        }

        public override string ToString()
        {
            // For example, Folder "Pages" and FileName "home.xml" give "Pages/home.xml"; a null
            // part prints as empty text.
            return string.Format("{0}/{1}", Folder, FileName);
        }
    }

    [Serializable]
    [XmlRoot(ElementName = "ContentItemFileInfo", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public class SerializableContentItemFileInfo : SerializableBaseFileInfo
    {
        public SerializableContentItemFileInfo()
            : base()
        {
        }

        public SerializableContentItemFileInfo(IWebServerContentFileInfo contentItemFileInfo, bool isPersonalItem)
            : base(contentItemFileInfo, isPersonalItem)
        {
        }
    }
}
