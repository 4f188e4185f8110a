using MQTTnet;
using Valrotia.Sparkplug;
using Org.Eclipse.Tahu.Protobuf;
using System;
using Payload = Org.Eclipse.Tahu.Protobuf.Payload;
using Plugin_Mqtt;

namespace Plugin_Mqtt.Sparkplug
{
    public static class SparkplugExtensions
    {
        /// <summary>
        /// Normalises values for comparison. Booleans become 1 or 0 as longs, integers become long,
        /// and float becomes double. Bytes, dataset, extension and template values become strings.
        /// </summary>
        public static object GetMetricValueAsBaseType(this Payload.Types.Metric m)
        {
            switch (m.ValueCase)
            {
                case Payload.Types.Metric.ValueOneofCase.BooleanValue: return (m.BooleanValue == true) ? 1L : 0L;
                case Payload.Types.Metric.ValueOneofCase.DoubleValue: return m.DoubleValue;
                case Payload.Types.Metric.ValueOneofCase.FloatValue: return (double)m.FloatValue;
                case Payload.Types.Metric.ValueOneofCase.IntValue: return (long)m.IntValue;
                case Payload.Types.Metric.ValueOneofCase.LongValue: return (long)m.LongValue;
                case Payload.Types.Metric.ValueOneofCase.StringValue: return (string)m.StringValue;
                case Payload.Types.Metric.ValueOneofCase.BytesValue: return m.BytesValue.ToString();
                case Payload.Types.Metric.ValueOneofCase.DatasetValue: return m.DatasetValue.ToString();
                case Payload.Types.Metric.ValueOneofCase.ExtensionValue: return m.ExtensionValue.ToString();
                case Payload.Types.Metric.ValueOneofCase.TemplateValue: return m.TemplateValue.ToString();
                case Payload.Types.Metric.ValueOneofCase.None: return null;

                default: return null;
            }
        }

        /// <summary>
        /// Numeric values of different wire types count as equal when they are equal as doubles.
        /// For example, float 2.0 equals int 2, and boolean true equals long 1.
        /// </summary>
        public static bool IsValueEqual(this Payload.Types.Metric a, Payload.Types.Metric b)
        {
            //Quick check for object equal:
            if (object.Equals(a, b))
                return true;

            //Common case, the new value is convertied with respect to the mapping to the type of the original metric.
            //i.e. when a float was the original value, and the new metric is an int.
            //lets try to see if their value is is the same.
            var av = a.GetMetricValueAsBaseType();
            var bv = b.GetMetricValueAsBaseType();

            if (IsNumericEqual(av, bv))
                return true;

            //If we got here its either not the same and/or not numeric, so lets check if the types are the same, and do a value comparison
            if (a.ValueCase != b.ValueCase)
                return false; //value not equal type not the same --> false


            //Equality comparison per type:
            switch (a.ValueCase)
            {
                case Payload.Types.Metric.ValueOneofCase.BooleanValue: return a.BooleanValue == b.BooleanValue;
                case Payload.Types.Metric.ValueOneofCase.DoubleValue: return a.DoubleValue == b.DoubleValue;
                case Payload.Types.Metric.ValueOneofCase.FloatValue: return a.FloatValue == b.FloatValue;
                case Payload.Types.Metric.ValueOneofCase.IntValue: return a.IntValue == b.IntValue;
                case Payload.Types.Metric.ValueOneofCase.LongValue: return a.LongValue == b.LongValue;
                case Payload.Types.Metric.ValueOneofCase.StringValue: return a.StringValue == b.StringValue;
                // For these message and bytes types, equality depends on the equality those generated
                // types define. It is not a field-by-field comparison written here.
                case Payload.Types.Metric.ValueOneofCase.BytesValue: return a.BytesValue == b.BytesValue;
                case Payload.Types.Metric.ValueOneofCase.DatasetValue: return object.Equals(a.DatasetValue, b.DatasetValue);
                case Payload.Types.Metric.ValueOneofCase.ExtensionValue: return object.Equals(a.ExtensionValue, b.ExtensionValue);
                case Payload.Types.Metric.ValueOneofCase.TemplateValue: return object.Equals(a.TemplateValue, b.TemplateValue);
                // Two metrics that both have no value count as equal.
                case Payload.Types.Metric.ValueOneofCase.None: return true;

                default: return false;
            }
        }

        private static bool IsNumericEqual(object a, object b)
        {
            // A conversion failure is treated as not equal rather than being thrown.
            if (Valrotia.Extensions.IsNumeric(a) && Valrotia.Extensions.IsNumeric(b))
            {
                try
                {
                    var av = Convert.ToDouble(a);
                    var bv = Convert.ToDouble(b);
                    return av == bv;
                }
                catch { }
            }

            return false;
        }

    }
}
