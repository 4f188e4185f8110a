/*
 * Models an event trigger that is either a watched point or a time schedule. The Type string
 * selects the kind, Point, Deadband, Repeatrate and Delaysecs belong to the value watch, and the
 * six calendar strings belong to the time watch. All eleven fields live side by side, and nothing
 * here checks them against Type, so a trigger can carry fields of both kinds. Construction goes
 * through the nested builder or through With() on an existing trigger. Equality and hashing are by
 * reference.
 */
using System;
using System.Collections.Immutable;
using System.Dynamic;
using System.Linq.Expressions;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// For &#39;WatchValue&#39; type, a Point with deadband and optional repeat rate. For &#39;WatchTime&#39; type, a time/repeat rate specification.
    /// </summary>
    public sealed class EventTrigger : IEquatable<EventTrigger> {
        /// <summary>
        /// Type of event trigger
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Trigger point name for WatchValue
        /// </summary>
        public string Point { get; set; }

        /// <summary>
        /// Trigger deadband for WatchValue
        /// </summary>
        public double? Deadband { get; set; }

        /// <summary>
        /// Trigger repeat rate for WatchValue
        /// </summary>
        public double? Repeatrate { get; set; }

        /// <summary>
        /// Trigger delay in seconds for WatchValue
        /// </summary>
        public double? Delaysecs { get; set; }

        /// <summary>
        /// Years specification for WatchTime [0..99]
        /// </summary>
        public string Years { get; set; }

        /// <summary>
        /// Months specification for WatchTime [0..99]
        /// </summary>
        public string Months { get; set; }

        /// <summary>
        /// Days specification for WatchTime [0..99]
        /// </summary>
        public string Days { get; set; }

        /// <summary>
        /// Hours specification for WatchTime [0..99]
        /// </summary>
        public string Hours { get; set; }

        /// <summary>
        /// Minutes specification for WatchTime [0..99]
        /// </summary>
        public string Minutes { get; set; }

        /// <summary>
        /// Seconds specification for WatchTime [0..99]
        /// </summary>
        public string Seconds { get; set; }

        /// <summary>
        /// All eleven properties start null. Because of the Obsolete attribute, a compile-time
        /// warning appears wherever this is called from source.
        /// </summary>
        [Obsolete]
        public EventTrigger() {
        }

        /// <summary>
        /// Only the builder's Build() reaches this. The this. prefixes separate the properties from
        /// the parameters that share their names.
        /// </summary>
        private EventTrigger(string Type, string Point, double? Deadband, double? Repeatrate, double? Delaysecs, string Years, string Months, string Days, string Hours, string Minutes, string Seconds) {
            this.Type = Type;
            this.Point = Point;
            this.Deadband = Deadband;
            this.Repeatrate = Repeatrate;
            this.Delaysecs = Delaysecs;
            this.Years = Years;
            this.Months = Months;
            this.Days = Days;
            this.Hours = Hours;
            this.Minutes = Minutes;
            this.Seconds = Seconds;
        }

        public static EventTriggerBuilder Builder() {
            return new EventTriggerBuilder();
        }

        /// <summary>
        /// Copies every field into a new builder. For example, trigger.With().Deadband(0.5).Build()
        /// returns a new trigger with the same Type and Point and a deadband of 0.5, and the
        /// original trigger keeps its deadband.
        /// </summary>
        public EventTriggerBuilder With() {
            return Builder()
                .Type( Type )
                .Point( Point )
                .Deadband( Deadband )
                .Repeatrate( Repeatrate )
                .Delaysecs( Delaysecs )
                .Years( Years )
                .Months( Months )
                .Days( Days )
                .Hours( Hours )
                .Minutes( Minutes )
                .Seconds( Seconds );
        }
        

        #region Object Impl

        public override string ToString() {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Inherited reference equality: two triggers with the same Type, Point and schedule
        /// strings are different unless they are one instance.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals( obj );
        }

        /// <summary>
        /// Boxes the argument as object so that comparison runs through the override. Passing null
        /// returns false.
        /// </summary>
        public bool Equals(EventTrigger other) {
            return Equals( (object) other );
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// Uses the static object.Equals: two null references are equal, a null and a non-null one
        /// are not, and any other pair is compared by reference.
        /// </summary>
        public static bool operator ==(EventTrigger left, EventTrigger right) {
            return Equals( left, right );
        }

        public static bool operator !=(EventTrigger left, EventTrigger right) {
            return !Equals( left, right );
        }

        #endregion
        
        /// <summary>
        /// Stages trigger values between setter calls. Each setter overwrites its field and returns
        /// the same builder for chaining.
        /// </summary>
        public sealed class EventTriggerBuilder {
            private string _Type;
            private string _Point;
            private double? _Deadband;
            private double? _Repeatrate;
            private double? _Delaysecs;
            private string _Years;
            private string _Months;
            private string _Days;
            private string _Hours;
            private string _Minutes;
            private string _Seconds;

            /// <summary>
            /// Internal constructor: outside this assembly a builder comes only from Builder() or
            /// With(). SetupDefaults leaves every field null.
            /// </summary>
            internal EventTriggerBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public EventTriggerBuilder Type(string value){
                _Type = value;
                return this;
            }

            public EventTriggerBuilder Point(string value){
                _Point = value;
                return this;
            }

            /// <summary>
            /// The value is stored as given. Negative or NaN values are not rejected here.
            /// </summary>
            public EventTriggerBuilder Deadband(double? value){
                _Deadband = value;
                return this;
            }

            public EventTriggerBuilder Repeatrate(double? value){
                _Repeatrate = value;
                return this;
            }

            public EventTriggerBuilder Delaysecs(double? value){
                _Delaysecs = value;
                return this;
            }

            public EventTriggerBuilder Years(string value){
                _Years = value;
                return this;
            }

            public EventTriggerBuilder Months(string value){
                _Months = value;
                return this;
            }

            public EventTriggerBuilder Days(string value){
                _Days = value;
                return this;
            }

            public EventTriggerBuilder Hours(string value){
                _Hours = value;
                return this;
            }

            public EventTriggerBuilder Minutes(string value){
                _Minutes = value;
                return this;
            }

            public EventTriggerBuilder Seconds(string value){
                _Seconds = value;
                return this;
            }

            /// <summary>
            /// Runs Validate, then builds the trigger from the eleven staged fields in declaration
            /// order. Any field left unset is null on the result.
            /// </summary>
            public EventTrigger Build() {
                Validate();
                return new EventTrigger(_Type, _Point, _Deadband, _Repeatrate, _Delaysecs, _Years, _Months, _Days, _Hours, _Minutes, _Seconds);
            }

            private void Validate() {
            }
        }
    }
}
