/*
 * Holds one license key record (key text, two expiry strings, a number string, a validity flag,
 * policy and count values, and a product string) as mutable nullable properties. It is built the
 * same way as the other models: Builder() gives an empty builder, the setters fill it, Build()
 * passes the values to the private constructor, and With() copies an instance's eight values into
 * a new builder. Equality and hashing compare references, so two keys with the same text are still
 * distinct objects.
 */
using System;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{
	public sealed class UiLicenseKey : IEquatable<UiLicenseKey>
	{
		public String Key { get; set; }
		/// <summary>
		/// Expiry and Expirydmy are both plain strings. Nothing in this class parses them, checks
		/// them or keeps the two in agreement.
		/// </summary>
		public String Expiry { get; set; }
		public String Expirydmy { get; set; }
		public String Licnum { get; set; }
		/// <summary>
		/// IsValid is only a stored value; no code here computes it from the other fields.
		/// </summary>
		public Nullable<bool> IsValid { get; set; }
		public Nullable<int> Policy { get; set; }
		public Nullable<int> Count { get; set; }
		public String Product { get; set; }
		/// <summary>
		/// Initializes a new instance of the <see cref="UiLicenseKey" /> class.
		/// </summary>
		[Obsolete]
		public UiLicenseKey() { }

		// Used by Builder
		private UiLicenseKey(String Key, String Expiry, String Expirydmy, String Licnum, Nullable<bool> IsValid, Nullable<int> Policy, Nullable<int> Count, String Product)
		{
			this.Key = Key;
			this.Expiry = Expiry;
			this.Expirydmy = Expirydmy;
			this.Licnum = Licnum;
			this.IsValid = IsValid;
			this.Policy = Policy;
			this.Count = Count;
			this.Product = Product;
		}

		/// <summary>
		/// Creates builder to build <see cref="UiLicenseKey" />.
		/// </summary>
		/// <returns>Created builder.</returns>
		public static UiLicenseKeyBuilder Builder() {
			return new UiLicenseKeyBuilder();
		}

		public UiLicenseKeyBuilder With() {
			// All eight values are copied into the new builder. A field added later has to join
			// this chain, or copies made through With() lose it.
			return Builder().Key(Key).Expiry(Expiry).Expirydmy(Expirydmy).Licnum(Licnum).IsValid(IsValid).Policy(Policy).Count(Count).Product(Product);
		}

		/// <summary>
		/// Builds instances of type UiLicenseKey.
		/// </summary>
		public sealed class UiLicenseKeyBuilder
		{
			private String _Key;
			private String _Expiry;
			private String _Expirydmy;
			private String _Licnum;
			private Nullable<bool> _IsValid;
			private Nullable<int> _Policy;
			private Nullable<int> _Count;
			private String _Product;
			/// <summary>
			/// Initializes a new instance of the <see cref="UiLicenseKeyBuilder" /> class.
			/// </summary>
			internal UiLicenseKeyBuilder() {
				SetupDefaults();
			}
			/// <summary>
			/// Setups the defaults.
			/// </summary>
			private void SetupDefaults()
			{
			}
			public UiLicenseKeyBuilder Key(String value) {
				_Key = value;
				return this;
			}
			public UiLicenseKeyBuilder Expiry(String value) {
				_Expiry = value;
				return this;
			}
			public UiLicenseKeyBuilder Expirydmy(String value) {
				_Expirydmy = value;
				return this;
			}
			public UiLicenseKeyBuilder Licnum(String value) {
				_Licnum = value;
				return this;
			}
			public UiLicenseKeyBuilder IsValid(Nullable<bool> value) {
				_IsValid = value;
				return this;
			}
			public UiLicenseKeyBuilder Policy(Nullable<int> value) {
				_Policy = value;
				return this;
			}
			public UiLicenseKeyBuilder Count(Nullable<int> value) {
				_Count = value;
				return this;
			}
			public UiLicenseKeyBuilder Product(String value) {
				_Product = value;
				return this;
			}
			/// <summary>
			/// Builds instance of UiLicenseKey.
			/// </summary>
			/// <returns>Built instance.</returns>
			public UiLicenseKey Build() {
				Validate();
				// The argument order must match the private constructor. Key, Expiry, Expirydmy
				// and Licnum are all strings, so a swap among them would compile without any
				// warning.
				return new UiLicenseKey(_Key, _Expiry, _Expirydmy, _Licnum, _IsValid, _Policy, _Count, _Product);
			}

			private void Validate() {
			}
		}

		public override string ToString() {
			return this.PropertiesToString();
		}

		public override bool Equals(object obj) {
			// This is a reference comparison. A key built from the same strings is not equal to
			// this one, so List.Contains and dictionary lookups match only the same instance.
			return base.Equals(obj);
		}

		public bool Equals(UiLicenseKey other) {
			// The cast to object selects the override above; without it, this overload would call
			// itself endlessly.
			return this.Equals((object)other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static bool operator ==(UiLicenseKey left, UiLicenseKey right) {
			return Object.Equals(left, right);
		}

		public static bool operator !=(UiLicenseKey left, UiLicenseKey right) {
			return !(left == right);
		}
	}
}
