/*
 * Lets an object expose a TableData instance that callers can both read and replace.
 */
namespace Valrotia.DHSilverlightAPI
{
	public interface IDataTable
	{
		TableData TableData { get; set; }
	}
}
