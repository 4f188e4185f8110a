/*
 * Marks a class as a historian type, giving its display name, id, license key, hidden and
 * forwarding-source flags.
 */
namespace Valrotia.Historian {
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class HistorianAttribute : Attribute {
        public Boolean IsForwardingSource = false;
        public Boolean IsHidden = false;
        public String Name = "Historian";
        public string Id="Historian";
        public string LicenseKey="NETPLG";
    }
}
