using System;
using Sharpility.Extensions;
using System.Collections.Generic;

namespace IO.Swagger.config.Models { 
/// <summary>
/// List of camera names on the service computer
/// </summary>
public sealed class CameraNames : IEquatable<CameraNames> {

        public List<UsbCameraName> Names { get; set; }

        [Obsolete]
        public CameraNames() { }

        /// <summary>
        /// Stores the list reference unchanged; null stays null.
        /// </summary>
        private CameraNames(List<UsbCameraName> Names) {
          this.Names = Names;
        }

        public static CameraNamesBuilder Builder() {
            return new CameraNamesBuilder();
        }

        /// <summary>
        /// The copy shares the same Names list instance.
        /// </summary>
        public CameraNamesBuilder With() {
            return new CameraNamesBuilder()
                .Names(this.Names);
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
            // Compares by instance, not by contents of Names.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if CameraNames instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraNames to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CameraNames other) {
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
    /// Returns true if CameraNames instances are equal
    /// </summary>
    /// <param name="left">Instance of CameraNames to be compared</param>
    /// <param name="right">Instance of CameraNames to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator ==(CameraNames left, CameraNames right) {
        return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns true if CameraNames instances are not equal
    /// </summary>
    /// <param name="left">Instance of CameraNames to be compared</param>
    /// <param name="right">Instance of CameraNames to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator !=(CameraNames left, CameraNames right) {
        return !Object.Equals(left, right);
    }

    /// <summary>
    /// Builder for the name list. Calling Names again replaces the list rather than appending to
    /// it.
    /// </summary>
    public sealed class CameraNamesBuilder {

    private List<UsbCameraName> _Names;

        internal CameraNamesBuilder() {
          SetupDefaults();
        }

        private void SetupDefaults() {
        }

        public CameraNamesBuilder Names(List<UsbCameraName> value) {
            _Names = value;
            return this;
        }

        public CameraNames Build() {
            Validate();
            return new CameraNames(_Names);
        }

        /// <summary>
        /// No checks are made. Empty, null or duplicate names are all accepted.
        /// </summary>
        private void Validate() {
        }
    }
 }
}
