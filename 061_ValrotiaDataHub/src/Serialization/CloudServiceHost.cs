/*
 * Describes one host machine: its name and computer name, service domain, IPv4 and IPv6 address
 * text, region, availability zone and resource id. It also records ownership, sharing and
 * in-service flags, a state string, and counts of the data hub instances and organizations on it.
 * Each property is an XML element, and ToString gives a one-line summary.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class CloudServiceHost
	{
		/// <summary>
		/// The doubled braces in the format string are escapes that emit literal braces. HostName
		/// "h1", ComputerName "c1" and IpV4Address "a" give "CloudServiceHost: h1 (c1) {a}".
		/// IpV6Address does not appear in the summary.
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0}: {1} ({2}) {{{3}}}",
				GetType().Name, HostName, ComputerName, IpV4Address);
		}
		[System.Xml.Serialization.XmlElement("HostName")]
		public string						HostName { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceDomain")]
		public string						ServiceDomain { get; set; }
		[System.Xml.Serialization.XmlElement("IpV4Address")]
		public string						IpV4Address { get; set; }
		[System.Xml.Serialization.XmlElement("IpV6Address")]
		public string						IpV6Address { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceRegion")]
		public string						ServiceRegion { get; set; }
		[System.Xml.Serialization.XmlElement("OwningOrganizationName")]
		public string						OwningOrganizationName { get; set; }
		[System.Xml.Serialization.XmlElement("IsSpecial")]
		public bool						IsSpecial { get; set; }
		[System.Xml.Serialization.XmlElement("Sharable")]
		public bool						Sharable { get; set; }
		[System.Xml.Serialization.XmlElement("InService")]
		public bool						InService { get; set; }
		[System.Xml.Serialization.XmlElement("ComputerName")]
		public string						ComputerName { get; set; }
		[System.Xml.Serialization.XmlElement("ResourceId")]
		public string						ResourceId { get; set; }
		[System.Xml.Serialization.XmlElement("AvailabilityZone")]
		public string						AvailabilityZone { get; set; }
		[System.Xml.Serialization.XmlElement("HostState")]
		public string						HostState { get; set; }
		[System.Xml.Serialization.XmlElement("DataHubInstanceCount")]
		public int						DataHubInstanceCount { get; set; }
		[System.Xml.Serialization.XmlElement("OrganizationCount")]
		public int						OrganizationCount { get; set; }
	}
}
