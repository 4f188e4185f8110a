/*
 * Accessors that read one member of a DataPoint for outgoing data and write one field of an
 * incoming MqttVqt. There is one class each for topic, name, value, three timestamp formats,
 * numeric and named quality, sender id and client id. The two name accessors override GetMqtt and
 * SetMqtt so that topic and name swap roles on the MQTT path. Every other accessor uses the same
 * conversion on both paths. When input cannot be converted, Set leaves the field as it was instead
 * of failing.
 */
using Valrotia;
using System;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Get and GetMqtt both give the topic for the point. Set takes a topic and derives the name.
    /// SetMqtt takes a name and derives the topic.
    /// </summary>
    public class TopicNameAccessor : PointAccessor, IPointMemberAccessor
    {
        public TopicNameAccessor(Object config) : base(config) {}

        public override object Get(DataPoint point)
        {
            return this.NameProcessing.PointNameToTopic(point.FullName);
        }

        public override object GetMqtt(DataPoint point)
        {
            return this.NameProcessing.PointNameToTopic(point.FullName);
        }

        public override void Set(MqttVqt vqt, object value)
        {
            //  Set the topic
            vqt.Topic = value as string;

            //  And convert to point name
            vqt.Name = this.NameProcessing.TopicToPointName(vqt.Topic);
        }

        /// <summary>
        /// Unlike PointNameAccessor.Set, this always runs PrependDomain, whatever IsServer is. The
        /// topic is then built from the prefixed name.
        /// </summary>
        public override void SetMqtt(MqttVqt vqt, object value)
        {
            vqt.Name = this.PrependDomain(value as string);

            //  And convert to topic
            vqt.Topic = this.NameProcessing.PointNameToTopic(vqt.Name);
        }
    }

    public class PointNameAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointNameAccessor(Object config): base(config) {}

        public override object Get(DataPoint point)
        {
            return point.FullName;
        }

        public override object GetMqtt(DataPoint point)
        {
            return point.FullName;
        }

        /// <summary>
        /// Only a server prefixes the stored Name. The topic is built from the value as received,
        /// not from the prefixed Name.
        /// </summary>
        public override void Set(MqttVqt vqt, object value)
        {
            //  I'm a server?  Prepend the configured domain
            vqt.Name = value as string;
            if (this.NameProcessing.IsServer)
            { vqt.Name = this.PrependDomain(value as string); }

            //  Convert it to a topic..
            vqt.Topic = this.NameProcessing.PointNameToTopic(value as string);
        }

        /// <summary>
        /// On the MQTT path the incoming value is treated as a topic, and the name is derived from
        /// it.
        /// </summary>
        public override void SetMqtt(MqttVqt vqt, object value)
        {
            //  Set the topic
            vqt.Topic = value as string;

            //  And convert to name
            vqt.Name = this.NameProcessing.TopicToPointName(vqt.Topic);
        }
    }

    public class PointValueAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointValueAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            return point.Value;
        }

        public override void Set(MqttVqt vqt, object value)
        {
            vqt.Value = value;
        }
    }

    public class PointUnixTimestampAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointUnixTimestampAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            var t = DataPoint.WindowsTimeToUnixTime(point.Timestamp);
            // Converts the timestamp to Unix seconds. A result at or below zero, for example a
            // time before 1970, is sent as 0.
            return (t > 0) ? t : 0;
        }

        public override void Set(MqttVqt vqt, object value)
        {
            try
            {
                var unixTimestamp = 0.0;
                unixTimestamp = System.Convert.ToDouble(value);
                vqt.Timestamp = DataPoint.UnixTimeToWindowsTime(unixTimestamp);
            }
            catch { }
        }
    }

    public class PointJsonTimestampAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointJsonTimestampAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            var t = DataPoint.WindowsTimeToUnixTime(point.Timestamp);
            // Unix milliseconds, truncated by the long cast. For example, 1.2345 s becomes 1234,
            // and any result at or below zero becomes 0.
            return (t > 0) ? (long)(t * 1000) : 0;
        }

        public override void Set(MqttVqt vqt, object value)
        {
            try
            {
                var unixTimestamp = 0.0;
                // Converts milliseconds back to seconds before the conversion. For example, 1500
                // becomes 1.5 s.
                unixTimestamp = System.Convert.ToDouble(value) / 1000.0;
                vqt.Timestamp = DataPoint.UnixTimeToWindowsTime(unixTimestamp);
            }
            catch { }
        }
    }

    public class PointIsoTimestampAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointIsoTimestampAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            // Treats the timestamp as an OLE Automation date in UTC. The output has a fixed
            // millisecond field and a literal Z, and the invariant culture keeps it the same on
            // every machine.
            return DateTimeHelper.FromOADateUtc(point.Timestamp).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);
        }

        public override void Set(MqttVqt vqt, object value)
        {
            DateTime dt;
            // Strings are parsed with the current culture. A string without a zone has Kind
            // Unspecified, and ToUniversalTime treats that as local time. Unspecified DateTime
            // values, by contrast, are taken as UTC below. Any other input type is ignored.
            if ((value is string) && DateTime.TryParse(value as string, out dt))
            { vqt.Timestamp = dt.ToUniversalTime().ToOADate(); }
            else if (value is DateTime)
            {
                dt = (DateTime)value;
                if (dt.Kind == DateTimeKind.Unspecified)
                { dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc); }
                vqt.Timestamp = dt.ToUniversalTime().ToOADate();
            }
        }
    }

    public class PointQualityAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointQualityAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            // The enum is sent as its integer value.
            return (int)point.Quality;
        }

        public override void Set(MqttVqt vqt, object value)
        {
            try
            {
                // Convert.ToInt32 rounds fractional numbers and throws on non-numeric or
                // out-of-range input, which leaves Quality unchanged. The enum cast accepts any
                // int, including values that are not defined members.
                var i = System.Convert.ToInt32(value);
                vqt.Quality = (PointQuality)i;
            }
            catch {}
        }
    }

    public class PointQualityNameAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointQualityNameAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            return point.Quality.ToString();
        }

        public override void Set(MqttVqt vqt, object value)
        {
            PointQuality q = 0;
            // Matching ignores case. Enum.TryParse also accepts numeric strings, so a string like
            // "192" is stored even if it is not a named member.
            if ((value is string) && Enum.TryParse(value as string, true, out q))
            { vqt.Quality = q; }
        }
    }

    public class PointSenderAccessor : PointAccessor, IPointMemberAccessor
    {
        public PointSenderAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            // The same configured string is returned for every point. It is null when the config
            // was not a string.
            return this.StringArgument;
        }

        public override void Set(MqttVqt vqt, object value)
        {
            vqt.SenderId = value as string;
        }
    }

    public class ClientIdAccessor : PointAccessor, IPointMemberAccessor
    {
        public ClientIdAccessor(Object config) : base(config) { }

        public override object Get(DataPoint point)
        {
            // Like the sender accessor, this returns the configured string for every point, and
            // null when the config was not a string.
            return this.StringArgument;
        }

        public override void Set(MqttVqt vqt, object value)
        {
            vqt.ClientId = value as string;
        }
    }
}
