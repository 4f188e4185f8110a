using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Identifies a USB camera by display name and moniker. Neither value is checked by this class.
    /// </summary>
    public sealed class UsbCameraName : IEquatable<UsbCameraName>
    { 
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The moniker string for the camera
        /// </summary>
        public string Moniker { get; set; }
        /// <summary>
        /// Calling this constructor gives an obsolete warning. Both properties are left null.
        /// </summary>
        [Obsolete]
        public UsbCameraName() {}
        /// <summary>
        /// Assigns both strings as given, with no trimming or null check.
        /// </summary>
        private UsbCameraName(string Name, string Moniker) {
            this.Name = Name;
            this.Moniker = Moniker;
        }
        public static UsbCameraNameBuilder Builder() { 
            return new UsbCameraNameBuilder();
        }

        public UsbCameraNameBuilder With()
        {
            // Copies both values into a new builder so a modified copy can be built. Strings are
            // immutable, so the copy is fully independent.
            return Builder().Name(Name).Moniker(Moniker);
        }

        /// <summary>
        /// Chainable setters; a repeated call for the same field keeps the last value.
        /// </summary>
        public sealed class UsbCameraNameBuilder
        {
            private string _Name;
            private string _Moniker;

            internal UsbCameraNameBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }
            public UsbCameraNameBuilder Name(string value)
            {
                _Name = value;
                return this;
            }

            public UsbCameraNameBuilder Moniker(string value)
            {
                _Moniker = value;
                return this;
            }

            /// <summary>
            /// Validate does nothing, so a camera with a null name or moniker builds without error.
            /// </summary>
            public UsbCameraName Build()
            {
                Validate();
                return new UsbCameraName(
                    _Name,
                    _Moniker
                );
            }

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
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Equality is by reference. Two cameras with the same moniker are still unequal, so
            // deduplicating by value needs a comparison on Moniker.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if UsbCameraName instances are equal
        /// </summary>
        /// <param name="other">Instance of UsbCameraName to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UsbCameraName other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
	    public override int GetHashCode()
	    {
            // The hash code is per instance and matches the reference equality above.
            return base.GetHashCode();
	    }
    
        /// <summary>
        /// Compares two instances of UsbCameraName
        /// </summary>
        /// <param name="left">Instance of UsbCameraName to be compared</param>
        /// <param name="right">Instance of UsbCameraName to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator == (UsbCameraName left, UsbCameraName right)
        {
            // The static object.Equals handles nulls first, so a null on either side never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two instances of UsbCameraName
        /// </summary>
        /// <param name="left">First instance of UsbCameraName to compare</param>
        /// <param name="right">Second instance of UsbCameraName to compare</param>
        /// <returns>Boolean</returns>
        public static bool operator != (UsbCameraName left, UsbCameraName right)
        {
            return !Equals(left, right);
        }
    }
}
