/*
 * Flat summary of a process for XML transfer. The id and run-state flags are attributes. Names,
 * description, auto-start flag, last starter, last start and end, status, report text and two
 * counts are elements. Unlike ProcessInfo, it carries no nested runs. The step and artifact totals
 * are plain integers set by whoever fills the object, not counted from any list.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization.Tasks
{
	public class ProcessSummary 
	{
		[XmlAttribute("Id")]
		public Guid Id { get; set; }

		[XmlAttribute("IsRunning")]
		public bool IsRunning { get; set; }

		[XmlAttribute("WasAborted")]
		public bool WasAborted { get; set; }

		[XmlAttribute("WasReverted")]
		public bool WasReverted { get; set; }

		[XmlElement("ProcessName")]
		public string ProcessName { get; set; }

		[XmlElement("DisplayName")]
		public string DisplayName { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }

		[XmlElement("IsAutoStart")]
		public bool IsAutoStart { get; set; }

		[XmlElement("LastStartedBy")]
		public string LastStartedBy { get; set; }

		[XmlElement("LastStarted")]
		public DateTime? LastStarted { get; set; }

		[XmlElement("LastEnded")]
		public DateTime? LastEnded { get; set; }

		[XmlElement("Status")]
		public string Status { get; set; }

		[XmlElement("Report")]
		public string Report { get; set; }

		[XmlElement("StepCount")]
		public int StepCount { get; set; }

		[XmlElement("ArtifactCount")]
		public int ArtifactCount { get; set; }
	}
}
