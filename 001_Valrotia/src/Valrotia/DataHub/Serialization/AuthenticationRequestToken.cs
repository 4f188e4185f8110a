using System;
using System.Windows;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    /// <summary>
    /// Describes an authentication request token. 
    /// </summary>
    /// <remarks>
    /// Authentication request tokens are added to the authentication factors list (this is required for Username/Password). These tokens
    /// identify a request token collected from the DataHub server. These are used to generate <see cref="AuthenticationMessage"/> objects,
    /// which keep track of the time requests were made.
    /// </remarks>
    public class AuthenticationRequestToken : DependencyObject
    {
        /// <summary>
        /// Provides the authentication request token obtained from the server.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty TokenProperty = DependencyProperty.Register("Token", typeof(string), typeof(AuthenticationRequestToken), null);
        /// <summary>
        /// Provides the symmetric IV for the authentication request.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty SymmetricIVProperty = DependencyProperty.Register("SymmetricIV", typeof(string), typeof(AuthenticationRequestToken), null);
        /// <summary>
        /// Provides the symmetric key for the authentication request.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty SymmetricKeyProperty = DependencyProperty.Register("SymmetricKey", typeof(string), typeof(AuthenticationRequestToken), null);
        /// <summary>
        /// Provides the time at which the request token was obtained.
        /// </summary>
        /// <value>
        /// <c>DateTime</c>
        /// </value>
        public static readonly DependencyProperty TimestampProperty = DependencyProperty.Register("Timestamp", typeof(DateTime), typeof(AuthenticationRequestToken), null);

        /// <summary>
        /// Provides the authentication request token obtained from the server.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("Token")]
        public string Token
        {
            get
            {
                // The token string is echoed back in the AuthenticationMessage.Token of the
                // server's reply. That is how a reply is matched to this request.
                return (string)GetValue(TokenProperty);
            }
            set
            {
                SetValue(TokenProperty, value);
            }
        }

        /// <summary>
        /// Provides the symmetric IV for the authentication request.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("SymmetricIV")]
        public string SymmetricIV
        {
            get
            {
                // The IV and key are held as strings, so any encoding and decoding to bytes
                // happens outside this class. The reply's Token, ClaimedIdentity and Result are
                // encrypted with this pair.
                return (string)GetValue(SymmetricIVProperty);
            }
            set
            {
                SetValue(SymmetricIVProperty, value);
            }
        }

        /// <summary>
        /// Provides the symmetric key for the authentication request.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("SymmetricKey")]
        public string SymmetricKey
        {
            get
            {
                // The key material is serialised in clear text with the rest of the token whenever
                // this object is written to XML.
                return (string)GetValue(SymmetricKeyProperty);
            }
            set
            {
                SetValue(SymmetricKeyProperty, value);
            }
        }

        /// <summary>
        /// Provides the time at which the request token was obtained.
        /// </summary>
        /// <value>
        /// <c>DateTime</c>
        /// </value>
        [XmlElement("Timestamp")]
        public DateTime Timestamp
        {
            get
            {
                // The token's Timestamp is compared with the time on the AuthenticationMessage.
                // Both should use the same DateTimeKind, or the gap between them is off by the UTC
                // offset.
                return (DateTime)GetValue(TimestampProperty);
            }
            set
            {
                // An unset timestamp reads as DateTime.MinValue rather than null, because the
                // property type is not nullable.
                SetValue(TimestampProperty, value);
            }
        }
    }
}
