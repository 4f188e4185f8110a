// Stand-in for the communication interfaces of the Cet.IO library (not served): a client medium
// that sends a request, a protocol with its codec, the data of one exchange and its result.
using Cet.IO.Protocols;

namespace Cet.IO
{
    /// <summary>
    /// A medium that carries encoded requests to a device.
    /// </summary>
    public interface ICommClient
    {
        int Latency { get; set; }

        /// <summary>
        /// Sends data.OutgoingData. A medium that answers later returns null once it has sent.
        /// </summary>
        CommResponse Query(ClientCommData data);
    }
}

namespace Cet.IO.Protocols
{
    public interface IProtocol
    {
        IProtocolCodec Codec { get; }
    }

    /// <summary>
    /// Turns a client's request into bytes and the device's bytes back into its reply.
    /// </summary>
    public interface IProtocolCodec
    {
        void ClientEncode(ClientCommData data);
        CommResponse ClientDecode(ClientCommData data);
    }

    public class CommDataBase
    {
        /// <summary>
        /// The protocol's own view of the exchange (a ModbusCommand for Modbus).
        /// </summary>
        public object UserData;
    }

    /// <summary>
    /// One exchange of a client: the request it encodes and the bytes it decodes.
    /// </summary>
    public class ClientCommData : CommDataBase
    {
        public readonly IProtocol OwnerProtocol;
        public ByteArrayWriter OutgoingData;
        public ByteArrayReader IncomingData;

        public ClientCommData(IProtocol protocol)
        {
            OwnerProtocol = protocol;
        }
    }

    /// <summary>
    /// The result of an exchange: its data, a ResponseStatus value and a description of a failure.
    /// </summary>
    public class CommResponse
    {
        public static class ResponseStatus
        {
            public const int Unknown = 0;
            /// <summary>Not enough bytes yet for a whole reply, or an exchange that never completed.</summary>
            public const int Incomplete = 1;
            /// <summary>The medium or the byte stream failed.</summary>
            public const int Error = 2;
            public const int Success = 3;
            /// <summary>The device answered with a protocol exception.</summary>
            public const int Exception = 4;
        }

        public readonly CommDataBase Data;
        public readonly int Status;
        public readonly string Description;
        public readonly int Address;

        public CommResponse(CommDataBase data, int status, string description)
        {
            Data = data;
            Status = status;
            Description = description;
        }

        /// <summary>
        /// A result for the device at address (the Modbus unit number).
        /// </summary>
        public CommResponse(int address, CommDataBase data, int status, string description)
            : this(data, status, description)
        {
            Address = address;
        }
    }
}
