using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using HttpNamespaceManager.Lib.AccessControl;

namespace HttpNamespaceManager.Lib.AccessControl
{
	/// <summary>
	/// Flags of LocalAlloc.
	/// </summary>
	[Flags]
	public enum LocalAllocFlags : uint
	{
		LMEM_FIXED = 0x0000,
		LMEM_ZEROINIT = 0x0040,
		LPTR = LMEM_FIXED | LMEM_ZEROINIT
	}

	/// <summary>
	/// A security descriptor in its SDDL text form.
	/// </summary>
	public class SecurityDescriptor
	{
		public SecurityDescriptor(string sddl)
		{
			Sddl = sddl;
		}

		public string Sddl { get; private set; }

		public override string ToString()
		{
			return Sddl;
		}
	}
}

namespace HttpNamespaceManager.Lib
{
	/// <summary>
	/// An SSL certificate bound to an address and port in the HTTP server API.
	/// </summary>
	public class SslCertificateBinding
	{
		public IPAddress IPAddress { get; set; }
		public int Port { get; set; }
		public string Thumbprint { get; set; }
		public Guid AppId { get; set; }
		public string StoreName { get; set; }
	}

	/// <summary>
	/// The URL reservations and SSL certificate bindings of the Windows HTTP server API
	/// (httpapi.dll).
	/// </summary>
	public class HttpApi
	{
		const int HttpServiceConfigSSLCertInfo = 1;
		const int HttpServiceConfigUrlAclInfo = 2;
		const int HttpServiceConfigQueryNext = 2;
		const uint ErrorNoMoreItems = 259;
		const uint ErrorInsufficientBuffer = 122;
		const uint HttpInitializeConfig = 2;

		[StructLayout(LayoutKind.Sequential)]
		struct HTTPAPI_VERSION { public ushort Major; public ushort Minor; }

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct HTTP_SERVICE_CONFIG_URLACL_SET { public IntPtr pUrlPrefix; public IntPtr pStringSecurityDescriptor; }

		[StructLayout(LayoutKind.Sequential)]
		struct HTTP_SERVICE_CONFIG_URLACL_QUERY { public int QueryDesc; public IntPtr pUrlPrefix; public uint dwToken; }

		[StructLayout(LayoutKind.Sequential)]
		struct HTTP_SERVICE_CONFIG_SSL_SET
		{
			public IntPtr pIpPort;
			public uint SslHashLength;
			public IntPtr pSslHash;
			public Guid AppId;
			public IntPtr pSslCertStoreName;
			public uint DefaultCertCheckMode;
			public uint DefaultRevocationFreshnessTime;
			public uint DefaultRevocationUrlRetrievalTimeout;
			public IntPtr pDefaultSslCtlIdentifier;
			public IntPtr pDefaultSslCtlStoreName;
			public uint DefaultFlags;
		}

		[StructLayout(LayoutKind.Sequential)]
		struct HTTP_SERVICE_CONFIG_SSL_QUERY { public int QueryDesc; public IntPtr pIpPort; public uint dwToken; }

		[DllImport("httpapi.dll")]
		static extern uint HttpInitialize(HTTPAPI_VERSION version, uint flags, IntPtr reserved);

		[DllImport("httpapi.dll")]
		static extern uint HttpTerminate(uint flags, IntPtr reserved);

		[DllImport("httpapi.dll")]
		static extern uint HttpQueryServiceConfiguration(IntPtr serviceHandle, int configId, IntPtr pInput, int inputLength,
			IntPtr pOutput, int outputLength, out int returnLength, IntPtr overlapped);

		[DllImport("httpapi.dll")]
		static extern uint HttpSetServiceConfiguration(IntPtr serviceHandle, int configId, IntPtr pConfigInformation, int configInformationLength, IntPtr overlapped);

		[DllImport("httpapi.dll")]
		static extern uint HttpDeleteServiceConfiguration(IntPtr serviceHandle, int configId, IntPtr pConfigInformation, int configInformationLength, IntPtr overlapped);

		static void Call(Action action)
		{
			uint result = HttpInitialize(new HTTPAPI_VERSION { Major = 1 }, HttpInitializeConfig, IntPtr.Zero);
			if (result != 0)
				throw new InvalidOperationException(Util.GetErrorMessage(result));
			try
			{
				action();
			}
			finally
			{
				HttpTerminate(HttpInitializeConfig, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Queries entry number token of a configuration; null when there are no more entries.
		/// </summary>
		static IntPtr QueryNext(int configId, object query, out int length)
		{
			IntPtr input = Marshal.AllocHGlobal(Marshal.SizeOf(query));
			try
			{
				Marshal.StructureToPtr(query, input, false);
				int size = 0;
				uint result = HttpQueryServiceConfiguration(IntPtr.Zero, configId, input, Marshal.SizeOf(query), IntPtr.Zero, 0, out size, IntPtr.Zero);
				length = size;
				if (result == ErrorNoMoreItems)
					return IntPtr.Zero;
				if (result != ErrorInsufficientBuffer)
					throw new InvalidOperationException(Util.GetErrorMessage(result));
				IntPtr output = Util.LocalAlloc(LocalAllocFlags.LPTR, (uint)size);
				result = HttpQueryServiceConfiguration(IntPtr.Zero, configId, input, Marshal.SizeOf(query), output, size, out size, IntPtr.Zero);
				if (result != 0)
				{
					Util.LocalFree(output);
					throw new InvalidOperationException(Util.GetErrorMessage(result));
				}
				return output;
			}
			finally
			{
				Marshal.FreeHGlobal(input);
			}
		}

		/// <summary>
		/// The URL reservations, by URL prefix, with their access rules.
		/// </summary>
		public Dictionary<string, SecurityDescriptor> QueryHttpNamespaceAcls()
		{
			var acls = new Dictionary<string, SecurityDescriptor>();
			Call(() =>
			{
				for (uint token = 0; ; token++)
				{
					int length;
					IntPtr output = QueryNext(HttpServiceConfigUrlAclInfo, new HTTP_SERVICE_CONFIG_URLACL_QUERY { QueryDesc = HttpServiceConfigQueryNext, dwToken = token }, out length);
					if (output == IntPtr.Zero)
						break;
					var set = (HTTP_SERVICE_CONFIG_URLACL_SET)Marshal.PtrToStructure(output, typeof(HTTP_SERVICE_CONFIG_URLACL_SET));
					acls[Marshal.PtrToStringUni(set.pUrlPrefix)] = new SecurityDescriptor(Marshal.PtrToStringUni(set.pStringSecurityDescriptor));
					Util.LocalFree(output);
				}
			});
			return acls;
		}

		/// <summary>
		/// The SSL certificate bindings, by "address:port".
		/// </summary>
		public Dictionary<string, SslCertificateBinding> QuerySslCertificateBindings()
		{
			var bindings = new Dictionary<string, SslCertificateBinding>();
			Call(() =>
			{
				for (uint token = 0; ; token++)
				{
					int length;
					IntPtr output = QueryNext(HttpServiceConfigSSLCertInfo, new HTTP_SERVICE_CONFIG_SSL_QUERY { QueryDesc = HttpServiceConfigQueryNext, dwToken = token }, out length);
					if (output == IntPtr.Zero)
						break;
					var set = (HTTP_SERVICE_CONFIG_SSL_SET)Marshal.PtrToStructure(output, typeof(HTTP_SERVICE_CONFIG_SSL_SET));
					var hash = new byte[set.SslHashLength];
					Marshal.Copy(set.pSslHash, hash, 0, hash.Length);
					var binding = new SslCertificateBinding
					{
						IPAddress = ReadAddress(set.pIpPort, out int port),
						Port = port,
						Thumbprint = BitConverter.ToString(hash).Replace("-", ""),
						AppId = set.AppId,
						StoreName = set.pSslCertStoreName == IntPtr.Zero ? null : Marshal.PtrToStringUni(set.pSslCertStoreName)
					};
					bindings[binding.IPAddress + ":" + binding.Port] = binding;
					Util.LocalFree(output);
				}
			});
			return bindings;
		}

		/// <summary>
		/// Reads an IPv4 or IPv6 socket address.
		/// </summary>
		static IPAddress ReadAddress(IntPtr sockaddr, out int port)
		{
			short family = Marshal.ReadInt16(sockaddr);
			port = (Marshal.ReadByte(sockaddr, 2) << 8) | Marshal.ReadByte(sockaddr, 3);
			var bytes = new byte[family == 23 ? 16 : 4];
			Marshal.Copy(sockaddr + (family == 23 ? 8 : 4), bytes, 0, bytes.Length);
			return new IPAddress(bytes);
		}

		/// <summary>
		/// Writes an address and port as an IPv4 or IPv6 socket address.
		/// </summary>
		static IntPtr WriteAddress(IPAddress address, int port)
		{
			byte[] bytes = address.GetAddressBytes();
			bool v6 = bytes.Length == 16;
			IntPtr sockaddr = Util.LocalAlloc(LocalAllocFlags.LPTR, v6 ? 28u : 16u);
			Marshal.WriteInt16(sockaddr, (short)(v6 ? 23 : 2));
			Marshal.WriteByte(sockaddr, 2, (byte)(port >> 8));
			Marshal.WriteByte(sockaddr, 3, (byte)port);
			Marshal.Copy(bytes, 0, sockaddr + (v6 ? 8 : 4), bytes.Length);
			return sockaddr;
		}

		static byte[] FromHex(string thumbprint)
		{
			var bytes = new byte[thumbprint.Length / 2];
			for (int ii = 0; ii < bytes.Length; ii++)
				bytes[ii] = Convert.ToByte(thumbprint.Substring(ii * 2, 2), 16);
			return bytes;
		}

		/// <summary>
		/// Puts the certificate (taken from the source store) in the external store and binds it to
		/// the address and port for the application id.
		/// </summary>
		public bool SetHttpsNamespaceBindExternal(string address, int port, string sourceStoreType, string sourceStorePath,
			string externalStoreType, string externalStorePath, string thumbprint, string appId)
		{
			try
			{
				var source = new Opc.Ua.CertificateStoreIdentifier { StoreType = sourceStoreType, StorePath = sourceStorePath };
				var external = new Opc.Ua.CertificateStoreIdentifier { StoreType = externalStoreType, StorePath = externalStorePath };
				using (Opc.Ua.ICertificateStore from = source.OpenStore())
				using (Opc.Ua.ICertificateStore to = external.OpenStore())
				{
					X509Certificate2 certificate = from.FindByThumbprint(thumbprint);
					if (certificate == null)
						return false;
					if (to.FindByThumbprint(thumbprint) == null)
						to.Add(certificate);
				}
				string[] store = externalStorePath.Split('\\');
				byte[] hash = FromHex(thumbprint);
				bool result = false;
				Call(() =>
				{
					IntPtr sockaddr = WriteAddress(IPAddress.Parse(address), port);
					IntPtr hashPtr = Marshal.AllocHGlobal(hash.Length);
					IntPtr storeName = Marshal.StringToHGlobalUni(store[store.Length - 1]);
					var set = new HTTP_SERVICE_CONFIG_SSL_SET { pIpPort = sockaddr, SslHashLength = (uint)hash.Length, pSslHash = hashPtr, AppId = new Guid(appId), pSslCertStoreName = storeName };
					IntPtr setPtr = Marshal.AllocHGlobal(Marshal.SizeOf(set));
					try
					{
						Marshal.Copy(hash, 0, hashPtr, hash.Length);
						Marshal.StructureToPtr(set, setPtr, false);
						result = HttpSetServiceConfiguration(IntPtr.Zero, HttpServiceConfigSSLCertInfo, setPtr, Marshal.SizeOf(set), IntPtr.Zero) == 0;
					}
					finally
					{
						Marshal.FreeHGlobal(setPtr);
						Marshal.FreeHGlobal(storeName);
						Marshal.FreeHGlobal(hashPtr);
						Util.LocalFree(sockaddr);
					}
				});
				return result;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Removes the SSL binding of "address:port" when it binds the certificate.
		/// </summary>
		public bool RemoveHttpsNamespaceBindExternal(string ipPort, string thumbprint)
		{
			try
			{
				SslCertificateBinding binding;
				if (!QuerySslCertificateBindings().TryGetValue(ipPort, out binding) || !string.Equals(binding.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase))
					return false;
				bool result = false;
				Call(() =>
				{
					IntPtr sockaddr = WriteAddress(binding.IPAddress, binding.Port);
					var set = new HTTP_SERVICE_CONFIG_SSL_SET { pIpPort = sockaddr };
					IntPtr setPtr = Marshal.AllocHGlobal(Marshal.SizeOf(set));
					try
					{
						Marshal.StructureToPtr(set, setPtr, false);
						result = HttpDeleteServiceConfiguration(IntPtr.Zero, HttpServiceConfigSSLCertInfo, setPtr, Marshal.SizeOf(set), IntPtr.Zero) == 0;
					}
					finally
					{
						Marshal.FreeHGlobal(setPtr);
						Util.LocalFree(sockaddr);
					}
				});
				return result;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
