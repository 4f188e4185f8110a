using System;
using System.Windows;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    /// <summary>
    /// Describes an authentication factor. 
    /// </summary>
    /// <remarks>
    /// Authentication factors are read from the configuration and added to the list provided to the authentication controller, along with any
    /// evidence provided by the user. 
    /// </remarks>
    public class AuthenticationFactor : DependencyObject
    {
        /// <summary>
        /// Provides a unique key for the authentication factor.  
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key", typeof(string), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies the authentication provider to use for the factor.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty AuthenticationProviderProperty = DependencyProperty.Register("AuthenticationProvider", typeof(string), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies whether the authentication factor can be used for identifying a user.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        /// <remarks>
        /// If, during authentication, multiple factors have this attribute set to <c>true</c>, the user's username and domain assigned by the security identification
        /// service will only be identified from the factor that completed the authentication process last.
        /// </remarks>
        public static readonly DependencyProperty IsUserIdentifierProperty = DependencyProperty.Register("IsUserIdentifier", typeof(bool), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies whether this factor should be subject to the authentication process.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        public static readonly DependencyProperty IsRequiredProperty = DependencyProperty.Register("IsRequired", typeof(bool), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Provides the reason the factor is required.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty IsRequiredReasonProperty = DependencyProperty.Register("IsRequiredReason", typeof(string), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies whether evidence has been set for the factor.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        /// <remarks>
        /// If this property is set to <c>false</c>, the factor is subject to the authentication process and evidence must be provided.
        /// </remarks>
        public static readonly DependencyProperty IsEvidenceSetProperty = DependencyProperty.Register("IsEvidenceSet", typeof(bool), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies whether this factor has been authenticated.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        public static readonly DependencyProperty IsAuthenticatedProperty = DependencyProperty.Register("IsAuthenticated", typeof(bool), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Provides the reason why authentication is prohibited with this factor.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty AuthenticationProhibitedReasonProperty = DependencyProperty.Register("AuthenticationProhibitedReason", typeof(string), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies whether this factor can be bypassed.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        /// <remarks>
        /// Sometimes, you may wish to allow users to authentication factors during the authentication process, however on the next attempt supply those factors by
        /// syntactic means, such as putting it into a cookie. Setting this property to <see langword="true"/> flags that the next authentication attempt should be
        /// able to skip this authentication factor, if the data item is present at the server.
        /// </remarks>
        public static readonly DependencyProperty AllowsBypassProperty = DependencyProperty.Register("AllowsBypass", typeof(bool), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies whether, if authentication has bypassed this factor, it is allowed to continue to bypass for the next login only.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        public static readonly DependencyProperty AllowsBypassForNextLoginOnlyProperty = DependencyProperty.Register("AllowsBypassForNextLoginOnly", typeof(bool), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies whether, if authentication has bypassed this factor, the state has been reset for this session
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        public static readonly DependencyProperty IsBypassedProperty = DependencyProperty.Register("IsBypassed", typeof(bool), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Provides the reason why authentication was bypassed with this factor.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        public static readonly DependencyProperty BypassReasonProperty = DependencyProperty.Register("BypassReason", typeof(string), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Provides the time at which authtentication was bypassed using this factor.
        /// </summary>
        /// <value>
        /// <c>DateTime</c>
        /// </value>
        public static readonly DependencyProperty BypassTimestampProperty = DependencyProperty.Register("BypassTimestamp", typeof(Nullable<DateTime>), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies the order in which this factor should be processed at the server.
        /// </summary>
        /// <value>
        /// <c>Int32</c>
        /// </value>
        public static readonly DependencyProperty ProcessOrderProperty = DependencyProperty.Register("ProcessOrder", typeof(int), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Identifies the number of attempts made to authenticate with this factor, should authentication be allowed to proceed with collecting from this factor.
        /// </summary>
        /// <value>
        /// <c>Int32</c>
        /// </value>
        public static readonly DependencyProperty AttemptsMadeProperty = DependencyProperty.Register("AttemptsMade", typeof(int), typeof(AuthenticationFactor), null);
        /// <summary>
        /// Provides the authentication request token associated with this factor.
        /// </summary>
        /// <value>
        /// <c>AuthenticationRequestToken</c>
        /// </value>
        public static readonly DependencyProperty AuthenticationRequestTokenProperty = DependencyProperty.Register("AuthenticationRequestToken", typeof(AuthenticationRequestToken), typeof(AuthenticationFactor), null);

        /// <summary>
        /// Provides a unique key for the authentication factor.  
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("Key")]
        public string Key
        {
            // The XmlSerializer reads and writes every value through this getter and setter, so
            // the element names in the attributes form the wire format. Renaming an XmlElement, or
            // the string passed to Register, breaks exchange with the server or breaks bindings.
            get
            {
                // GetValue and SetValue on a DependencyObject must run on the thread that created
                // the object. Deserialise and update these objects on the UI thread, or the calls
                // will throw.
                return (string)GetValue(KeyProperty);
            }
            // A value stored through SetValue takes precedence over the registered default. A
            // factor that is never given a key keeps a null Key.
            set
            {
                SetValue(KeyProperty, value);
            }
        }

        /// <summary>
        /// Identifies the authentication provider to use for the factor.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("AuthenticationProvider")]
        public string AuthenticationProvider
        {
            get
            {
                // The getter returns null until a provider name has been set, because the metadata
                // is registered as null.
                return (string)GetValue(AuthenticationProviderProperty);
            }
            set
            {
                SetValue(AuthenticationProviderProperty, value);
            }
        }

        /// <summary>
        /// Identifies whether the authentication factor can be used for identifying a user.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        /// <remarks>
        /// If, during authentication, multiple factors have this attribute set to <c>true</c>, the user's username and domain assigned by the security identification
        /// service will only be identified from the factor that completed the authentication process last.
        /// </remarks>
        [XmlElement("IsUserIdentifier")]
        public bool IsUserIdentifier
        {
            get
            {
                // The cast unboxes whatever is stored, so only a bool may ever be stored under
                // this property. With the null metadata, an unset flag reads as false.
                return (bool)GetValue(IsUserIdentifierProperty);
            }
            set
            {
                // When more than one factor sets this to true, the identity comes from whichever
                // identifying factor finishes authentication last. Setting it on several factors
                // therefore makes the result depend on ProcessOrder.
                SetValue(IsUserIdentifierProperty, value);
            }
        }

        /// <summary>
        /// Identifies whether this factor should be subject to the authentication process.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        [XmlElement("IsRequired")]
        public bool IsRequired
        {
            get
            {
                // An unset factor reads as not required, because the bool default is false.
                return (bool)GetValue(IsRequiredProperty);
            }
            set
            {
                SetValue(IsRequiredProperty, value);
            }
        }

        /// <summary>
        /// Provides the reason the factor is required.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("IsRequiredReason")]
        public string IsRequiredReason
        {
            get
            {
                // This is free text intended for display. Nothing in this class checks that
                // IsRequired is true when a reason is present.
                return (string)GetValue(IsRequiredReasonProperty);
            }
            set
            {
                SetValue(IsRequiredReasonProperty, value);
            }
        }

        /// <summary>
        /// Identifies whether evidence has been set for the factor.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        /// <remarks>
        /// If this property is set to <c>false</c>, the factor is subject to the authentication process and evidence must be provided.
        /// </remarks>
        [XmlElement("IsEvidenceSet")]
        public bool IsEvidenceSet
        {
            get
            {
                // The value false means evidence is still needed before authentication can proceed
                // for this factor.
                return (bool)GetValue(IsEvidenceSetProperty);
            }
            set
            {
                // This flag is kept separately from any evidence value and is not derived from
                // one. The caller must update it whenever evidence is supplied or cleared.
                SetValue(IsEvidenceSetProperty, value);
            }
        }

        /// <summary>
        /// Identifies whether this factor has been authenticated.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        [XmlElement("IsAuthenticated")]
        public bool IsAuthenticated
        {
            get
            {
                // This is the per-factor outcome. Overall authentication also depends on the
                // matching AuthenticationMessage result for each factor that was reached.
                return (bool)GetValue(IsAuthenticatedProperty);
            }
            set
            {
                SetValue(IsAuthenticatedProperty, value);
            }
        }

        /// <summary>
        /// Provides the reason why authentication is prohibited with this factor.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("AuthenticationProhibitedReason")]
        public string AuthenticationProhibitedReason
        {
            get
            {
                // A null value means no prohibition reason was recorded. A non-null reason does
                // not by itself change IsRequired or IsAuthenticated.
                return (string)GetValue(AuthenticationProhibitedReasonProperty);
            }
            set
            {
                SetValue(AuthenticationProhibitedReasonProperty, value);
            }
        }

        /// <summary>
        /// Identifies whether this factor can be bypassed.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        /// <remarks>
        /// Sometimes, you may wish to allow users to authentication factors during the authentication process, however on the next attempt supply those factors by
        /// syntactic means, such as putting it into a cookie. Setting this property to <see langword="true"/> flags that the next authentication attempt should be
        /// able to skip this authentication factor, if the data item is present at the server.
        /// </remarks>
        [XmlElement("AllowsBypass")]
        public bool AllowsBypass
        {
            get
            {
                // AllowsBypass only permits a later attempt to skip this factor. The skip happens
                // only if the server still holds the data item, so bypass is never guaranteed from
                // this flag alone.
                return (bool)GetValue(AllowsBypassProperty);
            }
            set
            {
                SetValue(AllowsBypassProperty, value);
            }
        }

        /// <summary>
        /// Identifies whether, if authentication has bypassed this factor, it is allowed to continue to bypass for the next login only.
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        [XmlElement("AllowsBypassForNextLoginOnly")]
        public bool AllowsBypassForNextLoginOnly
        {
            get
            {
                // This narrows AllowsBypass to the next login only. It is meaningful only when
                // AllowsBypass is also true.
                return (bool)GetValue(AllowsBypassForNextLoginOnlyProperty);
            }
            set
            {
                SetValue(AllowsBypassForNextLoginOnlyProperty, value);
            }
        }

        /// <summary>
        /// Identifies whether, if authentication has bypassed this factor, the state has been reset for this session
        /// </summary>
        /// <value>
        /// <c>Boolean</c>
        /// </value>
        [XmlElement("IsBypassed")]
        public bool IsBypassed
        {
            get
            {
                // IsBypassed records what happened in this session. It is separate from
                // AllowsBypass, which governs the next attempt.
                return (bool)GetValue(IsBypassedProperty);
            }
            set
            {
                SetValue(IsBypassedProperty, value);
            }
        }

        /// <summary>
        /// Provides the reason why authentication was bypassed with this factor.
        /// </summary>
        /// <value>
        /// <c>String</c>
        /// </value>
        [XmlElement("BypassReason")]
        public string BypassReason
        {
            get
            {
                return (string)GetValue(BypassReasonProperty);
            }
            set
            {
                SetValue(BypassReasonProperty, value);
            }
        }

        /// <summary>
        /// Provides the time at which authtentication was bypassed using this factor.
        /// </summary>
        /// <value>
        /// <c>DateTime</c>
        /// </value>
        [XmlElement("BypassTimestamp")]
        public DateTime? BypassTimestamp
        {
            get
            {
                // BypassTimestamp is nullable, unlike the other timestamps in this namespace. Null
                // means the factor was never bypassed, so callers must check HasValue before using
                // it.
                return (DateTime?)GetValue(BypassTimestampProperty);
            }
            set
            {
                // The DateTime Kind is kept through serialisation, which writes UTC values with a
                // Z suffix and local values with an offset. Mixing kinds shifts the apparent
                // bypass time.
                SetValue(BypassTimestampProperty, value);
            }
        }

        /// <summary>
        /// Identifies the order in which this factor should be processed at the server.
        /// </summary>
        /// <value>
        /// <c>Int32</c>
        /// </value>
        [XmlElement("ProcessOrder")]
        public int ProcessOrder
        {
            get
            {
                // Factors are processed at the server in ascending order of this value. Two
                // factors that share a value have no defined relative order here. An unset value
                // reads as 0.
                return (int)GetValue(ProcessOrderProperty);
            }
            set
            {
                SetValue(ProcessOrderProperty, value);
            }
        }

        /// <summary>
        /// Identifies the number of attempts made to authenticate with this factor, should authentication be allowed to proceed with collecting from this factor.
        /// </summary>
        /// <value>
        /// <c>Int32</c>
        /// </value>
        [XmlElement("AttemptsMade")]
        public int AttemptsMade
        {
            get
            {
                // An unset count reads as 0, and nothing in this class enforces a limit or
                // prevents a negative value.
                return (int)GetValue(AttemptsMadeProperty);
            }
            set
            {
                SetValue(AttemptsMadeProperty, value);
            }
        }

        /// <summary>
        /// Provides the authentication request token associated with this factor.
        /// </summary>
        /// <value>
        /// <c>AuthenticationRequestToken</c>
        /// </value>
        [XmlElement("AuthenticationRequestToken")]
        public AuthenticationRequestToken AuthenticationRequestToken
        {
            get
            {
                // The token is a nested DependencyObject and is serialised as a child element. A
                // null token leaves the factor without one, which is not valid for
                // Username/Password.
                return (AuthenticationRequestToken)GetValue(AuthenticationRequestTokenProperty);
            }
            set
            {
                // This stores a reference to the token object. Changes made to the token later are
                // therefore visible through the factor.
                SetValue(AuthenticationRequestTokenProperty, value);
            }
        }
    }
}
