/*
 * Lists the Sparkplug data types, with Unknown at zero and the later members numbered upward from
 * one in order.
 */
using System;

namespace Valrotia.Sparkplug
{
	public enum SparkplugType
	{
		Unknown = 0,
		Int8,
		Int16,
		Int32,
		Int64,
		UInt8,
		UInt16,
		UInt32,
		UInt64,
		Float,
		Double,
		Boolean,
		String,
		DateTime,
		Text,
		UUID,
		DataSet,
		Bytes,
		File,
		Template,
		PropertySet,
		PropertySetList
	}
}
