/*
 * Records one artifact linked to a process step through ProcessStepId. Both ids are attributes,
 * while the artifact's type, referenced id and description are child elements.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization.Tasks
{
	public class ProcessArtifact 
	{
		[XmlAttribute("Id")]
		public Guid Id { get; set; }

		[XmlAttribute("ProcessStepId")]
		public Guid ProcessStepId { get; set; }

		[XmlElement("ArtifactType")]
		public string ArtifactType { get; set; }

		[XmlElement("ArtifactId")]
		public Guid ArtifactId { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }
	}
}
