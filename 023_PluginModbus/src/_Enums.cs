/*
 * Enumerations used across the Modbus plugin for I/O block kinds, exception codes, value
 * transforms, numeric element types and string encodings. ModbusExceptionCodes and
 * ModbusTransformType set their numbers explicitly; the others number from zero in declaration
 * order, so reordering their members changes their values.
 */
using System;

namespace Plugin_Modbus
{
    #region Enumerations

    public enum ModbusIoBlockType
    {
        MB_DO,
        MB_DI,
        MB_AI,
        MB_AO,
    }

    internal enum ModbusExceptionCodes
    {
        General = 0,
        IllegalFunction = 1,
        IllegalDataAddress = 2,
        IllegalDataValue = 3,
        IllegalResponseLength = 4,
        Acknowledge = 5,
        SlaveDeviceBusy = 6,
        NegativeAcknowledge = 7,
        MemoryParity = 8
    }

    public enum ModbusTransformType
    {
        Direct = 0,
        Linear = 1,
        Range = 2
    }

    public enum ModbusType
    {
        Int8,
        Int16,
        Int32,
        Int64,
        UInt8,
        UInt16,
        UInt32,
        UInt64,
        Float,
        Double
    }

    public enum ModbusStringType
    {
        None,
        ASCII,
        UTF8,
        UTF16,
    }

    #endregion
}
