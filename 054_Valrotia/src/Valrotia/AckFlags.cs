/*
 * Combinable bits for Condition and Event; None, zero, means no bit set.
 */
using System;

namespace Valrotia
{
    [Flags]
    public enum AckFlags
    {
        None = 0,
        Condition = 1,
        Event = 2
    }
}
