/*
 * Records one step of a process run: its id, the run's id, a description, optional start and end
 * times, result text, and nested ProcessArtifact items under Artifacts.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Tasks
{
	public class ProcessStep 
	{
		[XmlAttribute("Id")]
		public Guid Id { get; set; }

		[XmlAttribute("ProcessRunId")]
		public Guid ProcessRunId { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }

		[XmlElement("StartTimestamp")]
		public DateTime? StartTimestamp { get; set; }

		[XmlElement("EndTimestamp")]
		public DateTime? EndTimestamp { get; set; }

		[XmlElement("Result")]
		public string Result { get; set; }

		[XmlArray(ElementName="Artifacts")]
		[XmlArrayItem("ProcessArtifact")]
		public List<ProcessArtifact> Artifacts { get; set; }

		/// <summary>
		/// The list is empty at construction, so artifacts can be added at once.
		/// </summary>
		public ProcessStep() { Artifacts = new List<ProcessArtifact>(); }
	}
}
