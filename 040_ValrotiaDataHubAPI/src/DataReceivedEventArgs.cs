using System;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// One block of bytes as it came from the connection; a message may span blocks.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public byte[] Data { get; private set; }

        public DataReceivedEventArgs(byte[] data)
        {
            Data = data;
        }
    }
}
