/*
 * Declares a contract for raising a collection-changed event under a separate name.
 */
using System.Collections.Specialized;

namespace Valrotia.DHWebViewNetAPI
{
    public interface INotifyCollectionChangedSpecialReset
    {
        event NotifyCollectionChangedEventHandler CollectionChangedSpecialReset;
    }
}
