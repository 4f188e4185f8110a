/*
 * A serializable set of connection options: host, a web port and a second port, and flags for
 * HTTPS, SSL, WebSocket and untrusted certificates.
 */
using Valrotia.DataHubWebView.Literals;
using System;


namespace Valrotia.DataHubWebView
{
	[Serializable]
	public class DataConnectionSettings
	{
		public string Host
		{ get; set; }
		public int WebPort
		{ get; set; }
		public int Port
		{ get; set; }
		public bool IsWebHttps
		{ get; set; }
		public bool IsSsl
		{ get; set; }
		public bool IsWebSocket
		{ get; set; }
		public bool AcceptUntrustedCert
		{ get; set; }
	}
}
