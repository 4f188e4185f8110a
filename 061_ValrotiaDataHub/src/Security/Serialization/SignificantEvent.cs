using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Security.Serialization
{
    /// <summary>
    /// Audit/event record shaped for XmlSerializer. A public parameterless constructor and settable
    /// public properties are required.
    /// </summary>
    public class SignificantEvent
    {
        /// <summary>
        /// Unique ID for the event type.
        /// </summary>
        [XmlAttribute("Id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Machine name of the Valrotia DataHub instance.
        /// </summary>
        [XmlElement("HostName")]
        public string HostName { get; set; }

        /// <summary>
        /// Instance Name of the Valrotia DataHub instance.
        /// </summary>
        [XmlElement("InstanceName")]
        public string InstanceName { get; set; }

        /// <summary>
        /// ID of the organization (as allocated via the License in use)
        /// </summary>
        [XmlElement("OrganizationId")]
        public Guid? OrganizationId { get; set; }

        /// <summary>
        /// Name of the organization (as assigned/voucher assigned).
        /// </summary>
        [XmlElement("OrganizationName")]
        public string OrganizationName { get; set; }

        /// <summary>
        /// ID of the user based on Security Assignment (not license).
        /// </summary>
        [XmlElement("UserId")]
        public Guid? UserId { get; set; }

        /// <summary>
        /// Name of the user based on Security Assignment (not license).
        /// </summary>
        [XmlElement("UserIdentity")]
        public string UserIdentity { get; set; }

        /// <summary>
        /// Name of the event catagory (i.e. SecuritySubsystem)
        /// </summary>
        [XmlElement("EventCategory")]
        public string EventCategory { get; set; }

        /// <summary>
        /// Name of the specific event within the catagory listed.
        /// </summary>
        [XmlElement("EventName")]
        public string EventName { get; set; }

        /// <summary>
        /// Reveals if the event is an audit (i.e. should be saved even if reporting on auditable events only is desired)
        /// </summary>
        [XmlElement("IsAudit")]
        public bool IsAudit { get; set; }

        /// <summary>
        /// Header and custom event data for the event being reported upon.
        /// </summary>
        [XmlElement("EventData")]
        public string EventData { get; set; }

        /// <summary>
        /// Timestamp of the event.
        /// </summary>
        [XmlElement("Timestamp")]
        public DateTime Timestamp { get; set; }

        #region Constructors and Destructor

        /// <summary>
        /// Default/empty constructor;  Client Serializer will use this then set property members as needed.
        /// </summary>
        public SignificantEvent() { }

        #endregion // Constructors and Destructor

        #region Instance Methods

        /// <summary>
        /// Shallow copy. All members are value types or immutable strings, so the clone can be
        /// changed without affecting the original.
        /// </summary>
        public SignificantEvent Clone()
        {
            return (SignificantEvent)MemberwiseClone();
        }

        #endregion // Instance Methods
    }
}
