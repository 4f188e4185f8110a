/*
 * Flag bits for a historian connection's modes, each value its own bit.
 */
using System;

namespace RemoteConfig.GeneralHistorian
{
    [Flags]
    public enum HistorianConnectionFlags
    {
        None        = 0x00000001,
        Forwarding  = 0x00000002,
        Sampling    = 0x00000004,
        PointSelection = 0x00000008,
    }
}
