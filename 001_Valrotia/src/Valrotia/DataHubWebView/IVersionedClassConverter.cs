/*
 * Converts an instance to its current class; callers cast the returned Object.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public interface IVersionedClassConverter
    {
        Object ConvertToCurrent();
    }
}
