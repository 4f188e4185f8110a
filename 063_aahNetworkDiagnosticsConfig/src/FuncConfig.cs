/*
 * Packs a host list for storage and reads it back. Serialize turns AccessibleURLs into indented
 * JSON and signs that text with the certificate given by thumbprint. It then wraps the text and
 * the signature in an outer JSON object. DeSerialize parses the outer object and can verify the
 * signature. DeserializeAllowedHosts then parses its Data back into AccessibleURLs. The signature
 * covers the exact Data string, so any change to that text between signing and checking is a
 * mismatch.
 */
using System;
using Newtonsoft.Json;
using System.Security;
using Historian.ZENVIVIO;

namespace aahNetworkDiagnostics.Config
{
	public class FuncConfig : IEquatable<FuncConfig>
	{
		public const string DefaultDigitalSignatureThumbprint = "55A62A82A855204581F087C348A2EA6E36458B8A";

		public string Data { get; set; }
		public string DetachedSignature { get; set; }

		public static FuncConfig DeSerialize(string serialized, bool verifySignature)
		{
			if (string.IsNullOrEmpty(serialized))
				throw new SecurityException("There is no data to de-serialized");

			// this will throw if it fails
			FuncConfig funcConfig = JsonConvert.DeserializeObject<FuncConfig>(serialized);

			// Verification runs only when Data is non-empty and verifySignature is true; otherwise
			// the parsed object comes back unchecked.
			if (string.IsNullOrEmpty(funcConfig.Data) || !verifySignature)
				return funcConfig;

			// Checks always use the default thumbprint, whatever thumbprint Serialize was given
			// when signing.
			DigitalSignature.VerifySignature(funcConfig.Data, funcConfig.DetachedSignature, DefaultDigitalSignatureThumbprint);

			return funcConfig;
		}

		/// <summary>
		/// Takes an already parsed FuncConfig and reads only its Data text; no signature check
		/// takes place here.
		/// </summary>
		public static AccessibleURLs DeserializeAllowedHosts(FuncConfig serialized)
		{
			if (serialized == null) 
				throw new SecurityException("There is no data to de-serialized");
			
			// this will throw if it fails
			return JsonConvert.DeserializeObject<AccessibleURLs>(serialized.Data);
		}

		public static string Serialize(AccessibleURLs hosts, string certificateThumbprint = DefaultDigitalSignatureThumbprint)
		{
			if (hosts == null)
				throw new ArgumentNullException(nameof(hosts));

			string data = JsonConvert.SerializeObject(hosts, Formatting.Indented);

			// The signature is computed over the same indented string that is stored as Data.
			string detachedSignature = DigitalSignature.Sign(certificateThumbprint, data);

			FuncConfig output = new FuncConfig{ Data = data, DetachedSignature = detachedSignature } ;
			return JsonConvert.SerializeObject(output, Formatting.Indented);
		}

		public bool Equals(FuncConfig other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return string.Equals(Data, other.Data) && string.Equals(DetachedSignature, other.DetachedSignature);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != GetType())
				return false;
			return Equals((FuncConfig)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Combines both fields the way Equals compares them; null fields add 0.
				return ((Data != null ? Data.GetHashCode() : 0) * 397) ^ (DetachedSignature != null ? DetachedSignature.GetHashCode() : 0);
			}
		}
	}
}
