using System;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The access and placement bits of DataPointBase.Flags that the model reads and writes.
    /// </summary>
    [Flags]
    public enum PointAccess
    {
        Readable = PointFlags.DH_ITEM_READABLE,
        Writable = PointFlags.DH_ITEM_WRITABLE,
        Child = PointFlags.DH_ITEM_SUBASSEMBLY
    }
}
