using System;
using System.Collections.Generic;
using Sharpility.Base;
using Sharpility.Extensions;
using Sharpility.Util;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// TCP link options. Each bool? and int? may be null, which is distinct from false or 0.
    /// Comparison is by reference.
    /// </summary>
    public sealed class TcpConfiguration : IEquatable<TcpConfiguration>
    { 
        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// Gets or Sets AutoStart
        /// </summary>
        public bool? AutoStart { get; set; }

        /// <summary>
        /// Gets or Sets EnablePlain
        /// </summary>
        public bool? EnablePlain { get; set; }

        /// <summary>
        /// Gets or Sets EnableSsl
        /// </summary>
        public bool? EnableSsl { get; set; }

        /// <summary>
        /// Gets or Sets EnableSlave
        /// </summary>
        public bool? EnableSlave { get; set; }

        /// <summary>
        /// Gets or Sets StaleFlags
        /// </summary>
        public int? StaleFlags { get; set; }

        /// <summary>
        /// Gets or Sets IsSendSuperseded
        /// </summary>
        public bool? IsSendSuperseded { get; set; }

        /// <summary>
        /// Gets or Sets IsSendBoolean
        /// </summary>
        public bool? IsSendBoolean { get; set; }

        /// <summary>
        /// Gets or Sets IsSendInteger
        /// </summary>
        public bool? IsSendInteger { get; set; }

        /// <summary>
        /// Gets or Sets IsSendFloat
        /// </summary>
        public bool? IsSendFloat { get; set; }

        /// <summary>
        /// Gets or Sets IsSendString
        /// </summary>
        public bool? IsSendString { get; set; }

        /// <summary>
        /// Gets or Sets PlainPort
        /// </summary>
        public int? PlainPort { get; set; }

        /// <summary>
        /// Gets or Sets SslPort
        /// </summary>
        public int? SslPort { get; set; }

        /// <summary>
        /// Gets or Sets SslCertificate
        /// </summary>
        public string SslCertificate { get; set; }

        /// <summary>
        /// Gets or Sets MasterConnections
        /// </summary>
        public List<TcpMaster> MasterConnections { get; set; }
      
        /// <summary>
        /// Kept public and parameterless for serializers and model binders; new code should use the
        /// builder.
        /// </summary>
        [Obsolete]
        public TcpConfiguration() { }

        /// <summary>
        /// Parameter order must match the call in Build; many neighbouring parameters share the
        /// type bool?, so a swap would still compile.
        /// </summary>
        private TcpConfiguration(bool? Enabled, bool? AutoStart, bool? EnablePlain, bool? EnableSsl, bool? EnableSlave, int? StaleFlags, bool? IsSendSuperseded, bool? IsSendBoolean, bool? IsSendInteger, bool? IsSendFloat, bool? IsSendString, int? PlainPort, int? SslPort, string SslCertificate, List<TcpMaster> MasterConnections)
        {
            this.Enabled = Enabled;
            this.AutoStart = AutoStart;
            this.EnablePlain = EnablePlain;
            this.EnableSsl = EnableSsl;
            this.EnableSlave = EnableSlave;
            this.StaleFlags = StaleFlags;
            this.IsSendSuperseded = IsSendSuperseded;
            this.IsSendBoolean = IsSendBoolean;
            this.IsSendInteger = IsSendInteger;
            this.IsSendFloat = IsSendFloat;
            this.IsSendString = IsSendString;
            this.PlainPort = PlainPort;
            this.SslPort = SslPort;
            this.SslCertificate = SslCertificate;
            // The MasterConnections list is stored by reference, not copied.
            this.MasterConnections = MasterConnections;
        }

        public static TcpConfigurationBuilder Builder()
        {
            return new TcpConfigurationBuilder();
        }

        public TcpConfigurationBuilder With()
        {
            // Copies every field including the MasterConnections list reference, so the copy
            // shares that list.
            return Builder()
                .Enabled(Enabled)
                .AutoStart(AutoStart)
                .EnablePlain(EnablePlain)
                .EnableSsl(EnableSsl)
                .EnableSlave(EnableSlave)
                .StaleFlags(StaleFlags)
                .IsSendSuperseded(IsSendSuperseded)
                .IsSendBoolean(IsSendBoolean)
                .IsSendInteger(IsSendInteger)
                .IsSendFloat(IsSendFloat)
                .IsSendString(IsSendString)
                .PlainPort(PlainPort)
                .SslPort(SslPort)
                .SslCertificate(SslCertificate)
                .MasterConnections(MasterConnections);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Reflects over all public properties, SslCertificate included.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Reference equality: two configurations with equal settings still compare unequal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if TcpConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of TcpConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(TcpConfiguration other)
        {
            // Casting to object avoids calling this overload recursively.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns true if TcpConfiguration instances are equal
        /// </summary>
        /// <param name="left">Instance of TcpConfiguration to be compared</param>
        /// <param name="right">Instance of TcpConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator ==(TcpConfiguration left, TcpConfiguration right)
        {
            // The static object.Equals handles null operands.
            return Equals(left, right);
        }

        /// <summary>
        /// Returns true if TcpConfiguration instances are not equal
        /// </summary>
        /// <param name="left">Instance of TcpConfiguration to be compared</param>
        /// <param name="right">Instance of TcpConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator !=(TcpConfiguration left, TcpConfiguration right)
        {
            return !Equals(left, right);
        }

        public sealed class TcpConfigurationBuilder
        {
            private bool? _Enabled;
            private bool? _AutoStart;
            private bool? _EnablePlain;
            private bool? _EnableSsl;
            private bool? _EnableSlave;
            private int? _StaleFlags;
            private bool? _IsSendSuperseded;
            private bool? _IsSendBoolean;
            private bool? _IsSendInteger;
            private bool? _IsSendFloat;
            private bool? _IsSendString;
            private int? _PlainPort;
            private int? _SslPort;
            private string _SslCertificate;
            private List<TcpMaster> _MasterConnections;

            internal TcpConfigurationBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public TcpConfigurationBuilder Enabled(bool? value)
            {
                _Enabled = value;
                return this;
            }

            public TcpConfigurationBuilder AutoStart(bool? value)
            {
                _AutoStart = value;
                return this;
            }

            public TcpConfigurationBuilder EnablePlain(bool? value)
            {
                _EnablePlain = value;
                return this;
            }

            public TcpConfigurationBuilder EnableSsl(bool? value)
            {
                _EnableSsl = value;
                return this;
            }

            public TcpConfigurationBuilder EnableSlave(bool? value)
            {
                _EnableSlave = value;
                return this;
            }

            public TcpConfigurationBuilder StaleFlags(int? value)
            {
                _StaleFlags = value;
                return this;
            }

            public TcpConfigurationBuilder IsSendSuperseded(bool? value)
            {
                _IsSendSuperseded = value;
                return this;
            }

            public TcpConfigurationBuilder IsSendBoolean(bool? value)
            {
                _IsSendBoolean = value;
                return this;
            }

            public TcpConfigurationBuilder IsSendInteger(bool? value)
            {
                _IsSendInteger = value;
                return this;
            }

            public TcpConfigurationBuilder IsSendFloat(bool? value)
            {
                _IsSendFloat = value;
                return this;
            }

            public TcpConfigurationBuilder IsSendString(bool? value)
            {
                _IsSendString = value;
                return this;
            }

            public TcpConfigurationBuilder PlainPort(int? value)
            {
                _PlainPort = value;
                return this;
            }

            public TcpConfigurationBuilder SslPort(int? value)
            {
                _SslPort = value;
                return this;
            }

            public TcpConfigurationBuilder SslCertificate(string value)
            {
                _SslCertificate = value;
                return this;
            }

            public TcpConfigurationBuilder MasterConnections(List<TcpMaster> value)
            {
                _MasterConnections = value;
                return this;
            }
            
            public TcpConfiguration Build()
            {
                Validate();
                // Argument order must follow the constructor's parameter list exactly; no range
                // check is made on PlainPort or SslPort.
                return new TcpConfiguration(_Enabled, _AutoStart, _EnablePlain, _EnableSsl, _EnableSlave, _StaleFlags, _IsSendSuperseded, _IsSendBoolean, _IsSendInteger, _IsSendFloat, _IsSendString, _PlainPort, _SslPort, _SslCertificate, _MasterConnections);
            }

            /// <summary>
            /// Empty, so ports, flags and the certificate are accepted in any combination, null
            /// included.
            /// </summary>
            private void Validate()
            {
            }
        }
    }
}
