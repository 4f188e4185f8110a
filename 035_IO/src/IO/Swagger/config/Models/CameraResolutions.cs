using System;
using Sharpility.Extensions;
using System.Collections.Generic;

namespace IO.Swagger.config.Models { 
/// <summary>
/// List of camera resolutions supported by the USB camera
/// </summary>
public sealed class CameraResolutions : IEquatable<CameraResolutions> {

        public List<UsbCameraResolution> Properties { get; set; }

        [Obsolete]
        public CameraResolutions() { }

        /// <summary>
        /// The list reference is stored unchanged.
        /// </summary>
        private CameraResolutions(List<UsbCameraResolution> Properties) {
          this.Properties = Properties;
        }

        public static CameraResolutionsBuilder Builder() {
            return new CameraResolutionsBuilder();
        }

        public CameraResolutionsBuilder With() {
            // The copy shares the same Properties list.
            return new CameraResolutionsBuilder()
                .Properties(this.Properties);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            return this.PropertiesToString(false);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            // Instance equality. Equal resolution lists do not make two instances equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if CameraResolutions instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraResolutions to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CameraResolutions other) {
            return this.Equals((object) other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Identity hash, consistent with Equals.
            return base.GetHashCode();
        }

    /// <summary>
    /// Returns true if CameraResolutions instances are equal
    /// </summary>
    /// <param name="left">Instance of CameraResolutions to be compared</param>
    /// <param name="right">Instance of CameraResolutions to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator ==(CameraResolutions left, CameraResolutions right) {
        return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns true if CameraResolutions instances are not equal
    /// </summary>
    /// <param name="left">Instance of CameraResolutions to be compared</param>
    /// <param name="right">Instance of CameraResolutions to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator !=(CameraResolutions left, CameraResolutions right) {
        return !Object.Equals(left, right);
    }

    /// <summary>
    /// Builder for the resolution list. Unset gives null, not an empty list.
    /// </summary>
    public sealed class CameraResolutionsBuilder {

    private List<UsbCameraResolution> _Properties;

        internal CameraResolutionsBuilder() {
          SetupDefaults();
        }

        private void SetupDefaults() {
        }

        public CameraResolutionsBuilder Properties(List<UsbCameraResolution> value) {
            _Properties = value;
            return this;
        }

        public CameraResolutions Build() {
            Validate();
            return new CameraResolutions(_Properties);
        }

        /// <summary>
        /// No checks are made. A null or empty list is accepted.
        /// </summary>
        private void Validate() {
        }
    }
 }
}
