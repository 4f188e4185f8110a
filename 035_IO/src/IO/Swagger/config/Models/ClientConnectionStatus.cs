using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models { 
/// <summary>
/// The client session connection status
/// </summary>
public sealed class ClientConnectionStatus : IEquatable<ClientConnectionStatus> {

        public string ConnectionName { get; set; }

        public string LocalDomain { get; set; }

        public string RemoteDomain { get; set; }

        public string Status { get; set; }

        [Obsolete]
        public ClientConnectionStatus() { }

        /// <summary>
        /// Values are stored as given. Status is free text and is not checked against any fixed
        /// set.
        /// </summary>
        private ClientConnectionStatus(string ConnectionName, string LocalDomain, string RemoteDomain, string Status) {
          this.ConnectionName = ConnectionName;
          this.LocalDomain = LocalDomain;
          this.RemoteDomain = RemoteDomain;
          this.Status = Status;
        }

        public static ClientConnectionStatusBuilder Builder() {
            return new ClientConnectionStatusBuilder();
        }

        public ClientConnectionStatusBuilder With() {
            // Every field is a string, so the copy holds the same values.
            return new ClientConnectionStatusBuilder()
                .ConnectionName(this.ConnectionName)
                .LocalDomain(this.LocalDomain)
                .RemoteDomain(this.RemoteDomain)
                .Status(this.Status);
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
            // Reference equality. Two statuses for the same connection name are still distinct.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ClientConnectionStatus instances are equal
        /// </summary>
        /// <param name="other">Instance of ClientConnectionStatus to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ClientConnectionStatus other) {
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
    /// Returns true if ClientConnectionStatus instances are equal
    /// </summary>
    /// <param name="left">Instance of ClientConnectionStatus to be compared</param>
    /// <param name="right">Instance of ClientConnectionStatus to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator ==(ClientConnectionStatus left, ClientConnectionStatus right) {
        return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns true if ClientConnectionStatus instances are not equal
    /// </summary>
    /// <param name="left">Instance of ClientConnectionStatus to be compared</param>
    /// <param name="right">Instance of ClientConnectionStatus to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator !=(ClientConnectionStatus left, ClientConnectionStatus right) {
        return !Object.Equals(left, right);
    }

    /// <summary>
    /// Builder for one connection status. Unset fields build as null.
    /// </summary>
    public sealed class ClientConnectionStatusBuilder {

    private string _ConnectionName;
    private string _LocalDomain;
    private string _RemoteDomain;
    private string _Status;

        internal ClientConnectionStatusBuilder() {
          SetupDefaults();
        }

        private void SetupDefaults() {
        }

        public ClientConnectionStatusBuilder ConnectionName(string value) {
            _ConnectionName = value;
            return this;
        }

        public ClientConnectionStatusBuilder LocalDomain(string value) {
            _LocalDomain = value;
            return this;
        }

        public ClientConnectionStatusBuilder RemoteDomain(string value) {
            _RemoteDomain = value;
            return this;
        }

        public ClientConnectionStatusBuilder Status(string value) {
            _Status = value;
            return this;
        }

        public ClientConnectionStatus Build() {
            Validate();
            // Order must match the constructor. Four string parameters mean that swapping
            // LocalDomain and RemoteDomain would compile.
            return new ClientConnectionStatus(_ConnectionName, _LocalDomain, _RemoteDomain, _Status);
        }

        /// <summary>
        /// No checks are made. Any of the four strings may be null or empty.
        /// </summary>
        private void Validate() {
        }
    }
 }
}
