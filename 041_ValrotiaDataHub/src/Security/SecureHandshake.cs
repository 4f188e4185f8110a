/*
 * Encrypts and decrypts data for one browser view's session, using three kinds of key. One RSA key
 * pair is shared by every instance. Each view supplies its own RSA public key. Each session has a
 * symmetric key derived from its session id. SetSecureHandshakeKeys must run before any instance
 * is constructed. After that the order is: construct, set WebViewPublicKey, then call TestKeys,
 * which moves State to Ready or Error. Encrypt and decrypt calls pick a key by EncryptionKey value
 * and exchange data as Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using Valrotia.DataHub;

namespace Valrotia.DataHub.Security
{
	/// <summary>
	/// Represents a secure connection between a browser-based view and the Data Hub.
	/// </summary>
	/// <remarks>
	/// The Data Hub holds an RSA key pair set up through <see cref="SetSecureHandshakeKeys"/>.
	/// Each view supplies its own public key, and each session gets a symmetric key
	/// derived from its session id.
	/// </remarks>
	public class SecureHandshake
	{
		#region Constructors

		/// <summary>
		/// Throws unless the shared RSA key is set. The session key is derived at once from
		/// session.SessionId, so a null session fails with NullReferenceException.
		/// </summary>
		public SecureHandshake(DataHubSession session)
		{
			if (m_DataHubSecureHandshakeRsa == null)
			{
				throw new SecurityInfrastructureException("Unable to create SecureHandshake. DataHubRsa keys not initialized.");
			}

			m_Session = session;

			InitializeSessionKey();
			State = SecureHandshakeState.Initializing;
		}
		#endregion Constructors

		#region Public Operations

		/// <summary>
		/// Drops the session and session key but keeps the view's public key. After this, SessionId
		/// throws and CanEncrypt/CanDecrypt(SessionKey) return false.
		/// </summary>
		public void Close()
		{
			m_Session = null;
			m_SessionKey = null;
			State = SecureHandshakeState.Closed;
		}

		/// <summary>
		/// Raised with a null sender, since it is static.
		/// </summary>
		public static event EventHandler<Valrotia.DataHub.ServiceAvailabilityEventArgs> AvailabilityChanged;
		
		/// <summary>
		/// Replaces the key for all instances. Existing instances keep session keys derived from
		/// the earlier key. The event fires only in cloud configuration and only when rsa is
		/// non-null, so passing null clears the key silently.
		/// </summary>
		public static void SetSecureHandshakeKeys(RSACryptoServiceProvider rsa)
		{
			m_DataHubSecureHandshakeRsa = rsa;

			// Notify any listeners
			if(ManagerAccessor.SecurityManagerHelper.IsCloudConfiguration)
			{
				if(IsReady)
				{
					if(AvailabilityChanged != null) AvailabilityChanged(null, new Valrotia.DataHub.ServiceAvailabilityEventArgs("Secure Handshake", IsReady));
				}
			}
		}
		#endregion

		public enum SecureHandshakeState
		{
			Initializing, 
			WebViewPublicKeyAcquired, 
			Ready, 
			Error, 
			Closed
		};

		public enum EncryptionKey
		{
			DataHubPublicKey, 
			DataHubPrivateKey, 
			WebViewPublicKey, 
			SessionKey
		}

		#region Public Properties

		public static string DataHubPublicKey
		{
			// Public part only (false), so the private key never leaves through this property.
			get { return (m_DataHubSecureHandshakeRsa != null ? m_DataHubSecureHandshakeRsa.ToXmlString(false) : string.Empty); }
		}

		public static bool IsReady
		{
			get { return (m_DataHubSecureHandshakeRsa != null); }
		}

		public string WebViewPublicKey
		{
			// Throws NullReferenceException until the setter has run.
			get { return m_WebViewPublicKey.ToXmlString(false); }
			set
			{
				// Each assignment creates a fresh provider. Malformed XML throws from
				// FromXmlString before State changes.
				m_WebViewPublicKey = new RSACryptoServiceProvider();
				m_WebViewPublicKey.FromXmlString(value);

				State = SecureHandshakeState.WebViewPublicKeyAcquired;
			}
		}

		/// <summary>
		/// Checks keys in a fixed order: the view key must produce non-empty ciphertext, then the
		/// session key must round-trip the text. Any failure sets State to Error and rethrows, so
		/// Ready is only reached when both checks pass.
		/// </summary>
		internal void TestKeys()
		{
			string testString = "Hello World!";

			try
			{
				if (CanEncrypt(EncryptionKey.WebViewPublicKey))
				{
					string encryptedTestString = EncryptAsString(EncryptionKey.WebViewPublicKey, testString);
					if (string.IsNullOrEmpty(encryptedTestString))
					{
						throw new SecurityInfrastructureException("Unable to initialize SecureHandshake. WebViewPublicKey encryption test failed.");
					}
				} else
				{
					throw new SecurityInfrastructureException("Unable to initialize SecureHandshake. WebViewPublicKey encryption is not ready.");
				}

				if (CanEncrypt(EncryptionKey.SessionKey) && CanDecrypt(EncryptionKey.SessionKey))
				{
					string encryptedTestString = EncryptAsString(EncryptionKey.SessionKey, testString);
					// DecryptAsString returns null on a session-key failure, so a bad key surfaces
					// here as the "test failed" exception rather than a crypto exception.
					string decryptedTestString = DecryptAsString(EncryptionKey.SessionKey, encryptedTestString);
					if (!testString.Equals(decryptedTestString))
					{
						throw new SecurityInfrastructureException("Unable to initialize SecureHandshake. SessionKey encryption test failed.");
					}
				} else
				{
					throw new SecurityInfrastructureException("Unable to initialize SecureHandshake. SessionKey encryption is not ready.");
				}

				State = SecureHandshakeState.Ready;
			} catch (Exception ex)
			{
				State = SecureHandshakeState.Error;
				throw ex;
			}
		}

		public Guid SessionId
		{
			get { return m_Session.SessionId; }
		}

		public SymmetricAlgorithm SessionKey
		{
			get { return m_SessionKey; }
		}

		#endregion

		#region Public Operations

		/// <summary>
		/// The private key is never used for encryption. A value cast from outside the enum falls
		/// through and throws.
		/// </summary>
		public bool CanEncrypt(EncryptionKey key)
		{
			if (key == EncryptionKey.DataHubPublicKey)
			{
				return (m_DataHubSecureHandshakeRsa != null);
			}

			if (key == EncryptionKey.WebViewPublicKey)
			{
				return (m_WebViewPublicKey != null);
			}

			if (key == EncryptionKey.SessionKey)
			{
				return (m_SessionKey != null);
			}

			if (key == EncryptionKey.DataHubPrivateKey)
			{
				return false;
			}

			throw new SecurityInfrastructureException(string.Format("Unexpected EncryptionKey '{0}'.", key.ToString()));
		}

		/// <summary>
		/// The private key can decrypt only if the shared provider holds private parameters (not
		/// PublicOnly). Public keys never decrypt.
		/// </summary>
		public bool CanDecrypt(EncryptionKey key)
		{
			if (key == EncryptionKey.DataHubPrivateKey)
			{
				return (m_DataHubSecureHandshakeRsa != null && !m_DataHubSecureHandshakeRsa.PublicOnly);
			}

			if (key == EncryptionKey.DataHubPublicKey)
			{
				return false;
			}

			if (key == EncryptionKey.WebViewPublicKey)
			{
				return false;
			}

			if (key == EncryptionKey.SessionKey)
			{
				return (m_SessionKey != null);
			}

			throw new SecurityInfrastructureException(string.Format("Unexpected EncryptionKey '{0}'.", key.ToString()));
		}

		public string EncryptAsString(EncryptionKey key, string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			return EncryptAsString(key, data);
		}

		public string EncryptAsString(EncryptionKey key, byte[] data)
		{
			if (key == EncryptionKey.DataHubPublicKey)
			{
				// true selects OAEP padding. Input longer than the key's OAEP limit throws
				// CryptographicException.
				return Convert.ToBase64String(m_DataHubSecureHandshakeRsa.Encrypt(data, true));
			}

			if (key == EncryptionKey.DataHubPrivateKey)
			{
				throw new SecurityInfrastructureException(string.Format("Unsupported operation: unable to encrypt using '{0}'.", key.ToString()));
			}

			if (key == EncryptionKey.WebViewPublicKey)
			{
				return Convert.ToBase64String(m_WebViewPublicKey.Encrypt(data, true));
			}

			if (key == EncryptionKey.SessionKey)
			{
				// Each call creates a new encryptor from the same Key and IV, so identical input
				// always gives identical Base64 output.
				ICryptoTransform xform = m_SessionKey.CreateEncryptor();
				return Convert.ToBase64String(xform.TransformFinalBlock(data, 0, data.Length));
			}

			throw new SecurityInfrastructureException(string.Format("Unexpected EncryptionKey '{0}'.", key.ToString()));
		}

		public string DecryptAsString(EncryptionKey key, string text)
		{
			string result;
			// Base64 is decoded before the key is checked, so malformed text throws
			// FormatException even for unsupported keys.
			byte[] data = Convert.FromBase64String(text);

			if (key == EncryptionKey.DataHubPublicKey)
			{
				throw new SecurityInfrastructureException(string.Format("Unsupported operation: unable to decrypt using '{0}'.", key.ToString()));
			}

			if (key == EncryptionKey.DataHubPrivateKey)
			{
				// Empty input returns an empty string without touching RSA. RSA failures
				// propagate.
				if (data.Length == 0)
				{
					return string.Empty;
				}
				byte[] decryptedData = m_DataHubSecureHandshakeRsa.Decrypt(data, true);
				return Encoding.UTF8.GetString(decryptedData);
			}

			if (key == EncryptionKey.WebViewPublicKey)
			{
				throw new SecurityInfrastructureException(string.Format("Unsupported operation: unable to decrypt using '{0}'.", key.ToString()));
			}

			if (key == EncryptionKey.SessionKey)
			{
				if (data.Length == 0)
				{
					// empty string
					return string.Empty;
				}
				// Unlike the RSA branch, session-key failures such as bad padding return null
				// instead of throwing.
				try
				{
					ICryptoTransform xform = m_SessionKey.CreateDecryptor();
					result = Encoding.UTF8.GetString(xform.TransformFinalBlock(data, 0, data.Length));
				} catch (Exception)
				{
					result = null;
				}
				return result;
			}

			throw new SecurityInfrastructureException(string.Format("Unexpected EncryptionKey '{0}'.", key.ToString()));
		}

		/// <summary>
		/// Has no empty-input shortcut and no catch, so every decoding or transform error reaches
		/// the caller.
		/// </summary>
		public byte[] DecryptAsBytes(EncryptionKey key, string text)
		{
			byte[] data = Convert.FromBase64String(text);

			if (key == EncryptionKey.DataHubPublicKey)
			{
				throw new SecurityInfrastructureException(string.Format("Unsupported operation: unable to decrypt using '{0}'.", key.ToString()));
			}

			if (key == EncryptionKey.DataHubPrivateKey)
			{
				return m_DataHubSecureHandshakeRsa.Decrypt(data, true);
			}

			if (key == EncryptionKey.WebViewPublicKey)
			{
				throw new SecurityInfrastructureException(string.Format("Unsupported operation: unable to decrypt using '{0}'.", key.ToString()));
			}

			if (key == EncryptionKey.SessionKey)
			{
				ICryptoTransform xform = m_SessionKey.CreateDecryptor();
				return xform.TransformFinalBlock(data, 0, data.Length);
			}

			throw new SecurityInfrastructureException(string.Format("Unexpected EncryptionKey '{0}'.", key.ToString()));
		}

		#endregion

		#region Private Routines

		/// <summary>
		/// RijndaelManaged defaults to a 32-byte key and a 16-byte IV, so 48 bytes are taken from
		/// the signature. For example, a 1024-bit RSA key gives a 128-byte signature: bytes 0–31
		/// become the key and 32–47 the IV. A modulus under 384 bits makes Array.Copy throw. PKCS#1
		/// v1.5 signatures are deterministic, so the same session id and RSA key always reproduce
		/// the same session key.
		/// </summary>
		private void InitializeSessionKey()
		{
			// Create a key that's unique to the session
			m_SessionKey = new RijndaelManaged();

			// Guid.ToString() uses the hyphenated "D" format, so the hashed text is fixed for a
			// given id.
			byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(m_Session.SessionId.ToString()));
			byte[] signedBytes = m_DataHubSecureHandshakeRsa.SignHash(hashBytes, CryptoConfig.MapNameToOID("MD5"));

			byte[] newKey = new byte[m_SessionKey.Key.Length];
			int offset = 0;
			Array.Copy(signedBytes, offset, newKey, 0, m_SessionKey.Key.Length);

			byte[] newIV = new byte[m_SessionKey.IV.Length];
			offset = m_SessionKey.Key.Length;
			Array.Copy(signedBytes, offset, newIV, 0, m_SessionKey.IV.Length);

			m_SessionKey.Key = newKey;
			m_SessionKey.IV = newIV;
		}
		#endregion

		#region Private Members 

		/// <summary>
		/// Static and shared by every instance. The constructor requires it to be non-null.
		/// </summary>
		static RSACryptoServiceProvider m_DataHubSecureHandshakeRsa = null;

		// the key provided by the web view to encrypt requests coming from the Data Hub
		RSACryptoServiceProvider m_WebViewPublicKey = null;							

		// unique, session-based key used for encryption/decryption of routine/sensitive information
		SymmetricAlgorithm m_SessionKey = null;		

		DataHubSession m_Session = null;
		/// <summary>
		/// Written by the constructor, the WebViewPublicKey setter, TestKeys and Close.
		/// </summary>
		public SecureHandshakeState State;

		#endregion
	}
}
