using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace RemoteConfig
{
	public class NetworkHelper
	{
		/// <summary>
		/// Resolves the name through DNS, so a name that fails to resolve yields false rather than
		/// an error. A match on either loopback or any address of this machine counts.
		/// </summary>
		public static bool GetIsLocalHost(string host)
		{
			try
			{
				if (string.IsNullOrEmpty(host))
				{
					return false;
				}

				// get host IP addresses
				IPAddress[] hostIPs = Dns.GetHostAddresses(host);
				// get local IP addresses
				IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

				// test if any host IP equals to any local IP or to localhost
				foreach (IPAddress hostIP in hostIPs)
				{
					// is localhost
					if (IPAddress.IsLoopback(hostIP)) return true;
					// is local address
					foreach (IPAddress localIP in localIPs)
					{
						if (hostIP.Equals(localIP)) return true;
					}
				}
			}
			catch { }
			return false;
		}

	}
}
