/*
 * Groups several ReportResult entries under a Reports element, together with an overall error
 * flag, a description and summary text.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Reporting
{
	public class SummaryDiagnosticReport
	{
		/// <summary>
		/// Set on its own. Nothing here derives it from the HasErrors values of the contained
		/// results.
		/// </summary>
		[XmlAttribute("HasErrors")]
		public bool HasErrors { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }

		[XmlElement("SummaryResult")]
		public string SummaryResult { get; set; }

		[XmlArray(ElementName="Reports")]
		[XmlArrayItem("ReportResult")]
		public List<ReportResult> Reports { get; set; }

		public SummaryDiagnosticReport() { Reports = new List<ReportResult>(); }
	}
}
