/*
 * Holds SMTP client settings as nullable properties and creates them through a nested fluent
 * builder. Builder() starts an empty builder, each setter stores one value and returns that same
 * builder, and Build() passes the stored values to a private constructor. With() seeds a new
 * builder from an existing instance, so a changed copy can be made while the original keeps its
 * values. Equality and hashing fall back to object identity, so two instances holding identical
 * settings compare unequal. The properties keep public setters, so a built instance can still be
 * changed afterwards.
 */
using System;
using System.Collections.Immutable;
using System.Dynamic;
using System.Linq.Expressions;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Configure SMTP email client
    /// </summary>
    public sealed class EmailConfiguration : IEquatable<EmailConfiguration> {
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Gets or Sets Port
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        /// Gets or Sets Server
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Gets or Sets Sender
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or Sets SslAlways
        /// </summary>
        public bool? SslAlways { get; set; }

        /// <summary>
        /// Gets or Sets SslNever
        /// </summary>
        public bool? SslNever { get; set; }

        /// <summary>
        /// Gets or Sets SslAuto
        /// </summary>
        public bool? SslAuto { get; set; }

        /// <summary>
        /// Gets or Sets SslAcceptInvalid
        /// </summary>
        public bool? SslAcceptInvalid { get; set; }

        /// <summary>
        /// Gets or Sets EmailActions
        /// </summary>
        public EmailActionSet EmailActions { get; set; }

        /// <summary>
        /// Leaves every property null. Because of the Obsolete attribute, calling this constructor
        /// from source gives a compiler warning, which points callers to Builder(). The attribute
        /// has no effect on creation through reflection.
        /// </summary>
        [Obsolete]
        public EmailConfiguration() {
        }

        /// <summary>
        /// Called only by EmailConfigurationBuilder.Build(). Each parameter has the same name as
        /// its property, so every assignment needs this. to reach the property. Without it the
        /// parameter would be assigned to itself and the property would stay null.
        /// </summary>
        private EmailConfiguration(bool? IsEnabled, int? Port, string Server, string Sender, string UserName, string Password, bool? SslAlways, bool? SslNever, bool? SslAuto, bool? SslAcceptInvalid, EmailActionSet EmailActions) {
            this.IsEnabled = IsEnabled;
            this.Port = Port;
            this.Server = Server;
            this.Sender = Sender;
            this.UserName = UserName;
            this.Password = Password;
            this.SslAlways = SslAlways;
            this.SslNever = SslNever;
            this.SslAuto = SslAuto;
            this.SslAcceptInvalid = SslAcceptInvalid;
            this.EmailActions = EmailActions;
        }

        /// <summary>
        /// Each call returns a separate builder whose fields all start null, because SetupDefaults
        /// sets nothing.
        /// </summary>
        public static EmailConfigurationBuilder Builder() {
            return new EmailConfigurationBuilder();
        }

        /// <summary>
        /// Loads all eleven current property values into a new builder. For example,
        /// config.With().Port(587).Build() yields a second instance that differs only in Port,
        /// while config keeps its old Port. EmailActions is handed over without this method copying
        /// it.
        /// </summary>
        public EmailConfigurationBuilder With() {
            return Builder()
                .IsEnabled( IsEnabled )
                .Port( Port )
                .Server( Server )
                .Sender( Sender )
                .UserName( UserName )
                .Password( Password )
                .SslAlways( SslAlways )
                .SslNever( SslNever )
                .SslAuto( SslAuto )
                .SslAcceptInvalid( SslAcceptInvalid )
                .EmailActions( EmailActions );
        }
        

        #region Object Impl

        /// <summary>
        /// The text comes from the PropertiesToString extension in Sharpility.Extensions, not from
        /// code in this class.
        /// </summary>
        public override string ToString() {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Falls back to object.Equals, which compares references, so only the very same instance
        /// is equal to itself.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals( obj );
        }

        /// <summary>
        /// Casts to object so the call reaches the override above and uses the same reference
        /// comparison. A null argument yields false.
        /// </summary>
        public bool Equals(EmailConfiguration other) {
            return Equals( (object) other );
        }

        /// <summary>
        /// Identity-based hash that matches the reference equality, so a dictionary finds an entry
        /// only by the same instance.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// Resolves to the static object.Equals(object, object). Both null gives true, one null
        /// gives false, and otherwise the override decides. So a == b holds only when both refer to
        /// one instance.
        /// </summary>
        public static bool operator ==(EmailConfiguration left, EmailConfiguration right) {
            return Equals( left, right );
        }

        public static bool operator !=(EmailConfiguration left, EmailConfiguration right) {
            return !Equals( left, right );
        }

        #endregion
        
        /// <summary>
        /// A builder can be reused: each Build() makes a new instance from whatever values are
        /// staged at that moment.
        /// </summary>
        public sealed class EmailConfigurationBuilder {
            /// <summary>
            /// Staging fields mirror the properties one to one and stay null until their setter
            /// runs.
            /// </summary>
            private bool? _IsEnabled;
            private int? _Port;
            private string _Server;
            private string _Sender;
            private string _UserName;
            private string _Password;
            private bool? _SslAlways;
            private bool? _SslNever;
            private bool? _SslAuto;
            private bool? _SslAcceptInvalid;
            private EmailActionSet _EmailActions;

            internal EmailConfigurationBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public EmailConfigurationBuilder IsEnabled(bool? value){
                _IsEnabled = value;
                return this;
            }

            public EmailConfigurationBuilder Port(int? value){
                _Port = value;
                return this;
            }

            public EmailConfigurationBuilder Server(string value){
                _Server = value;
                return this;
            }

            public EmailConfigurationBuilder Sender(string value){
                _Sender = value;
                return this;
            }

            public EmailConfigurationBuilder UserName(string value){
                _UserName = value;
                return this;
            }

            public EmailConfigurationBuilder Password(string value){
                _Password = value;
                return this;
            }

            public EmailConfigurationBuilder SslAlways(bool? value){
                _SslAlways = value;
                return this;
            }

            public EmailConfigurationBuilder SslNever(bool? value){
                _SslNever = value;
                return this;
            }

            public EmailConfigurationBuilder SslAuto(bool? value){
                _SslAuto = value;
                return this;
            }

            public EmailConfigurationBuilder SslAcceptInvalid(bool? value){
                _SslAcceptInvalid = value;
                return this;
            }

            public EmailConfigurationBuilder EmailActions(EmailActionSet value){
                _EmailActions = value;
                return this;
            }

            /// <summary>
            /// Runs Validate first, then passes the eleven staged values to the private constructor
            /// in declaration order. Any field that was never set arrives as null.
            /// </summary>
            public EmailConfiguration Build() {
                Validate();
                return new EmailConfiguration(_IsEnabled, _Port, _Server, _Sender, _UserName, _Password, _SslAlways, _SslNever, _SslAuto, _SslAcceptInvalid, _EmailActions);
            }

            private void Validate() {
            }
        }
    }
}
