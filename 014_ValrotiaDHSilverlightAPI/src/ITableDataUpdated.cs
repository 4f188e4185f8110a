using System;

namespace Valrotia.DHSilverlightAPI
{
	/// <summary>
	/// An object that implements this interface can be stored as a value in a CSharpTableItem.
	/// Expected to only be used internally.
	/// </summary>
	public interface ITableDataUpdated
	{
		/// <summary>
		/// Raised when this value's table data changes; the EventArgs carry no detail.
		/// </summary>
		event EventHandler<EventArgs> TableDataUpdated;
	}
}
