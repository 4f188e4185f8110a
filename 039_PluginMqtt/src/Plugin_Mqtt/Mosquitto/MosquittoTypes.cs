/*
 * Mirrors Mosquitto library constants and structures in managed form so native results, flags and
 * message records can cross interop. The flag enums combine by bitwise OR, and the error codes are
 * plain ints where zero is SUCCESS.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Plugin_Mqtt.Mosquitto
{
	[Flags]
	public enum MosquittoTlsCertReqs
	{
		VerifyNone = 0,
		VerifyPeer = 0x01,
		VerifyFailIfNoPeerCert = 0x02,
		VerifyClientOnce = 0x04,
		VerifyPostHandshake = 0x08,
		/// <summary>
		/// NONE and REQUIRED hold the same values as VerifyNone and VerifyPeer, so either name
		/// compares equal.
		/// </summary>
		NONE = VerifyNone,
		REQUIRED = VerifyPeer
	}

	public struct mosquitto_message
	{
		public int mid;
		/// <summary>
		/// The topic is marshalled as a null-terminated ANSI string pointer, while payload stays a
		/// raw pointer whose length is given by payloadlen.
		/// </summary>
		[MarshalAs(UnmanagedType.LPStr)]
		public string topic;
		public IntPtr payload;
		public int payloadlen;
		public int qos;
		public bool retain;
	}

	[Flags]
	public enum MOSQ_ACL
	{
		NONE = 0x00,
		READ = 0x01,
		WRITE = 0x02,
		SUBSCRIBE = 0x04
	}

	[Flags]
	public enum MosquittoLogLevel : uint
	{
		NONE = 0U,
		INFO = 1U << 0,
		NOTICE = 1U << 1,
		WARNING = 1U << 2,
		ERR = 1U << 3,
		DEBUG = 1U << 4,
		SUBSCRIBE = 1U << 5,
		UNSUBSCRIBE = 1U << 6,
		WEBSOCKETS = 1U << 7,
		/// <summary>
		/// INTERNAL is the top bit alone and ALL sets every lower bit, so ALL excludes INTERNAL;
		/// combining both gives 0xFFFFFFFF.
		/// </summary>
		INTERNAL = 0x80000000U,
		ALL = 0x7FFFFFFFU,
		/// <summary>
		/// The lower-case names carry the same values as the upper-case ones, so parsing either
		/// spelling yields the same flag.
		/// </summary>
		none = NONE,
		info = INFO,
		notice = NOTICE,
		warning = WARNING,
		error = ERR,
		debug = DEBUG,
		subscribe = SUBSCRIBE,
		unsubscribe = UNSUBSCRIBE,
		websockets = WEBSOCKETS,
		all = ALL
	}

	public enum MosquittoError : int
	{
		AUTH_CONTINUE = -4,
		NO_SUBSCRIBERS = -3,
		SUB_EXISTS = -2,
		CONN_PENDING = -1,

		SUCCESS = 0,
		NOMEM = 1,
		PROTOCOL = 2,
		INVAL = 3,
		NO_CONN = 4,
		CONN_REFUSED = 5,
		NOT_FOUND = 6,
		CONN_LOST = 7,
		TLS = 8,
		PAYLOAD_SIZE = 9,
		NOT_SUPPORTED = 10,
		AUTH = 11,
		ACL_DENIED = 12,
		UNKNOWN = 13,
		ERRNO = 14,
		EAI = 15,
		PROXY = 16,
		PLUGIN_DEFER = 17,
		MALFORMED_UTF8 = 18,
		KEEPALIVE = 19,
		LOOKUP = 20,
		MALFORMED_PACKET = 21,
		DUPLICATE_PROPERTY = 22,
		TLS_HANDSHAKE = 23,
		QOS_NOT_SUPPORTED = 24,
		OVERSIZE_PACKET = 25,
		OCSP = 26,
		QUEUE_FULL = 27
	}

	/// <summary>
	/// Pack = 4 aligns the fields on at most four-byte boundaries when they are marshalled.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct MosquittoAclMessage
	{
		public string topic;
		public IntPtr payload;
		public int payloadlen;
		public int qos;
		public bool retain;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct MosquittoClientInfoStruct {
		/// <summary>
		/// Every field is a raw pointer rather than a string, so no string marshalling happens for
		/// this struct.
		/// </summary>
		public IntPtr id;
		public IntPtr ipaddress;
		public IntPtr username;
		public IntPtr password;
	}
}
