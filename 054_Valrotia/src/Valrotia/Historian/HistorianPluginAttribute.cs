/*
 * Attribute carrying a class's display name, id and license key, with the same defaults as
 * HistorianConnectionAttribute.
 */
namespace Valrotia.Historian {
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class HistorianPluginAttribute : Attribute {
        public String Name = "HistorianConnection";
        public String Id = "HistorianConnection";
        public string LicenseKey = "NETPLG";
    }
}
