/*
 * Flags for how a content file changed; e.g. Added|ContentChanged is 9.
 */
using System;

namespace Valrotia.DataHubWebView
{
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
