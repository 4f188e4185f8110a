/*
 * Describes one report parameter. Name, position, type, size, flags and UI control settings are
 * attributes, and the value and description are child elements.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization.Reporting
{
	public class ReportParameter 
	{
		[XmlAttribute("Name")]
		public string Name { get; set; }

		[XmlAttribute("Index")]
		public int Index { get; set; }

		[XmlAttribute("Type")]
		public string Type { get; set; }

		[XmlAttribute("Size")]
		public int Size { get; set; }

		[XmlAttribute("IsOptional")]
		public bool IsOptional { get; set; }

		[XmlAttribute("IsOutput")]
		public bool IsOutput { get; set; }

		[XmlAttribute("IsHidden")]
		public bool IsHidden { get; set; }

		[XmlAttribute("DisplayName")]
		public string DisplayName { get; set; }

		[XmlAttribute("ControlType")]
		public string ControlType { get; set; }

		[XmlAttribute("ControlData")]
		public string ControlData { get; set; }

		[XmlAttribute("ControlParent")]
		public string ControlParent { get; set; }

		/// <summary>
		/// Typed as object, so XmlSerializer tags the value with its runtime type through xsi:type.
		/// It can only write types it knows, such as primitives, and throws for others.
		/// </summary>
		[XmlElement("Value")]
		public object Value { get; set; }

		[XmlElement("Description")]
		public string Description { get; set; }
	}
}
