/*
 * Represents one Sparkplug property value as a data point. BuildModel declares an output point
 * whose variant type comes from the property's Sparkplug type, CollectDataPoints reports its name
 * unless the parent hides it, and WritePoints writes the decoded value with Good quality.
 */
using Org.Eclipse.Tahu.Protobuf;
using System.Collections.Generic;
using System;
using System.Linq;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types;

namespace Valrotia.Sparkplug
{
    public class SparkplugProperty : SparkplugItem
    {
        PropertyValue Value { get; set; }

        public SparkplugProperty(SparkplugItem parent, string name, PropertyValue propertyValue) : base(parent)
        {
            Value = propertyValue;
            Name = name;
        }

        public override string GetPointName(string domain)
        {
            return BasePointName(domain);
        }

        public override void BuildModel(DataModel<DataPoint> model, string domain, bool isReadOnly)
        {
            var fullName = BasePointName(domain);
            var varType = SparkplugTypeToVariantType((SparkplugType)Value.Type);
            // Declared as an output point with '.' as the name separator.
            Node.FireModelPointChange(fullName, '.', PointFlags.Output, varType, true);
        }
        public override void CollectDataPoints(string domain, HashSet<string> points)
        {
            if (!Parent.HideMetricOrProperty(Name))
            {
                var pointName = GetPointName(domain);
                // Skips null names and names already collected.
                if (pointName != null && !points.Contains(pointName))
                    points.Add(pointName);
            }
        }

        public override void WritePoints(string domain, ulong timestamp)
        {
            var fullName = BasePointName(domain);
            var val = GetValue();
            // The timestamp argument is not used for this point, which gets the current UTC time;
            // the argument is only passed on to the base.
            var oaTimestamp = DateTime.UtcNow.ToOADate();
            Node.WritePoint(fullName, val, PointQuality.Good, oaTimestamp, PointVQTFlags.BoolFlags |
                PointVQTFlags.MapValue | PointVQTFlags.MapTimestamp, PointWrite.DriverWrite, true);
            base.WritePoints(domain, timestamp);
        }

        private object GetValue()
        {
            return GetDynamicValue((SparkplugType)Value.Type, Value);
        }

    }
}
