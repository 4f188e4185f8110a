using System;
using System.Collections.Generic;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{
	/// <summary>
	/// Status snapshot built through the same builder pattern, with identity equality.
	/// </summary>
	public sealed class TcpStatusInformation : IEquatable<TcpStatusInformation>
	{
		// Number of Client Masters configured to use a Plain Connection
		public Nullable<int> PlainConnectionCount { get; set; }
		// Number of Client Masters configured to use an SSL-Enabled Connection
		public Nullable<int> SslConnectionCount { get; set; }
		// List of TCP Client Masters with status information
		public List<ClientConnectionStatus> ClientStatusList { get; set; }
		/// <summary>
		/// Initializes a new instance of the <see cref="TcpStatusInformation" /> class.
		/// </summary>
		[Obsolete]
		public TcpStatusInformation() { }

		// Used by Builder
		private TcpStatusInformation(Nullable<int> PlainConnectionCount, Nullable<int> SslConnectionCount, List<ClientConnectionStatus> ClientStatusList)
		{
			// The list is stored by reference, not copied, so later changes to the caller's list
			// show up here.
			this.PlainConnectionCount = PlainConnectionCount;
			this.SslConnectionCount = SslConnectionCount;
			this.ClientStatusList = ClientStatusList;
		}

		/// <summary>
		/// Creates builder to build <see cref="TcpStatusInformation" />.
		/// </summary>
		/// <returns>Created builder.</returns>
		public static TcpStatusInformationBuilder Builder() {
			return new TcpStatusInformationBuilder();
		}

		public TcpStatusInformationBuilder With() {
			// The copy shares the same list object as this instance, so adding items through
			// either one affects both.
			return Builder().PlainConnectionCount(PlainConnectionCount).SslConnectionCount(SslConnectionCount).ClientStatusList(ClientStatusList);
		}

		/// <summary>
		/// Builds instances of type TcpStatusInformation.
		/// </summary>
		public sealed class TcpStatusInformationBuilder
		{
			private Nullable<int> _PlainConnectionCount;
			private Nullable<int> _SslConnectionCount;
			/// <summary>
			/// Null unless set; a builder that never receives a list yields a null list, not an
			/// empty one.
			/// </summary>
			private List<ClientConnectionStatus> _ClientStatusList;
			/// <summary>
			/// Initializes a new instance of the <see cref="TcpStatusInformationBuilder" /> class.
			/// </summary>
			internal TcpStatusInformationBuilder() {
				SetupDefaults();
			}
			/// <summary>
			/// Setups the defaults.
			/// </summary>
			private void SetupDefaults()
			{
			}
			public TcpStatusInformationBuilder PlainConnectionCount(Nullable<int> value) {
				_PlainConnectionCount = value;
				return this;
			}
			public TcpStatusInformationBuilder SslConnectionCount(Nullable<int> value) {
				_SslConnectionCount = value;
				return this;
			}
			public TcpStatusInformationBuilder ClientStatusList(List<ClientConnectionStatus> value) {
				_ClientStatusList = value;
				return this;
			}
			/// <summary>
			/// Builds instance of TcpStatusInformation.
			/// </summary>
			/// <returns>Built instance.</returns>
			public TcpStatusInformation Build() {
				Validate();
				return new TcpStatusInformation(_PlainConnectionCount, _SslConnectionCount, _ClientStatusList);
			}

			/// <summary>
			/// Empty, so the counts are not checked against the list length or for negative values.
			/// </summary>
			private void Validate() {
			}
		}

		public override string ToString() {
			return this.PropertiesToString();
		}

		/// <summary>
		/// Reference equality: two snapshots with equal counts and lists are still unequal.
		/// </summary>
		public override bool Equals(object obj) {
			return base.Equals(obj);
		}

		public bool Equals(TcpStatusInformation other) {
			return this.Equals((object)other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static bool operator ==(TcpStatusInformation left, TcpStatusInformation right) {
			return Object.Equals(left, right);
		}

		public static bool operator !=(TcpStatusInformation left, TcpStatusInformation right) {
			return !(left == right);
		}
	}
}
