using System;

namespace Valrotia.Streaming
{
    /// <summary>
    /// Where a PacketStreamer stands: only a Ready streamer takes a new packet; a finished one
    /// reports Succeeded, Failed, Rejected or TimedOut and then becomes Ready again.
    /// </summary>
    public enum StreamState
    {
        Ready,
        InProgress,
        Succeeded,
        Failed,
        Rejected,
        TimedOut
    }

    /// <summary>
    /// How streamed content is sent: Atomic sends it as one piece, Force runs the receiver's
    /// command even while it is busy.
    /// </summary>
    [Flags]
    public enum StreamFlags
    {
        None = 0,
        Atomic = 0x1,
        Force = 0x2
    }
}
