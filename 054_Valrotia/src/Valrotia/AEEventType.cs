/*
 * Event kinds as single bits, so several can be combined in one value.
 */
using System;

namespace Valrotia
{
    [Flags]
    public enum AEEventType
    {
        SIMPLE      = 1,
        TRACKING    = 2,
        CONDITION   = 4
    }
}
