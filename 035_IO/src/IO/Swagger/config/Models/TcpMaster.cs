/*
 * Holds a set of connection settings (hosts, ports, domains, flags, timing values, credentials,
 * proxy settings, status and label) as mutable nullable properties, and provides a fluent builder
 * to create or copy them. Builder() starts an empty TcpMasterBuilder, each setter stores one value
 * and returns the same builder, and Build() passes every stored value to the private constructor.
 * With() goes the other way: it loads all of an existing instance's current values into a new
 * builder, so a caller can change a few and build a separate object. Equality and hashing compare
 * references, not property values.
 */
using System;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{
	public sealed class TcpMaster : IEquatable<TcpMaster>
	{
		/// <summary>
		/// Every property is nullable, so null means no value was supplied. A value never set on
		/// the builder arrives here as null, because the builder's fields start at their defaults
		/// and nothing else assigns them.
		/// </summary>
		public Nullable<bool> Enabled { get; set; }
		public String PrimaryHost { get; set; }
		public Nullable<int> PrimaryPort { get; set; }
		public String SecondaryHost { get; set; }
		public Nullable<int> SecondaryPort { get; set; }
		public String RemoteDomain { get; set; }
		public String LocalDomain { get; set; }
		public Nullable<int> Flags { get; set; }
		public Nullable<bool> IsSsl { get; set; }
		public Nullable<bool> IsWebSocket { get; set; }
		public Nullable<bool> IsValidateSsl { get; set; }
		public Nullable<bool> IsValidateHost { get; set; }
		public Nullable<bool> IsProxy { get; set; }
		public Nullable<bool> IsHttpConnect { get; set; }
		public Nullable<bool> IsBinary { get; set; }
		public Nullable<bool> IsEmbedded { get; set; }
		public Nullable<bool> IsReadOnly { get; set; }
		public Nullable<bool> IsReadWrite { get; set; }
		public Nullable<bool> IsWriteOnly { get; set; }
		public Nullable<bool> IsSyncSend { get; set; }
		public Nullable<bool> IsSyncReceive { get; set; }
		public Nullable<bool> IsSyncTime { get; set; }
		public Nullable<bool> IsAuthoritative { get; set; }
		public Nullable<bool> IsNonAuthoritative { get; set; }
		public Nullable<bool> IsNeutralAuthority { get; set; }
		public Nullable<bool> IsOverrideTime { get; set; }
		public Nullable<int> Heartbeat { get; set; }
		public Nullable<int> Timeout { get; set; }
		public Nullable<int> RetryDelay { get; set; }
		public String Username { get; set; }
		public String Password { get; set; }
		// Proxy Configuration
		public String ProxyHost { get; set; }
		public Nullable<int> ProxyPort { get; set; }
		public String ProxyUsername { get; set; }
		public String ProxyPassword { get; set; }
		public String Status { get; set; }
		// Label
		public String Label { get; set; }
		/// <summary>
		/// Initializes a new instance of the <see cref="TcpMaster" /> class.
		/// </summary>
		[Obsolete]
		public TcpMaster() { }

		// Used by Builder
		private TcpMaster(Nullable<bool> Enabled, String PrimaryHost, Nullable<int> PrimaryPort, String SecondaryHost, Nullable<int> SecondaryPort, String RemoteDomain, String LocalDomain, Nullable<int> Flags, Nullable<bool> IsSsl, Nullable<bool> IsWebSocket, Nullable<bool> IsValidateSsl, Nullable<bool> IsValidateHost, Nullable<bool> IsProxy, Nullable<bool> IsHttpConnect, Nullable<bool> IsBinary, Nullable<bool> IsEmbedded, Nullable<bool> IsReadOnly, Nullable<bool> IsReadWrite, Nullable<bool> IsWriteOnly, Nullable<bool> IsSyncSend, Nullable<bool> IsSyncReceive, Nullable<bool> IsSyncTime, Nullable<bool> IsAuthoritative, Nullable<bool> IsNonAuthoritative, Nullable<bool> IsNeutralAuthority, Nullable<bool> IsOverrideTime, Nullable<int> Heartbeat, Nullable<int> Timeout, Nullable<int> RetryDelay, String Username, String Password, String ProxyHost, Nullable<int> ProxyPort, String ProxyUsername, String ProxyPassword, String Status, String Label)
		{
			// The parameter names match the property names, so the this. prefix is what makes each
			// line assign the property. Without it, the parameter would be assigned to itself and
			// the property would stay null.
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
		/// Creates builder to build <see cref="TcpMaster" />.
		/// </summary>
		/// <returns>Created builder.</returns>
		public static TcpMasterBuilder Builder() {
			// Each call returns a fresh builder whose fields are all null, because SetupDefaults
			// assigns nothing.
			return new TcpMasterBuilder();
		}

		/// <summary>
		/// Copies all 37 current property values into a new builder without changing this instance.
		/// The values are strings or nullable value types, so building from the returned builder
		/// and then changing its settings leaves this object untouched.
		/// </summary>
		public TcpMasterBuilder With() {
			// A property added to the class also has to be added to this chain. Otherwise With()
			// silently drops it, and the copy built from the builder holds null there.
			return Builder().Enabled(Enabled).PrimaryHost(PrimaryHost).PrimaryPort(PrimaryPort).SecondaryHost(SecondaryHost).SecondaryPort(SecondaryPort).RemoteDomain(RemoteDomain).LocalDomain(LocalDomain).Flags(Flags).IsSsl(IsSsl).IsWebSocket(IsWebSocket).IsValidateSsl(IsValidateSsl).IsValidateHost(IsValidateHost).IsProxy(IsProxy).IsHttpConnect(IsHttpConnect).IsBinary(IsBinary).IsEmbedded(IsEmbedded).IsReadOnly(IsReadOnly).IsReadWrite(IsReadWrite).IsWriteOnly(IsWriteOnly).IsSyncSend(IsSyncSend).IsSyncReceive(IsSyncReceive).IsSyncTime(IsSyncTime).IsAuthoritative(IsAuthoritative).IsNonAuthoritative(IsNonAuthoritative).IsNeutralAuthority(IsNeutralAuthority).IsOverrideTime(IsOverrideTime).Heartbeat(Heartbeat).Timeout(Timeout).RetryDelay(RetryDelay).Username(Username).Password(Password).ProxyHost(ProxyHost).ProxyPort(ProxyPort).ProxyUsername(ProxyUsername).ProxyPassword(ProxyPassword).Status(Status).Label(Label);
		}

		/// <summary>
		/// Builds instances of type TcpMaster.
		/// </summary>
		public sealed class TcpMasterBuilder
		{
			/// <summary>
			/// The builder's state mirrors the model's properties one to one. Every field stays
			/// null until its setter is called.
			/// </summary>
			private Nullable<bool> _Enabled;
			private String _PrimaryHost;
			private Nullable<int> _PrimaryPort;
			private String _SecondaryHost;
			private Nullable<int> _SecondaryPort;
			private String _RemoteDomain;
			private String _LocalDomain;
			private Nullable<int> _Flags;
			private Nullable<bool> _IsSsl;
			private Nullable<bool> _IsWebSocket;
			private Nullable<bool> _IsValidateSsl;
			private Nullable<bool> _IsValidateHost;
			private Nullable<bool> _IsProxy;
			private Nullable<bool> _IsHttpConnect;
			private Nullable<bool> _IsBinary;
			private Nullable<bool> _IsEmbedded;
			private Nullable<bool> _IsReadOnly;
			private Nullable<bool> _IsReadWrite;
			private Nullable<bool> _IsWriteOnly;
			private Nullable<bool> _IsSyncSend;
			private Nullable<bool> _IsSyncReceive;
			private Nullable<bool> _IsSyncTime;
			private Nullable<bool> _IsAuthoritative;
			private Nullable<bool> _IsNonAuthoritative;
			private Nullable<bool> _IsNeutralAuthority;
			private Nullable<bool> _IsOverrideTime;
			private Nullable<int> _Heartbeat;
			private Nullable<int> _Timeout;
			private Nullable<int> _RetryDelay;
			private String _Username;
			private String _Password;
			private String _ProxyHost;
			private Nullable<int> _ProxyPort;
			private String _ProxyUsername;
			private String _ProxyPassword;
			private String _Status;
			private String _Label;
			/// <summary>
			/// Initializes a new instance of the <see cref="TcpMasterBuilder" /> class.
			/// </summary>
			internal TcpMasterBuilder() {
				// SetupDefaults has an empty body, so no field gets a default value here.
				SetupDefaults();
			}
			/// <summary>
			/// Setups the defaults.
			/// </summary>
			private void SetupDefaults()
			{
			}
			/// <summary>
			/// Each setter stores the value as given, including null, which clears an earlier
			/// value. If a setter is called twice, only the last value is kept. Returning this is
			/// what allows calls to be chained.
			/// </summary>
			public TcpMasterBuilder Enabled(Nullable<bool> value) {
				_Enabled = value;
				return this;
			}
			public TcpMasterBuilder PrimaryHost(String value) {
				_PrimaryHost = value;
				return this;
			}
			public TcpMasterBuilder PrimaryPort(Nullable<int> value) {
				_PrimaryPort = value;
				return this;
			}
			public TcpMasterBuilder SecondaryHost(String value) {
				_SecondaryHost = value;
				return this;
			}
			public TcpMasterBuilder SecondaryPort(Nullable<int> value) {
				_SecondaryPort = value;
				return this;
			}
			public TcpMasterBuilder RemoteDomain(String value) {
				_RemoteDomain = value;
				return this;
			}
			public TcpMasterBuilder LocalDomain(String value) {
				_LocalDomain = value;
				return this;
			}
			public TcpMasterBuilder Flags(Nullable<int> value) {
				_Flags = value;
				return this;
			}
			public TcpMasterBuilder IsSsl(Nullable<bool> value) {
				_IsSsl = value;
				return this;
			}
			public TcpMasterBuilder IsWebSocket(Nullable<bool> value) {
				_IsWebSocket = value;
				return this;
			}
			public TcpMasterBuilder IsValidateSsl(Nullable<bool> value) {
				_IsValidateSsl = value;
				return this;
			}
			public TcpMasterBuilder IsValidateHost(Nullable<bool> value) {
				_IsValidateHost = value;
				return this;
			}
			public TcpMasterBuilder IsProxy(Nullable<bool> value) {
				_IsProxy = value;
				return this;
			}
			public TcpMasterBuilder IsHttpConnect(Nullable<bool> value) {
				_IsHttpConnect = value;
				return this;
			}
			public TcpMasterBuilder IsBinary(Nullable<bool> value) {
				_IsBinary = value;
				return this;
			}
			public TcpMasterBuilder IsEmbedded(Nullable<bool> value) {
				_IsEmbedded = value;
				return this;
			}
			public TcpMasterBuilder IsReadOnly(Nullable<bool> value) {
				_IsReadOnly = value;
				return this;
			}
			public TcpMasterBuilder IsReadWrite(Nullable<bool> value) {
				_IsReadWrite = value;
				return this;
			}
			public TcpMasterBuilder IsWriteOnly(Nullable<bool> value) {
				_IsWriteOnly = value;
				return this;
			}
			public TcpMasterBuilder IsSyncSend(Nullable<bool> value) {
				_IsSyncSend = value;
				return this;
			}
			public TcpMasterBuilder IsSyncReceive(Nullable<bool> value) {
				_IsSyncReceive = value;
				return this;
			}
			public TcpMasterBuilder IsSyncTime(Nullable<bool> value) {
				_IsSyncTime = value;
				return this;
			}
			public TcpMasterBuilder IsAuthoritative(Nullable<bool> value) {
				_IsAuthoritative = value;
				return this;
			}
			public TcpMasterBuilder IsNonAuthoritative(Nullable<bool> value) {
				_IsNonAuthoritative = value;
				return this;
			}
			public TcpMasterBuilder IsNeutralAuthority(Nullable<bool> value) {
				_IsNeutralAuthority = value;
				return this;
			}
			public TcpMasterBuilder IsOverrideTime(Nullable<bool> value) {
				_IsOverrideTime = value;
				return this;
			}
			public TcpMasterBuilder Heartbeat(Nullable<int> value) {
				_Heartbeat = value;
				return this;
			}
			public TcpMasterBuilder Timeout(Nullable<int> value) {
				_Timeout = value;
				return this;
			}
			public TcpMasterBuilder RetryDelay(Nullable<int> value) {
				_RetryDelay = value;
				return this;
			}
			public TcpMasterBuilder Username(String value) {
				_Username = value;
				return this;
			}
			public TcpMasterBuilder Password(String value) {
				_Password = value;
				return this;
			}

			// Proxy Configuration
			public TcpMasterBuilder ProxyHost(String value) {
				_ProxyHost = value;
				return this;
			}
			public TcpMasterBuilder ProxyPort(Nullable<int> value) {
				_ProxyPort = value;
				return this;
			}
			public TcpMasterBuilder ProxyUsername(String value) {
				_ProxyUsername = value;
				return this;
			}
			public TcpMasterBuilder ProxyPassword(String value) {
				_ProxyPassword = value;
				return this;
			}
			public TcpMasterBuilder Status(String value) {
				_Status = value;
				return this;
			}
			// Label
			public TcpMasterBuilder Label(String value) {
				_Label = value;
				return this;
			}
			/// <summary>
			/// Builds instance of TcpMaster.
			/// </summary>
			/// <returns>Built instance.</returns>
			public TcpMaster Build() {
				// Validate has an empty body, so Build accepts every combination of values, for
				// example IsReadOnly and IsWriteOnly both true, or a null PrimaryHost.
				Validate();
				// Arguments are positional and must stay in the private constructor's order. Many
				// neighbours share a type, such as the long run of Nullable<bool> flags, so
				// swapping two would still compile and put each value into the other's property.
				// The builder is not reset afterwards, so calling Build again gives another
				// instance with the same values.
				return new TcpMaster(_Enabled, _PrimaryHost, _PrimaryPort, _SecondaryHost, _SecondaryPort, _RemoteDomain, _LocalDomain, _Flags, _IsSsl, _IsWebSocket, _IsValidateSsl, _IsValidateHost, _IsProxy, _IsHttpConnect, _IsBinary, _IsEmbedded, _IsReadOnly, _IsReadWrite, _IsWriteOnly, _IsSyncSend, _IsSyncReceive, _IsSyncTime, _IsAuthoritative, _IsNonAuthoritative, _IsNeutralAuthority, _IsOverrideTime, _Heartbeat, _Timeout, _RetryDelay, _Username, _Password, _ProxyHost, _ProxyPort, _ProxyUsername, _ProxyPassword, _Status, _Label);
			}

			/// <summary>
			/// Any check placed here runs before every construction that goes through Build,
			/// because Build calls it first.
			/// </summary>
			private void Validate() {
			}
		}

		public override string ToString() {
			// The text comes from the Sharpility PropertiesToString extension method rather than
			// from code in this class.
			return this.PropertiesToString();
		}

		public override bool Equals(object obj) {
			// base.Equals is object's reference comparison, so two instances holding identical
			// values are not equal; for example, x.With().Build().Equals(x) is false.
			return base.Equals(obj);
		}

		public bool Equals(TcpMaster other) {
			// The cast to object sends the call to the override above. Without it, overload
			// resolution would pick this same method, and it would recurse until the stack
			// overflows.
			return this.Equals((object)other);
		}

		public override int GetHashCode() {
			// The hash is reference-based, which matches the reference equality above. Instances
			// used as dictionary keys are therefore found by identity, even if their properties
			// change later.
			return base.GetHashCode();
		}

		public static bool operator ==(TcpMaster left, TcpMaster right) {
			// The static Object.Equals returns true when both operands are null and false when
			// only one is; otherwise it calls left.Equals(right). So == never throws on null and
			// still compares references.
			return Object.Equals(left, right);
		}

		public static bool operator !=(TcpMaster left, TcpMaster right) {
			// != is defined as the negation of ==, so the two operators cannot disagree.
			return !(left == right);
		}
	}
}
