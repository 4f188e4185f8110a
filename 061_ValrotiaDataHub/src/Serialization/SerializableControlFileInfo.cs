/*
 * Extends the XML document file info with a control's details: its ID, name and category, and the
 * file name and folder of the control itself. ToString gives a one-line summary that joins the
 * document file name to the control's location.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    [Serializable]
    [XmlRoot(ElementName = "ControlFileInfo", Namespace = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure")]
    public class SerializableControlFileInfo : SerializableXmlDocFileInfo
    {
        [XmlAttribute]
        public string ControlID;
        [XmlAttribute]
        public string ControlName;
        [XmlAttribute]
        public string Category;
        [XmlAttribute]
        public string ControlFileName;
        [XmlAttribute]
        public string ControlFileFolder;

        public SerializableControlFileInfo()
            : base()
        {
        }

        /// <summary>
        /// The control folder comes from the separate controlFileFolder argument rather than from
        /// controlFileInfo, and is passed through PathHelper.ConvertToWebPath before it is stored.
        /// </summary>
        public SerializableControlFileInfo(IWebServerControlFileInfo controlFileInfo, bool isPersonalItem, string controlFileFolder)
            : base(controlFileInfo, isPersonalItem)
        {
            // As in the base constructors, a null source leaves all five control fields null.
            if (controlFileInfo != null)
            {
                ControlID = controlFileInfo.ControlID;
                ControlName = controlFileInfo.ControlName;
                Category = controlFileInfo.Category;
                ControlFileName = controlFileInfo.ControlFileName;
                ControlFileFolder = PathHelper.ConvertToWebPath(controlFileFolder);
            }
        }

        public override string ToString()
        {
            // For example, FileName "chart.xml", ControlID "c1", ControlFileFolder "/Controls" and
            // ControlFileName "chart.ascx" give "chart.xml [c1] => /Controls/chart.ascx".
            return string.Format("{0} [{1}] => {2}/{3}", FileName, ControlID, ControlFileFolder, ControlFileName);
        }
    }
}
