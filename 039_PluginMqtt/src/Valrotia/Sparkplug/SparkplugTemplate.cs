using Valrotia;
using Newtonsoft.Json.Linq;
using Org.Eclipse.Tahu.Protobuf;
using System.Linq;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types;

namespace Valrotia.Sparkplug
{
    /// <summary>
    /// A template metric. A definition owns its member metrics. An instance shares the definition's
    /// metrics through TemplateRef and keeps its own member metrics as values.
    /// </summary>
    public class SparkplugTemplate : SparkplugItem
    {
        private Payload.Types.Template Template;
        private Payload.Types.Metric Metric;

        public SparkplugTemplate(SparkplugItem parent, Payload.Types.Metric metric, Payload.Types.Template template) : base(parent)
        {
            Metric = metric;
            Template = template;
            Name = Metric.Name;

            // Definitions take their metrics directly from the template.
            if (template.IsDefinition)
            {
                DefinitionMetrics = new SparkplugMetricList(this, Template.Metrics);
            }
            else
            {
                // Without a parent node, or with an unresolved reference, DefinitionMetrics is
                // left as it is and only ValueMetrics is set.
                var parentNode = Node;
                if (parentNode != null)
                {
                    // If we're not the definition description, pick up the metrics from the parent definition node. This is a reference              
                    if (metric.TemplateValue != null)
                    {
                        if (parentNode.Templates.ContainsKey(metric.TemplateValue.TemplateRef))
                        {
                            DefinitionMetrics = parentNode.Templates[metric.TemplateValue.TemplateRef].DefinitionMetrics;
                        }
                        else
                        {
                            Node.Log(LogLevel.Error, string.Format("[Sparkplug] Template reference {0} has no matching template definition", metric.TemplateValue?.TemplateRef));
                        }
                    }
                }

                // In non-definition metric list. The metrics are the values.
                ValueMetrics = new SparkplugMetricList(this, Template.Metrics);
            }
        }

        /// <summary>
        /// Templates add no level of their own, so points and topics use the parent's names.
        /// </summary>
        public override string BasePointName(string domain)
        {
            return Parent.BasePointName(domain);
        }

        public override string BaseTopicName()
        {
            return Parent.BaseTopicName();
        }

        public override void BuildModel(DataModel<DataPoint> model, string domain, bool isReadOnly)
        {
            base.BuildModel(model, domain, isReadOnly);
        }

        public override void WritePoints(string domain, ulong timestamp)
        {
            // Really the task of the sub items...
            // We can't have a value of our own by definition of a Template "structure"            

            base.WritePoints(domain, timestamp);
        }
    }
}
