/*
 * Declares a custom System.Configuration section that holds a keyed list of entries, each entry
 * carrying six string attributes. HcalSection's static constructor registers one unnamed default
 * collection of type HcalElementCollection, so the entries sit directly inside the section
 * element. The collection builds an HcalElement for each child element named "historian" and keys
 * it by NodeName in a BasicMap. Each HcalElement exposes its attributes through static
 * ConfigurationProperty descriptors that all instances share. A lookup by name goes from the
 * section indexer to Lists and then to BaseGet, and returns null when no entry has that NodeName.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace zalriNo
{
    // Represents a single host within the configuration file
    [DefaultMember("Item")]
    public class HcalElement : ConfigurationElement
    {
        // Static variables for the configuration properties
        private static ConfigurationPropertyCollection _properties;
        /// <summary>
        /// These descriptors are shared by every instance, and the base indexer this[property]
        /// reads and writes each element's own value through them.
        /// </summary>
        private static ConfigurationProperty _nodeName;
        private static ConfigurationProperty _connectionType;
        private static ConfigurationProperty _issuer;
        private static ConfigurationProperty _nameSpace;
        private static ConfigurationProperty _key;
        private static ConfigurationProperty _certificateName;

        // Static constructor used to declare configurations
        static HcalElement()
        {
            // Because NodeName is the key property, its value is what GetElementKey returns and
            // what the string indexers match against.
            _nodeName = new ConfigurationProperty(
                "NodeName",
                typeof(string),
                null,
                ConfigurationPropertyOptions.IsKey);
            // ConnectionType is required, so a historian element without it fails to load with a
            // configuration error.
            _connectionType = new ConfigurationProperty("ConnectionType",
                        typeof(string),
                        null,
                        ConfigurationPropertyOptions.IsRequired);
            // The remaining four attributes are optional with a null default, so their getters
            // return null when the attribute is absent.
            _nameSpace = new ConfigurationProperty("NameSpace",
                        typeof(string),
                        null,
                        ConfigurationPropertyOptions.None);
            _issuer = new ConfigurationProperty("Issuer",
                typeof(string),
                null,
                ConfigurationPropertyOptions.None);
            _key = new ConfigurationProperty("Key",
                typeof(string),
                null,
                ConfigurationPropertyOptions.None);
            _certificateName = new ConfigurationProperty("CertificateName",
                typeof(string),
                null,
                ConfigurationPropertyOptions.None);
            // Add all properties to collection
            _properties = new ConfigurationPropertyCollection();
            // An attribute is accepted on a historian element only if its property is registered
            // here, because the base class reports unregistered attributes as errors.
            _properties.Add(_nodeName);
            _properties.Add(_connectionType);
            _properties.Add(_nameSpace);
            _properties.Add(_issuer);
            _properties.Add(_key);
            _properties.Add(_certificateName);
        }

        // Exposed properties
        public string NodeName
        {
            get { return (string)this[_nodeName]; }
            set { this[_nodeName] = value; }
        }
        public string ConnectionType
        {
            get { return (string)this[_connectionType]; }
            set { this[_connectionType] = value; }
        }
        public string NameSpace
        {
            get { return (string)this[_nameSpace]; }
            set { this[_nameSpace] = value; }
        }
        public string Issuer
        {
            get { return (string)this[_issuer]; }
            set { this[_issuer] = value; }
        }
        public string Key
        {
            get { return (string)this[_key]; }
            set { this[_key] = value; }
        }
        public string CertificateName
        {
            get { return (string)this[_certificateName]; }
            set { this[_certificateName] = value; }
        }

        // Return properties to base class
        protected override ConfigurationPropertyCollection Properties
        {
            // The base class reads this to learn which attributes exist, and every element returns
            // the same static collection.
            get { return HcalElement._properties; }
        }
    }

    // A collection of host entry elements
    public class HcalElementCollection : ConfigurationElementCollection
    {

        // Name of collection used in configuration file
        protected override string ElementName
        {
            // In a BasicMap collection the entries appear directly as historian elements, with no
            // add, remove or clear tags.
            get { return "historian"; }
        }

        // An empty configuration property collection
        protected override ConfigurationPropertyCollection Properties
        {
            // The collection element itself takes no attributes, and a new empty collection is
            // returned on each call.
            get { return new ConfigurationPropertyCollection(); }
        }

        // Create an host element
        protected override ConfigurationElement CreateNewElement()
        {
            // The framework calls this for each historian element it deserializes, and the new
            // element is then filled from that element's attributes.
            return new HcalElement();
        }

        // Get the key of the element
        protected override object GetElementKey(ConfigurationElement element)
        {
            // A null element gets a null key instead of causing a cast failure.
            if (element != null)
                return ((HcalElement)element).NodeName;
            return null;
        }

        // Get the type of the collection
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        // Array operator
        public HcalElement this[string name]
        {
            // This returns null when no entry has the given NodeName.
            get { return (HcalElement)BaseGet(name); }
        }
        public HcalElement this[int index]
        {
            get { return (HcalElement)BaseGet(index); }
            set
            {
                // The setter replaces the entry at the index by removing it and inserting at the
                // same position, so other entries keep their indexes.
                if (BaseGet(index) != null)
                    BaseRemoveAt(index);
                BaseAdd(index, value);
            }
        }

        // Manipulator functions
        public void Add(HcalElement item)
        {
            BaseAdd(item);
        }
        public void Remove(HcalElement item)
        {
            BaseRemove(item);
        }
        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }
        public void Clear()
        {
            BaseClear();
        }
    }
    // Main configuration root
    public class HcalSection : ConfigurationSection
    {
        // Static configuration collection
        private static ConfigurationPropertyCollection _properties;
        // Static configuration list element
        private static ConfigurationProperty _lists;

        // Static constructor used to declare configuration
        static HcalSection()
        {
            // The empty name together with IsDefaultCollection lets the historian entries sit
            // directly in the section element without a wrapper element.
            _lists = new ConfigurationProperty("",
                typeof(HcalElementCollection),
                null,
                ConfigurationPropertyOptions.IsDefaultCollection | ConfigurationPropertyOptions.IsRequired);

            _properties = new ConfigurationPropertyCollection();
            _properties.Add(_lists);
        }

        // Exposed configuration list
        public HcalElementCollection Lists
        {
            // The collection is read through the base indexer with the static descriptor, so it is
            // the instance the framework filled during loading.
            get { return (HcalElementCollection)base[_lists]; }
        }

        // Array operator
        public virtual HcalElement this[string name]
        {
            // This returns null for an unknown name, in the same way as the collection's string
            // indexer.
            get { return Lists[name]; }
        }

        // Return properties to base class
        protected override ConfigurationPropertyCollection Properties
        {
            get { return HcalSection._properties; }
        }
    }
}
