/*
 * Holds one set of nullable settings values (hosts and ports, domain names, an integer flags
 * value, a run of boolean modes, timing numbers, credentials, proxy details, status and label) as
 * a data contract model that can be written to JSON. Each property setter stores a value only when
 * it differs from the one already held, then raises PropertyChanged through OnPropertyChanged. The
 * constructor, CopyFrom and direct assignment all go through those setters, so they all notify in
 * the same way. Copy builds an empty instance and fills it through CopyFrom, which passes each
 * value through CopyProperty. Equality and hashing go by reference, and validation reports no
 * errors.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Opts the class into contract serialization. Only members marked DataMember are written,
    /// under their given Name, and both DataContractSerializer and Json.NET (used by ToJson) honour
    /// these attributes.
    /// </summary>
    [DataContract]
    public class TcpMaster :  IEquatable<TcpMaster>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Leaves every property null and raises no event. Copy starts from this instance before
        /// CopyFrom fills it, and Json.NET uses this public parameterless constructor when it reads
        /// JSON into the class.
        /// </summary>
        public TcpMaster(){}

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpMaster" /> class.
        /// </summary>
        /// <param name="Enabled">Enabled.</param>
        /// <param name="PrimaryHost">PrimaryHost.</param>
        /// <param name="PrimaryPort">PrimaryPort.</param>
        /// <param name="SecondaryHost">SecondaryHost.</param>
        /// <param name="SecondaryPort">SecondaryPort.</param>
        /// <param name="RemoteDomain">RemoteDomain.</param>
        /// <param name="LocalDomain">LocalDomain.</param>
        /// <param name="Flags">Flags.</param>
        /// <param name="IsSsl">IsSsl.</param>
        /// <param name="IsWebSocket">IsWebSocket.</param>
        /// <param name="IsValidateSsl">IsValidateSsl.</param>
        /// <param name="IsValidateHost">IsValidateHost.</param>
        /// <param name="IsProxy">IsProxy.</param>
        /// <param name="IsHttpConnect">IsHttpConnect.</param>
        /// <param name="IsBinary">IsBinary.</param>
        /// <param name="IsEmbedded">IsEmbedded.</param>
        /// <param name="IsReadOnly">IsReadOnly.</param>
        /// <param name="IsReadWrite">IsReadWrite.</param>
        /// <param name="IsWriteOnly">IsWriteOnly.</param>
        /// <param name="IsSyncSend">IsSyncSend.</param>
        /// <param name="IsSyncReceive">IsSyncReceive.</param>
        /// <param name="IsSyncTime">IsSyncTime.</param>
        /// <param name="IsAuthoritative">IsAuthoritative.</param>
        /// <param name="IsNonAuthoritative">IsNonAuthoritative.</param>
        /// <param name="IsNeutralAuthority">IsNeutralAuthority.</param>
        /// <param name="IsOverrideTime">IsOverrideTime.</param>
        /// <param name="Heartbeat">Heartbeat.</param>
        /// <param name="Timeout">Timeout.</param>
        /// <param name="RetryDelay">RetryDelay.</param>
        /// <param name="Username">Username.</param>
        /// <param name="Password">Password.</param>
        /// <param name="ProxyHost">ProxyHost.</param>
        /// <param name="ProxyPort">ProxyPort.</param>
        /// <param name="ProxyUsername">ProxyUsername.</param>
        /// <param name="ProxyPassword">ProxyPassword.</param>
        /// <param name="Status">Status.</param>
        /// <param name="Label">Label.</param>
        public TcpMaster(bool? Enabled = null, string PrimaryHost = null, int? PrimaryPort = null, string SecondaryHost = null, int? SecondaryPort = null, string RemoteDomain = null, string LocalDomain = null, int? Flags = null, bool? IsSsl = null, bool? IsWebSocket = null, bool? IsValidateSsl = null, bool? IsValidateHost = null, bool? IsProxy = null, bool? IsHttpConnect = null, bool? IsBinary = null, bool? IsEmbedded = null, bool? IsReadOnly = null, bool? IsReadWrite = null, bool? IsWriteOnly = null, bool? IsSyncSend = null, bool? IsSyncReceive = null, bool? IsSyncTime = null, bool? IsAuthoritative = null, bool? IsNonAuthoritative = null, bool? IsNeutralAuthority = null, bool? IsOverrideTime = null, int? Heartbeat = null, int? Timeout = null, int? RetryDelay = null, string Username = null, string Password = null, string ProxyHost = null, int? ProxyPort = null, string ProxyUsername = null, string ProxyPassword = null, string Status = null, string Label = null)
        {
            // Each assignment goes through the property setter, so a non-null argument calls
            // OnPropertyChanged. No handler can be subscribed yet, so nothing is notified unless a
            // subclass overrides OnPropertyChanged, and that override then runs before the
            // subclass constructor body. Arguments left at their null default match the field's
            // starting null and raise nothing.
            this.Enabled = Enabled;
            this.PrimaryHost = PrimaryHost;
            this.PrimaryPort = PrimaryPort;
            this.SecondaryHost = SecondaryHost;
            this.SecondaryPort = SecondaryPort;
            this.RemoteDomain = RemoteDomain;
            this.LocalDomain = LocalDomain;
            this.Flags = Flags;
            this.IsSsl = IsSsl;
            this.IsWebSocket = IsWebSocket;
            this.IsValidateSsl = IsValidateSsl;
            this.IsValidateHost = IsValidateHost;
            this.IsProxy = IsProxy;
            this.IsHttpConnect = IsHttpConnect;
            this.IsBinary = IsBinary;
            this.IsEmbedded = IsEmbedded;
            this.IsReadOnly = IsReadOnly;
            this.IsReadWrite = IsReadWrite;
            this.IsWriteOnly = IsWriteOnly;
            this.IsSyncSend = IsSyncSend;
            this.IsSyncReceive = IsSyncReceive;
            this.IsSyncTime = IsSyncTime;
            this.IsAuthoritative = IsAuthoritative;
            this.IsNonAuthoritative = IsNonAuthoritative;
            this.IsNeutralAuthority = IsNeutralAuthority;
            this.IsOverrideTime = IsOverrideTime;
            this.Heartbeat = Heartbeat;
            this.Timeout = Timeout;
            this.RetryDelay = RetryDelay;
            this.Username = Username;
            this.Password = Password;
            this.ProxyHost = ProxyHost;
            this.ProxyPort = ProxyPort;
            this.ProxyUsername = ProxyUsername;
            this.ProxyPassword = ProxyPassword;
            this.Status = Status;
            this.Label = Label;
        }
        
        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled
        {
            // Returns the backing field as stored. Null means the value was never set or was
            // cleared, and because of EmitDefaultValue=false such a null is left out of serialized
            // output.
            get { return _Enabled; }
            set
            {
                // Object.Equals on two nullable bools compares the boxed values, so null equals
                // null and true equals true. Setting Enabled to true twice raises PropertyChanged
                // once, while changing it from true to null raises it again.
                if (!Object.Equals(_Enabled, value))
                {
                    _Enabled = value;
                    // Raised only after the field holds the new value, so a handler that reads
                    // Enabled sees the updated value.
                    OnPropertyChanged("Enabled");
                }
            }
        }
        /// <summary>
        /// Backing field. Writing it directly skips the change check and the notification, which is
        /// why the constructor and CopyFrom assign through the property instead.
        /// </summary>
        private bool? _Enabled;
        
        /// <summary>
        /// Gets or Sets PrimaryHost
        /// </summary>
        [DataMember(Name="PrimaryHost", EmitDefaultValue=false)]
        public string PrimaryHost
        {
            get { return _PrimaryHost; }
            set
            {
                // For strings, Object.Equals falls through to string.Equals, an ordinal,
                // case-sensitive comparison. Changing PrimaryHost to the same text in different
                // case raises PropertyChanged, and so does changing null to an empty string,
                // because the two differ.
                if (!Object.Equals(_PrimaryHost, value))
                {
                    _PrimaryHost = value;
                    OnPropertyChanged("PrimaryHost");
                }
            }
        }
        /// <summary>
        /// No format or length rule is kept for the host text. Validate yields nothing, so any
        /// string, including an empty one, is accepted.
        /// </summary>
        private string _PrimaryHost;
        
        /// <summary>
        /// Gets or Sets PrimaryPort
        /// </summary>
        [DataMember(Name="PrimaryPort", EmitDefaultValue=false)]
        public int? PrimaryPort
        {
            get { return _PrimaryPort; }
            set
            {
                // Ports are compared as boxed ints: going from 8080 to 8080 raises nothing, while
                // 8080 to 8081 raises one event. No range is enforced, so 0, negative values or
                // numbers above 65535 are stored as given.
                if (!Object.Equals(_PrimaryPort, value))
                {
                    _PrimaryPort = value;
                    OnPropertyChanged("PrimaryPort");
                }
            }
        }
        private int? _PrimaryPort;
        
        /// <summary>
        /// Gets or Sets SecondaryHost
        /// </summary>
        [DataMember(Name="SecondaryHost", EmitDefaultValue=false)]
        public string SecondaryHost
        {
            get { return _SecondaryHost; }
            set
            {
                // Primary and secondary hosts are stored independently. Nothing requires
                // SecondaryHost to differ from PrimaryHost, or to be set only when PrimaryHost is.
                if (!Object.Equals(_SecondaryHost, value))
                {
                    _SecondaryHost = value;
                    OnPropertyChanged("SecondaryHost");
                }
            }
        }
        private string _SecondaryHost;
        
        /// <summary>
        /// Gets or Sets SecondaryPort
        /// </summary>
        [DataMember(Name="SecondaryPort", EmitDefaultValue=false)]
        public int? SecondaryPort
        {
            get { return _SecondaryPort; }
            set
            {
                // Uses the same value comparison as PrimaryPort. SecondaryPort may be set while
                // SecondaryHost stays null, and the reverse.
                if (!Object.Equals(_SecondaryPort, value))
                {
                    _SecondaryPort = value;
                    OnPropertyChanged("SecondaryPort");
                }
            }
        }
        private int? _SecondaryPort;
        
        /// <summary>
        /// Gets or Sets RemoteDomain
        /// </summary>
        [DataMember(Name="RemoteDomain", EmitDefaultValue=false)]
        public string RemoteDomain
        {
            get { return _RemoteDomain; }
            set
            {
                // RemoteDomain and LocalDomain are plain strings, and no relation between them is
                // kept, so the same text may be stored in both.
                if (!Object.Equals(_RemoteDomain, value))
                {
                    _RemoteDomain = value;
                    OnPropertyChanged("RemoteDomain");
                }
            }
        }
        private string _RemoteDomain;
        
        /// <summary>
        /// Gets or Sets LocalDomain
        /// </summary>
        [DataMember(Name="LocalDomain", EmitDefaultValue=false)]
        public string LocalDomain
        {
            get { return _LocalDomain; }
            set
            {
                if (!Object.Equals(_LocalDomain, value))
                {
                    _LocalDomain = value;
                    OnPropertyChanged("LocalDomain");
                }
            }
        }
        private string _LocalDomain;
        
        /// <summary>
        /// Gets or Sets Flags
        /// </summary>
        [DataMember(Name="Flags", EmitDefaultValue=false)]
        public int? Flags
        {
            get { return _Flags; }
            set
            {
                // Flags is held as a single nullable int, and no bit of it is read or checked in
                // this class. A value of 0 still differs from null, so setting it raises
                // PropertyChanged. It is also serialized, because the default of int? is null, not
                // 0.
                if (!Object.Equals(_Flags, value))
                {
                    _Flags = value;
                    OnPropertyChanged("Flags");
                }
            }
        }
        private int? _Flags;
        
        /// <summary>
        /// Gets or Sets IsSsl
        /// </summary>
        [DataMember(Name="IsSsl", EmitDefaultValue=false)]
        public bool? IsSsl
        {
            // For bool? properties false is not the type's default, so under
            // EmitDefaultValue=false a stored false is still written and only null is omitted.
            get { return _IsSsl; }
            set
            {
                if (!Object.Equals(_IsSsl, value))
                {
                    _IsSsl = value;
                    OnPropertyChanged("IsSsl");
                }
            }
        }
        private bool? _IsSsl;
        
        /// <summary>
        /// Gets or Sets IsWebSocket
        /// </summary>
        [DataMember(Name="IsWebSocket", EmitDefaultValue=false)]
        public bool? IsWebSocket
        {
            get { return _IsWebSocket; }
            set
            {
                // IsWebSocket and IsSsl are stored separately, so any combination of true, false
                // and null is accepted.
                if (!Object.Equals(_IsWebSocket, value))
                {
                    _IsWebSocket = value;
                    OnPropertyChanged("IsWebSocket");
                }
            }
        }
        private bool? _IsWebSocket;
        
        /// <summary>
        /// Gets or Sets IsValidateSsl
        /// </summary>
        [DataMember(Name="IsValidateSsl", EmitDefaultValue=false)]
        public bool? IsValidateSsl
        {
            get { return _IsValidateSsl; }
            set
            {
                // Stored independently of IsSsl, so true here with IsSsl null or false is kept as
                // given.
                if (!Object.Equals(_IsValidateSsl, value))
                {
                    _IsValidateSsl = value;
                    OnPropertyChanged("IsValidateSsl");
                }
            }
        }
        private bool? _IsValidateSsl;
        
        /// <summary>
        /// Gets or Sets IsValidateHost
        /// </summary>
        [DataMember(Name="IsValidateHost", EmitDefaultValue=false)]
        public bool? IsValidateHost
        {
            get { return _IsValidateHost; }
            set
            {
                if (!Object.Equals(_IsValidateHost, value))
                {
                    _IsValidateHost = value;
                    OnPropertyChanged("IsValidateHost");
                }
            }
        }
        private bool? _IsValidateHost;
        
        /// <summary>
        /// Gets or Sets IsProxy
        /// </summary>
        [DataMember(Name="IsProxy", EmitDefaultValue=false)]
        public bool? IsProxy
        {
            get { return _IsProxy; }
            set
            {
                // Setting IsProxy does not touch ProxyHost, ProxyPort or the proxy credentials.
                // Each of these is stored and notified on its own.
                if (!Object.Equals(_IsProxy, value))
                {
                    _IsProxy = value;
                    OnPropertyChanged("IsProxy");
                }
            }
        }
        private bool? _IsProxy;
        
        /// <summary>
        /// Gets or Sets IsHttpConnect
        /// </summary>
        [DataMember(Name="IsHttpConnect", EmitDefaultValue=false)]
        public bool? IsHttpConnect
        {
            get { return _IsHttpConnect; }
            set
            {
                // IsHttpConnect is kept independent of IsProxy, and either may be true while the
                // other is null.
                if (!Object.Equals(_IsHttpConnect, value))
                {
                    _IsHttpConnect = value;
                    OnPropertyChanged("IsHttpConnect");
                }
            }
        }
        private bool? _IsHttpConnect;
        
        /// <summary>
        /// Gets or Sets IsBinary
        /// </summary>
        [DataMember(Name="IsBinary", EmitDefaultValue=false)]
        public bool? IsBinary
        {
            get { return _IsBinary; }
            set
            {
                if (!Object.Equals(_IsBinary, value))
                {
                    _IsBinary = value;
                    OnPropertyChanged("IsBinary");
                }
            }
        }
        private bool? _IsBinary;
        
        /// <summary>
        /// Gets or Sets IsEmbedded
        /// </summary>
        [DataMember(Name="IsEmbedded", EmitDefaultValue=false)]
        public bool? IsEmbedded
        {
            get { return _IsEmbedded; }
            set
            {
                if (!Object.Equals(_IsEmbedded, value))
                {
                    _IsEmbedded = value;
                    OnPropertyChanged("IsEmbedded");
                }
            }
        }
        private bool? _IsEmbedded;
        
        /// <summary>
        /// Gets or Sets IsReadOnly
        /// </summary>
        [DataMember(Name="IsReadOnly", EmitDefaultValue=false)]
        public bool? IsReadOnly
        {
            get { return _IsReadOnly; }
            set
            {
                // IsReadOnly, IsReadWrite and IsWriteOnly are three independent values. Nothing
                // here keeps at most one of them true, so all three can be true, or all null, at
                // once.
                if (!Object.Equals(_IsReadOnly, value))
                {
                    _IsReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }
        private bool? _IsReadOnly;
        
        /// <summary>
        /// Gets or Sets IsReadWrite
        /// </summary>
        [DataMember(Name="IsReadWrite", EmitDefaultValue=false)]
        public bool? IsReadWrite
        {
            get { return _IsReadWrite; }
            set
            {
                if (!Object.Equals(_IsReadWrite, value))
                {
                    _IsReadWrite = value;
                    OnPropertyChanged("IsReadWrite");
                }
            }
        }
        private bool? _IsReadWrite;
        
        /// <summary>
        /// Gets or Sets IsWriteOnly
        /// </summary>
        [DataMember(Name="IsWriteOnly", EmitDefaultValue=false)]
        public bool? IsWriteOnly
        {
            get { return _IsWriteOnly; }
            set
            {
                if (!Object.Equals(_IsWriteOnly, value))
                {
                    _IsWriteOnly = value;
                    OnPropertyChanged("IsWriteOnly");
                }
            }
        }
        private bool? _IsWriteOnly;
        
        /// <summary>
        /// Gets or Sets IsSyncSend
        /// </summary>
        [DataMember(Name="IsSyncSend", EmitDefaultValue=false)]
        public bool? IsSyncSend
        {
            get { return _IsSyncSend; }
            set
            {
                // IsSyncSend, IsSyncReceive and IsSyncTime are separate values, and setting one
                // never changes the others or raises their events.
                if (!Object.Equals(_IsSyncSend, value))
                {
                    _IsSyncSend = value;
                    OnPropertyChanged("IsSyncSend");
                }
            }
        }
        private bool? _IsSyncSend;
        
        /// <summary>
        /// Gets or Sets IsSyncReceive
        /// </summary>
        [DataMember(Name="IsSyncReceive", EmitDefaultValue=false)]
        public bool? IsSyncReceive
        {
            get { return _IsSyncReceive; }
            set
            {
                if (!Object.Equals(_IsSyncReceive, value))
                {
                    _IsSyncReceive = value;
                    OnPropertyChanged("IsSyncReceive");
                }
            }
        }
        private bool? _IsSyncReceive;
        
        /// <summary>
        /// Gets or Sets IsSyncTime
        /// </summary>
        [DataMember(Name="IsSyncTime", EmitDefaultValue=false)]
        public bool? IsSyncTime
        {
            get { return _IsSyncTime; }
            set
            {
                if (!Object.Equals(_IsSyncTime, value))
                {
                    _IsSyncTime = value;
                    OnPropertyChanged("IsSyncTime");
                }
            }
        }
        private bool? _IsSyncTime;
        
        /// <summary>
        /// Gets or Sets IsAuthoritative
        /// </summary>
        [DataMember(Name="IsAuthoritative", EmitDefaultValue=false)]
        public bool? IsAuthoritative
        {
            get { return _IsAuthoritative; }
            set
            {
                // IsAuthoritative, IsNonAuthoritative and IsNeutralAuthority are not kept mutually
                // exclusive. Setting one to true leaves the other two as they were.
                if (!Object.Equals(_IsAuthoritative, value))
                {
                    _IsAuthoritative = value;
                    OnPropertyChanged("IsAuthoritative");
                }
            }
        }
        private bool? _IsAuthoritative;
        
        /// <summary>
        /// Gets or Sets IsNonAuthoritative
        /// </summary>
        [DataMember(Name="IsNonAuthoritative", EmitDefaultValue=false)]
        public bool? IsNonAuthoritative
        {
            get { return _IsNonAuthoritative; }
            set
            {
                if (!Object.Equals(_IsNonAuthoritative, value))
                {
                    _IsNonAuthoritative = value;
                    OnPropertyChanged("IsNonAuthoritative");
                }
            }
        }
        private bool? _IsNonAuthoritative;
        
        /// <summary>
        /// Gets or Sets IsNeutralAuthority
        /// </summary>
        [DataMember(Name="IsNeutralAuthority", EmitDefaultValue=false)]
        public bool? IsNeutralAuthority
        {
            get { return _IsNeutralAuthority; }
            set
            {
                if (!Object.Equals(_IsNeutralAuthority, value))
                {
                    _IsNeutralAuthority = value;
                    OnPropertyChanged("IsNeutralAuthority");
                }
            }
        }
        private bool? _IsNeutralAuthority;
        
        /// <summary>
        /// Gets or Sets IsOverrideTime
        /// </summary>
        [DataMember(Name="IsOverrideTime", EmitDefaultValue=false)]
        public bool? IsOverrideTime
        {
            get { return _IsOverrideTime; }
            set
            {
                if (!Object.Equals(_IsOverrideTime, value))
                {
                    _IsOverrideTime = value;
                    OnPropertyChanged("IsOverrideTime");
                }
            }
        }
        private bool? _IsOverrideTime;
        
        /// <summary>
        /// Gets or Sets Heartbeat
        /// </summary>
        [DataMember(Name="Heartbeat", EmitDefaultValue=false)]
        public int? Heartbeat
        {
            get { return _Heartbeat; }
            set
            {
                // Heartbeat, Timeout and RetryDelay are stored as plain ints with no unit or range
                // applied here. A zero or negative value is accepted and, being different from
                // null, is serialized.
                if (!Object.Equals(_Heartbeat, value))
                {
                    _Heartbeat = value;
                    OnPropertyChanged("Heartbeat");
                }
            }
        }
        private int? _Heartbeat;
        
        /// <summary>
        /// Gets or Sets Timeout
        /// </summary>
        [DataMember(Name="Timeout", EmitDefaultValue=false)]
        public int? Timeout
        {
            get { return _Timeout; }
            set
            {
                // Timeout is compared and notified like Heartbeat. No ordering between Timeout,
                // Heartbeat and RetryDelay is checked.
                if (!Object.Equals(_Timeout, value))
                {
                    _Timeout = value;
                    OnPropertyChanged("Timeout");
                }
            }
        }
        private int? _Timeout;
        
        /// <summary>
        /// Gets or Sets RetryDelay
        /// </summary>
        [DataMember(Name="RetryDelay", EmitDefaultValue=false)]
        public int? RetryDelay
        {
            get { return _RetryDelay; }
            set
            {
                if (!Object.Equals(_RetryDelay, value))
                {
                    _RetryDelay = value;
                    OnPropertyChanged("RetryDelay");
                }
            }
        }
        private int? _RetryDelay;
        
        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [DataMember(Name="Username", EmitDefaultValue=false)]
        public string Username
        {
            get { return _Username; }
            set
            {
                // An empty Username differs from null, so Object.Equals returns false and the
                // event fires. The empty string is also serialized, since only null counts as the
                // default.
                if (!Object.Equals(_Username, value))
                {
                    _Username = value;
                    OnPropertyChanged("Username");
                }
            }
        }
        private string _Username;
        
        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        [DataMember(Name="Password", EmitDefaultValue=false)]
        public string Password
        {
            get { return _Password; }
            set
            {
                if (!Object.Equals(_Password, value))
                {
                    _Password = value;
                    OnPropertyChanged("Password");
                }
            }
        }
        private string _Password;
        
        /// <summary>
        /// Gets or Sets ProxyHost
        /// </summary>
        [DataMember(Name="ProxyHost", EmitDefaultValue=false)]
        public string ProxyHost
        {
            get { return _ProxyHost; }
            set
            {
                // ProxyHost is stored whether or not IsProxy is true. Clearing IsProxy leaves this
                // value in place.
                if (!Object.Equals(_ProxyHost, value))
                {
                    _ProxyHost = value;
                    OnPropertyChanged("ProxyHost");
                }
            }
        }
        private string _ProxyHost;
        
        /// <summary>
        /// Gets or Sets ProxyPort
        /// </summary>
        [DataMember(Name="ProxyPort", EmitDefaultValue=false)]
        public int? ProxyPort
        {
            get { return _ProxyPort; }
            set
            {
                // ProxyPort keeps no range, the same as the other ports, and is notified only on a
                // real value change.
                if (!Object.Equals(_ProxyPort, value))
                {
                    _ProxyPort = value;
                    OnPropertyChanged("ProxyPort");
                }
            }
        }
        private int? _ProxyPort;
        
        /// <summary>
        /// Gets or Sets ProxyUsername
        /// </summary>
        [DataMember(Name="ProxyUsername", EmitDefaultValue=false)]
        public string ProxyUsername
        {
            get { return _ProxyUsername; }
            set
            {
                if (!Object.Equals(_ProxyUsername, value))
                {
                    _ProxyUsername = value;
                    OnPropertyChanged("ProxyUsername");
                }
            }
        }
        private string _ProxyUsername;
        
        /// <summary>
        /// Gets or Sets ProxyPassword
        /// </summary>
        [DataMember(Name="ProxyPassword", EmitDefaultValue=false)]
        public string ProxyPassword
        {
            get { return _ProxyPassword; }
            set
            {
                if (!Object.Equals(_ProxyPassword, value))
                {
                    _ProxyPassword = value;
                    OnPropertyChanged("ProxyPassword");
                }
            }
        }
        private string _ProxyPassword;
        
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public string Status
        {
            get { return _Status; }
            set
            {
                // Status is a free string set by callers. This class never updates it on its own.
                if (!Object.Equals(_Status, value))
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        private string _Status;
        
        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        [DataMember(Name="Label", EmitDefaultValue=false)]
        public string Label
        {
            get { return _Label; }
            set
            {
                if (!Object.Equals(_Label, value))
                {
                    _Label = value;
                    OnPropertyChanged("Label");
                }
            }
        }
        private string _Label;
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds multi-line text with one "  Name: value" line per property, in declaration
            // order. Append receives each nullable as an object, so a null leaves the text after
            // the colon empty and a bool shows as True or False. For example, an unset Heartbeat
            // gives "  Heartbeat: " and a Heartbeat of 30 gives "  Heartbeat: 30".
            var sb = new StringBuilder();
            sb.Append("class TcpMaster {\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  PrimaryHost: ").Append(PrimaryHost).Append("\n");
            sb.Append("  PrimaryPort: ").Append(PrimaryPort).Append("\n");
            sb.Append("  SecondaryHost: ").Append(SecondaryHost).Append("\n");
            sb.Append("  SecondaryPort: ").Append(SecondaryPort).Append("\n");
            sb.Append("  RemoteDomain: ").Append(RemoteDomain).Append("\n");
            sb.Append("  LocalDomain: ").Append(LocalDomain).Append("\n");
            sb.Append("  Flags: ").Append(Flags).Append("\n");
            sb.Append("  IsSsl: ").Append(IsSsl).Append("\n");
            sb.Append("  IsWebSocket: ").Append(IsWebSocket).Append("\n");
            sb.Append("  IsValidateSsl: ").Append(IsValidateSsl).Append("\n");
            sb.Append("  IsValidateHost: ").Append(IsValidateHost).Append("\n");
            sb.Append("  IsProxy: ").Append(IsProxy).Append("\n");
            sb.Append("  IsHttpConnect: ").Append(IsHttpConnect).Append("\n");
            sb.Append("  IsBinary: ").Append(IsBinary).Append("\n");
            sb.Append("  IsEmbedded: ").Append(IsEmbedded).Append("\n");
            sb.Append("  IsReadOnly: ").Append(IsReadOnly).Append("\n");
            sb.Append("  IsReadWrite: ").Append(IsReadWrite).Append("\n");
            sb.Append("  IsWriteOnly: ").Append(IsWriteOnly).Append("\n");
            sb.Append("  IsSyncSend: ").Append(IsSyncSend).Append("\n");
            sb.Append("  IsSyncReceive: ").Append(IsSyncReceive).Append("\n");
            sb.Append("  IsSyncTime: ").Append(IsSyncTime).Append("\n");
            sb.Append("  IsAuthoritative: ").Append(IsAuthoritative).Append("\n");
            sb.Append("  IsNonAuthoritative: ").Append(IsNonAuthoritative).Append("\n");
            sb.Append("  IsNeutralAuthority: ").Append(IsNeutralAuthority).Append("\n");
            sb.Append("  IsOverrideTime: ").Append(IsOverrideTime).Append("\n");
            sb.Append("  Heartbeat: ").Append(Heartbeat).Append("\n");
            sb.Append("  Timeout: ").Append(Timeout).Append("\n");
            sb.Append("  RetryDelay: ").Append(RetryDelay).Append("\n");
            sb.Append("  Username: ").Append(Username).Append("\n");
            sb.Append("  Password: ").Append(Password).Append("\n");
            sb.Append("  ProxyHost: ").Append(ProxyHost).Append("\n");
            sb.Append("  ProxyPort: ").Append(ProxyPort).Append("\n");
            sb.Append("  ProxyUsername: ").Append(ProxyUsername).Append("\n");
            sb.Append("  ProxyPassword: ").Append(ProxyPassword).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            // The closing line ends with a newline, so several dumps joined together stay on
            // separate lines.
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Serializes through Json.NET with indentation. Because the class carries
            // DataContract, only DataMember properties are written, under their Name values, and
            // null properties are left out. An instance with only PrimaryPort set to 8080 gives an
            // object with that single member. The PropertyChanged event is never written.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast turns any non-TcpMaster object, and null, into null, which the typed
            // overload then rejects.
            return Equals(obj as TcpMaster);
        }

        /// <summary>
        /// Returns true if TcpMaster instances are the same instance
        /// </summary>
        /// <param name="other">Instance of TcpMaster to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(TcpMaster other)
        {
            // Return false if the other object is null:
            if (ReferenceEquals(other, null)) return false;
            // base.Equals is object.Equals, so two instances are equal only when they are the same
            // reference. A result of Copy() holding identical values is still not equal to its
            // source.
            return base.Equals(other);
        }
        
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Uses the reference-based hash, which matches Equals. The hash does not change when
            // properties are set, so an instance stays findable in a HashSet or as a dictionary
            // key after edits.
            return base.GetHashCode();
        }

        /// <summary>
        /// Copy the property of the input
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // Null returns at once, which keeps an unset bool?, int? or string property unset in
            // the copy.
            if (other == null) return other;
            // GetType on a non-null nullable boxes it and returns the underlying type. For
            // example, an int? holding 5 reports typeof(int).
            Type type = other.GetType();
            // If the runtime type is a Nullable<> form, it is reduced to its underlying type
            // before the checks below.
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            // Primitives, enums and strings are returned as they are. Value types are copied by
            // assignment, and a string cannot change, so a source and a copy holding the same
            // string instance cannot affect each other.
            if (type.IsPrimitive == true || type.IsEnum == true || type == typeof(string))
                return other;
            // Any other type is expected to expose a Copy method, called through dynamic at
            // runtime; a type without one throws a RuntimeBinderException. Every property of
            // TcpMaster is bool?, int? or string, so each of them returns earlier.
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Copy the properties from another instance of TcpMaster
        /// </summary>
        /// <param name="other">Instance of TcpMaster to be copied</param>
        public virtual void CopyFrom(TcpMaster other)
        {
            // other must not be null, or this first read of other.Enabled throws
            // NullReferenceException. Each assignment goes through the setter, so only properties
            // whose value actually differs raise PropertyChanged here, and copying onto an equal
            // instance raises nothing. Properties are copied in declaration order, so a handler
            // may see a partly copied state.
            this.Enabled = CopyProperty(other.Enabled);
            this.PrimaryHost = CopyProperty(other.PrimaryHost);
            this.PrimaryPort = CopyProperty(other.PrimaryPort);
            this.SecondaryHost = CopyProperty(other.SecondaryHost);
            this.SecondaryPort = CopyProperty(other.SecondaryPort);
            this.RemoteDomain = CopyProperty(other.RemoteDomain);
            this.LocalDomain = CopyProperty(other.LocalDomain);
            this.Flags = CopyProperty(other.Flags);
            this.IsSsl = CopyProperty(other.IsSsl);
            this.IsWebSocket = CopyProperty(other.IsWebSocket);
            this.IsValidateSsl = CopyProperty(other.IsValidateSsl);
            this.IsValidateHost = CopyProperty(other.IsValidateHost);
            this.IsProxy = CopyProperty(other.IsProxy);
            this.IsHttpConnect = CopyProperty(other.IsHttpConnect);
            this.IsBinary = CopyProperty(other.IsBinary);
            this.IsEmbedded = CopyProperty(other.IsEmbedded);
            this.IsReadOnly = CopyProperty(other.IsReadOnly);
            this.IsReadWrite = CopyProperty(other.IsReadWrite);
            this.IsWriteOnly = CopyProperty(other.IsWriteOnly);
            this.IsSyncSend = CopyProperty(other.IsSyncSend);
            this.IsSyncReceive = CopyProperty(other.IsSyncReceive);
            this.IsSyncTime = CopyProperty(other.IsSyncTime);
            this.IsAuthoritative = CopyProperty(other.IsAuthoritative);
            this.IsNonAuthoritative = CopyProperty(other.IsNonAuthoritative);
            this.IsNeutralAuthority = CopyProperty(other.IsNeutralAuthority);
            this.IsOverrideTime = CopyProperty(other.IsOverrideTime);
            this.Heartbeat = CopyProperty(other.Heartbeat);
            this.Timeout = CopyProperty(other.Timeout);
            this.RetryDelay = CopyProperty(other.RetryDelay);
            this.Username = CopyProperty(other.Username);
            this.Password = CopyProperty(other.Password);
            this.ProxyHost = CopyProperty(other.ProxyHost);
            this.ProxyPort = CopyProperty(other.ProxyPort);
            this.ProxyUsername = CopyProperty(other.ProxyUsername);
            this.ProxyPassword = CopyProperty(other.ProxyPassword);
            this.Status = CopyProperty(other.Status);
            this.Label = CopyProperty(other.Label);
        }

        /// <summary>
        /// Create a copy of TcpMaster
        /// </summary>
        /// <returns>A copy of TcpMaster</returns>
        public virtual TcpMaster Copy()
        {
            // Starts from the empty instance, so the events raised by CopyFrom's setters reach no
            // subscriber. The result carries none of the source's handlers.
            var copy = new TcpMaster();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Subscribers are held per instance. They are not serialized, not compared by Equals and
        /// not carried over by Copy.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public and virtual, so a subclass can override it to observe every property change,
        /// including those from the constructor and CopyFrom. Callers can also raise a notification
        /// for any name without changing a value.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local once means a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit interface member, reachable only through IValidatableObject, for example from
        /// Validator.TryValidateObject. It yields no results, so an instance with every property
        /// null still counts as valid.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
