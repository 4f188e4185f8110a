/*
 * Records one run of a process. State flags and ids are attributes. Timestamps and user names for
 * start, abort and revert are elements, along with an end timestamp, status, report text, and the
 * steps as nested ProcessStep items. A run refers to its process by ProcessId and holds its steps
 * by nesting. Each step also carries a ProcessRunId, and nothing here checks these ids against one
 * another.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Tasks
{
	public class ProcessRun 
	{
		[XmlAttribute("Id")]
		public Guid Id { get; set; }

		[XmlAttribute("ProcessId")]
		public Guid ProcessId { get; set; }

		[XmlAttribute("IsRunning")]
		public bool IsRunning { get; set; }

		[XmlAttribute("WasAborted")]
		public bool WasAborted { get; set; }

		[XmlAttribute("WasReverted")]
		public bool WasReverted { get; set; }

		[XmlElement("ProcessName")]
		public string ProcessName { get; set; }

		/// <summary>
		/// Nullable, unlike the Report and Task creation dates, so each of these timestamps can
		/// stay unset.
		/// </summary>
		[XmlElement("StartTimestamp")]
		public DateTime? StartTimestamp { get; set; }

		[XmlElement("EndTimestamp")]
		public DateTime? EndTimestamp { get; set; }

		[XmlElement("AbortTimestamp")]
		public DateTime? AbortTimestamp { get; set; }

		[XmlElement("RevertTimestamp")]
		public DateTime? RevertTimestamp { get; set; }

		[XmlElement("StartedBy")]
		public string StartedBy { get; set; }

		[XmlElement("AbortedBy")]
		public string AbortedBy { get; set; }

		[XmlElement("RevertedBy")]
		public string RevertedBy { get; set; }

		[XmlElement("Status")]
		public string Status { get; set; }

		[XmlElement("Report")]
		public string Report { get; set; }

		[XmlArray(ElementName="Steps")]
		[XmlArrayItem("ProcessStep")]
		public List<ProcessStep> Steps { get; set; }

		public ProcessRun() { Steps = new List<ProcessStep>(); }
	}
}
