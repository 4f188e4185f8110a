/*
 * Adds nothing to DataAccessServer; the constructor only hands the server thread, worker thread
 * and host searcher to the base.
 */
using System.Diagnostics.Tracing;
using System.Dynamic;
using System.Threading;
using Valrotia;
using Opc.Ua;
using Opc.Ua.Server;

namespace Plugin_OPCUA
{
	public class AlarmServer : DataAccessServer
	{
		public AlarmServer(OpcUaServerThread thread, Thread workerSubthread, HostSearcher hostSearcher) : base(thread, workerSubthread, hostSearcher)
		{
		}
	}
}
