using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Plugin_Nancy
{
    /// <summary>
    /// The contents of Nancy.config, for example
    /// &lt;NancyConfig Port="80"&gt;&lt;Module Name="modbus" AllowLocal="true" AllowRemote="false" /&gt;&lt;/NancyConfig&gt;.
    /// The API shares the hub's web port; here the port is this setting.
    /// </summary>
    [XmlRoot("NancyConfig")]
    public class NancyConfig
    {
        [XmlAttribute]
        public int Port { get; set; } = 80;

        [XmlElement("Module")]
        public List<NancyModuleConfig> Modules { get; set; } = new List<NancyModuleConfig>();

        /// <summary>
        /// The module's entry by name, without case; null when Nancy.config has none.
        /// </summary>
        public NancyModuleConfig GetModuleConfig(string name)
        {
            return Modules.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Whether clients on this machine (AllowLocal) and on others (AllowRemote) may use a module.
    /// </summary>
    public class NancyModuleConfig
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool AllowLocal { get; set; }

        [XmlAttribute]
        public bool AllowRemote { get; set; }
    }
}
