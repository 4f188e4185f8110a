/*
 * Bit flags naming the parts of the system a log message can come from. Clients and Servers are
 * ready-made masks that group those bits.
 */
using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // Parts of the system that a log message can come from
  [Flags]
  public enum LogFacility
  {
    TcpServer = 0x0001,
    TcpSlave = 0x0002,
    TcpMaster = 0x0004,
    OpcClient = 0x0008,
    OpcServer = 0x0010,
    DdeClient = 0x0020,
    DdeServer = 0x0040,
    General = 0x0080,
    /// <summary>
    /// Test membership with &amp;, e.g. TcpSlave &amp; Clients is nonzero; General belongs to
    /// neither group.
    /// </summary>
    Clients = TcpSlave | OpcClient | DdeClient,
    Servers = TcpServer | TcpMaster | OpcServer | DdeServer
  }
  //////////////////////////////////////////////////////////////////////
}
