/*
 * Two serializable shapes for report actions. ReportActions wraps a list of ReportAction under an
 * Actions element. Each ReportAction carries a type, a flag for passing matching parameters, and a
 * list of ParameterMapping entries.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valrotia.DataHub.Serialization.Reporting
{
	public class ReportActions 
	{
		[XmlArray(ElementName="Actions")]
		[XmlArrayItem("ReportAction")]
		public List<ReportAction> Actions { get; set; }

		public ReportActions() { Actions = new List<ReportAction>(); }
	}
	
	public class ReportAction 
	{
		[XmlAttribute("Type")]
		public string Type { get; set; }

		[XmlAttribute("PassMatchingParameters")]
		public bool PassMatchingParameters { get; set; }

		[XmlArray(ElementName="ParameterMappings")]
		[XmlArrayItem("ParameterMapping")]
		public List<ParameterMapping> ParameterMappings { get; set; }

		public ReportAction() { ParameterMappings = new List<ParameterMapping>(); }
	}
}
