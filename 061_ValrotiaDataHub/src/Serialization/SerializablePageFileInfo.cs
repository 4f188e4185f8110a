/*
 * Adds a page name to the XML document file info under the PageConfig root, with a ToString that
 * also shows the owner inherited from the base.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    [Serializable]
    [XmlRoot(ElementName = "PageConfig", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public class SerializablePageFileInfo : SerializableXmlDocFileInfo
    {
        [XmlAttribute]
        public string PageName;

        public SerializablePageFileInfo()
            : base()
        {
        }

        public SerializablePageFileInfo(IWebServerPageFileInfo pageFileInfo, bool isPersonalItem)
            : base(pageFileInfo, isPersonalItem)
        {
            if (pageFileInfo != null)
            {
                PageName = pageFileInfo.PageName;
            }
        }

        public override string ToString()
        {
            // For example, Folder "Pages", FileName "home.xml", PageName "Home" and Owner "admin"
            // give "Pages/home.xml ['Home' owned by 'admin']".
            return string.Format("{0}/{1} ['{2}' owned by '{3}']", Folder, FileName, PageName, Owner);
        }
    }
}
