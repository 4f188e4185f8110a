using System;
using System.Net;
using System.Threading;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // Describes the interface for a class along the lines of a Socket or ClientWebSocket
  public interface IGenericClient
  {
    /// <summary>
    /// Implementations wrap a socket-like transport; ReceiveSync returns one received block, and
    /// its size depends on InputBufferSize.
    /// </summary>
    int InputBufferSize { get; set; }

    void Close();
    void Abort();
    void SendSync(byte[] bytes, CancellationToken token);
    Byte[] ReceiveSync(CancellationToken token);
    /// <summary>
    /// State is a raw int so that implementations can store their own transport's state codes.
    /// </summary>
    int State { get; set; }
    void SetProxy(IWebProxy proxy);
    void Connect(ConnectionOptions options);
  }
  //////////////////////////////////////////////////////////////////////
}
