/*
 * Carries event log settings: a log file path, an on/off flag for writing to that file,
 * per-category and per-level switches, and a file size limit. All of these are nullable, so null
 * can mean not given. Values are built through the nested builder, whose setters each stage one
 * field and return the builder, and Build() passes the staged values to a private constructor.
 * With() copies an existing instance back into a builder for modified copies. Equals, GetHashCode
 * and the operators all reduce to object identity.
 */
using System;
using System.Collections.Immutable;
using System.Dynamic;
using System.Linq.Expressions;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Configure DataHub event log
    /// </summary>
    public sealed class EventLogConfiguration : IEquatable<EventLogConfiguration> {
        /// <summary>
        /// Gets or Sets LogFile
        /// </summary>
        public string LogFile { get; set; }

        /// <summary>
        /// Gets or Sets LogToFile
        /// </summary>
        public bool? LogToFile { get; set; }

        /// <summary>
        /// Gets or Sets LogGeneral
        /// </summary>
        public bool? LogGeneral { get; set; }

        /// <summary>
        /// Gets or Sets LogServer
        /// </summary>
        public bool? LogServer { get; set; }

        /// <summary>
        /// Gets or Sets LogClient
        /// </summary>
        public bool? LogClient { get; set; }

        /// <summary>
        /// Gets or Sets LogError
        /// </summary>
        public bool? LogError { get; set; }

        /// <summary>
        /// Gets or Sets LogWarning
        /// </summary>
        public bool? LogWarning { get; set; }

        /// <summary>
        /// Gets or Sets LogInfo
        /// </summary>
        public bool? LogInfo { get; set; }

        /// <summary>
        /// Gets or Sets LogDebug
        /// </summary>
        public bool? LogDebug { get; set; }

        /// <summary>
        /// Gets or Sets LogFileLimitKb
        /// </summary>
        public int? LogFileLimitKb { get; set; }

        /// <summary>
        /// Creates an instance with all ten properties null. The Obsolete attribute makes any call
        /// to it from source produce a compiler warning.
        /// </summary>
        [Obsolete]
        public EventLogConfiguration() {
        }

        /// <summary>
        /// Only Build() calls this. The parameters mirror the property names, so each this. prefix
        /// is required to assign the property instead of the parameter.
        /// </summary>
        private EventLogConfiguration(string LogFile, bool? LogToFile, bool? LogGeneral, bool? LogServer, bool? LogClient, bool? LogError, bool? LogWarning, bool? LogInfo, bool? LogDebug, int? LogFileLimitKb) {
            this.LogFile = LogFile;
            this.LogToFile = LogToFile;
            this.LogGeneral = LogGeneral;
            this.LogServer = LogServer;
            this.LogClient = LogClient;
            this.LogError = LogError;
            this.LogWarning = LogWarning;
            this.LogInfo = LogInfo;
            this.LogDebug = LogDebug;
            this.LogFileLimitKb = LogFileLimitKb;
        }

        public static EventLogConfigurationBuilder Builder() {
            return new EventLogConfigurationBuilder();
        }

        /// <summary>
        /// Seeds a new builder with all ten current values. For example,
        /// log.With().LogDebug(true).Build() gives a new configuration that matches log apart from
        /// the debug switch.
        /// </summary>
        public EventLogConfigurationBuilder With() {
            return Builder()
                .LogFile( LogFile )
                .LogToFile( LogToFile )
                .LogGeneral( LogGeneral )
                .LogServer( LogServer )
                .LogClient( LogClient )
                .LogError( LogError )
                .LogWarning( LogWarning )
                .LogInfo( LogInfo )
                .LogDebug( LogDebug )
                .LogFileLimitKb( LogFileLimitKb );
        }
        

        #region Object Impl

        public override string ToString() {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Inherits reference equality: two configurations with identical switches are unequal
        /// unless they are the same object.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals( obj );
        }

        public bool Equals(EventLogConfiguration other) {
            return Equals( (object) other );
        }

        /// <summary>
        /// Hash follows object identity, matching Equals, so equal-valued but distinct instances
        /// usually land in different hash buckets.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public static bool operator ==(EventLogConfiguration left, EventLogConfiguration right) {
            return Equals( left, right );
        }

        /// <summary>
        /// True for any two distinct instances, whatever their values, because the comparison
        /// underneath is by reference.
        /// </summary>
        public static bool operator !=(EventLogConfiguration left, EventLogConfiguration right) {
            return !Equals( left, right );
        }

        #endregion
        
        /// <summary>
        /// Holds staged values between setter calls. One builder can produce several instances, and
        /// each reflects the fields as they stood when Build() ran.
        /// </summary>
        public sealed class EventLogConfigurationBuilder {
            private string _LogFile;
            private bool? _LogToFile;
            private bool? _LogGeneral;
            private bool? _LogServer;
            private bool? _LogClient;
            private bool? _LogError;
            private bool? _LogWarning;
            private bool? _LogInfo;
            private bool? _LogDebug;
            /// <summary>
            /// Null and zero are different states here: null means the limit was never set, while 0
            /// is passed through as an explicit value.
            /// </summary>
            private int? _LogFileLimitKb;

            internal EventLogConfigurationBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public EventLogConfigurationBuilder LogFile(string value){
                _LogFile = value;
                return this;
            }

            public EventLogConfigurationBuilder LogToFile(bool? value){
                _LogToFile = value;
                return this;
            }

            public EventLogConfigurationBuilder LogGeneral(bool? value){
                _LogGeneral = value;
                return this;
            }

            public EventLogConfigurationBuilder LogServer(bool? value){
                _LogServer = value;
                return this;
            }

            public EventLogConfigurationBuilder LogClient(bool? value){
                _LogClient = value;
                return this;
            }

            public EventLogConfigurationBuilder LogError(bool? value){
                _LogError = value;
                return this;
            }

            public EventLogConfigurationBuilder LogWarning(bool? value){
                _LogWarning = value;
                return this;
            }

            public EventLogConfigurationBuilder LogInfo(bool? value){
                _LogInfo = value;
                return this;
            }

            public EventLogConfigurationBuilder LogDebug(bool? value){
                _LogDebug = value;
                return this;
            }

            public EventLogConfigurationBuilder LogFileLimitKb(int? value){
                _LogFileLimitKb = value;
                return this;
            }

            /// <summary>
            /// Calls Validate and then the private constructor with the ten staged fields in
            /// declaration order.
            /// </summary>
            public EventLogConfiguration Build() {
                Validate();
                return new EventLogConfiguration(_LogFile, _LogToFile, _LogGeneral, _LogServer, _LogClient, _LogError, _LogWarning, _LogInfo, _LogDebug, _LogFileLimitKb);
            }

            private void Validate() {
            }
        }
    }
}
