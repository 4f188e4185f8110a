/*
 * Holds a product's about information and environment settings as a bindable, serializable data
 * object. Each public property wraps a private backing field. Its setter compares the new value
 * with the old one and, only on a change, stores it and calls OnPropertyChanged, which raises
 * PropertyChanged for any subscribers. DataContract and DataMember attributes shape the JSON that
 * ToJson produces, while ToString gives a line-per-property text dump. Copy creates a blank
 * instance and fills it through CopyFrom, which routes each value through CopyProperty and so
 * through the same change-notifying setters. Equality and hashing fall back to object identity.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Marked as a data contract so that only members carrying DataMember take part in
    /// serialization; the PropertyChanged event, the backing fields and the helpers are left out.
    /// It declares IEquatable, IValidatableObject and INotifyPropertyChanged, but its equality is
    /// reference-based and its validation reports nothing.
    /// </summary>
    [DataContract]
    public class AboutConfiguration :  IEquatable<AboutConfiguration>, IValidatableObject , System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Gets or Sets ProductName
        /// </summary>
        [DataMember(Name="ProductName", EmitDefaultValue=false)]
        public string ProductName
        {
            get { return _ProductName; }
            set
            {
                // Ordinal comparison means text differing only in case, such as "v1" assigned
                // after "V1", counts as a change and raises the event. Assigning the same text, or
                // null over null, returns early with no notification. Every string property below
                // follows this pattern.
                if (System.String.Equals(_ProductName, value, System.StringComparison.Ordinal))
                    return;
                _ProductName = value;
                // Raised after the field is updated, so a handler reading ProductName already sees
                // the new value; the name passed must match the property name for listeners that
                // filter by it.
                OnPropertyChanged("ProductName");
            }
        }
        private  string _ProductName;

        /// <summary>
        /// Gets or Sets CompanyName
        /// </summary>
        [DataMember(Name="CompanyName", EmitDefaultValue=false)]
        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                if (System.String.Equals(_CompanyName, value, System.StringComparison.Ordinal))
                    return;
                _CompanyName = value;
                OnPropertyChanged("CompanyName");
            }
        }
        private  string _CompanyName;

        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name="Version", EmitDefaultValue=false)]
        public string Version
        {
            get { return _Version; }
            set
            {
                if (System.String.Equals(_Version, value, System.StringComparison.Ordinal))
                    return;
                _Version = value;
                OnPropertyChanged("Version");
            }
        }
        private  string _Version;

        /// <summary>
        /// Gets or Sets ProductUrl
        /// </summary>
        [DataMember(Name="ProductUrl", EmitDefaultValue=false)]
        public string ProductUrl
        {
            get { return _ProductUrl; }
            set
            {
                if (System.String.Equals(_ProductUrl, value, System.StringComparison.Ordinal))
                    return;
                _ProductUrl = value;
                OnPropertyChanged("ProductUrl");
            }
        }
        private  string _ProductUrl;

        /// <summary>
        /// Gets or Sets ProductEmail
        /// </summary>
        [DataMember(Name="ProductEmail", EmitDefaultValue=false)]
        public string ProductEmail
        {
            get { return _ProductEmail; }
            set
            {
                if (System.String.Equals(_ProductEmail, value, System.StringComparison.Ordinal))
                    return;
                _ProductEmail = value;
                OnPropertyChanged("ProductEmail");
            }
        }
        private  string _ProductEmail;

        /// <summary>
        /// Gets or Sets PartnerUrl
        /// </summary>
        [DataMember(Name="PartnerUrl", EmitDefaultValue=false)]
        public string PartnerUrl
        {
            get { return _PartnerUrl; }
            set
            {
                if (System.String.Equals(_PartnerUrl, value, System.StringComparison.Ordinal))
                    return;
                _PartnerUrl = value;
                OnPropertyChanged("PartnerUrl");
            }
        }
        private  string _PartnerUrl;

        /// <summary>
        /// Gets or Sets ConfigDir
        /// </summary>
        [DataMember(Name="ConfigDir", EmitDefaultValue=false)]
        public string ConfigDir
        {
            get { return _ConfigDir; }
            set
            {
                if (System.String.Equals(_ConfigDir, value, System.StringComparison.Ordinal))
                    return;
                _ConfigDir = value;
                OnPropertyChanged("ConfigDir");
            }
        }
        private  string _ConfigDir;

        /// <summary>
        /// Gets or Sets InstallDir
        /// </summary>
        [DataMember(Name="InstallDir", EmitDefaultValue=false)]
        public string InstallDir
        {
            get { return _InstallDir; }
            set
            {
                if (System.String.Equals(_InstallDir, value, System.StringComparison.Ordinal))
                    return;
                _InstallDir = value;
                OnPropertyChanged("InstallDir");
            }
        }
        private  string _InstallDir;

        /// <summary>
        /// Gets or Sets ProcessOwner
        /// </summary>
        [DataMember(Name="ProcessOwner", EmitDefaultValue=false)]
        public string ProcessOwner
        {
            get { return _ProcessOwner; }
            set
            {
                if (System.String.Equals(_ProcessOwner, value, System.StringComparison.Ordinal))
                    return;
                _ProcessOwner = value;
                OnPropertyChanged("ProcessOwner");
            }
        }
        private  string _ProcessOwner;

        /// <summary>
        /// Gets or Sets IsService
        /// </summary>
        [DataMember(Name="IsService", EmitDefaultValue=false)]
        public bool? IsService
        {
            get { return _IsService; }
            set
            {
                // System.Nullable.Equals treats two nulls as equal and null versus false as
                // different, so moving IsService from null to false raises IsService, while
                // assigning false again does not.
                if (System.Nullable.Equals(_IsService, value))
                    return;
                _IsService = value;
                OnPropertyChanged("IsService");
            }
        }
        private  bool? _IsService;

        /// <summary>
        /// Gets or Sets IsCloud
        /// </summary>
        [DataMember(Name="IsCloud", EmitDefaultValue=false)]
        public bool? IsCloud
        {
            get { return _IsCloud; }
            set
            {
                if (System.Nullable.Equals(_IsCloud, value))
                    return;
                _IsCloud = value;
                OnPropertyChanged("IsCloud");
            }
        }
        private  bool? _IsCloud;

        /// <summary>
        /// Gets or Sets IsDemo
        /// </summary>
        [DataMember(Name="IsDemo", EmitDefaultValue=false)]
        public bool? IsDemo
        {
            get { return _IsDemo; }
            set
            {
                if (System.Nullable.Equals(_IsDemo, value))
                    return;
                _IsDemo = value;
                OnPropertyChanged("IsDemo");
            }
        }
        private  bool? _IsDemo;

        /// <summary>
        /// Gets or Sets HostType
        /// </summary>
        [DataMember(Name="HostType", EmitDefaultValue=false)]
        public HostType HostType
        {
            get { return _HostType; }
            set
            {
                // Compared with ==, so re-assigning the current HostType raises nothing.
                if (_HostType == value)
                    return;
                _HostType = value;
                OnPropertyChanged("HostType");
            }
        }
        private  HostType _HostType;

        /// <summary>
        /// Gets or Sets InstanceGuid
        /// </summary>
        [DataMember(Name="InstanceGuid", EmitDefaultValue=false)]
        public string InstanceGuid
        {
            get { return _InstanceGuid; }
            set
            {
                // Stored as plain text; nothing here checks that the value parses as a Guid.
                if (System.String.Equals(_InstanceGuid, value, System.StringComparison.Ordinal))
                    return;
                _InstanceGuid = value;
                OnPropertyChanged("InstanceGuid");
            }
        }
        private  string _InstanceGuid;

        /// <summary>
        /// Gets or Sets AboutImage
        /// </summary>
        [DataMember(Name="AboutImage", EmitDefaultValue=false)]
        public string AboutImage
        {
            get { return _AboutImage; }
            set
            {
                if (System.String.Equals(_AboutImage, value, System.StringComparison.Ordinal))
                    return;
                _AboutImage = value;
                OnPropertyChanged("AboutImage");
            }
        }
        private  string _AboutImage;

        /// <summary>
        /// Gets or Sets WindowIcon
        /// </summary>
        [DataMember(Name="WindowIcon", EmitDefaultValue=false)]
        public string WindowIcon
        {
            get { return _WindowIcon; }
            set
            {
                if (System.String.Equals(_WindowIcon, value, System.StringComparison.Ordinal))
                    return;
                _WindowIcon = value;
                OnPropertyChanged("WindowIcon");
            }
        }
        private  string _WindowIcon;

        /// <summary>
        /// Gets or Sets FreeSoftwareMessage
        /// </summary>
        [DataMember(Name="FreeSoftwareMessage", EmitDefaultValue=false)]
        public string FreeSoftwareMessage
        {
            get { return _FreeSoftwareMessage; }
            set
            {
                if (System.String.Equals(_FreeSoftwareMessage, value, System.StringComparison.Ordinal))
                    return;
                _FreeSoftwareMessage = value;
                OnPropertyChanged("FreeSoftwareMessage");
            }
        }
        private  string _FreeSoftwareMessage;

        /// <summary>
        /// Gets or Sets CopyrightMessage
        /// </summary>
        [DataMember(Name="CopyrightMessage", EmitDefaultValue=false)]
        public string CopyrightMessage
        {
            get { return _CopyrightMessage; }
            set
            {
                if (System.String.Equals(_CopyrightMessage, value, System.StringComparison.Ordinal))
                    return;
                _CopyrightMessage = value;
                OnPropertyChanged("CopyrightMessage");
            }
        }
        private  string _CopyrightMessage;

        /// <summary>
        /// Gets or Sets TrademarkMessage1
        /// </summary>
        [DataMember(Name="TrademarkMessage1", EmitDefaultValue=false)]
        public string TrademarkMessage1
        {
            get { return _TrademarkMessage1; }
            set
            {
                if (System.String.Equals(_TrademarkMessage1, value, System.StringComparison.Ordinal))
                    return;
                _TrademarkMessage1 = value;
                OnPropertyChanged("TrademarkMessage1");
            }
        }
        private  string _TrademarkMessage1;

        /// <summary>
        /// Gets or Sets TrademarkMessage2
        /// </summary>
        [DataMember(Name="TrademarkMessage2", EmitDefaultValue=false)]
        public string TrademarkMessage2
        {
            get { return _TrademarkMessage2; }
            set
            {
                if (System.String.Equals(_TrademarkMessage2, value, System.StringComparison.Ordinal))
                    return;
                _TrademarkMessage2 = value;
                OnPropertyChanged("TrademarkMessage2");
            }
        }
        private  string _TrademarkMessage2;

        /// <summary>
        /// Gets or Sets PatentMessage
        /// </summary>
        [DataMember(Name="PatentMessage", EmitDefaultValue=false)]
        public string PatentMessage
        {
            get { return _PatentMessage; }
            set
            {
                if (System.String.Equals(_PatentMessage, value, System.StringComparison.Ordinal))
                    return;
                _PatentMessage = value;
                OnPropertyChanged("PatentMessage");
            }
        }
        private  string _PatentMessage;

        /// <summary>
        /// Gets or Sets HelpUrl
        /// </summary>
        [DataMember(Name="HelpUrl", EmitDefaultValue=false)]
        public string HelpUrl
        {
            get { return _HelpUrl; }
            set
            {
                if (System.String.Equals(_HelpUrl, value, System.StringComparison.Ordinal))
                    return;
                _HelpUrl = value;
                OnPropertyChanged("HelpUrl");
            }
        }
        private  string _HelpUrl;

        /// <summary>
        /// Create instance of AboutConfiguration class
        /// </summary>
        public AboutConfiguration()
        {
        }

        /// <summary>
        /// Create an instance of AboutConfiguration class.
        /// </summary>
        public AboutConfiguration(
            string ProductName = null,
            string CompanyName = null,
            string Version = null,
            string ProductUrl = null,
            string ProductEmail = null,
            string PartnerUrl = null,
            string ConfigDir = null,
            string InstallDir = null,
            string ProcessOwner = null,
            bool? IsService = null,
            bool? IsCloud = null,
            bool? IsDemo = null,
            HostType HostType = HostType.Local,
            string InstanceGuid = null,
            string AboutImage = null,
            string WindowIcon = null,
            string FreeSoftwareMessage = null,
            string CopyrightMessage = null,
            string TrademarkMessage1 = null,
            string TrademarkMessage2 = null,
            string PatentMessage = null,
            string HelpUrl = null
        )
        {
            // Assignments go through the property setters rather than the fields, but a newly
            // built object has no PropertyChanged subscribers yet, so no handler runs. Null
            // arguments also match the null field defaults and return early.
            this.ProductName = ProductName;
            this.CompanyName = CompanyName;
            this.Version = Version;
            this.ProductUrl = ProductUrl;
            this.ProductEmail = ProductEmail;
            this.PartnerUrl = PartnerUrl;
            this.ConfigDir = ConfigDir;
            this.InstallDir = InstallDir;
            this.ProcessOwner = ProcessOwner;
            this.IsService = IsService;
            this.IsCloud = IsCloud;
            this.IsDemo = IsDemo;
            // Unlike the string and bool? arguments, HostType has a non-null default,
            // HostType.Local, so callers who omit it get that value; the parameterless constructor
            // instead leaves the field at the type's default.
            this.HostType = HostType;
            this.InstanceGuid = InstanceGuid;
            this.AboutImage = AboutImage;
            this.WindowIcon = WindowIcon;
            this.FreeSoftwareMessage = FreeSoftwareMessage;
            this.CopyrightMessage = CopyrightMessage;
            this.TrademarkMessage1 = TrademarkMessage1;
            this.TrademarkMessage2 = TrademarkMessage2;
            this.PatentMessage = PatentMessage;
            this.HelpUrl = HelpUrl;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            // Builds a multi-line, brace-wrapped text dump with two-space indentation, one
            // property per line in declaration order.
            var sb = new StringBuilder();
            sb.Append("class AboutConfiguration {\n");
            sb.Append("  ProductName: ").Append(ProductName).Append("\n");
            sb.Append("  CompanyName: ").Append(CompanyName).Append("\n");
            sb.Append("  Version: ").Append(Version).Append("\n");
            sb.Append("  ProductUrl: ").Append(ProductUrl).Append("\n");
            sb.Append("  ProductEmail: ").Append(ProductEmail).Append("\n");
            sb.Append("  PartnerUrl: ").Append(PartnerUrl).Append("\n");
            sb.Append("  ConfigDir: ").Append(ConfigDir).Append("\n");
            sb.Append("  InstallDir: ").Append(InstallDir).Append("\n");
            sb.Append("  ProcessOwner: ").Append(ProcessOwner).Append("\n");
            // StringBuilder.Append(object) writes nothing for null, so an unset IsService shows as
            // "  IsService: " with an empty value, while true prints as "True".
            sb.Append("  IsService: ").Append(IsService).Append("\n");
            sb.Append("  IsCloud: ").Append(IsCloud).Append("\n");
            sb.Append("  IsDemo: ").Append(IsDemo).Append("\n");
            // HostType is appended as an object, so its own ToString text appears.
            sb.Append("  HostType: ").Append(HostType).Append("\n");
            sb.Append("  InstanceGuid: ").Append(InstanceGuid).Append("\n");
            sb.Append("  AboutImage: ").Append(AboutImage).Append("\n");
            sb.Append("  WindowIcon: ").Append(WindowIcon).Append("\n");
            sb.Append("  FreeSoftwareMessage: ").Append(FreeSoftwareMessage).Append("\n");
            sb.Append("  CopyrightMessage: ").Append(CopyrightMessage).Append("\n");
            sb.Append("  TrademarkMessage1: ").Append(TrademarkMessage1).Append("\n");
            sb.Append("  TrademarkMessage2: ").Append(TrademarkMessage2).Append("\n");
            sb.Append("  PatentMessage: ").Append(PatentMessage).Append("\n");
            sb.Append("  HelpUrl: ").Append(HelpUrl).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public string ToJson()
        {
            // Json.NET honours the DataContract and DataMember attributes, so JSON names come from
            // the Name values. With EmitDefaultValue=false, members holding null are omitted, and
            // the event is not serialized. The output is indented across several lines.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // obj as AboutConfiguration yields null for null input or any other type, which the
            // typed overload then rejects.
            return Equals(obj as AboutConfiguration);
        }

        /// <summary>
        /// Returns true if AboutConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of AboutConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(AboutConfiguration other)
        {
            // A null argument is never equal; this also covers the non-matching type case passed
            // on from the object overload.
            if (other == null)
               return false;
            
            // Delegates to object.Equals, which compares references, so two separate instances
            // with identical property values are not equal; only the same instance is. No property
            // value takes part.
            return 
base.Equals(other);
        }


        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // object.GetHashCode matches the reference equality above, so the hash does not change
            // when properties are edited, and an instance stays findable in a hash set after
            // mutation.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value to assign into the copy. Null stays null; strings, primitives and enums
        /// are returned as is because they are immutable or copied by value; any other object is
        /// asked for its own Copy.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            // GetType on the boxed argument gives the runtime type, which may be a subtype of T.
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return other;
            // The dynamic cast defers binding of Copy to run time, so the call compiles for any T.
            // If the runtime type has no accessible Copy method, a RuntimeBinderException is
            // thrown. The result is cast back to T.
            return (T)((dynamic)other).Copy();
        }
        
        /// <summary>
        /// Make a deep copy of AboutConfiguration
        /// </summary>
        public virtual void CopyFrom(AboutConfiguration other)
        {
            // other is dereferenced without a null check, so passing null throws
            // NullReferenceException. Each assignment uses the setter, so on an instance with
            // subscribers PropertyChanged fires for every property whose value actually differs
            // from other's.
            this.ProductName = CopyProperty(other.ProductName);
            this.CompanyName = CopyProperty(other.CompanyName);
            this.Version = CopyProperty(other.Version);
            this.ProductUrl = CopyProperty(other.ProductUrl);
            this.ProductEmail = CopyProperty(other.ProductEmail);
            this.PartnerUrl = CopyProperty(other.PartnerUrl);
            this.ConfigDir = CopyProperty(other.ConfigDir);
            this.InstallDir = CopyProperty(other.InstallDir);
            this.ProcessOwner = CopyProperty(other.ProcessOwner);
            // For bool? properties, T is bool?. A null returns early, and a set value boxes to
            // bool, which is primitive, so it is returned unchanged.
            this.IsService = CopyProperty(other.IsService);
            this.IsCloud = CopyProperty(other.IsCloud);
            this.IsDemo = CopyProperty(other.IsDemo);
            // HostType goes through CopyProperty like the rest; an enum value is returned
            // unchanged.
            this.HostType = CopyProperty(other.HostType);
            this.InstanceGuid = CopyProperty(other.InstanceGuid);
            this.AboutImage = CopyProperty(other.AboutImage);
            this.WindowIcon = CopyProperty(other.WindowIcon);
            this.FreeSoftwareMessage = CopyProperty(other.FreeSoftwareMessage);
            this.CopyrightMessage = CopyProperty(other.CopyrightMessage);
            this.TrademarkMessage1 = CopyProperty(other.TrademarkMessage1);
            this.TrademarkMessage2 = CopyProperty(other.TrademarkMessage2);
            this.PatentMessage = CopyProperty(other.PatentMessage);
            this.HelpUrl = CopyProperty(other.HelpUrl);
        }

        /// <summary>
        /// Make a deep copy of AboutConfiguration
        /// </summary>
        public virtual AboutConfiguration Copy()
        {
            // The new instance starts with no PropertyChanged subscribers, so filling it calls no
            // handlers, and subscribers of the source are not carried over.
            var copy = new AboutConfiguration();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Not a DataMember, so handlers are neither serialized nor copied by CopyFrom.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so a subclass can intercept or extend notifications; every setter calls it after
        /// storing its new value.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a null invocation.
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so Validator finds no object-level errors for this type;
            // only validation attributes on properties would add any, and none are declared here.
            yield break;
        }
    }
}
