using System;
using System.Collections.Generic;
using NodaTime;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Details about a license
    /// </summary>
    public sealed class UiLicenseType : IEquatable<UiLicenseType>
    { 
        /// <summary>
        /// Name of the license
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// True if the license has failed, false otherwise
        /// </summary>
        public int? Failed { get; set; }

        /// <summary>
        /// The expiration date (if it has one)
        /// </summary>
        public ZonedDateTime? Expiry { get; set; }

        /// <summary>
        /// The expiry date formatted for display purposes
        /// </summary>
        public string Expirydmy { get; set; }

        /// <summary>
        /// The first expiration date (if it has one)
        /// </summary>
        public ZonedDateTime? FirstExpiry { get; set; }

        /// <summary>
        /// The number of the first expiring license
        /// </summary>
        public int? NumFirst { get; set; }

        /// <summary>
        /// How many of these licenses are in use
        /// </summary>
        public int? UsesInUse { get; set; }

        /// <summary>
        /// The maximum number of these licenses that has been in use at any one time
        /// </summary>
        public int? UsesPeak { get; set; }

        /// <summary>
        /// If this is an upgrade, set to 1
        /// </summary>
        public int? IsUpgrade { get; set; }

        public int? IsUsedUpgrade { get; set; }

        public int? IsChecked { get; set; }

        public int? IsValid { get; set; }

        /// <summary>
        /// Which license is being upgraded
        /// </summary>
        public string Fromname { get; set; }

        /// <summary>
        /// The new license
        /// </summary>
        public string Toname { get; set; }

        /// <summary>
        /// Gets or Sets Expired
        /// </summary>
        public List<int?> Expired { get; set; }

        /// <summary>
        /// Gets or Sets Expiring
        /// </summary>
        public List<int?> Expiring { get; set; }

        /// <summary>
        /// Gets or Sets Permanent
        /// </summary>
        public List<int?> Permanent { get; set; }

        /// <summary>
        /// Gets or Sets PrereqExpired
        /// </summary>
        public List<int?> PrereqExpired { get; set; }

        /// <summary>
        /// Gets or Sets PrereqExpiring
        /// </summary>
        public List<int?> PrereqExpiring { get; set; }

        /// <summary>
        /// Gets or Sets PrereqPermanent
        /// </summary>
        public List<int?> PrereqPermanent { get; set; }
        /// <summary>
        /// Calling this constructor gives an obsolete warning at compile time. It leaves every
        /// property null and bypasses the builder.
        /// </summary>
        [Obsolete]
        public UiLicenseType() {}
        /// <summary>
        /// Stores each argument as given. The six lists are kept by reference, not copied.
        /// </summary>
        private UiLicenseType(string Name, int? Failed, ZonedDateTime? Expiry, string Expirydmy, ZonedDateTime? FirstExpiry, int? NumFirst, int? UsesInUse, int? UsesPeak, int? IsUpgrade, int? IsUsedUpgrade, int? IsChecked, int? IsValid, string Fromname, string Toname, List<int?> Expired, List<int?> Expiring, List<int?> Permanent, List<int?> PrereqExpired, List<int?> PrereqExpiring, List<int?> PrereqPermanent) {
            this.Name = Name;
            this.Failed = Failed;
            this.Expiry = Expiry;
            this.Expirydmy = Expirydmy;
            this.FirstExpiry = FirstExpiry;
            this.NumFirst = NumFirst;
            this.UsesInUse = UsesInUse;
            this.UsesPeak = UsesPeak;
            this.IsUpgrade = IsUpgrade;
            this.IsUsedUpgrade = IsUsedUpgrade;
            this.IsChecked = IsChecked;
            this.IsValid = IsValid;
            this.Fromname = Fromname;
            this.Toname = Toname;
            this.Expired = Expired;
            this.Expiring = Expiring;
            this.Permanent = Permanent;
            this.PrereqExpired = PrereqExpired;
            this.PrereqExpiring = PrereqExpiring;
            this.PrereqPermanent = PrereqPermanent;
        }
        /// <summary>
        /// Each call returns a fresh builder with every field null, because SetupDefaults sets
        /// nothing.
        /// </summary>
        public static UiLicenseTypeBuilder Builder() { 
            return new UiLicenseTypeBuilder();
        }

        /// <summary>
        /// Copies the current values into a new builder so a changed instance can be built without
        /// touching this one. The six lists are passed by reference, so the built copy shares them
        /// with this instance. Adding to a list on one of them changes the other as well.
        /// </summary>
        public UiLicenseTypeBuilder With()
        {
            return Builder().Name(Name).Failed(Failed).Expiry(Expiry).Expirydmy(Expirydmy).FirstExpiry(FirstExpiry).NumFirst(NumFirst).UsesInUse(UsesInUse).UsesPeak(UsesPeak).IsUpgrade(IsUpgrade).IsUsedUpgrade(IsUsedUpgrade).IsChecked(IsChecked).IsValid(IsValid).Fromname(Fromname).Toname(Toname).Expired(Expired).Expiring(Expiring).Permanent(Permanent).PrereqExpired(PrereqExpired).PrereqExpiring(PrereqExpiring).PrereqPermanent(PrereqPermanent);
        }

        /// <summary>
        /// Collects values for a UiLicenseType. Setters can be chained in any order, and a later
        /// call for the same field overwrites an earlier one.
        /// </summary>
        public sealed class UiLicenseTypeBuilder
        {
            private string _Name;
            private int? _Failed;
            private ZonedDateTime? _Expiry;
            private string _Expirydmy;
            private ZonedDateTime? _FirstExpiry;
            private int? _NumFirst;
            private int? _UsesInUse;
            private int? _UsesPeak;
            private int? _IsUpgrade;
            private int? _IsUsedUpgrade;
            private int? _IsChecked;
            private int? _IsValid;
            private string _Fromname;
            private string _Toname;
            private List<int?> _Expired;
            private List<int?> _Expiring;
            private List<int?> _Permanent;
            private List<int?> _PrereqExpired;
            private List<int?> _PrereqExpiring;
            private List<int?> _PrereqPermanent;

            internal UiLicenseTypeBuilder() {
                SetupDefaults();
            }

            /// <summary>
            /// Empty, so any field not set before Build stays null.
            /// </summary>
            private void SetupDefaults()
            {
            }
            public UiLicenseTypeBuilder Name(string value)
            {
                _Name = value;
                return this;
            }

            public UiLicenseTypeBuilder Failed(int? value)
            {
                _Failed = value;
                return this;
            }

            public UiLicenseTypeBuilder Expiry(ZonedDateTime? value)
            {
                _Expiry = value;
                return this;
            }

            public UiLicenseTypeBuilder Expirydmy(string value)
            {
                _Expirydmy = value;
                return this;
            }

            public UiLicenseTypeBuilder FirstExpiry(ZonedDateTime? value)
            {
                _FirstExpiry = value;
                return this;
            }

            public UiLicenseTypeBuilder NumFirst(int? value)
            {
                _NumFirst = value;
                return this;
            }

            public UiLicenseTypeBuilder UsesInUse(int? value)
            {
                _UsesInUse = value;
                return this;
            }

            public UiLicenseTypeBuilder UsesPeak(int? value)
            {
                _UsesPeak = value;
                return this;
            }

            public UiLicenseTypeBuilder IsUpgrade(int? value)
            {
                _IsUpgrade = value;
                return this;
            }

            public UiLicenseTypeBuilder IsUsedUpgrade(int? value)
            {
                _IsUsedUpgrade = value;
                return this;
            }

            public UiLicenseTypeBuilder IsChecked(int? value)
            {
                _IsChecked = value;
                return this;
            }

            public UiLicenseTypeBuilder IsValid(int? value)
            {
                _IsValid = value;
                return this;
            }

            public UiLicenseTypeBuilder Fromname(string value)
            {
                _Fromname = value;
                return this;
            }

            public UiLicenseTypeBuilder Toname(string value)
            {
                _Toname = value;
                return this;
            }

            public UiLicenseTypeBuilder Expired(List<int?> value)
            {
                _Expired = value;
                return this;
            }

            public UiLicenseTypeBuilder Expiring(List<int?> value)
            {
                _Expiring = value;
                return this;
            }

            public UiLicenseTypeBuilder Permanent(List<int?> value)
            {
                _Permanent = value;
                return this;
            }

            public UiLicenseTypeBuilder PrereqExpired(List<int?> value)
            {
                _PrereqExpired = value;
                return this;
            }

            public UiLicenseTypeBuilder PrereqExpiring(List<int?> value)
            {
                _PrereqExpiring = value;
                return this;
            }

            public UiLicenseTypeBuilder PrereqPermanent(List<int?> value)
            {
                _PrereqPermanent = value;
                return this;
            }

            /// <summary>
            /// Build can be called more than once. Each call creates a new instance, but list
            /// fields set on the builder are shared by all of those instances.
            /// </summary>
            public UiLicenseType Build()
            {
                Validate();
                return new UiLicenseType(
                    _Name,
                    _Failed,
                    _Expiry,
                    _Expirydmy,
                    _FirstExpiry,
                    _NumFirst,
                    _UsesInUse,
                    _UsesPeak,
                    _IsUpgrade,
                    _IsUsedUpgrade,
                    _IsChecked,
                    _IsValid,
                    _Fromname,
                    _Toname,
                    _Expired,
                    _Expiring,
                    _Permanent,
                    _PrereqExpired,
                    _PrereqExpiring,
                    _PrereqPermanent
                );
            }

            /// <summary>
            /// Has no checks, so Build accepts any combination of values, including all nulls or an
            /// expiry with no name.
            /// </summary>
            private void Validate()
            {
            }
        }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The text form comes from Sharpility's PropertiesToString and is built from the
            // public properties.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // This compares references, not property values. Two licences built with identical
            // values are not equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if UiLicenseType instances are equal
        /// </summary>
        /// <param name="other">Instance of UiLicenseType to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UiLicenseType other)
        {
            // Routes to the object overload, so this also compares by reference.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
	    public override int GetHashCode()
	    {
            // The hash code matches reference equality, so it stays stable while properties
            // change. It is safe to use as a dictionary key even though the properties can be set.
            return base.GetHashCode();
	    }
    
        /// <summary>
        /// Compares two instances of UiLicenseType
        /// </summary>
        /// <param name="left">Instance of UiLicenseType to be compared</param>
        /// <param name="right">Instance of UiLicenseType to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator == (UiLicenseType left, UiLicenseType right)
        {
            // This is the static object.Equals, which treats two nulls as equal and returns false
            // when only one side is null, before it reaches the instance method.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two instances of UiLicenseType
        /// </summary>
        /// <param name="left">First instance of UiLicenseType to compare</param>
        /// <param name="right">Second instance of UiLicenseType to compare</param>
        /// <returns>Boolean</returns>
        public static bool operator != (UiLicenseType left, UiLicenseType right)
        {
            // This is the negation of the reference check, so two instances with equal values
            // still compare as different.
            return !Equals(left, right);
        }
    }
}
