/*
 * Describes a report definition for XmlSerializer. Scalar metadata goes out as attributes on the
 * root element, and the description and raw actions text go out as child elements. Parameters,
 * properties and actions are written as wrapped lists, each a named container element holding one
 * item element per entry.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Reporting
{
	public class Report 
	{
		[XmlAttribute("Name")]
		public string Name { get; set; }

		[XmlAttribute("FullName")]
		public string FullName { get; set; }

		[XmlAttribute("Title")]
		public string Title { get; set; }

		[XmlAttribute("Category")]
		public string Category { get; set; }

		[XmlAttribute("Owner")]
		public string Owner { get; set; }

		[XmlAttribute("Client")]
		public string Client { get; set; }

		/// <summary>
		/// Non-nullable, so an unset value is written as DateTime.MinValue. The value's Kind
		/// decides whether an offset or Z suffix is written.
		/// </summary>
		[XmlAttribute("DateCreated")]
		public DateTime DateCreated { get; set; }

		[XmlAttribute("UiType")]
		public string UiType { get; set; }

		[XmlAttribute("ChartType")]
		public string ChartType { get; set; }

		[XmlAttribute("SortKey")]
		public string SortKey { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }

		[XmlElement("ActionsRaw")]
		public string ActionsRaw { get; set; }

		[XmlArray(ElementName="Parameters")]
		[XmlArrayItem("ReportParameter")]
		public List<ReportParameter> Parameters { get; set; }

		[XmlArray(ElementName="Properties")]
		[XmlArrayItem("ReportProperty")]
		public List<ReportProperty> Properties { get; set; }

		[XmlArray(ElementName="Actions")]
		[XmlArrayItem("ReportAction")]
		public List<ReportAction> Actions { get; set; }

		/// <summary>
		/// The lists start empty, so callers can add to them without null checks. A document that
		/// lacks a container element still deserializes to an empty list.
		/// </summary>
		public Report() { Parameters = new List<ReportParameter>();
			Properties = new List<ReportProperty>();
			Actions = new List<ReportAction>();
		}
	}
}
