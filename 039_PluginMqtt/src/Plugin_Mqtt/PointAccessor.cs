/*
 * Maps between DataPoint members and MqttVqt fields, one member per subclass. Get and Set are
 * abstract, while GetMqtt and SetMqtt forward to them unless a subclass overrides them. The
 * constructor keeps the config object either as name-processing settings or as a plain string
 * argument. PrependDomain puts the configured prefix domain on point names.
 */
using Valrotia;
using System;

namespace Plugin_Mqtt
{
    public abstract class PointAccessor : IPointMemberAccessor
    {
        /// <summary>
        /// At most one of the two fields is non-null: NameProcessing is null unless config is an
        /// MqttNameProcessing, and StringArgument is null unless config is a string.
        /// </summary>
        public PointAccessor(Object config)
        {
            NameProcessing = config as MqttNameProcessing;
            StringArgument = config as string;
        }

        protected MqttNameProcessing NameProcessing;

        protected string StringArgument;

        public abstract object Get(DataPoint point);

        public virtual object GetMqtt(DataPoint point)
        { return this.Get(point); }

        public abstract void Set(MqttVqt vqt, Object value);

        public virtual void SetMqtt(MqttVqt vqt, Object value)
        { this.Set(vqt, value); }

        /// <summary>
        /// Needs NameProcessing to be set. When UsePrefixDomain is false, the value comes back
        /// unchanged.
        /// </summary>
        protected string PrependDomain(string value)
        {
            if (this.NameProcessing.UsePrefixDomain)
            {
                string domain = "";
                var name = DataPoint.unqualifyName(value, out domain);
                if (!string.IsNullOrEmpty(domain))
                {
                    // If the name already carries the prefix domain, only the bare name is kept,
                    // so the prefix is not added twice.
                    if (domain == this.NameProcessing.PrefixDomain)
                    {
                        value = name;
                    }
                    else
                    {
                        // A foreign domain stays in the name, but its ':' becomes '.', so it does
                        // not look like a second domain separator after the prefix.
                        value = value.Replace(':', '.');
                    }
                }

                //  Prepend the prefix domain
                value = this.NameProcessing.PrefixDomain + ":" + value;
            }
            return value;
        }
    }
}
