/*
 * A Modbus-specific data point: a DataPoint that adds a public PointMap field of type
 * ModbusPointMap, which the empty constructor leaves unset.
 */
using Valrotia;

namespace Plugin_Modbus
{
    //----------------------------------------------------------------------------------
    /// <summary>
    /// Point object for Modbus clients
    /// </summary>
    //
    //----------------------------------------------------------------------------------
    public class ModbusPoint : DataPoint
    {
        public ModbusPointMap PointMap;

        public ModbusPoint()
        {
        }
    }
}
