/*
 * Describes a process definition: its id, names, description and auto-start flag. Its runs are
 * nested as ProcessRun items inside a Runs element.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Tasks
{
	public class ProcessInfo 
	{
		[XmlAttribute("Id")]
		public Guid Id { get; set; }

		[XmlElement("ProcessName")]
		public string ProcessName { get; set; }

		[XmlElement("DisplayName")]
		public string DisplayName { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }

		[XmlElement("IsAutoStart")]
		public bool IsAutoStart { get; set; }

		[XmlArray(ElementName="Runs")]
		[XmlArrayItem("ProcessRun")]
		public List<ProcessRun> Runs { get; set; }

		/// <summary>
		/// Starts empty, so a definition without runs serializes an empty Runs container instead of
		/// omitting it.
		/// </summary>
		public ProcessInfo() { Runs = new List<ProcessRun>(); }
	}
}
