/*
 * Describes one data hub instance as XML elements. It holds the instance name, the host it runs
 * on, ownership, sharing and enabled flags, the web server port, state text and how many
 * organizations it serves.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class CloudServiceDataHubInstance
	{
		/// <summary>
		/// Prints only the type, instance and host names, for example "CloudServiceDataHubInstance:
		/// i1 (hosted by h1)". String.Format shows a null name as empty text.
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0}: {1} (hosted by {2})",
				GetType().Name, InstanceName, HostName);
		}
		[System.Xml.Serialization.XmlElement("InstanceName")]
		public string						InstanceName { get; set; }
		[System.Xml.Serialization.XmlElement("HostName")]
		public string						HostName { get; set; }
		[System.Xml.Serialization.XmlElement("IsSpecial")]
		public bool						IsSpecial { get; set; }
		[System.Xml.Serialization.XmlElement("Enabled")]
		public bool						Enabled { get; set; }
		[System.Xml.Serialization.XmlElement("OwningOrganizationName")]
		public string						OwningOrganizationName { get; set; }
		[System.Xml.Serialization.XmlElement("Sharable")]
		public bool						Sharable { get; set; }
		[System.Xml.Serialization.XmlElement("WebServerPort")]
		public int						WebServerPort { get; set; }
		[System.Xml.Serialization.XmlElement("InstanceState")]
		public string						InstanceState { get; set; }
		[System.Xml.Serialization.XmlElement("OrganizationCount")]
		public int						OrganizationCount { get; set; }
	}
}
