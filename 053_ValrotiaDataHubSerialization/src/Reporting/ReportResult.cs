/*
 * Holds one report result for XML transfer: name, title, error flag, result text, tabular data and
 * a list of ReportProperty entries.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;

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

		/// <summary>
		/// XmlSerializer writes a DataTable together with its schema. The table needs a TableName,
		/// or serialization fails.
		/// </summary>
		[XmlElement("Data")]
		public DataTable Data { get; set; }

		[XmlArray(ElementName="Properties")]
		[XmlArrayItem("ReportProperty")]
		public List<ReportProperty> Properties { get; set; }

		public ReportResult() { Properties = new List<ReportProperty>(); }
	}
}
