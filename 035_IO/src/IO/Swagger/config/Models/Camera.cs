/*
 * Holds the settings of one camera as a mutable object with public setters, and offers a nested
 * fluent builder as a second way to make one. Camera.Builder() or With() returns a CameraBuilder;
 * each builder setter stores one value and returns the same builder, and Build() passes all stored
 * values in a fixed order to the private constructor. Equality and hashing rest on object
 * identity, so two cameras with the same settings are equal only when they are the same instance.
 * String output comes from the PropertiesToString extension imported from Sharpility.Extensions.
 */
using System;
using Sharpility.Extensions;
using System.Collections.Generic;

namespace IO.Swagger.config.Models { 
/// <summary>
/// One camera
/// </summary>
public sealed class Camera : IEquatable<Camera> {

        /// <summary>
        /// Every value-type property is nullable, so null means no value was given, which is
        /// distinct from false or 0; nothing in this class sets a default other than null.
        /// </summary>
        public bool? IsEnabled { get; set; }

        public string Name { get; set; }

        public string Moniker { get; set; }

        public int? Width { get; set; }

        public int? Height { get; set; }

        public int? ScaleWidth { get; set; }

        public int? ScaleHeight { get; set; }

        public bool? PreserveAspectRatio { get; set; }

        public int? FrameMs { get; set; }

        public string RtspUrl { get; set; }

        public string MjpegUrl { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string JpegUrl { get; set; }

        public int? Quality { get; set; }

        public bool? IsScaled { get; set; }

        public string Resolution { get; set; }

        public string DataDomain { get; set; }

        public string PointPrefix { get; set; }

        public string Id { get; set; }

        public int? CameraType { get; set; }

        /// <summary>
        /// The list is held by reference, and a camera made through With() and Build() gets this
        /// same list object, so adding a CameraProperty through one camera also shows in the other.
        /// </summary>
        public List<CameraProperty> Properties { get; set; }

        /// <summary>
        /// Calling this constructor from code raises an obsolete warning; Builder() followed by
        /// Build() avoids it, and the public setters still let a camera be filled in after
        /// construction.
        /// </summary>
        [Obsolete]
        public Camera() { }

        /// <summary>
        /// Private, so only the nested CameraBuilder can call it; it copies each argument into the
        /// property of the same name, with no checks or conversions.
        /// </summary>
        private Camera(bool? IsEnabled, string Name, string Moniker, int? Width, int? Height, int? ScaleWidth, int? ScaleHeight, bool? PreserveAspectRatio, int? FrameMs, string RtspUrl, string MjpegUrl, string UserName, string Password, string JpegUrl, int? Quality, bool? IsScaled, string Resolution, string DataDomain, string PointPrefix, string Id, int? CameraType, List<CameraProperty> Properties) {
          this.IsEnabled = IsEnabled;
          this.Name = Name;
          this.Moniker = Moniker;
          this.Width = Width;
          this.Height = Height;
          this.ScaleWidth = ScaleWidth;
          this.ScaleHeight = ScaleHeight;
          this.PreserveAspectRatio = PreserveAspectRatio;
          this.FrameMs = FrameMs;
          this.RtspUrl = RtspUrl;
          this.MjpegUrl = MjpegUrl;
          this.UserName = UserName;
          this.Password = Password;
          this.JpegUrl = JpegUrl;
          this.Quality = Quality;
          this.IsScaled = IsScaled;
          this.Resolution = Resolution;
          this.DataDomain = DataDomain;
          this.PointPrefix = PointPrefix;
          this.Id = Id;
          this.CameraType = CameraType;
          this.Properties = Properties;
        }

        /// <summary>
        /// Returns a builder in which every stored value is still null.
        /// </summary>
        public static CameraBuilder Builder() {
            return new CameraBuilder();
        }

        /// <summary>
        /// Copies all 22 current values into a fresh builder so a changed copy can be made. For
        /// example, camera.With().Width(640).Build() gives a new Camera with Width 640 and every
        /// other value unchanged, leaving this camera as it was. Strings are immutable and the
        /// nullable numbers and flags are copied, but Properties is passed on as the same list
        /// reference.
        /// </summary>
        public CameraBuilder With() {
            return new CameraBuilder()
                .IsEnabled(this.IsEnabled)
                .Name(this.Name)
                .Moniker(this.Moniker)
                .Width(this.Width)
                .Height(this.Height)
                .ScaleWidth(this.ScaleWidth)
                .ScaleHeight(this.ScaleHeight)
                .PreserveAspectRatio(this.PreserveAspectRatio)
                .FrameMs(this.FrameMs)
                .RtspUrl(this.RtspUrl)
                .MjpegUrl(this.MjpegUrl)
                .UserName(this.UserName)
                .Password(this.Password)
                .JpegUrl(this.JpegUrl)
                .Quality(this.Quality)
                .IsScaled(this.IsScaled)
                .Resolution(this.Resolution)
                .DataDomain(this.DataDomain)
                .PointPrefix(this.PointPrefix)
                .Id(this.Id)
                .CameraType(this.CameraType)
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
            // The base type here is object, so this is reference equality: two separately built
            // cameras with identical values compare unequal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if Camera instances are equal
        /// </summary>
        /// <param name="other">Instance of Camera to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(Camera other) {
            // Goes through the object override, so both Equals overloads always give the same
            // answer.
            return this.Equals((object) other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Identity-based hash that matches the identity Equals above; changing a property does
            // not change the hash.
            return base.GetHashCode();
        }

    /// <summary>
    /// Returns true if Camera instances are equal
    /// </summary>
    /// <param name="left">Instance of Camera to be compared</param>
    /// <param name="right">Instance of Camera to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator ==(Camera left, Camera right) {
        // Object.Equals returns true when both sides are null and false when only one is.
        // Otherwise it calls left.Equals(right), which compares identity, so comparing a null
        // Camera with null yields true without a NullReferenceException.
        return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns true if Camera instances are not equal
    /// </summary>
    /// <param name="left">Instance of Camera to be compared</param>
    /// <param name="right">Instance of Camera to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator !=(Camera left, Camera right) {
        return !Object.Equals(left, right);
    }

    /// <summary>
    /// Nested inside Camera so it can reach the private constructor. Its constructor is internal,
    /// so code outside this assembly gets one only through Camera.Builder() or With().
    /// </summary>
    public sealed class CameraBuilder {

    private bool? _IsEnabled;
    private string _Name;
    private string _Moniker;
    private int? _Width;
    private int? _Height;
    private int? _ScaleWidth;
    private int? _ScaleHeight;
    private bool? _PreserveAspectRatio;
    private int? _FrameMs;
    private string _RtspUrl;
    private string _MjpegUrl;
    private string _UserName;
    private string _Password;
    private string _JpegUrl;
    private int? _Quality;
    private bool? _IsScaled;
    private string _Resolution;
    private string _DataDomain;
    private string _PointPrefix;
    private string _Id;
    private int? _CameraType;
    private List<CameraProperty> _Properties;

        internal CameraBuilder() {
          SetupDefaults();
        }

        /// <summary>
        /// The body is empty, so all 22 fields start at their default value, which is null for
        /// every one of them.
        /// </summary>
        private void SetupDefaults() {
        }

        /// <summary>
        /// Each setter overwrites its field and returns this, so calls chain and the last call for
        /// a field wins: Name("a").Name("b") builds a camera named b.
        /// </summary>
        public CameraBuilder IsEnabled(bool? value) {
            _IsEnabled = value;
            return this;
        }

        public CameraBuilder Name(string value) {
            _Name = value;
            return this;
        }

        public CameraBuilder Moniker(string value) {
            _Moniker = value;
            return this;
        }

        public CameraBuilder Width(int? value) {
            _Width = value;
            return this;
        }

        public CameraBuilder Height(int? value) {
            _Height = value;
            return this;
        }

        public CameraBuilder ScaleWidth(int? value) {
            _ScaleWidth = value;
            return this;
        }

        public CameraBuilder ScaleHeight(int? value) {
            _ScaleHeight = value;
            return this;
        }

        public CameraBuilder PreserveAspectRatio(bool? value) {
            _PreserveAspectRatio = value;
            return this;
        }

        public CameraBuilder FrameMs(int? value) {
            _FrameMs = value;
            return this;
        }

        public CameraBuilder RtspUrl(string value) {
            _RtspUrl = value;
            return this;
        }

        public CameraBuilder MjpegUrl(string value) {
            _MjpegUrl = value;
            return this;
        }

        public CameraBuilder UserName(string value) {
            _UserName = value;
            return this;
        }

        public CameraBuilder Password(string value) {
            _Password = value;
            return this;
        }

        public CameraBuilder JpegUrl(string value) {
            _JpegUrl = value;
            return this;
        }

        public CameraBuilder Quality(int? value) {
            _Quality = value;
            return this;
        }

        public CameraBuilder IsScaled(bool? value) {
            _IsScaled = value;
            return this;
        }

        public CameraBuilder Resolution(string value) {
            _Resolution = value;
            return this;
        }

        public CameraBuilder DataDomain(string value) {
            _DataDomain = value;
            return this;
        }

        public CameraBuilder PointPrefix(string value) {
            _PointPrefix = value;
            return this;
        }

        public CameraBuilder Id(string value) {
            _Id = value;
            return this;
        }

        public CameraBuilder CameraType(int? value) {
            _CameraType = value;
            return this;
        }

        public CameraBuilder Properties(List<CameraProperty> value) {
            _Properties = value;
            return this;
        }

        /// <summary>
        /// Build can be called more than once; each call makes a new Camera from the current
        /// fields, and setter calls made afterwards do not change cameras already built.
        /// </summary>
        public Camera Build() {
            Validate();
            // The arguments are positional and must follow the private constructor's order. Width
            // and Height are both int?, so swapping them here would still compile, and a 640 by
            // 480 input would silently come out as 480 by 640.
            return new Camera(_IsEnabled, _Name, _Moniker, _Width, _Height, _ScaleWidth, _ScaleHeight, _PreserveAspectRatio, _FrameMs, _RtspUrl, _MjpegUrl, _UserName, _Password, _JpegUrl, _Quality, _IsScaled, _Resolution, _DataDomain, _PointPrefix, _Id, _CameraType, _Properties);
        }

        /// <summary>
        /// The body is empty, so Build accepts any combination of values, including all nulls.
        /// </summary>
        private void Validate() {
        }
    }
 }
}
