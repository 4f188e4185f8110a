/*
 * Declares a contract for signalling, with plain EventArgs, that table data changed.
 */
using System;

namespace Valrotia.DHWebViewNetAPI
{
    public interface ITableDataUpdated
    {
        event EventHandler<EventArgs> TableDataUpdated;
    }
}
