/*
 * Describes one email action for an event watch: recipients, subject, attachment, body source and
 * text type, all held as plain strings. Instances are created either through Builder() and a chain
 * of setters ending in Build(), or by copying an existing instance with With(). Equality is
 * reference identity, so two specs with the same text are still different objects to ==, Equals
 * and hashing.
 */
using System;
using System.Collections.Immutable;
using System.Dynamic;
using System.Linq.Expressions;
using Sharpility.Base;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Email specification for eventwatch &#39;action&#39;
    /// </summary>
    public sealed class EmailSpec : IEquatable<EmailSpec> {
        /// <summary>
        /// filename or text to display as attachment
        /// </summary>
        public string Attachment { get; set; }

        /// <summary>
        /// list of recipient email addresses
        /// </summary>
        public string Recipients { get; set; }

        /// <summary>
        /// source of text to include in email body
        /// </summary>
        public string SrcFile { get; set; }

        /// <summary>
        /// text to include in email body
        /// </summary>
        public string SrcText { get; set; }

        /// <summary>
        /// type of source
        /// </summary>
        public string SrcType { get; set; }

        /// <summary>
        /// email subject text
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// type of text to prepare
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The Obsolete attribute causes a compiler warning when this constructor is called from
        /// source. The instance it creates has all seven strings null.
        /// </summary>
        [Obsolete]
        public EmailSpec() {
        }

        /// <summary>
        /// Reached only from EmailSpecBuilder.Build(). The this. prefix is needed because the
        /// parameter names hide the properties.
        /// </summary>
        private EmailSpec(string Attachment, string Recipients, string SrcFile, string SrcText, string SrcType, string Subject, string Type) {
            this.Attachment = Attachment;
            this.Recipients = Recipients;
            this.SrcFile = SrcFile;
            this.SrcText = SrcText;
            this.SrcType = SrcType;
            this.Subject = Subject;
            this.Type = Type;
        }

        public static EmailSpecBuilder Builder() {
            return new EmailSpecBuilder();
        }

        /// <summary>
        /// Copies all seven strings into a new builder. For example,
        /// spec.With().Subject("x").Build() returns a new spec that has spec's recipients and body
        /// settings and a replaced subject.
        /// </summary>
        public EmailSpecBuilder With() {
            return Builder()
                .Attachment( Attachment )
                .Recipients( Recipients )
                .SrcFile( SrcFile )
                .SrcText( SrcText )
                .SrcType( SrcType )
                .Subject( Subject )
                .Type( Type );
        }
        

        #region Object Impl

        public override string ToString() {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Reference comparison from object: two specs built from the same builder with the same
        /// values are not equal.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals( obj );
        }

        public bool Equals(EmailSpec other) {
            return Equals( (object) other );
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// Static object.Equals handles nulls first (null == null is true, spec == null is false),
        /// then defers to the reference-based override.
        /// </summary>
        public static bool operator ==(EmailSpec left, EmailSpec right) {
            return Equals( left, right );
        }

        public static bool operator !=(EmailSpec left, EmailSpec right) {
            return !Equals( left, right );
        }

        #endregion
        
        /// <summary>
        /// Every setter stores its argument, including null, and returns the builder, so calls
        /// chain in any order. A later call for the same field overwrites the earlier value.
        /// </summary>
        public sealed class EmailSpecBuilder {
            private string _Attachment;
            private string _Recipients;
            private string _SrcFile;
            private string _SrcText;
            private string _SrcType;
            private string _Subject;
            private string _Type;

            internal EmailSpecBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults() {
            }

            public EmailSpecBuilder Attachment(string value){
                _Attachment = value;
                return this;
            }

            public EmailSpecBuilder Recipients(string value){
                _Recipients = value;
                return this;
            }

            public EmailSpecBuilder SrcFile(string value){
                _SrcFile = value;
                return this;
            }

            public EmailSpecBuilder SrcText(string value){
                _SrcText = value;
                return this;
            }

            public EmailSpecBuilder SrcType(string value){
                _SrcType = value;
                return this;
            }

            public EmailSpecBuilder Subject(string value){
                _Subject = value;
                return this;
            }

            public EmailSpecBuilder Type(string value){
                _Type = value;
                return this;
            }

            /// <summary>
            /// Validate runs before the private constructor. Fields that were never set reach the
            /// new spec as null, because SetupDefaults assigns nothing.
            /// </summary>
            public EmailSpec Build() {
                Validate();
                return new EmailSpec(_Attachment, _Recipients, _SrcFile, _SrcText, _SrcType, _Subject, _Type);
            }

            private void Validate() {
            }
        }
    }
}
