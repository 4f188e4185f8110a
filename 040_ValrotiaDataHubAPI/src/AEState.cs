using System;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The state bits of a condition, as named in AEStateFlags.
    /// </summary>
    [Flags]
    public enum AEState
    {
        Enabled = AEStateFlags.Enabled,
        Active = AEStateFlags.Active,
        Acked = AEStateFlags.Acked,
        NeedAck = AEStateFlags.NeedAck,
        BeginAck = AEStateFlags.BeginAck,
        Confirmed = AEStateFlags.Confirmed
    }
}
