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
        /// <summary>
        /// Method and parameter descriptions are always shown; these name that for the caller.
        /// </summary>
        ShowMethodDescription    = 0x0004,
        ShowParameterDescription = 0x0008,
    }
}
