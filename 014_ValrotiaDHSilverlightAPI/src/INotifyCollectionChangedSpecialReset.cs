/*
 * Declares an extra collection-change event under its own name, using the standard
 * NotifyCollectionChangedEventHandler signature.
 */
using System.Collections.Specialized;

namespace Valrotia.DHSilverlightAPI
{
	public interface INotifyCollectionChangedSpecialReset
	{
		event NotifyCollectionChangedEventHandler CollectionChangedSpecialReset;
	}
}
