// Stand-in for the COM half of the OPC classic .NET API (OpcNetApi.Com, namespace OpcCom): the
// factory that reaches OPC classic servers through COM. There is no COM here, so it cannot make a
// connection.
using System;
using Opc;

namespace OpcCom
{
    public class Factory : IFactory
    {
        public IDisposable CreateInstance(URL url)
        {
            throw new ConnectFailedException("Cannot connect to " + url + ": OPC classic servers are reached through COM, which this platform does not have.");
        }
    }
}
