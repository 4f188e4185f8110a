using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Valrotia.Tests
{
    /// <summary>
    /// A Modbus TCP slave on 127.0.0.1 for the Modbus plugin to poll: 100 coils, discrete inputs,
    /// holding and input registers, function codes 1-6, 15, 16 and 22. An address past the end,
    /// or any request while Failing is set, is answered with exception 2 (illegal data address).
    /// Dispose takes the slave down: it stops listening and drops its connections.
    /// </summary>
    sealed class ModbusSlave : IDisposable
    {
        public readonly bool[] Coils = new bool[100], Inputs = new bool[100];
        public readonly ushort[] Holding = new ushort[100], InputRegisters = new ushort[100];
        public volatile bool Failing;
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly List<TcpClient> clients = new List<TcpClient>();

        public ModbusSlave()
        {
            listener.Start();
            new Thread(() => {
                try {
                    while (true) {
                        TcpClient client = listener.AcceptTcpClient();
                        lock (clients)
                            clients.Add(client);
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) {
                    // Stopped: under Mono a stopped listener throws InvalidOperationException.
                }
            }) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        void Serve(TcpClient client)
        {
            try {
                using (client)
                using (BinaryReader reader = new BinaryReader(client.GetStream())) {
                    while (true) {
                        byte[] header = reader.ReadBytes(7);
                        byte[] pdu = reader.ReadBytes((header[4] << 8 | header[5]) - 1);
                        byte[] reply = Answer(pdu);
                        byte[] frame = new byte[7 + reply.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)((reply.Length + 1) >> 8);
                        frame[5] = (byte)(reply.Length + 1);
                        frame[6] = header[6];
                        reply.CopyTo(frame, 7);
                        client.GetStream().Write(frame, 0, frame.Length);
                    }
                }
            }
            catch (Exception) {
                // The client or the slave closed the connection.
            }
        }

        static byte[] Prefix(byte[] pdu, int length)
        {
            byte[] part = new byte[length];
            Array.Copy(pdu, part, length);
            return part;
        }

        static int Word(byte[] pdu, int at)
        {
            return pdu[at] << 8 | pdu[at + 1];
        }

        byte[] Answer(byte[] pdu)
        {
            int function = pdu[0], address = Word(pdu, 1), count = Word(pdu, 3);
            int last = function == 5 || function == 6 || function == 22 ? address : address + count - 1;
            if (Failing || last >= 100) {
                return new byte[] { (byte)(function | 0x80), 2 };
            }
            lock (this)
            {
                switch (function) {
                    case 1:
                    case 2:
                        bool[] bits = function == 1 ? Coils : Inputs;
                        byte[] packed = new byte[2 + (count + 7) / 8];
                        packed[0] = (byte)function;
                        packed[1] = (byte)(packed.Length - 2);
                        for (int i = 0; i < count; i++)
                            if (bits[address + i])
                                packed[2 + i / 8] |= (byte)(1 << (i % 8));
                        return packed;
                    case 3:
                    case 4:
                        ushort[] registers = function == 3 ? Holding : InputRegisters;
                        byte[] words = new byte[2 + 2 * count];
                        words[0] = (byte)function;
                        words[1] = (byte)(2 * count);
                        for (int i = 0; i < count; i++) {
                            words[2 + 2 * i] = (byte)(registers[address + i] >> 8);
                            words[3 + 2 * i] = (byte)registers[address + i];
                        }
                        return words;
                    case 5:
                        Coils[address] = count == 0xFF00;
                        return pdu;
                    case 6:
                        Holding[address] = (ushort)count;
                        return pdu;
                    case 15:
                        for (int i = 0; i < count; i++)
                            Coils[address + i] = (pdu[6 + i / 8] >> (i % 8) & 1) != 0;
                        return Prefix(pdu, 5);
                    case 16:
                        for (int i = 0; i < count; i++)
                            Holding[address + i] = (ushort)Word(pdu, 6 + 2 * i);
                        return Prefix(pdu, 5);
                    case 22:
                        Holding[address] = (ushort)((Holding[address] & count) | (Word(pdu, 5) & ~count));
                        return pdu;
                }
            }
            return new byte[] { (byte)(function | 0x80), 1 };
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
                clients.ForEach(c => c.Close());
        }
    }
}
