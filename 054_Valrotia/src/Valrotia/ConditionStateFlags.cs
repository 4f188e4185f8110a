/*
 * Condition state bits, each a power of two, so states like Active and Acked combine.
 */
using System;

namespace Valrotia
{
    [Flags]
    public enum ConditionStateFlags
    {
        Enabled     = 1,
        Active      = 2,
        Acked       = 4,
        NeedAck     = 8,
        BeginAck    = 16,
        Confirmed   = 32
    }
}
