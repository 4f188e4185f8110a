/*
 * Wraps one Sparkplug protobuf metric as an item in the parent's tree. A metric whose value is a
 * template hands all work to a nested SparkplugTemplate. Any other metric maps to one data point,
 * named by PointName when set and by BasePointName otherwise. BuildModel, CollectDataPoints and
 * WritePoints each handle the metric itself first and then every entry of its property set. Point
 * writes and model announcements go out through Node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Org.Eclipse.Tahu.Protobuf;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types;
using Newtonsoft.Json.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Valrotia.Sparkplug
{
    public class SparkplugMetric : SparkplugItem
    {
        public Metric Metric { get; private set; }
        public SparkplugTemplate Template { get; private set; }
        public SparkplugPropertySet Properties { get; private set; }
        public ulong Alias { get; set; }
        public string PointName { get; set; }

        public override string UniqueName
        {
            get
            {
                // Joins the parent's unique name and this name with a slash, so parent "G/N" and
                // metric "Temp" give "G/N/Temp".
                return Parent.UniqueName + "/" + Name;
            }
        }

        public SparkplugMetric(SparkplugItem parent, Metric metric) : base(parent)
        {
            Metric = metric;
            Name = Metric.Name;

            // Template is created only for template-valued metrics and stays null otherwise, so
            // each later use of Template sits behind the same ValueCase check.
            if (metric.ValueCase == Metric.ValueOneofCase.TemplateValue)
            {
                Template = new SparkplugTemplate(this, Metric, Metric.TemplateValue);
            }

            Properties = new SparkplugPropertySet(this, metric.Properties);
            Alias = metric.Alias;
        }

        /// <summary>
        /// A non-empty PointName overrides the name derived from the domain.
        /// </summary>
        public override string GetPointName(string domain)
        {
            if (!string.IsNullOrEmpty(PointName))
            {
                return PointName;
            }

            return BasePointName(domain);
        }

        public override void BuildModel(DataModel<DataPoint> model, string domain, bool isReadOnly)
        {
            if (Metric.ValueCase == Metric.ValueOneofCase.TemplateValue)
            {
                // A template definition (IsDefinition true) yields no points; only template
                // instances build model entries.
                if (Metric.TemplateValue.IsDefinition == false)
                {
                    Template.BuildModel(model, domain, isReadOnly);
                }
            }
            else
            {
                var name = GetPointName(domain);

                VariantType type = VariantType.None;
                // A data set takes its element type from its first column and is flagged as an
                // array, so a set with no columns is announced as None plus Array.
                if (Metric.Datatype == (uint)SparkplugType.DataSet)
                {
                    if (Metric.DatasetValue.Types_.Count > 0)
                    {
                        type = SparkplugTypeToVariantType((SparkplugType)Metric.DatasetValue.Types_[0]);
                    }
                    type |= VariantType.Array;
                }
                else if (Metric.Datatype == (uint)SparkplugType.Bytes && (Metric.BytesValue == null || Metric.BytesValue.IsEmpty))
                {
                    // A Bytes metric with no payload is announced without a type rather than as a
                    // byte value.
                    type = VariantType.None;
                }
                else
                {
                    type = SparkplugTypeToVariantType((SparkplugType)Metric.Datatype);
                }

                var rwflags = isReadOnly ? PointFlags.Readable : PointFlags.Readable | PointFlags.Writable;
                Node.FireModelPointChange(name, '.', rwflags, type);
            }

            foreach (var prop in Properties)
            {
                prop.BuildModel(model, domain, isReadOnly);
            }
        }

        public override void CollectDataPoints(string domain, HashSet<string> points)
        {
            if (Metric.ValueCase == Metric.ValueOneofCase.TemplateValue)
            {
                if (Metric.TemplateValue.IsDefinition == false)
                {
                    Template.CollectDataPoints(domain, points);
                } 
            }
            else
            {                
                // Metrics the parent hides are left out of the point set, though their properties
                // are still collected below.
                if (!Parent.HideMetricOrProperty(Name))
                {
                    var name = GetPointName(domain);
                    if ((name != null) && (!points.Contains(name)))
                    {
                        points.Add(name);
                    }
                }
            }

            foreach (var prop in Properties)
            {
                prop.CollectDataPoints(domain, points);
            }
        }

        public override SparkplugMetric FindDefinitionMetric(string[] parts)
        {
            if (Metric.ValueCase == Metric.ValueOneofCase.TemplateValue)
            {
                return Template.FindDefinitionMetric(parts);
            }

            return base.FindDefinitionMetric(parts);
        }

        private object GetValue()
        {
            return GetDynamicValue((SparkplugType)Metric.Datatype, Metric);
        }

        public override void WritePoints(string domain, ulong timestamp)
        {
            // Resolves the name the same way GetPointName does, PointName first and BasePointName
            // otherwise.
            var name = BasePointName(domain);

            if (!string.IsNullOrEmpty(PointName))
            {
                name = PointName;
            }

            if (Metric.ValueCase == Metric.ValueOneofCase.TemplateValue)
            {
                Template.WritePoints(domain, timestamp);
            }
            else
            {
                var vValue = GetValue();
                // The metric timestamp is taken as milliseconds and scaled to seconds before
                // conversion, so 1500 becomes 1.5.
                var timestampWindows = DataPointBase.UnixTimeToWindowsTime((double)Metric.Timestamp / 1000.0);
                Node.WritePoint(name, vValue, PointQuality.Good, timestampWindows, PointVQTFlags.ValueTimestamp | PointVQTFlags.DeviceTimestamp, PointWrite.Variant, true);
            }

            foreach (var prop in Properties)
            {
                prop.WritePoints(domain, timestamp);
            }

            // The base class writes last, after the metric and its properties.
            base.WritePoints(domain, timestamp);
        }
    }
}
