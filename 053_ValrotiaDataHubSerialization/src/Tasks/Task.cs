/*
 * Describes a task definition in the same shape as a report definition: metadata attributes, a
 * description element, and wrapped lists of TaskParameter and TaskProperty items. It has no UI
 * type, chart type or action members.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Tasks
{
	/// <summary>
	/// The name matches System.Threading.Tasks.Task, so a file that imports both namespaces must
	/// qualify it.
	/// </summary>
	public class Task 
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

		[XmlAttribute("DateCreated")]
		public DateTime DateCreated { get; set; }

		[XmlAttribute("SortKey")]
		public string SortKey { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }

		[XmlArray(ElementName="Parameters")]
		[XmlArrayItem("TaskParameter")]
		public List<TaskParameter> Parameters { get; set; }

		[XmlArray(ElementName="Properties")]
		[XmlArrayItem("TaskProperty")]
		public List<TaskProperty> Properties { get; set; }

		/// <summary>
		/// Both lists start empty, so callers and the deserializer always find non-null lists.
		/// </summary>
		public Task() { Parameters = new List<TaskParameter>(); 
			Properties = new List<TaskProperty>(); 
		}
	}
}
