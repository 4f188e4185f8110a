/*
 * A named instance setting whose name is an XML attribute and whose description, default and
 * current values are elements. ToString prints the name, value and default, for example
 * "DataHubInstanceParameter: Name=p  | Value=1 | Default=0".
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class DataHubInstanceParameter
	{
		public override string ToString()
		{
			return String.Format("{0}: Name={1}  | Value={2} | Default={3}",
				GetType().Name, ParameterName, ParameterValue, DefaultValue);
		}
		[System.Xml.Serialization.XmlAttribute("ParameterName")]
		public string			ParameterName { get; set; }
		[System.Xml.Serialization.XmlElement("Description")]
		public string			Description { get; set; }
		[System.Xml.Serialization.XmlElement("DefaultValue")]
		public string		DefaultValue { get; set; }
		[System.Xml.Serialization.XmlElement("ParameterValue")]
		public string			ParameterValue { get; set; }
	}
}
