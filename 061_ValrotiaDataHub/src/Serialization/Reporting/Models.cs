/*
 * Defines XML-serializable report descriptions. A report carries naming, ownership, display and
 * sort attributes, a description, typed parameters, name-value properties and actions. Each action
 * holds mappings that pair a column name with a parameter name. The serialization attributes set
 * the XML shape: scalars go in XML attributes and collections go inside named wrapper elements.
 * Changing a name or an attribute kind therefore changes the stored format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization.Reporting
{
    /// <summary>
    /// Scalar fields are XML attributes, Description and ActionsRaw are child elements, and the
    /// three lists are wrapped arrays.
    /// </summary>
    public class Report
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("FullName")]
        public string FullName { get; set; }
        [XmlAttribute("Title")]
        public string Title { get; set; }
        [XmlAttribute("Category")]
        public string Category { get; set; }
        [XmlAttribute("Owner")]
        public string Owner { get; set; }
        [XmlAttribute("Client")]
        public string Client { get; set; }
        /// <summary>
        /// As an attribute, the DateTime is written as an xs:dateTime string.
        /// </summary>
        [XmlAttribute("DateCreated")]
        public DateTime DateCreated { get; set; }
        [XmlAttribute("UiType")]
        public string UiType { get; set; }
        [XmlAttribute("ChartType")]
        public string ChartType { get; set; }
        [XmlAttribute("SortKey")]
        public string SortKey { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
        /// <summary>
        /// ActionsRaw keeps actions as plain text alongside the structured Actions list. Nothing
        /// here keeps the two in step.
        /// </summary>
        [XmlElement("ActionsRaw")]
        public string ActionsRaw { get; set; }
        [XmlArray(ElementName = "Parameters")]
        [XmlArrayItem("ReportParameter")]
        public List<ReportParameter> Parameters { get; set; }
        [XmlArray(ElementName = "Properties")]
        [XmlArrayItem("ReportProperty")]
        public List<ReportProperty> Properties { get; set; }
        [XmlArray(ElementName = "Actions")]
        [XmlArrayItem("ReportAction")]
        public List<ReportAction> Actions { get; set; }

        /// <summary>
        /// The lists are created empty so callers can add to them without null checks.
        /// </summary>
        public Report()
        {
            Parameters = new List<ReportParameter>();
            Properties = new List<ReportProperty>();
            Actions = new List<ReportAction>();
        }
    }

    public class ReportParameter
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
        /// <summary>
        /// When the Index, Size or flag attributes are missing, deserialization leaves them at 0
        /// and false.
        /// </summary>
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
        /// Because Value is typed object, XmlSerializer records its runtime type with an xsi:type
        /// attribute.
        /// </summary>
        [XmlElement("Value")]
        public object Value { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
    }
    public class ReportProperty
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("Type")]
        public string Type { get; set; }
        [XmlAttribute("Size")]
        public int Size { get; set; }
        [XmlElement("Value")]
        public object Value { get; set; }
    }
    /// <summary>
    /// Wraps an action list on its own, using the same Actions and ReportAction element names as
    /// Report.
    /// </summary>
    public class ReportActions
    {
        [XmlArray(ElementName = "Actions")]
        [XmlArrayItem("ReportAction")]
        public List<ReportAction> Actions { get; set; }

        public ReportActions()
        {
            Actions = new List<ReportAction>();
        }
    }
    public class ReportAction
    {
        [XmlAttribute("Type")]
        public string Type { get; set; }
        [XmlAttribute("PassMatchingParameters")]
        public bool PassMatchingParameters { get; set; }
        [XmlArray(ElementName = "ParameterMappings")]
        [XmlArrayItem("ParameterMapping")]
        public List<ParameterMapping> ParameterMappings { get; set; }

        public ReportAction()
        {
            ParameterMappings = new List<ParameterMapping>();
        }
    }
    /// <summary>
    /// Pairs a column name with a parameter name and a string value, all stored as XML attributes.
    /// </summary>
    public class ParameterMapping
    {
        [XmlAttribute("ColumnName")]
        public string ColumnName { get; set; }
        [XmlAttribute("ParameterName")]
        public string ParameterName { get; set; }
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
