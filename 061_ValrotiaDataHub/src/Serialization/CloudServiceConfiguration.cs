/*
 * Describes one organization's cloud service: its type, active and running state, region, ports
 * and URL. It also records either the host and instance it runs on or the outside provider it is
 * deployed through. Five text fields are TypedProperty<string> wrappers that the constructor
 * creates, so on a freshly built object they are not null. ToString chooses its summary by
 * IsActive first, then by IsDeploymentOutsourced.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class CloudServiceConfiguration
	{
		/// <summary>
		/// IsDeploymentOutsourced is read only when IsActive is true, and an inactive configuration
		/// always ends in "(inactive)". For example, IsActive true, outsourced false,
		/// OrganizationName.Value "OrgA", ServiceTypeLabel "Std", HostName "h1" and InstanceName
		/// "i1" give "CloudServiceConfiguration: OrgA [Std] (host: h1 instance: i1)".
		/// GetType().Name is the runtime type, so a derived class prints its own name.
		/// </summary>
		public override string ToString()
			{
			if (IsActive)
				{
				if (IsDeploymentOutsourced)
					return GetType().Name + ": " + OrganizationName.Value + 
						" [" + ServiceTypeLabel + "]" +
						" (provider: " + DeploymentProviderLabel + ")";
				else
					return GetType().Name + ": " + OrganizationName.Value + 
						" [" + ServiceTypeLabel + "]" +
						" (host: " + HostName + 
						" instance: " + InstanceName + ")";
				}
			else
				return GetType().Name + ": " + OrganizationName.Value + 
					" [" + ServiceTypeLabel + "]" +
					" (inactive)";
			}
		[System.Xml.Serialization.XmlElement("ServiceTypeName")]
		public string							ServiceTypeName { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceTypeLabel")]
		public string							ServiceTypeLabel { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceTypeIndex")]
		public int							ServiceTypeIndex { get; set; }
		[System.Xml.Serialization.XmlElement("IsActive")]
		public bool							IsActive { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceRegion")]
		public TypedProperty<string>				ServiceRegion { get; set; }
		[System.Xml.Serialization.XmlElement("OrganizationId")]
		public Guid							OrganizationId { get; set; }
		[System.Xml.Serialization.XmlElement("OrganizationName")]
		public TypedProperty<string>				OrganizationName { get; set; }
		[System.Xml.Serialization.XmlElement("DisplayName")]
		public TypedProperty<string>				DisplayName { get; set; }
		[System.Xml.Serialization.XmlElement("ShortName")]
		public TypedProperty<string>				ShortName { get; set; }
		[System.Xml.Serialization.XmlElement("StartupType")]
		public TypedProperty<string>				StartupType { get; set; }
		[System.Xml.Serialization.XmlElement("UseSSL")]
		public bool							UseSSL { get; set; }
		/// <summary>
		/// UseSSL and both ports are stored side by side. The class does not itself choose between
		/// PlainTcpPort and SslTcpPort.
		/// </summary>
		[System.Xml.Serialization.XmlElement("PlainTcpPort")]
		public int							PlainTcpPort { get; set; }
		[System.Xml.Serialization.XmlElement("SslTcpPort")]
		public int							SslTcpPort { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceUrl")]
		public string							ServiceUrl { get; set; }
		[System.Xml.Serialization.XmlElement("IsRunning")]
		public bool							IsRunning { get; set; }
		[System.Xml.Serialization.XmlElement("Status")]
		public string							Status { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceDomain")]
		public string							ServiceDomain { get; set; }
		[System.Xml.Serialization.XmlElement("HostName")]
		public string							HostName { get; set; }
		[System.Xml.Serialization.XmlElement("InstanceName")]
		public string							InstanceName { get; set; }
		[System.Xml.Serialization.XmlElement("DeploymentProviderName")]
		public string							DeploymentProviderName { get; set; }
		[System.Xml.Serialization.XmlElement("DeploymentProviderLabel")]
		public string							DeploymentProviderLabel { get; set; }
		[System.Xml.Serialization.XmlElement("DeploymentProviderDescription")]
		public string							DeploymentProviderDescription { get; set; }
		[System.Xml.Serialization.XmlElement("IsDeploymentOutsourced")]
		public bool							IsDeploymentOutsourced { get; set; }

		/// <summary>
		/// Creating the wrappers here lets ToString read OrganizationName.Value without a null
		/// check. If OrganizationName is later assigned null, ToString throws
		/// NullReferenceException.
		/// </summary>
		public CloudServiceConfiguration()
			{
			ServiceRegion = new TypedProperty<string>();
			OrganizationName = new TypedProperty<string>();
			DisplayName = new TypedProperty<string>();
			ShortName = new TypedProperty<string>();
			StartupType = new TypedProperty<string>();
			}
		}
}
