/*
 * Turns a protobuf PropertySet, whose keys and values are parallel lists, into a name-keyed
 * dictionary of SparkplugProperty objects that can be enumerated or looked up by name. A null set
 * gives an empty collection.
 */
using Org.Eclipse.Tahu.Protobuf;
using System.Collections;
using System.Collections.Generic;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types;

namespace Valrotia.Sparkplug
{
    public class SparkplugPropertySet : SparkplugItem, IEnumerable<SparkplugProperty>
    {
        public PropertySet OriginalProperties { get; private set; }

        public Dictionary<string, SparkplugProperty> Properties { get; private set; }

        public SparkplugPropertySet(SparkplugItem parent, PropertySet propertySet) : base(parent)
        {
            OriginalProperties = propertySet;
            Properties = new Dictionary<string, SparkplugProperty>();

            if (propertySet != null)
            {
                for (var idx = 0; idx < propertySet.Keys.Count; idx++)
                {
                    var v = propertySet.Values[idx];
                    // Properties take the set's parent, not the set, as their parent; a repeated
                    // key replaces the earlier entry.
                    var p = new SparkplugProperty(parent, propertySet.Keys[idx], v);
                    Properties[propertySet.Keys[idx]] = p;
                }
            }
        }

        public IEnumerator<SparkplugProperty> GetEnumerator()
        {
            return Properties.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Properties.Values.GetEnumerator();
        }

        public SparkplugProperty this[string name]
        {
            get
            {
                // Unknown names return null rather than throwing.
                if (!Properties.ContainsKey(name)) return null;
                return Properties[name];
            }
        }

    }
}
