/*
 * Marks connection classes, found by Historian.GetHistorianConnectionTypes, with a display name,
 * id and license key.
 */
namespace Valrotia.Historian {
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class HistorianConnectionAttribute : Attribute {
        public String Name = "HistorianConnection";
        public String Id = "HistorianConnection";
        public string LicenseKey = "NETPLG";
    }
}
