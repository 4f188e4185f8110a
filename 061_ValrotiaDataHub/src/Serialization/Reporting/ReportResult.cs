/*
 * Holds one named report's outcome for XML serialization: a title, an error flag, result text, an
 * optional DataTable of rows and a list of ReportProperty entries wrapped in a Properties element.
 */
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization.Reporting
{
    public class ReportResult
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Title")]
        public string Title { get; set; }

        [XmlAttribute("HasErrors")]
        public bool HasErrors { get; set; }

        [XmlElement("Result")]
        public string Result { get; set; }

        [XmlElement("Data")]
        public DataTable Data { get; set; }

        [XmlArray(ElementName = "Properties"), XmlArrayItem("ReportProperty")]
        public List<ReportProperty> Properties { get; set; }

        public ReportResult()
        {
            // Creating the list here means a new result serializes an empty Properties element
            // instead of none, and callers can add entries without a null check.
            Properties = new List<ReportProperty>();
        }
    }
}
