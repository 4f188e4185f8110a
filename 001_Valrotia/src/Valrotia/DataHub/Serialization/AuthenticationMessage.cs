using System;
using System.Windows;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    /// <summary>
    /// Describes an authentication message. 
    /// </summary>
    /// <remarks>
    /// Authentication messages act on authentication request tokens contained in authentication factors, and are used to check the relationship in time between
    /// when the authentication request token was generated at and obtained back at the DataHub server.
    /// </remarks>
    public class AuthenticationMessage : DependencyObject
    {
        /// <summary>
        /// Provides the token of the authentication request associated with this message.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        /// <remarks>
        /// The response is encrypted using the symmetric key and IV provided in the authentication factor.
        /// </remarks>
        public static readonly DependencyProperty TokenProperty = DependencyProperty.Register("Token", typeof(string), typeof(AuthenticationMessage), null);
        /// <summary>
        /// Identifies the claimed identity of the authentication candidate sent to the DataHub server.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        /// <remarks>
        /// <para>
        /// Claimed identities are in the form username[:domain], or only username if there is no defined domain.
        /// </para>
        /// <para>
        /// The response is encrypted using the symmetric key and IV provided in the authentication factor.
        /// </para>
        /// </remarks>
        public static readonly DependencyProperty ClaimedIdentityProperty = DependencyProperty.Register("ClaimedIdentity", typeof(string), typeof(AuthenticationMessage), null);
        /// <summary>
        /// Provides the result of the authentication process.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        /// <remarks>
        /// <para>
        /// Valid values are <c>"OK"</c> to indicate success in authentication, <c>"NACK"</c> to indicate that the received authentication candidate was malformed,
        /// and <c>"NACKFAIL"</c> to indicate failed authentication.
        /// </para>
        /// <para>
        /// On receiving the response, authentication will fail if any authentication factor has no authentication message (if authentication was allowed to reach a
        /// given factor), or if any message that was collected fails this test.
        /// </para>
        /// <para>
        /// The response is encrypted using the symmetric key and IV provided in the authentication factor.
        /// </para>
        /// </remarks>
        public static readonly DependencyProperty ResultProperty = DependencyProperty.Register("Result", typeof(string), typeof(AuthenticationMessage), null);
        /// <summary>
        /// Provides the time at which the authentication request was received at the server.
        /// </summary>
        /// <value>
        /// <c>DateTime</c>
        /// </value>
        public static readonly DependencyProperty TimestampProperty = DependencyProperty.Register("Timestamp", typeof(DateTime), typeof(AuthenticationMessage), null);

        /// <summary>
        /// Provides the token of the authentication request associated with this message.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("Token")]
        public string Token
        {
            get
            {
                // The reply carries this value encrypted, so it must be decrypted with the
                // factor's token key and IV before it can be compared with
                // AuthenticationRequestToken.Token.
                return (string)GetValue(TokenProperty);
            }
            set
            {
                SetValue(TokenProperty, value);
            }
        }

        /// <summary>
        /// Identifies the claimed identity of the authentication candidate sent to the DataHub server.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        /// <remarks>
        /// Claimed identities are in the form username[:domain], or only username if there is no defined domain.
        /// </remarks>
        [XmlElement("ClaimedIdentity")]
        public string ClaimedIdentity
        {
            get
            {
                // The format is username or username:domain. Splitting on the first colon gives,
                // for example, "jo:plant" as user "jo" and domain "plant".
                return (string)GetValue(ClaimedIdentityProperty);
            }
            set
            {
                SetValue(ClaimedIdentityProperty, value);
            }
        }

        /// <summary>
        /// Provides the result of the authentication process.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        /// <remarks>
        /// <para>
        /// Valid values are <c>"OK"</c> to indicate success in authentication, <c>"NACK"</c> to indicate that the received authentication candidate was malformed,
        /// and <c>"NACKFAIL"</c> to indicate failed authentication.
        /// </para>
        /// <para>
        /// On receiving the response, authentication will fail if any authentication factor has no authentication message (if authentication was allowed to reach a
        /// given factor), or if any message that was collected fails this test.
        /// </para>
        /// </remarks>
        [XmlElement("Result")]
        public string Result
        {
            get
            {
                // The only values defined are "OK", "NACK" for a malformed candidate and
                // "NACKFAIL" for failed authentication. The string is compared as is, so case and
                // whitespace matter.
                return (string)GetValue(ResultProperty);
            }
            // Authentication fails when any factor that was reached has no message, or when a
            // collected message does not report success.
            set
            {
                SetValue(ResultProperty, value);
            }
        }

        /// <summary>
        /// Provides the time at which the authentication request was received at the server.
        /// </summary>
        /// <value>
        /// <c>DateTime</c>
        /// </value>
        [XmlElement("Timestamp")]
        public DateTime Timestamp
        {
            get
            {
                // This is the server's receive time. It is checked against the request token's
                // Timestamp to judge how long passed between issuing the token and receiving it
                // back.
                return (DateTime)GetValue(TimestampProperty);
            }
            set
            {
                // An unset value reads as DateTime.MinValue. A message that never had its
                // Timestamp set therefore appears to be earlier than any token.
                SetValue(TimestampProperty, value);
            }
        }
    }
}
