/*
 * Names this namespace's point type; all of its behaviour, including the change event, comes from
 * DataPointBase.
 */
namespace Valrotia
{
	public class DataPoint : DataPointBase
	{

	}
}
