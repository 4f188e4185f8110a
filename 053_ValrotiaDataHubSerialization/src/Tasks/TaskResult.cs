/*
 * Holds the outcome of a task. Name, title and error flag are attributes, result text is an
 * element, and TaskProperty entries sit under Properties. Unlike ReportResult, it carries no data
 * table.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Tasks
{
	public class TaskResult 
	{
		[XmlAttribute("Name")]
		public string Name { get; set; }

		[XmlAttribute("Title")]
		public string Title { get; set; }

		[XmlAttribute("HasErrors")]
		public bool HasErrors { get; set; }

		[XmlElement("Result")]
		public string Result { get; set; }

		[XmlArray(ElementName="Properties")]
		[XmlArrayItem("TaskProperty")]
		public List<TaskProperty> Properties { get; set; }

		public TaskResult() { Properties = new List<TaskProperty>(); }
	}
}
