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
        ContentChanged = 8,
        // The content manager's names for the same two changes.
        Changed = PropertiesChanged,
        ChangedEdit = ContentChanged
    }
}
