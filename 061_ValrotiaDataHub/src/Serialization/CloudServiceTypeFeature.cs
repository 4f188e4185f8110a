/*
 * A named feature of a service type with a value and a description, all stored as XML attributes.
 * ToString shows only the type name and FeatureName.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class CloudServiceTypeFeature
	{
		public override string ToString()
		{
			return String.Format("{0}: {1}",
				GetType().Name, FeatureName);
		}
		[System.Xml.Serialization.XmlAttribute("FeatureName")]
		public string			FeatureName { get; set; }
		[System.Xml.Serialization.XmlAttribute("FeatureValue")]
		public string			FeatureValue { get; set; }
		[System.Xml.Serialization.XmlAttribute("Description")]
		public string			Description { get; set; }
	}
}
