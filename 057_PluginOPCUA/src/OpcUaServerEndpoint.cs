using System;

using System.Xml.Serialization;
using Opc.Ua;
using System.Diagnostics;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Storage of settings for one endpoint.
    /// </summary>
    [Serializable, DebuggerDisplay("IsEnabled = {IsEnabled}, ProtocolType = {ProtocolType}, Port= {Port}")]
    public class OpcUaServerEndpoint : IEquatable<OpcUaServerEndpoint>
    {
        /// <summary>
        /// Get default server name
        /// </summary>
        /// <param name="productName">The name of the product.</param>
        /// <returns>Default product name which used for generate endpoint.</returns>
        public static string GetDefaultServerName(string productName)
        {
            // Spaces are removed and a fixed suffix is appended. Example: "My Product" becomes
            // "MyProduct/DataAccessServer". A null product name throws.
            return productName.Replace(" ", "") + "/DataAccessServer";
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OpcUaServerEndpoint()
        {
            // Defaults used by XmlSerializer and by Clone: TCP on port 65535, the highest valid
            // port, with binary encoding, security mode None and anonymous login only.
            ProtocolType = ProtocolType.TCP;
            Port = 65535;
            Encoding = EncodingTypes.Binary;
            SecurityPolicy = SecurityModes.None;
            UserTokenType = UserTokenTypes.Anonymous;
            IsEnabled = true;
        }

        /// <summary>
        /// Create an end point.
        /// </summary>
        /// <param name="protocolType">Type of the protocol.</param>
        /// <param name="port">The port address.</param>
        public OpcUaServerEndpoint(ProtocolType protocolType, int port)
            : this()
        {
            // These run after : this(), so the switch below overrides the parameterless defaults.
            // A protocol not listed in the switch keeps them.
            ProtocolType = protocolType;
            Port = port;

            switch (protocolType)
            {
                case ProtocolType.TCP:
                    // The values are flags, so OR-ing them makes one endpoint offer every listed
                    // security mode and token type.
                    SecurityPolicy = SecurityModes.None | SecurityModes.Basic128Rsa15
                        | SecurityModes.Basic256 | SecurityModes.Basic256Sha256;
                    UserTokenType = UserTokenTypes.Anonymous | UserTokenTypes.UserName | UserTokenTypes.Certificate;
                    Encoding = EncodingTypes.Binary;
                    break;
                case ProtocolType.HTTP:
                    SecurityPolicy = SecurityModes.None | SecurityModes.Basic128Rsa15
                        | SecurityModes.Basic256 | SecurityModes.Basic256Sha256;
                    UserTokenType = UserTokenTypes.Anonymous | UserTokenTypes.UserName | UserTokenTypes.Certificate;
                    Encoding = EncodingTypes.Binary;
                    // HTTP and HTTPS endpoints accept both binary and XML encoding; TCP stays
                    // binary only.
                    Encoding |= EncodingTypes.Xml;
                    break;
                case ProtocolType.HTTPS:
                    // HTTPS offers only the None security mode but still allows all three token
                    // types.
                    SecurityPolicy = SecurityModes.None;
                    UserTokenType = UserTokenTypes.Anonymous | UserTokenTypes.UserName | UserTokenTypes.Certificate;
                    Encoding = EncodingTypes.Binary;
                    Encoding |= EncodingTypes.Xml;
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the type of the protocol.
        /// </summary>
        /// <value>The type of the protocol.</value>
        public ProtocolType ProtocolType
        {
            get;
            set;
        }

        /// <summary>
        /// Server endpoint port.
        /// </summary>
        /// <value>Port of the server endpoint.</value>
        public int Port
        {
            get;
            set;
        }

        /// <summary>
        /// Is endpoint enabled.
        /// </summary>
        /// <value>True when endpoint enabled; False otherwise.</value>
        public bool IsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the endpoint message encoding.
        /// </summary>
        /// <value>The message encoding are used by this endpoint.</value>
        public EncodingTypes Encoding
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the endpoint security policy.
        /// </summary>
        /// <value>The security policy are used by this endpoint.</value>
        public SecurityModes SecurityPolicy
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the UserToken.
        /// </summary>
        /// <value>The type of the UserToken.</value>
        public UserTokenTypes UserTokenType
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a deep copy of the current instance of the OpcUaServerEndpoint class.
        /// </summary>
        /// <returns>A clone of this OpcUaServerEndpoint object.</returns>
        public OpcUaServerEndpoint Clone()
        {
            // Every stored property is copied, so none of the defaults set by the constructor
            // survive in the clone.
            OpcUaServerEndpoint clone = new OpcUaServerEndpoint();
            clone.ProtocolType = ProtocolType;
            clone.Port = Port;
            clone.IsEnabled = IsEnabled;
            clone.Encoding = Encoding;
            clone.SecurityPolicy = SecurityPolicy;
            clone.UserTokenType = UserTokenType;
            return clone;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, <c>false</c>.</returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(OpcUaServerEndpoint other)
        {
            bool result = true;
            // Any difference writes a trace line with this instance's values, which
            // OpcUaServer.Equals treats as the new settings.
            if (other.ProtocolType != this.ProtocolType
                || other.Port != Port
                || other.IsEnabled != IsEnabled
                || other.Encoding != Encoding
                || other.SecurityPolicy != SecurityPolicy
                || other.UserTokenType != UserTokenType)
            {
                result = false;

                // Write to log.
                Utils.Trace(Utils.TraceMasks.Information, "Restart UA server because endpoint was changed. IsEnabled='{0}', Protocol='{1}', Port='{2}', Encoding='{3}', SecurityPolicy='{4}', UserTokenType='{5}'",
                            IsEnabled, ProtocolType, Port, Encoding, SecurityPolicy, UserTokenType);
            }

            return result;
        }
    }
}
