/*
 * Class-level attribute that gives a notifier type its Id, display Name and LicenseKey, as seen on
 * the Email and HTTP notifiers.
 */
using System;

namespace Plugin_Notification.Notifiers
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NotifierAttribute : Attribute
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string LicenseKey { get; set; }
        public NotifierAttribute() {}
    }
}
