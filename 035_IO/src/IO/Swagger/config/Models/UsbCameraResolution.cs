using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Describes one camera resolution. Width and Height are nullable and unchecked, so zero,
    /// negative or missing sizes pass through.
    /// </summary>
    public sealed class UsbCameraResolution : IEquatable<UsbCameraResolution>
    { 
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Width
        /// </summary>
        public int? Width { get; set; }

        /// <summary>
        /// Gets or Sets Height
        /// </summary>
        public int? Height { get; set; }
        /// <summary>
        /// Calling this constructor gives an obsolete warning. Name, Width and Height are all left
        /// null.
        /// </summary>
        [Obsolete]
        public UsbCameraResolution() {}
        /// <summary>
        /// Stores the values unchanged. No relation between Width and Height is enforced.
        /// </summary>
        private UsbCameraResolution(string Name, int? Width, int? Height) {
            this.Name = Name;
            this.Width = Width;
            this.Height = Height;
        }
        public static UsbCameraResolutionBuilder Builder() { 
            return new UsbCameraResolutionBuilder();
        }

        public UsbCameraResolutionBuilder With()
        {
            // Copies all three fields into a new builder so one dimension can be changed while the
            // others are kept.
            return Builder().Name(Name).Width(Width).Height(Height);
        }

        /// <summary>
        /// Chainable setters; the last value set for a field is the one used.
        /// </summary>
        public sealed class UsbCameraResolutionBuilder
        {
            private string _Name;
            private int? _Width;
            private int? _Height;

            internal UsbCameraResolutionBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }
            public UsbCameraResolutionBuilder Name(string value)
            {
                _Name = value;
                return this;
            }

            public UsbCameraResolutionBuilder Width(int? value)
            {
                _Width = value;
                return this;
            }

            public UsbCameraResolutionBuilder Height(int? value)
            {
                _Height = value;
                return this;
            }

            /// <summary>
            /// With no validation, a resolution built with only a Name has null Width and Height.
            /// </summary>
            public UsbCameraResolution Build()
            {
                Validate();
                return new UsbCameraResolution(
                    _Name,
                    _Width,
                    _Height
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
            // Equality is by reference. Two resolutions of identical size, for example 640 by 480,
            // are not equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if UsbCameraResolution instances are equal
        /// </summary>
        /// <param name="other">Instance of UsbCameraResolution to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UsbCameraResolution other)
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
        /// Compares two instances of UsbCameraResolution
        /// </summary>
        /// <param name="left">Instance of UsbCameraResolution to be compared</param>
        /// <param name="right">Instance of UsbCameraResolution to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator == (UsbCameraResolution left, UsbCameraResolution right)
        {
            // The static object.Equals handles nulls first, so a null on either side never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two instances of UsbCameraResolution
        /// </summary>
        /// <param name="left">First instance of UsbCameraResolution to compare</param>
        /// <param name="right">Second instance of UsbCameraResolution to compare</param>
        /// <returns>Boolean</returns>
        public static bool operator != (UsbCameraResolution left, UsbCameraResolution right)
        {
            return !Equals(left, right);
        }
    }
}
