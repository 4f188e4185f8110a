/*
 * Holds where a value lives: register address, optional array length, optional bit range, bit
 * order and a transform, with properties that classify it by sentinel values.
 */
namespace Plugin_Modbus
{
    public class ModbusAddress
    {
        public int Address;
        public int ArrayLength;
        public int BitStart;
        public int BitEnd;
        public bool BitOrderReversed;
        public ModbusTransform Transform;

        public ModbusAddress(int address, int arrayLength, int bitstart, int bitend, bool bitOrderReversed, ModbusTransform transform)
        {
            Address = address;            
            BitStart = bitstart;
            BitEnd = bitend;
            BitOrderReversed = bitOrderReversed;
            ArrayLength = arrayLength;
            Transform = transform;
        }

        /// <summary>
        /// A negative BitStart marks a whole-register value; BitStart 3 with BitEnd 3 is a single
        /// bit.
        /// </summary>
        public bool IsBitField  { get { return BitStart >= 0; } }
        public bool IsSingleBit { get { return IsBitField && BitStart == BitEnd; } }
        /// <summary>
        /// An ArrayLength of 0 or less means a scalar.
        /// </summary>
        public bool IsArray     { get { return ArrayLength > 0; } }
    }
}
