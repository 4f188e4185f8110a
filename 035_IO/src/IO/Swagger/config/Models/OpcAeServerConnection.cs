using System;
using System.Linq;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC AE Connection on client side. Used to configure the combination of an OPC Server and a remote host computer.
    /// </summary>
    public sealed class OpcAeServerConnection : IEquatable<OpcAeServerConnection>{
        
        /// <summary>
        /// Every value property is nullable, so null means the field was not supplied; no default
        /// is applied anywhere in this class or its builder.
        /// </summary>
        public bool? Enabled { get; set; }
public string Label { get; set; }
///client instance status information
public string Status { get; set; }
///Host computer or IP Address of the OPC AE Server.  Leave empty to use localhost
public string Host { get; set; }
public string Protocol { get; set; }
public string ServerId { get; set; }
public string Domain { get; set; }
public string DetailDomain { get; set; }
/// <summary>
/// Unit is not fixed by this class; no range check exists, so zero or negative values pass through
/// Build unchanged.
/// </summary>
public int? ConnectWait { get; set; }
public int? RetryTime { get; set; }
public bool? IsReadOnly { get; set; }
public bool? AcceptIncompleteAck { get; set; }
public bool? AcceptOutOfOrderEvents { get; set; }
public bool? NoInitialConditionLoad { get; set; }
public bool? WriteDetailPoints { get; set; }
public bool? UseDetailDomain { get; set; }
/// <summary>
/// The filter object is shared by reference, not copied, so edits through one connection show in
/// any copy made with With.
/// </summary>
public OpcAeFilterSpec Filters { get; set; }
/// <summary>
/// Arguably obtained from the rest of the configuration, but currently able to be set independent.  When the discriminator is provided on a particular event/source, it overrides this setting.  Can be used to force the source discriminator to be omitted in all events.
/// </summary>
public bool? SourceNoArea { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcAeServerConnection() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        /// <param Name="SourceNoArea">Arguably obtained from the rest of the configuration, but currently able to be set independent.  When the discriminator is provided on a particular event/source, it overrides this setting.  Can be used to force the source discriminator to be omitted in all events.</param>
        OpcAeServerConnection(bool? Enabled, string Label, string Status, string Host, string Protocol, string ServerId, string Domain, string DetailDomain, int? ConnectWait, int? RetryTime, bool? IsReadOnly, bool? AcceptIncompleteAck, bool? AcceptOutOfOrderEvents, bool? NoInitialConditionLoad, bool? WriteDetailPoints, bool? UseDetailDomain, OpcAeFilterSpec Filters, bool? SourceNoArea   ) { 
            // Each argument is assigned as given, with no null checks or trimming, so a builder
            // with nothing set yields an object with every property null.
            this.Enabled = Enabled;
this.Label = Label;
this.Status = Status;
this.Host = Host;
this.Protocol = Protocol;
this.ServerId = ServerId;
this.Domain = Domain;
this.DetailDomain = DetailDomain;
this.ConnectWait = ConnectWait;
this.RetryTime = RetryTime;
this.IsReadOnly = IsReadOnly;
this.AcceptIncompleteAck = AcceptIncompleteAck;
this.AcceptOutOfOrderEvents = AcceptOutOfOrderEvents;
this.NoInitialConditionLoad = NoInitialConditionLoad;
this.WriteDetailPoints = WriteDetailPoints;
this.UseDetailDomain = UseDetailDomain;
this.Filters = Filters;
this.SourceNoArea = SourceNoArea;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcAeServerConnectionBuilder Builder() { 
            // A fresh builder starts with every field null because SetupDefaults assigns nothing.
            return new OpcAeServerConnectionBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcAeServerConnectionBuilder With() {
            // Every property must be listed here and in the builder; a property added to the class
            // but left out of this chain is silently lost when copying.
            return Builder().Enabled(Enabled).Label(Label).Status(Status).Host(Host).Protocol(Protocol).ServerId(ServerId).Domain(Domain).DetailDomain(DetailDomain).ConnectWait(ConnectWait).RetryTime(RetryTime).IsReadOnly(IsReadOnly).AcceptIncompleteAck(AcceptIncompleteAck).AcceptOutOfOrderEvents(AcceptOutOfOrderEvents).NoInitialConditionLoad(NoInitialConditionLoad).WriteDetailPoints(WriteDetailPoints).UseDetailDomain(UseDetailDomain).Filters(Filters).SourceNoArea(SourceNoArea);
        }
        /// <summary>
        /// Setters may be called in any order and any number of times; the last value set wins.
        /// </summary>
        public sealed class OpcAeServerConnectionBuilder { 
            private   bool? _Enabled; 
            private   string _Label; 
            private   string _Status; 
            private   string _Host; 
            private   string _Protocol; 
            private   string _ServerId; 
            private   string _Domain; 
            private   string _DetailDomain; 
            private   int? _ConnectWait; 
            private   int? _RetryTime; 
            private   bool? _IsReadOnly; 
            private   bool? _AcceptIncompleteAck; 
            private   bool? _AcceptOutOfOrderEvents; 
            private   bool? _NoInitialConditionLoad; 
            private   bool? _WriteDetailPoints; 
            private   bool? _UseDetailDomain; 
            private   OpcAeFilterSpec _Filters; 
            private   bool? _SourceNoArea;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcAeServerConnectionBuilder() {
                // Any defaults added to SetupDefaults apply only to Builder(), and With()
                // overwrites them with the source object's values, including nulls.
                SetupDefaults();
            }
            
            /// <summary>
            /// Defines default values for the attributes.
            /// </summary>
            private void SetupDefaults() { 
            }

            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder Enabled(bool? value) {
                    this._Enabled = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder Label(string value) {
                    this._Label = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder Status(string value) {
                    this._Status = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder Host(string value) {
                    this._Host = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder Protocol(string value) {
                    this._Protocol = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder ServerId(string value) {
                    this._ServerId = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder Domain(string value) {
                    this._Domain = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder DetailDomain(string value) {
                    this._DetailDomain = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder ConnectWait(int? value) {
                    this._ConnectWait = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder RetryTime(int? value) {
                    this._RetryTime = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder IsReadOnly(bool? value) {
                    this._IsReadOnly = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder AcceptIncompleteAck(bool? value) {
                    this._AcceptIncompleteAck = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder AcceptOutOfOrderEvents(bool? value) {
                    this._AcceptOutOfOrderEvents = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder NoInitialConditionLoad(bool? value) {
                    this._NoInitialConditionLoad = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder WriteDetailPoints(bool? value) {
                    this._WriteDetailPoints = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder UseDetailDomain(bool? value) {
                    this._UseDetailDomain = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder Filters(OpcAeFilterSpec value) {
                    this._Filters = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcAeServerConnectionBuilder SourceNoArea(bool? value) {
                    this._SourceNoArea = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcAeServerConnection object.
            /// </summary>
            public OpcAeServerConnection Build() {
                // Validate has an empty body, so Build accepts any combination of values,
                // including all nulls.
                Validate();
                
                // The argument order must match the private constructor's parameter order; several
                // neighbours share a type, so a swap still compiles.
                return new OpcAeServerConnection( _Enabled, _Label, _Status, _Host, _Protocol, _ServerId, _Domain, _DetailDomain, _ConnectWait, _RetryTime, _IsReadOnly, _AcceptIncompleteAck, _AcceptOutOfOrderEvents, _NoInitialConditionLoad, _WriteDetailPoints, _UseDetailDomain, _Filters, _SourceNoArea );
            }

            private void Validate() {
            }
        }

        
        #endregion
        #region "Builtins
        
        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        public override string ToString() { 
            // The false argument is passed to Sharpility's PropertiesToString as given; the output
            // reflects current property values.
            return ObjectExtensions.PropertiesToString((object)this, false);
        }
        
        /// <summary>
        /// Returns whether two OpcAeServerConnection objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Equality is by reference, so two connections with identical field values are not
            // equal and can both sit in a HashSet.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcAeServerConnection objects are equals.
        /// </summary>
        public bool Equals(OpcAeServerConnection other) {
            // Routes through the object overload, so typed and untyped comparisons always agree.
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash matches reference equality, so it stays stable when properties change after
            // insertion into a dictionary.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcAeServerConnection objects are equals.
        /// </summary>
        public static bool operator ==(OpcAeServerConnection left, OpcAeServerConnection right) {
            // object.Equals handles null on either side, so comparing two null references gives
            // true without throwing.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcAeServerConnection objects are not equal.
        /// </summary>
        public static bool operator !=(OpcAeServerConnection left, OpcAeServerConnection right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
