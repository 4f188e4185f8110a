using System.Xml.Serialization;

namespace FieldgateDataPoints
{
	/// <summary>
	/// Summary description for FieldgateDataPoint.
	/// </summary>
	internal class FieldgateDataPoint:Valrotia.DataPoint
	{
	}
}
