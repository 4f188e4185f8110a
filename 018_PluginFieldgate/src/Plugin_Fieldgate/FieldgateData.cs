/*
 * Describes the fieldgate XML document for XmlSerializer: the root's attributes and its child
 * elements each bind to a public property, and each property reads and writes a private field.
 * XmlSerializer handles only public members, so neither the private fields nor the private helper
 * properties around devices are serialized themselves. Repeated device elements fill a list of
 * FieldgateDevice objects. Every value but httpport is kept as raw text, and no time, version or
 * address is parsed here.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Plugin_Fieldgate
{
    /// <summary>
    /// Names the root element; property names need not match the XML, since each attribute or
    /// element name is given explicitly.
    /// </summary>
    [XmlRoot("fieldgate")]
    public class FieldgateData
    {
        private string serial;
        private string tag;
        private string type;
        private string devicesText;
        private string revXml;
        private string time;
        private string ffVersion;
        private string osVersion;
        private string configuration;
        private string ipAddress;
        private int httpPort;
        private List<FieldgateDevice> deviceList;

        [XmlAttribute("ser")]
        public string Serial
        {
            get
            {
                return serial;
            }
            set
            {
                serial = value;
            }
        }

        [XmlAttribute("tag")]
        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        [XmlAttribute("type")]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// The value lives in devicesText, reached through devicesValue, then devices_, then
        /// reflection on that field's name, so renaming devicesText makes GetField return null and
        /// every get or set throw.
        /// </summary>
        [XmlAttribute("devices")]
        public string devices
        {
            get
            {
                return this.devicesValue;
            }
            set
            {
                this.devicesValue = value;
            }
        }

        private string devicesValue
        {
            get
            {
                return devices_;
            }
            set
            {
                devices_ = value;
            }
        }

        private string devices_
        {
            get
            {
                return this.devicesField();
            }
            set
            {
                this.SetDevicesField(value);
            }
        }

        /// <summary>
        /// Looks the field up on each call; the flags must include NonPublic and Instance because
        /// devicesText is a private instance field.
        /// </summary>
        private string devicesField()
        {
            return typeof(FieldgateData).GetField("devicesText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(this) as string;
        }

        private void SetDevicesField(string value)
        {
            typeof(FieldgateData).GetField("devicesText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, value);
        }

        [XmlElement("rev_xml")]
        public string rev_xml
        {
            get
            {
                return revXml;
            }
            set
            {
                revXml = value;
            }
        }

        [XmlElement("time")]
        public string Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        /// <summary>
        /// Backed by timezoneValue, which is declared after this property rather than with the
        /// other fields.
        /// </summary>
        [XmlElement("timezone")]
        public string timezone
        {
            get
            {
                return this.timezoneValue;
            }
            set
            {
                this.timezoneValue = value;
            }
        }

        private string timezoneValue;

        [XmlElement("ff_version")]
        public string ff_version
        {
            get
            {
                return ffVersion;
            }
            set
            {
                ffVersion = value;
            }
        }

        [XmlElement("os_version")]
        public string os_version
        {
            get
            {
                return osVersion;
            }
            set
            {
                osVersion = value;
            }
        }

        [XmlElement("conf")]
        public string Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                configuration = value;
            }
        }

        [XmlElement("ip")]
        public string IpAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }

        /// <summary>
        /// Unlike the other values this element is an int, so XmlSerializer throws when its text is
        /// not a whole number.
        /// </summary>
        [XmlElement("httpport")]
        public int httpport
        {
            get
            {
                return httpPort;
            }
            set
            {
                httpPort = value;
            }
        }

        /// <summary>
        /// XmlElement on a list means the device elements sit directly under the root, repeated,
        /// with no wrapping element.
        /// </summary>
        [XmlElement("device")]
        public List<FieldgateDevice> device
        {
            get
            {
                return deviceList;
            }
            set
            {
                deviceList = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the object.
        /// </summary>
        public FieldgateData()
        {
        }
    }
}
