using System;
using Sharpility.Extensions;
using System.Collections.Generic;

namespace IO.Swagger.config.Models { 
/// <summary>
/// Camera configuration
/// </summary>
public sealed class CameraConfig : IEquatable<CameraConfig> {

        public bool? IsEnabled { get; set; }

        public List<Camera> Cameras { get; set; }

        [Obsolete]
        public CameraConfig() { }

        /// <summary>
        /// Keeps the given list instance as passed rather than copying it.
        /// </summary>
        private CameraConfig(bool? IsEnabled, List<Camera> Cameras) {
          this.IsEnabled = IsEnabled;
          this.Cameras = Cameras;
        }

        public static CameraConfigBuilder Builder() {
            return new CameraConfigBuilder();
        }

        /// <summary>
        /// The Cameras list is shared with the new builder, not copied, so changes to it are seen
        /// by both this config and anything built from that builder.
        /// </summary>
        public CameraConfigBuilder With() {
            return new CameraConfigBuilder()
                .IsEnabled(this.IsEnabled)
                .Cameras(this.Cameras);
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
            // Reference equality. Two configs holding equal camera lists still compare unequal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if CameraConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraConfig to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CameraConfig other) {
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
    /// Returns true if CameraConfig instances are equal
    /// </summary>
    /// <param name="left">Instance of CameraConfig to be compared</param>
    /// <param name="right">Instance of CameraConfig to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator ==(CameraConfig left, CameraConfig right) {
        return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns true if CameraConfig instances are not equal
    /// </summary>
    /// <param name="left">Instance of CameraConfig to be compared</param>
    /// <param name="right">Instance of CameraConfig to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator !=(CameraConfig left, CameraConfig right) {
        return !Object.Equals(left, right);
    }

    /// <summary>
    /// Builder for a camera configuration. Unset values stay null, and a null Cameras is not
    /// replaced with an empty list.
    /// </summary>
    public sealed class CameraConfigBuilder {

    private bool? _IsEnabled;
    private List<Camera> _Cameras;

        internal CameraConfigBuilder() {
          SetupDefaults();
        }

        private void SetupDefaults() {
        }

        public CameraConfigBuilder IsEnabled(bool? value) {
            _IsEnabled = value;
            return this;
        }

        public CameraConfigBuilder Cameras(List<Camera> value) {
            _Cameras = value;
            return this;
        }

        public CameraConfig Build() {
            Validate();
            return new CameraConfig(_IsEnabled, _Cameras);
        }

        /// <summary>
        /// No checks are made, so a null or empty camera list builds without error.
        /// </summary>
        private void Validate() {
        }
    }
 }
}
