using System;

namespace Valrotia.Wpf
{
    [Flags]
    public enum MethodDocFlags
    {
        /// <summary>
        /// None is 0. The other members are single bits that combine with |.
        /// </summary>
        None = 0,
        OnlyPromoted = 0x0001,
        Semicolons   = 0x0002,
    }
}
