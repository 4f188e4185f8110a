/*
 * Describes one camera property: a name, a point name, several nullable flags, a numeric range, a
 * camera-type number and an optional nested CameraControlProperty. It is built the same way as
 * Camera, with a nested builder that collects values and a Build() that hands them in a fixed
 * order to a private constructor. Equality is object identity, so two properties with equal values
 * are still distinct. Instances live in Camera.Properties, and a Camera copied through With()
 * shares these same CameraProperty objects.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models { 
/// <summary>
/// One camera property
/// </summary>
public sealed class CameraProperty : IEquatable<CameraProperty> {

        public string Name { get; set; }

        public bool? Auto { get; set; }

        public string PointName { get; set; }

        /// <summary>
        /// IsWritable and CanWrite are two separate values, and this class never derives one from
        /// the other.
        /// </summary>
        public bool? IsWritable { get; set; }

        /// <summary>
        /// MinValue and MaxValue are stored independently and nothing here orders them, so MinValue
        /// 10 with MaxValue 5 builds as given. Null on either one means no bound was supplied.
        /// </summary>
        public double? MinValue { get; set; }

        public double? MaxValue { get; set; }

        public bool? CanWrite { get; set; }

        public bool? IsEnabled { get; set; }

        public bool? IsControlProperty { get; set; }

        /// <summary>
        /// Holds whatever number it is given; this class does not interpret it.
        /// </summary>
        public int? CameraTypes { get; set; }

        /// <summary>
        /// Held by reference, so an instance made through With() and Build() shares this same
        /// CameraControlProperty object with the original.
        /// </summary>
        public CameraControlProperty ControlProperty { get; set; }

        /// <summary>
        /// Using this constructor raises an obsolete warning; the builder path avoids the warning.
        /// </summary>
        [Obsolete]
        public CameraProperty() { }

        /// <summary>
        /// Private, so only the nested builder can call it; each argument goes to the property of
        /// the same name without checks.
        /// </summary>
        private CameraProperty(string Name, bool? Auto, string PointName, bool? IsWritable, double? MinValue, double? MaxValue, bool? CanWrite, bool? IsEnabled, bool? IsControlProperty, int? CameraTypes, CameraControlProperty ControlProperty) {
          this.Name = Name;
          this.Auto = Auto;
          this.PointName = PointName;
          this.IsWritable = IsWritable;
          this.MinValue = MinValue;
          this.MaxValue = MaxValue;
          this.CanWrite = CanWrite;
          this.IsEnabled = IsEnabled;
          this.IsControlProperty = IsControlProperty;
          this.CameraTypes = CameraTypes;
          this.ControlProperty = ControlProperty;
        }

        public static CameraPropertyBuilder Builder() {
            return new CameraPropertyBuilder();
        }

        /// <summary>
        /// Copies all 11 current values into a new builder. For example,
        /// prop.With().MaxValue(50).Build() yields a new property with MaxValue 50 and everything
        /// else unchanged, while the original keeps its old MaxValue.
        /// </summary>
        public CameraPropertyBuilder With() {
            return new CameraPropertyBuilder()
                .Name(this.Name)
                .Auto(this.Auto)
                .PointName(this.PointName)
                .IsWritable(this.IsWritable)
                .MinValue(this.MinValue)
                .MaxValue(this.MaxValue)
                .CanWrite(this.CanWrite)
                .IsEnabled(this.IsEnabled)
                .IsControlProperty(this.IsControlProperty)
                .CameraTypes(this.CameraTypes)
                .ControlProperty(this.ControlProperty);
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
            // The base type is object, so equality is by reference, not by the values held.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if CameraProperty instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraProperty to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CameraProperty other) {
            return this.Equals((object) other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Identity hash, consistent with the reference Equals above.
            return base.GetHashCode();
        }

    /// <summary>
    /// Returns true if CameraProperty instances are equal
    /// </summary>
    /// <param name="left">Instance of CameraProperty to be compared</param>
    /// <param name="right">Instance of CameraProperty to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator ==(CameraProperty left, CameraProperty right) {
        // Object.Equals handles nulls before calling Equals, so comparing two null references
        // gives true and comparing one null reference gives false.
        return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns true if CameraProperty instances are not equal
    /// </summary>
    /// <param name="left">Instance of CameraProperty to be compared</param>
    /// <param name="right">Instance of CameraProperty to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator !=(CameraProperty left, CameraProperty right) {
        return !Object.Equals(left, right);
    }

    /// <summary>
    /// Nested to reach the private constructor; its internal constructor means outside code starts
    /// from CameraProperty.Builder() or With().
    /// </summary>
    public sealed class CameraPropertyBuilder {

    private string _Name;
    private bool? _Auto;
    private string _PointName;
    private bool? _IsWritable;
    private double? _MinValue;
    private double? _MaxValue;
    private bool? _CanWrite;
    private bool? _IsEnabled;
    private bool? _IsControlProperty;
    private int? _CameraTypes;
    private CameraControlProperty _ControlProperty;

        internal CameraPropertyBuilder() {
          SetupDefaults();
        }

        /// <summary>
        /// Empty, so all 11 fields start as null.
        /// </summary>
        private void SetupDefaults() {
        }

        /// <summary>
        /// Each setter replaces its field and returns this for chaining; a repeated call for the
        /// same field keeps only the last value.
        /// </summary>
        public CameraPropertyBuilder Name(string value) {
            _Name = value;
            return this;
        }

        public CameraPropertyBuilder Auto(bool? value) {
            _Auto = value;
            return this;
        }

        public CameraPropertyBuilder PointName(string value) {
            _PointName = value;
            return this;
        }

        public CameraPropertyBuilder IsWritable(bool? value) {
            _IsWritable = value;
            return this;
        }

        public CameraPropertyBuilder MinValue(double? value) {
            _MinValue = value;
            return this;
        }

        public CameraPropertyBuilder MaxValue(double? value) {
            _MaxValue = value;
            return this;
        }

        public CameraPropertyBuilder CanWrite(bool? value) {
            _CanWrite = value;
            return this;
        }

        public CameraPropertyBuilder IsEnabled(bool? value) {
            _IsEnabled = value;
            return this;
        }

        public CameraPropertyBuilder IsControlProperty(bool? value) {
            _IsControlProperty = value;
            return this;
        }

        public CameraPropertyBuilder CameraTypes(int? value) {
            _CameraTypes = value;
            return this;
        }

        public CameraPropertyBuilder ControlProperty(CameraControlProperty value) {
            _ControlProperty = value;
            return this;
        }

        /// <summary>
        /// Each call returns a new instance built from the current fields, so one builder can
        /// produce several properties.
        /// </summary>
        public CameraProperty Build() {
            Validate();
            // The order must match the private constructor. MinValue and MaxValue are both
            // double?, so swapping them compiles and turns a range of 0 to 100 into 100 to 0. Five
            // bool? parameters sit close together, and they carry the same risk.
            return new CameraProperty(_Name, _Auto, _PointName, _IsWritable, _MinValue, _MaxValue, _CanWrite, _IsEnabled, _IsControlProperty, _CameraTypes, _ControlProperty);
        }

        /// <summary>
        /// The body is empty, so Build never rejects a combination of values.
        /// </summary>
        private void Validate() {
        }
    }
 }
}
