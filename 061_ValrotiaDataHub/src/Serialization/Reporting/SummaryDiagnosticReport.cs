/*
 * Groups several ReportResult objects under one error flag, a description and a summary text, for
 * XML serialization with the reports nested in a Reports element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization.Reporting
{
    public class SummaryDiagnosticReport
    {
        [XmlAttribute("HasErrors")]
        public bool HasErrors { get; set; }

        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("SummaryResult")]
        public string SummaryResult { get; set; }

        [XmlArray(ElementName="Reports"), XmlArrayItem("ReportResult")]
        public List<ReportResult> Reports { get; set; }

        public SummaryDiagnosticReport()
        {
            // Starts empty so reports can be added straight away; HasErrors is a plain property
            // that is not worked out from the reports and must be set by the caller.
            Reports = new List<ReportResult>();
        }
    }
}
