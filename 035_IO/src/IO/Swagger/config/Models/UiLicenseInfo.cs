using System;
using System.Collections.Generic;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{
	/// <summary>
	/// License summary whose lists hold UiLicenseType and UiLicenseKey entries; equality is by
	/// reference only.
	/// </summary>
	public sealed class UiLicenseInfo : IEquatable<UiLicenseInfo>
	{
		public Nullable<int> OsType { get; set; }
		public String Suffix { get; set; }
		public List<UiLicenseType> Types { get; set; }
		public List<UiLicenseKey> Keys { get; set; }
		/// <summary>
		/// Initializes a new instance of the <see cref="UiLicenseInfo" /> class.
		/// </summary>
		[Obsolete]
		public UiLicenseInfo() { }

		// Used by Builder
		private UiLicenseInfo(Nullable<int> OsType, String Suffix, List<UiLicenseType> Types, List<UiLicenseKey> Keys)
		{
			// Both lists are kept by reference, so changes made elsewhere to the same lists are
			// visible here.
			this.OsType = OsType;
			this.Suffix = Suffix;
			this.Types = Types;
			this.Keys = Keys;
		}

		/// <summary>
		/// Creates builder to build <see cref="UiLicenseInfo" />.
		/// </summary>
		/// <returns>Created builder.</returns>
		public static UiLicenseInfoBuilder Builder() {
			return new UiLicenseInfoBuilder();
		}

		public UiLicenseInfoBuilder With() {
			// The copy shares the Types and Keys lists with this instance rather than duplicating
			// them.
			return Builder().OsType(OsType).Suffix(Suffix).Types(Types).Keys(Keys);
		}

		/// <summary>
		/// Builds instances of type UiLicenseInfo.
		/// </summary>
		public sealed class UiLicenseInfoBuilder
		{
			private Nullable<int> _OsType;
			private String _Suffix;
			private List<UiLicenseType> _Types;
			private List<UiLicenseKey> _Keys;
			/// <summary>
			/// Initializes a new instance of the <see cref="UiLicenseInfoBuilder" /> class.
			/// </summary>
			internal UiLicenseInfoBuilder() {
				SetupDefaults();
			}
			/// <summary>
			/// Setups the defaults.
			/// </summary>
			private void SetupDefaults()
			{
			}
			public UiLicenseInfoBuilder OsType(Nullable<int> value) {
				_OsType = value;
				return this;
			}
			public UiLicenseInfoBuilder Suffix(String value) {
				_Suffix = value;
				return this;
			}
			public UiLicenseInfoBuilder Types(List<UiLicenseType> value) {
				_Types = value;
				return this;
			}
			public UiLicenseInfoBuilder Keys(List<UiLicenseKey> value) {
				_Keys = value;
				return this;
			}
			/// <summary>
			/// Builds instance of UiLicenseInfo.
			/// </summary>
			/// <returns>Built instance.</returns>
			public UiLicenseInfo Build() {
				Validate();
				return new UiLicenseInfo(_OsType, _Suffix, _Types, _Keys);
			}

			/// <summary>
			/// Empty, so null or empty lists pass straight to the built instance.
			/// </summary>
			private void Validate() {
			}
		}

		public override string ToString() {
			return this.PropertiesToString();
		}

		/// <summary>
		/// Reference equality, so duplicate license info objects are never merged by value.
		/// </summary>
		public override bool Equals(object obj) {
			return base.Equals(obj);
		}

		public bool Equals(UiLicenseInfo other) {
			return this.Equals((object)other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static bool operator ==(UiLicenseInfo left, UiLicenseInfo right) {
			return Object.Equals(left, right);
		}

		public static bool operator !=(UiLicenseInfo left, UiLicenseInfo right) {
			return !(left == right);
		}
	}
}
