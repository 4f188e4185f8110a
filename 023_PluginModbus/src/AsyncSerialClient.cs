/*
 * Wraps a connected socket as a Modbus client. Query sends request bytes directly, while replies
 * arrive asynchronously. Setting Port resets the Incoming buffer and starts a BeginReceive. Each
 * completion passes through ReceiveCallback to ProcessReceiveResult, which appends the bytes,
 * decodes as many frames as the protocol codec accepts, raises onResponse for each, trims consumed
 * bytes and queues the next receive. Errors are reported as Error responses through onResponse.
 */
using System;
using System.IO.Ports;
using Cet.IO;
using Cet.IO.Protocols;

namespace Plugin_Modbus
{
	/// <summary>
	/// Event argument carrying a single value of type T to onResponse handlers.
	/// </summary>
	public class GeneralEventArgs<T> : EventArgs
	{
		public T Payload;
		public GeneralEventArgs(T value)
		{
			Payload = value;
		}
	}

	public class AsyncIpClient: ICommClient
	{
		private System.Net.Sockets.Socket _Port;
		public System.Net.Sockets.Socket Port
		{
			get { return _Port; }
			// Assigning a non-null socket discards any buffered bytes and starts receiving;
			// assigning null clears the field and starts no receive.
			set {
				_Port = value;
				if( _Port != null ) {
					if( Incoming != null )
						Incoming.Length.ToString();
					Incoming = new ByteArrayWriter();
					StartReceiving();
				}
			}
		}		
		public int Latency { get; set; }
		/// <summary>
		/// Limit on undecoded bytes left in Incoming after a decode pass; beyond it they are
		/// reported and dropped.
		/// </summary>
		private int MaxUnrecognizedBytes = 512;
		/// <summary>
		/// One receive fills at most 1024 bytes; longer frames build up across several receives in
		/// Incoming.
		/// </summary>
		private byte[] Buffer = new byte[1024];
		private ByteArrayWriter Incoming;
		private IProtocol Protocol;
		public AsyncIpClient(System.Net.Sockets.Socket port, IProtocol protocol)
		{
			Protocol = protocol;
			Port = port;
		}
		/// <summary>
		/// Only starts a receive on a connected socket; a failure to start is reported through
		/// onResponse as an Error response, not thrown.
		/// </summary>
		private void  StartReceiving()
		{
			if(	Port != null &&
				Port.Connected ) {
				try {
					Port.Blocking = true;
					Port.BeginReceive( Buffer, 0, Buffer.Length, System.Net.Sockets.SocketFlags.None,
							new AsyncCallback(ReceiveCallback), this).CompletedSynchronously.ToString();
				} catch( Exception ex ) {
					if( onResponse != null )
						onResponse(this, new GeneralEventArgs<CommResponse>(new CommResponse(null, 
								(byte)CommResponse.ResponseStatus.Error, ex.Message)));
				}
			}
		}
		/// <summary>
		/// Exceptions from processing are reported, with handler exceptions swallowed, and then a
		/// new receive is started so the loop continues.
		/// </summary>
		public void ReceiveCallback(IAsyncResult ar)
		{
			try {
				ProcessReceiveResult( ar, false );
			} catch( Exception ex ) {
				try {
					if( onResponse != null )
						onResponse(this, new GeneralEventArgs<CommResponse>(new CommResponse(null, 
								(byte)CommResponse.ResponseStatus.Error, ex.Message)));
				} catch( Exception ) {
				}
				StartReceiving();
			}
		}
		public void ProcessReceiveResult(IAsyncResult ar, bool isSynchronous)
		{
			if( Port == null || !Port.Connected )
				return;
			System.Net.Sockets.SocketError socketErr;
			int recvd;
			try {
				recvd = Port.EndReceive( ar, out socketErr );
			} catch( Exception ) {
				return;
			}
			// A non-positive count returns without calling StartReceiving, so no further receive
			// is queued.
			if( recvd <= 0 )
				return;
			Incoming.WriteBytes( Buffer, 0, recvd );
			ByteArrayReader rev = Incoming.ToReader();
			// Count of bytes consumed by decoded frames; it stays 0 if nothing decodes.
			int index = 0;
			ClientCommData response;
			do {
				response = new ClientCommData(Protocol);
				response.UserData = new ModbusCommand(0,0,0);			// Must have a UserData object of the correct type
				response.IncomingData = rev;
				CommResponse commResponse = null;
				try {
					commResponse = response.OwnerProtocol.Codec.ClientDecode(response);
				} catch( Exception ) {
					break;
				}
				if( commResponse != null ) {
					if( commResponse.Status == CommResponse.ResponseStatus.Incomplete )
						//	No response yet - need more data
						break;
					// Position+1 becomes the number of bytes later removed from the front of
					// Incoming.
					index = response.IncomingData.Position+1;
					if( onResponse != null )
						onResponse( this, new GeneralEventArgs<CommResponse>(commResponse) );
				}
			} while( response != null );
			// Example: 600 bytes buffered with index 50 leaves 550 > 512, so all 550 are reported
			// in hex and index becomes 600, emptying the buffer.
			if( Incoming.Length - index > MaxUnrecognizedBytes ) {
				if( onResponse != null ) {
					System.Text.StringBuilder garbage = new System.Text.StringBuilder();
					for( int i=index; i<Incoming.Length; i++)
						garbage.AppendFormat(" {0:X}", response.IncomingData.GetByte(i));
					CommResponse clr = new CommResponse(null, (byte)CommResponse.ResponseStatus.Error, 
								String.Format("{0} bytes of garbage detected on the socket: {1}",
								Incoming.Length - index, garbage.ToString()));
					onResponse(this, new GeneralEventArgs<CommResponse>(clr));
				}
				index = Incoming.Length;
			}
			// Keeps only the undecoded tail, so a partial frame is completed by later receives.
			Incoming.RemoveStart(index);
			if( Port != null && Port.Connected )
				StartReceiving();
		}
		public event EventHandler<GeneralEventArgs<CommResponse>> onResponse;
		/// <summary>
		/// The reply is not returned here but arrives later through onResponse, so null means the
		/// bytes were sent, or that there was no socket. A short send or an exception returns an
		/// Error response.
		/// </summary>
		public CommResponse Query(ClientCommData data)
		{
			if( Port != null ) {
				try {
					byte[] dat = ((IByteArray)data.OutgoingData).Data;
					if( Port.Send( dat ) != dat.Length )
						return new CommResponse(null, (byte)CommResponse.ResponseStatus.Error, "Send timed out");
				} catch( Exception ex ) {
					return new CommResponse(null, (byte)CommResponse.ResponseStatus.Error, ex.Message);
				}
			}
			return null;
		}
	}
	public static class AsyncSocketExtensions
	{
		/// <summary>
		/// Builds an AsyncIpClient, which starts receiving at once if the socket is connected.
		/// </summary>
		public static ICommClient GetAsyncClient(this System.Net.Sockets.Socket port, IProtocol protocol)
		{
			return new AsyncIpClient(port, protocol);
		}
	}
}
