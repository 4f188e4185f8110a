using System;
using System.Collections.Concurrent;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Flags enum, so one event can report several changes, e.g. PropertiesChanged|ContentChanged =
    /// 12.
    /// </summary>
    [Flags]
    public enum ContentFileChangedType
    {
        None = 0,
        Added = 1,
        Removed = 2,
        PropertiesChanged = 4,
        ContentChanged = 8
    }
}
