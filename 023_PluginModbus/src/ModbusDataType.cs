/*
 * Describes how a Modbus point's value is laid out in registers or coils, and turns reads and
 * writes into deferred Modbus transactions. The base type holds the element size, the three
 * byte-order flags and the input or output block kind. It supplies read commands, register and
 * coil writes, masked bit-field writes, byte and bit reordering, and bit-field extraction.
 * Integer, float, string and boolean subclasses override GetUnprocessedValue and SetValue, which
 * move one element between a raw I/O buffer and a .NET value. Each transaction's command runs only
 * when its TransmitCallback is invoked, and failures come back as an already-answered transaction
 * rather than an exception.
 */
namespace Plugin_Modbus
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Ctrl = System.Windows.Forms.Control;

    using Cet.IO;
    using Cet.IO.Protocols;

    public class ModbusDataType
    {
        public String Name { get; set; }
        public ModbusIoBlockType IoBlockType;
        /// <summary>
        /// Input blocks (MB_AI, MB_DI) select the input read function codes in ReadRawBuffer and
        /// make IsWritable false whatever the map allows.
        /// </summary>
        public bool IsInput {
            get {
                return (IoBlockType == ModbusIoBlockType.MB_AI ||
                        IoBlockType == ModbusIoBlockType.MB_DI);
            }
        }

        /// <summary>
        /// Integer code swaps when a flag is false and float code swaps when it is true, so the
        /// same setting means opposite physical reordering for the two families; string reads pass
        /// SwapBytes unchanged.
        /// </summary>
        public bool SwapBytes;
        public bool SwapWords;  // no effect for 16 bit types
        public bool SwapDwords; // no effect for 16 bit or below

        public bool IsSigned;
        public bool IsFloat;
        public bool IsString;
        public bool IsDiscrete;

        public String VariantTypeName {
            get {
                return GetVariantTypeName();
            }
        }

        /// <summary>
        /// Halves NumBytes, so an odd byte count rounds down, e.g. 3 bytes give 1 word; a discrete
        /// point counts as one word.
        /// </summary>
        public int NumWords {   // size of the writable element in 16-bit words
            get {
                return (IsDiscrete) ? 1 : (NumBytes/2);
            }
        }

        public int NAddrs { get; set; }
        /// <summary>
        /// For registers this is NAddrs × BytesPerAddr, e.g. two addresses of two bytes give 4; a
        /// discrete point is one unit whatever NAddrs holds.
        /// </summary>
        public int NumBytes {   // size of the writable element in addressable 8-bit units
            get {
                return (IsDiscrete) ? 1 : NAddrs * BytesPerAddr;
            }
        }

        public int NumBits {   // size of the writable element in bits
            get {
                return (IsDiscrete) ? 1 : (NumBytes * 8);
            }
        }

        public int BytesPerAddr { get; set; }
        public ModbusStringType StringType { get; set; }

        /// <summary>
        /// The defaults describe a single unsigned 16-bit register (NumBytes 2, NumWords 1, NumBits
        /// 16); subclasses such as ModbusBoolean change them in their own constructors.
        /// </summary>
        public ModbusDataType()
        {
            NAddrs = 1;
            BytesPerAddr = 2;
        }

        /// <summary>
        /// Both the type (not an input block) and the map's AllowWrite must permit writing.
        /// </summary>
        public bool IsWritable(ModbusPointOrRangeMap map)
        {
            return !IsInput && map.AllowWrite;
        }


        //
        //  ValueConverter overrides.
        //
        private Object ObjectArrayToTypedArray(Object objectArray)
        {
            // The element type is taken from element 0, so the input must be a non-empty Array
            // whose elements all fit that runtime type; e.g. an object[] of boxed UInt16 becomes a
            // UInt16[].
            Array objarray = objectArray as Array;
            Array typearray = Array.CreateInstance(objarray.GetValue(0).GetType(),
                                                    objarray.Length);
            for (int i=0; i<objarray.Length; i++) {
                typearray.SetValue(objarray.GetValue(i), i);
            }
            return typearray;
        }

        /// <summary>
        /// Entry point for reads; it delegates to the virtual GetUnprocessedValue that each
        /// subclass overrides.
        /// </summary>
        public Object GetValue(byte[] ioBuffer, int offset, ModbusAddress address)
        {
            return GetUnprocessedValue(ioBuffer, offset, address);
        }
        /// <summary>
        /// The base fallback returns boxed 0 and the base SetValue writes nothing, so a plain
        /// ModbusDataType neither decodes nor encodes data.
        /// </summary>
        public virtual Object GetUnprocessedValue(byte[] ioBuffer, int offset, ModbusAddress address)
        {
            return 0;
        }
        public virtual void SetValue(byte[] ioBuffer, int offset, object value, ModbusAddress address)
        {
        }

        // Value converter overrides.
        public virtual Object PostReadValueConverter(Object value, ModbusAddress mbAddress) {
            return value;
        }
        public virtual Object PreWriteValueConverter(Object value, ModbusAddress mbAddress) {
            return value;
        }
        // Array Value converter overrides
        public virtual Object PostReadArrayConverter(Object value, ModbusAddress mbAddress) {
            // Turns an untyped object array of read results into a typed array; the string and
            // boolean types replace this.
            value = ObjectArrayToTypedArray(value);
            return value;
        }
        public virtual Object PreWriteArrayConverter(Object value, ModbusAddress mbAddress) {
            return value;
        }

        protected virtual String GetVariantTypeName() {
            // 'u' marks unsigned, then 'i' and the byte count: unsigned 2 bytes gives "ui2",
            // signed 4 bytes gives "i4".
            return $"{(IsSigned?"":"u")}i{NumBytes}";
        }

        protected ModbusAsyncTransaction DelayedExecuteCommand(ModbusClient driver, ICommClient medium, ModbusCommand command)
        {
            // Nothing is sent here. The command runs only when the caller invokes
            // TransmitCallback, and the transaction's TransId is copied into the command at that
            // moment, so it must be assigned before the callback runs. The response is stored on
            // the same transaction object that is returned.
            ModbusAsyncTransaction transaction = new ModbusAsyncTransaction(Guid.Empty, null, null);
            transaction.TransmitCallback = () => {
                command.TransId = transaction.TransId;
                CommResponse resp = driver.ExecuteGeneric(medium, command);
                ModbusCommandResponse newResponse = new ModbusCommandResponse(command, resp);
                transaction.CommandResponse = newResponse;
            };
            return transaction;
        }

        protected List<ModbusAsyncTransaction> DelayedTransactionError(String message)
        {
            List<ModbusAsyncTransaction> newlist = new List<ModbusAsyncTransaction>();

            ModbusAsyncTransaction newTransaction = new ModbusAsyncTransaction(Guid.Empty, null, null);
            // The response is filled in at once with a null data part, code 1 and the message, and
            // no TransmitCallback is set, so callers receive the error in the same list shape as a
            // normal result.
            newTransaction.CommandResponse = new ModbusCommandResponse(null, new CommResponse((CommDataBase)null, 1, message));
            newlist.Add(newTransaction);
            return newlist;
        }

        public virtual List<ModbusAsyncTransaction> ReadRawBuffer(ModbusClient driver,
                                                                    ICommClient medium,
                                                                    byte unitId,
                                                                    int address, int nvalues)
        {
            byte modbusReadFunc;
            // Standard Modbus read functions: 0x01 coils, 0x02 discrete inputs, 0x03 holding
            // registers, 0x04 input registers.
            if (IsDiscrete) {
                modbusReadFunc = IsInput ? (byte)0x02 : (byte)0x01;
            } else {
                modbusReadFunc = IsInput ? (byte)0x04 : (byte)0x03;
            }

            // One command covers the whole range: Offset is the start address and Count the number
            // of coils or registers.
            ModbusCommand cmd = new ModbusCommand(unitId, modbusReadFunc, 0x0000);
            cmd.Offset = address;
            cmd.Count = nvalues;
            var transList = new List<ModbusAsyncTransaction>();
            transList.Add(DelayedExecuteCommand(driver, medium, cmd));

            return transList;
        }

        private void SwapBytesPerWord(ModbusCommand mbCommand, byte[] rawBuffer, int nwords) {
            // Replaces any existing Data. The byte at each even index becomes the high byte of its
            // word, e.g. bytes 0x12, 0x34 give 0x1234; rawBuffer must hold at least 2 × nwords
            // bytes.
            mbCommand.Data = new ushort[nwords];
            for (int i=0; i<nwords; i++) {
                ushort lsb = rawBuffer[i*2];
                ushort msb = rawBuffer[i*2 + 1];
                mbCommand.Data[i] = (ushort)(msb | (lsb<<8));
            }
        }


        //
        //  Byte swapping functions.
        //
        protected byte[] ByteSwapBufferCopy(byte[] buf, int offset, int length,
                                        bool isSwapBytes, bool isSwapWords, bool isSwapDwords, int fieldSizeBytes)
        {
            // Works on a fresh copy of the range, so the caller's buffer is untouched and the
            // returned array starts at index 0.
            byte[] copy = new byte[length];
            Array.Copy(buf, offset, copy, 0, length);
            return ByteSwapBuffer(copy, 0, length, isSwapBytes, isSwapWords, isSwapDwords, fieldSizeBytes);
        }
        protected byte[] ByteSwapBuffer(byte[] buf, int offset, int length,
                                        bool isSwapBytes, bool isSwapWords, bool isSwapDwords,
                                        int fieldSizeBytes)
        {
            // Swaps happen in place; the returned array is the same object as buf.
            byte[] result = buf;
            // The range must split into whole fields and lie inside buf; either failure throws
            // ArgumentOutOfRangeException.
            if (length % fieldSizeBytes != 0) {
                throw new ArgumentOutOfRangeException("fieldSizeBytes", $"Swap bytes: buffer length {length} is not a multiple of field size {fieldSizeBytes}");
            }
            if (length + offset > buf.Length) {
                throw new ArgumentOutOfRangeException("fieldSizeBytes", $"Swap bytes: buffer too short: length: {buf.Length} < expected: {offset+length}");
            }

            // The passes run in this order and each is gated by field size, so combining them
            // reverses a field: for a 4-byte field A B C D, the byte swap gives B A D C and the
            // word swap then gives D C B A. A 1-byte field is never changed.
            if (fieldSizeBytes >= 2 && isSwapBytes) {
                for (int i=offset; i<offset+length; i+=2) {
                    swapBytes(buf, i);
                }
            }
            // Exchanges the two 2-byte halves of every 4-byte group; skipped for 2-byte fields.
            if (fieldSizeBytes >= 4 && isSwapWords) {
                for (int i=offset; i<offset+length; i+=4) {
                    swapWords(buf, i);
                }
            }
            // Exchanges the two 4-byte halves of every 8-byte group, only for fields of 8 bytes or
            // more.
            if (fieldSizeBytes >= 8 && isSwapDwords) {
                for (int i=offset; i<offset+length; i+=8) {
                    swapDwords(buf, i);
                }
            }

            return result;
        }
        void swapBytes(byte[] buf, int offset) {
            byte tmp = buf[offset+0];
            buf[offset+0] = buf[offset+1];
            buf[offset+1] = tmp;
        }
        void swapWords(byte[] buf, int offset) {
            byte tmp0 = buf[offset+0];
            byte tmp1 = buf[offset+1];
            buf[offset+0] = buf[offset+2];
            buf[offset+1] = buf[offset+3];
            buf[offset+2] = tmp0;
            buf[offset+3] = tmp1;
        }
        void swapDwords(byte[] buf, int offset) {
            byte tmp0 = buf[offset+0];
            byte tmp1 = buf[offset+1];
            byte tmp2 = buf[offset+2];
            byte tmp3 = buf[offset+3];
            buf[offset+0] = buf[offset+4];
            buf[offset+1] = buf[offset+5];
            buf[offset+2] = buf[offset+6];
            buf[offset+3] = buf[offset+7];
            buf[offset+4] = tmp0;
            buf[offset+5] = tmp1;
            buf[offset+6] = tmp2;
            buf[offset+7] = tmp3;
        }

        //
        //  Besides applying byte swapping, this will also mask out bit fields;
        //
        public virtual List<ModbusAsyncTransaction> WriteBitField(ModbusClientSpec client, ModbusClient driver, ICommClient medium,
                                                                        Object value, ModbusAddress mbAddress) {

            var transList = new List<ModbusAsyncTransaction>();

            // Mask-write permission is checked first and arrays are rejected; both come back as
            // error transactions, not exceptions.
            if (!client.CanMaskWriteRegister) {
                return DelayedTransactionError("Configuration does not allow masked register writes");
            }
            if (mbAddress.IsArray) {
                return DelayedTransactionError("Arrays of bit fields are not supported");
            }

            // Function 22 is the Modbus mask write register request, carrying an AND mask and an
            // OR mask for one register.
            byte mb_func = 22;
            ModbusCommand mb_command = null;
            try {
                // One AND word and one OR word for each register the type spans.
                ushort[] and_mask = new ushort[NAddrs];
                ushort[] or_mask = new ushort[NAddrs];

                // Mask out the relevant bits from an address
                UInt64 and_bitmask_src = (UInt64)Math.Pow(2, mbAddress.BitEnd - mbAddress.BitStart + 1) - 1;
                // Ones across the field, moved up to BitStart: BitStart 4, BitEnd 7 gives 2^4 − 1
                // = 0x0F, shifted to 0x00F0.
                and_bitmask_src = and_bitmask_src << mbAddress.BitStart;
                UInt64 or_bitmask_src;
                // A bool sets only the bit at BitStart; other values go through
                // ConvertUnion.ToUInt64 and are shifted the same way, e.g. 5 at BitStart 4 gives
                // 0x0050. Value bits wider than the field are not cleared here.
                if (value is bool) {
                    or_bitmask_src = (Convert.ToBoolean(value) ? (UInt64)1 : (UInt64)0) << mbAddress.BitStart;
                } else {
                    or_bitmask_src = ConvertUnion.ToUInt64(value) << mbAddress.BitStart;
                }
                // Reversal spans all NAddrs 16-bit registers, so for one register bit 0 maps to
                // bit 15.
                if (mbAddress.BitOrderReversed) {
                    and_bitmask_src = ReverseBits(and_bitmask_src, NAddrs * 2 * 8);
                    or_bitmask_src = ReverseBits(or_bitmask_src, NAddrs * 2 * 8);
                }

                // The masking on most PLCs is little endian; "swap bytes" means a big endian input, so invert that logic
                byte[] and_bitmask = BitConverter.GetBytes(and_bitmask_src);
                // Only the first NumBytes of the eight bytes from BitConverter are reordered and
                // read back; SwapBytes is passed as set while the word and dword flags are
                // inverted.
                byte[] or_bitmask = BitConverter.GetBytes(or_bitmask_src);
                // swap bytes
                and_bitmask = this.ByteSwapBuffer(and_bitmask, 0, NumBytes, SwapBytes, !SwapWords, !SwapDwords, NumBytes);
                or_bitmask = this.ByteSwapBuffer(or_bitmask, 0, NumBytes, SwapBytes, !SwapWords, !SwapDwords, NumBytes);

                // Load the masking register words
                for (int i = 0; i < NAddrs; i++) {
                    // Register i takes bytes 2i and 2i+1 of each reordered mask.
                    and_mask[i] = BitConverter.ToUInt16(and_bitmask, i * 2);
                    or_mask[i] = BitConverter.ToUInt16(or_bitmask, i * 2);
                }

                // Setup the byteorder for the actual command execution
                ModbusDataType tempType = new ModbusInt() {
                    SwapBytes = this.SwapBytes,
                    IoBlockType = this.IoBlockType,
                };
                // The temporary ModbusInt copies only SwapBytes and the block type, so with its
                // default single unsigned 2-byte size, SetValue writes each mask as one 16-bit
                // word in the same byte order as ordinary register writes. Each register gets its
                // own command at Address + i with Count 1.
                for (int i = 0; i < NAddrs; i++) {
                    mb_command = new ModbusCommand((byte)client.UnitNumber, mb_func, 0);
                    mb_command.Offset = mbAddress.Address + i;
                    mb_command.Count = 1;
                    byte[] data = new byte[4];
                    // The AND word sent is the complement of the field mask, so bits outside the
                    // field are kept and field bits come from the OR word: for the 0x00F0 field
                    // the AND word is 0xFF0F, and the value 5 gives the OR word 0x0050.
                    UInt16 and_mask2 = (UInt16)~and_mask[i];
                    UInt16 or_mask2 = or_mask[i];
                    tempType.SetValue(data, 0, and_mask2, mbAddress);
                    tempType.SetValue(data, 2, or_mask2, mbAddress);
                    // Data becomes two words: AND mask first, then OR mask.
                    SwapBytesPerWord(mb_command, data, 2);
                    transList.Add(DelayedExecuteCommand(driver, medium, mb_command));
                }
            } catch (Exception ex) {
                // Any failure drops the commands built so far and returns a single error
                // transaction.
                return DelayedTransactionError("Exception during masked register write: " + ex.Message);
            }
            return transList;
        }

        public virtual List<ModbusAsyncTransaction> WriteSingleValue(ModbusClientSpec client, ModbusClient driver, ICommClient medium,
                                                                        Object value, ModbusAddress mbAddress)
        {
            ModbusCommand mb_command = null;
            Object[] values = null;

            // Bit-field addresses take the masked write path before any array handling.
            if (mbAddress.IsBitField) {
                return WriteBitField(client, driver, medium, value, mbAddress);
            }

            // An array address needs an Array value; a scalar becomes an error transaction.
            if (mbAddress.ArrayLength > 0 && !(value is Array)) {
                return DelayedTransactionError("Cannot write a scalar value to an array type");
            }

            var transList = new List<ModbusAsyncTransaction>();

            if (mbAddress.IsArray) {
                // Only the first min(ArrayLength, value length) elements are written; extra
                // elements are ignored, and a shorter value writes fewer registers.
                int arrayLength = Math.Min(mbAddress.ArrayLength, (value as Array).Length);
                values = new Object[arrayLength];
                int i = 0;
                foreach (Object o in value as Array) {
                    if (i < arrayLength) {
                        values[i++] = o;
                    }
                }
            } else {
                values = new Object[1];
                values[0] = value;
            }

            try {
                // Each element fills NAddrs registers, encoded by the subclass's SetValue at byte
                // offset element × NAddrs × 2; e.g. two 32-bit values with NAddrs 2 fill 8 bytes,
                // or 4 words.
                int nwords = values.Length*NAddrs;
                byte[] valueArray = new byte[nwords * 2];
                mb_command = new ModbusCommand((byte)client.UnitNumber, (byte)16, 0);
                int arrayIndex = 0;
                int offset = 0;
                while (arrayIndex < values.Length) {
                    this.SetValue(valueArray, offset, values[arrayIndex], mbAddress);
                    offset += NAddrs*2;
                    arrayIndex++;
                }
                // The encoded bytes are packed into register words once, and both write paths
                // below reuse them.
                SwapBytesPerWord(mb_command, valueArray, nwords);
                // Function 16 writes all words in one request; otherwise function 6 writes one
                // word per request at Address + i, so the 4-word example becomes four commands at
                // Address to Address + 3.
                if (client.CanWriteMultipleRegisters) {
                    mb_command.Offset = mbAddress.Address;
                    mb_command.Count = nwords;
                    transList.Add(DelayedExecuteCommand(driver, medium, mb_command));
                } else if (client.CanWriteSingleRegister) {
                    ushort[] unpacked_data = mb_command.Data;
                    for (int i = 0; i < unpacked_data.Length; i++) {
                        mb_command = new ModbusCommand((byte)client.UnitNumber, (byte)6, 0);
                        mb_command.Offset = mbAddress.Address + i;
                        mb_command.Count = 1;
                        mb_command.Data = new ushort[1] { unpacked_data[i] };
                        transList.Add(DelayedExecuteCommand(driver, medium, mb_command));
                    }
                } else {
                    return DelayedTransactionError("Configuration does not allow register writes");
                }
            } catch (Exception ex) {
                // Encoding failures, such as a value Convert cannot change to the element type,
                // become one error transaction.
                return DelayedTransactionError("Exception during register write: " + ex.Message);
            }

            return transList;
        }

        /// <summary>
        /// Six steps exchange neighbouring groups of 1, 2, 4, 8, 16 and 32 bits; together they
        /// reverse all 64 bits of a ulong.
        /// </summary>
        ulong bit_swap_1(ulong x) {
            const ulong m4 = 0x5555555555555555; //binary: 0101010101010101010101010101010101010101010101010101010101010101
            // Even-position bits move up one place and odd-position bits move down one.
            return ((x & m4) << 1) | ((x & ~m4) >> 1);
        }
        ulong bit_swap_2(ulong x) {
            // Selects the low two bits of each four-bit group.
            const ulong m8 = 0x3333333333333333;
            return ((x & m8) << 2) | ((x & ~m8) >> 2);
        }
        ulong bit_swap_4(ulong x) {
            // Selects the low nibble of each byte.
            const ulong m16 = 0x0f0f0f0f0f0f0f0f;
            return ((x & m16) << 4) | ((x & ~m16) >> 4);
        }
        ulong bit_swap_8(ulong x) {
            // Selects the low byte of each 16-bit group.
            const ulong m32 = 0x00ff00ff00ff00ff;
            return ((x & m32) << 8) | ((x & ~m32) >> 8);
        }
        ulong bit_swap_16(ulong x) {
            // Selects the low 16 bits of each 32-bit half.
            const ulong m64 = 0x0000ffff0000ffff;
            return ((x & m64) << 16) | ((x & ~m64) >> 16);
        }
        ulong bit_swap_32(ulong x) {
            return (x << 32) | (x >> 32);
        }
        /// <summary>
        /// Each step is a fixed exchange of bit positions, and applying all six gives the full
        /// reversal in any order.
        /// </summary>
        ulong bit_reverse(ulong x) {
            x = bit_swap_1(x);
            x = bit_swap_2(x);
            x = bit_swap_4(x);
            x = bit_swap_8(x);
            x = bit_swap_16(x);
            x = bit_swap_32(x);
            return x;
        }

        ulong ReverseBits(ulong value, int nbits) {
            // Only the low nbits are reversed: after the 64-bit reversal the wanted bits sit at
            // the top and are shifted down. With nbits 16, bit 0 goes to bit 63 and then to bit
            // 15; bits at or above nbits land below the shift and are dropped.
            value = bit_reverse(value);
            value >>= (64 - nbits);
            return value;
        }

        protected T ExtractBits<T>(T value, ModbusAddress address) {
            T result = value;
            // Only a BitStart of zero or more selects a bit field; otherwise the value is returned
            // unchanged.
            if (address.BitStart >= 0) {
                UInt64 bits = Convert.ToUInt64(value);
                int bitLength = address.BitEnd - address.BitStart + 1;
                // Example: 0xABCD with BitStart 4 and BitEnd 7 gives mask 0xF and (0xABCD >> 4) &
                // 0xF = 0xC.
                UInt64 mask = (UInt64)Math.Pow(2, bitLength) - 1;
                if (address.BitOrderReversed) {
                    // Reversal spans the full element width, NAddrs × BytesPerAddr × 8 bits,
                    // before the shift, so BitStart then counts from the reversed end.
                    bits = ReverseBits(bits, NAddrs * BytesPerAddr * 8);
                }
                // The masked result is converted back to T with Convert.ChangeType.
                result = (T)Convert.ChangeType((bits >> address.BitStart) & mask, typeof(T));
            }
            return result;
        }

        protected T ExtractBitsSigned<T>(T value, ModbusAddress address) {
            T result = value;
            if (address.BitStart >= 0) {
                Int64 bits = Convert.ToInt64(value);
                int bitLength = address.BitEnd - address.BitStart + 1;
                // The mask is applied after an arithmetic shift, so the field is never
                // sign-extended: a 16-bit −1 with BitStart 0 and BitEnd 3 gives 15, not −1.
                Int64 mask = (Int64)Math.Pow(2, bitLength) - 1;
                if (address.BitOrderReversed) {
                    // The bits are reinterpreted as unsigned through ConvertUnion, reversed, then
                    // reinterpreted back.
                    bits = ConvertUnion.ToInt64(ReverseBits(ConvertUnion.ToUInt64(bits), NAddrs * BytesPerAddr * 8));
                }
                result = (T)Convert.ChangeType((bits >> address.BitStart) & mask, typeof(T));
            }
            return result;
        }


        //
        //  IO Buffer to value conversions.
        //
        public Object GetUnprocessedIntegerValue(byte[] ioBuffer, int offset, ModbusAddress address)
        {
            int numBytes = NAddrs * BytesPerAddr;
            // Each flag is inverted before swapping, so with all flags false a 4-byte field A B C
            // D is fully reversed to D C B A in the copy before the little-endian reader runs;
            // setting a flag leaves that level of reordering out.
            byte[] unswapedValue = ByteSwapBufferCopy(ioBuffer, offset, numBytes,
                                                        (SwapBytes == false),
                                                        (SwapWords == false),
                                                        (SwapDwords == false),
                                                        numBytes);
            // The decoded field now starts at index 0 of the copy, not at the caller's offset.
            offset = 0;
            Object value;
            // Sizes 4 and 8 use the 32- and 64-bit reads; 2 and every other size take the 16-bit
            // path.
            switch (numBytes) {
                case 4:
                    value = ByteArrayHelpers.ReadInt32LE(unswapedValue, offset);
                    // Unsigned types reinterpret the signed read as the unsigned type of the same
                    // width under unchecked arithmetic, e.g. a 16-bit −1 becomes 65535.
                    if (!IsSigned) value = (UInt32)((Int32)value);
                    break;
                case 8:
                    value = ByteArrayHelpers.ReadInt64LE(unswapedValue, offset);
                    if (!IsSigned) value = (UInt64)((Int64)value);
                    break;
                case 2:
                default:
                    value = ByteArrayHelpers.ReadInt16LE(unswapedValue, offset);
                    if (!IsSigned) value = (UInt16)((Int16)value);
                    break;
            }
            // Bit fields are then cut out with the signed or unsigned extractor, matching the
            // type.
            if (IsSigned) {
                value = ExtractBitsSigned(value, address);
            } else {
                value = ExtractBits(value, address);
            }
            return value;
        }

        public void SetIntegerValue(byte[] ioBuffer, int offset, Object value, ModbusAddress address)
        {
            byte[] rawBytes;
            int numBytes = NAddrs * BytesPerAddr;

            // Convert throws OverflowException when the value is outside the chosen type's range,
            // e.g. −1 for an unsigned 2-byte field.
            switch (numBytes) {
                case 4:
                    rawBytes = IsSigned ? BitConverter.GetBytes(Convert.ToInt32(value)) : BitConverter.GetBytes(Convert.ToUInt32(value));
                    break;
                case 8:
                    rawBytes = IsSigned ? BitConverter.GetBytes(Convert.ToInt64(value)) : BitConverter.GetBytes(Convert.ToUInt64(value));
                    break;
                case 2:
                default:
                    rawBytes = IsSigned ? BitConverter.GetBytes(Convert.ToInt16(value)) : BitConverter.GetBytes(Convert.ToUInt16(value));
                    break;
            }



            // At least two bytes are reordered and copied, with the same inverted flags as
            // GetUnprocessedIntegerValue.
            int swapWidth = (numBytes < 2) ? 2 : numBytes;
            ByteSwapBuffer(rawBytes, 0, swapWidth,
                            (SwapBytes == false),
                            (SwapWords == false),
                            (SwapDwords == false),
                            swapWidth);

            // Exactly swapWidth bytes are written at offset, so ioBuffer needs room for them.
            Array.Copy(rawBytes, 0, ioBuffer, offset, swapWidth);
        }

    }

    /// <summary>
    /// Integer element type: reads and writes go through the shared integer helpers, so size,
    /// signedness and swap flags all come from the base settings.
    /// </summary>
    public class ModbusInt : ModbusDataType
    {
        public override Object GetUnprocessedValue(byte[] ioBuffer, int offset, ModbusAddress address)
        {
            return GetUnprocessedIntegerValue(ioBuffer, offset, address);
        }

        public override void SetValue(byte[] ioBuffer, int offset, object value, ModbusAddress address)
        {
            SetIntegerValue(ioBuffer, offset, value, address);
        }
    }

    public class ModbusFloat : ModbusDataType
    {
        public ModbusFloat()
        {
            // Only marks the type as float; the size still comes from NAddrs and BytesPerAddr, so
            // a 32-bit float needs NAddrs 2 at the default two bytes per address.
            IsFloat = true;
        }

        public override Object GetUnprocessedValue(byte[] ioBuffer, int offset, ModbusAddress address)
        {
            int numBytes = NAddrs * BytesPerAddr;
            // Unlike the integer path, a swap is applied only when its flag is true; the bytes are
            // then read with BitConverter in the machine's byte order.
            byte[] unswapedValue = ByteSwapBufferCopy(ioBuffer, offset, numBytes,
                                                        (SwapBytes == true),
                                                        (SwapWords == true),
                                                        (SwapDwords == true),
                                                        numBytes);
            offset = 0;
            Object value;
            // 8 bytes decode as double; every other size decodes as single.
            switch (numBytes) {
                case 8:
                    value = BitConverter.ToDouble(unswapedValue, offset);
                    break;
                case 4:
                default:
                    value = BitConverter.ToSingle(unswapedValue, offset);
                    break;
            }
            return value;
        }

        public override void SetValue(byte[] ioBuffer, int offset, object value, ModbusAddress address)
        {
            byte[] rawBytes;
            int swapWidth = NAddrs * BytesPerAddr;
            switch (swapWidth) {
                case 8:
                    rawBytes = BitConverter.GetBytes(Convert.ToDouble(value));
                    break;
                case 4:
                default:
                    rawBytes = BitConverter.GetBytes(Convert.ToSingle(value));
                    break;
            }

            // Writes use the same flags as reads, so the layout matches GetUnprocessedValue.
            ByteSwapBuffer(rawBytes, 0, swapWidth,
                            (SwapBytes == true),
                            (SwapWords == true),
                            (SwapDwords == true),
                            swapWidth);
            Array.Copy(rawBytes, 0, ioBuffer, offset, swapWidth);
        }

        protected override String GetVariantTypeName() {
            // 'r' plus the byte count, e.g. "r4" for a 32-bit float.
            return $"r{NumBytes}";
        }

    }

    public class ModbusString : ModbusDataType
    {
        public ModbusString()
        {
            IsString = true;
        }

        public Encoding StringEncoding
        {
            get {
                // UTF16 maps to Encoding.Unicode, the little-endian UTF-16 encoding; unknown
                // values fall back to UTF-8.
                switch (StringType) {
                    case ModbusStringType.ASCII:
                        return Encoding.ASCII;
                    case ModbusStringType.UTF8:
                        return Encoding.UTF8;
                    case ModbusStringType.UTF16:
                        return Encoding.Unicode;
                    default:
                        return Encoding.UTF8;
                }
            }
        }

        public override Object GetUnprocessedValue(byte[] ioBuffer, int offset, ModbusAddress address)
        {
            // Each array element is one 2-byte register, e.g. ArrayLength 10 reads 20 bytes;
            // without an array length a single register is read.
            int arrayLength = 2 * (address.ArrayLength > 0 ? address.ArrayLength : 1);
            // SwapBytes is passed unchanged, the opposite of the integer path; the word and dword
            // flags have no effect because the field size is 2.
            byte[] unswapedValue = ByteSwapBufferCopy(ioBuffer, offset, arrayLength,
                                                        SwapBytes,
                                                        (SwapWords == false),
                                                        (SwapDwords == false),
                                                        2);
            // Raw bytes are returned; PostReadArrayConverter decodes them to text.
            return unswapedValue;
        }

        public override void SetValue(byte[] ioBuffer, int offset, object value, ModbusAddress address)
        {
            // Each element is encoded as an integer of NAddrs × BytesPerAddr bytes, which matches
            // the 16-bit words produced by StringPreWriteArrayConverter when that size is 2.
            SetIntegerValue(ioBuffer, offset, value, address);
        }

        protected override String GetVariantTypeName() {
            return "bstr";
        }

        public override Object PostReadArrayConverter(Object value, ModbusAddress mbAddress)
        {
            return this.StringPostReadArrayConverter(value, this.StringEncoding);
        }

        public override Object PreWriteArrayConverter(Object value, ModbusAddress mbAddress)
        {
            return StringPreWriteArrayConverter(value, this.StringEncoding, mbAddress);
        }

        protected Object StringPostReadArrayConverter(Object value, Encoding encoding)
        {
            // Zero padding read from the device is not stripped here and decodes as null
            // characters.
            return encoding.GetString(value as Byte[]);
        }

        // trim the incoming string so that it will fit in the requested storage space, truncating codepoints that go past EOF
        public byte[] TrimString(string s, Encoding encoding, int maxBytes)
        {
            // A string whose encoding is no longer than maxBytes, even one of exactly maxBytes, is
            // returned whole.
            byte[] result = encoding.GetBytes(s);
            int lo = 0;
            int hi = s.Length;
            int mid;
            string s2 = s;

            // shrink
            if (result.Length > maxBytes) {
                // The binary search over character count keeps lo as a prefix length whose
                // encoding is strictly shorter than maxBytes, so for a positive maxBytes a trimmed
                // result leaves at least one byte free. Example, ASCII "HELLOWORLD" with maxBytes
                // 6: mid 5 fits (lo 5), mids 7 and 6 do not (hi 6), then mid equals lo and "HELLO"
                // (5 bytes) is returned.
                while (true) {
                    mid = (hi + lo) / 2;
                    if (mid == lo) {
                        result = encoding.GetBytes(s.Substring(0, lo));
                        break;
                    }

                    s2 = s.Substring(0, mid);
                    result = encoding.GetBytes(s2);
                    if (result.Length < maxBytes) {
                        lo = mid;
                    } else {
                        hi = mid;
                    }
                }
            }

            return result;
        }

        public Object StringPreWriteArrayConverter(Object value, Encoding encoding, ModbusAddress mbAddress) {
            // The byte limit is two bytes for each register of the array.
            byte[] encodedBytes = TrimString((value as string), encoding, mbAddress.ArrayLength * 2);
            int nextWord = 0;
            // The byte count is rounded up to whole words, plus one terminating zero word, e.g. 3
            // bytes give 2 + 1 = 3 words.
            ushort[] encodedWords = new ushort[(encodedBytes.Length + 1) / 2 + 1]; // round up, need one on the end for trailing null

            // pack 16 bit words (big endian but with the bytes unswapped)
            for (int i=0; i<encodedBytes.Length; i+=2) {
                // Even-index bytes go in the high half: ASCII "ABC" packs to 0x4142 and 0x4300,
                // followed by the trailing 0x0000; an odd final byte gets a zero low half.
                ushort word = (ushort)(encodedBytes[i] << 8);

                if (i < encodedBytes.Length-1) {
                    word |= encodedBytes[i + 1];
                }
                encodedWords[nextWord++] = word;
            }

            // fill in trailing nulls with 0s
            while (nextWord<encodedWords.Length) {
                encodedWords[nextWord++] = 0;
            }

            return encodedWords;
        }
    }

    public class ModbusBoolean : ModbusDataType
    {
        public ModbusBoolean()
        {
            // Discrete type: one coil or input per element, held as one byte per value in the I/O
            // buffer.
            NAddrs = 1;
            BytesPerAddr = 1;
            IsDiscrete = true;
        }

        public override Object GetUnprocessedValue(byte[] ioBuffer, int offset, ModbusAddress address)
        {
            // Any nonzero byte reads as true.
            return (ioBuffer[offset]==0x00) ? false : true;
        }

        protected override String GetVariantTypeName() {
            return "bool";
        }

        public override Object PostReadArrayConverter(Object value, ModbusAddress mbAddress) {
            // assemble a boolean array into a single integer
            Object converted_value = value;
            // Only an address spanning more than one bit packs the booleans into an integer;
            // otherwise the value comes back untouched, not converted to a typed array.
            if (mbAddress.BitStart != mbAddress.BitEnd) {
                UInt64 combined = 0;
                Array boolarray = value as Array;

                for (int i = 0; i < boolarray.Length; i++) {
                    // Element i sets bit i, or element Length − 1 − i does when reversed: [true,
                    // true, false] gives 3, or 6 when reversed.
                    int arrayIndex = mbAddress.BitOrderReversed ? (boolarray.Length - i - 1) : i;
                    combined += Convert.ToUInt64(boolarray.GetValue(arrayIndex)) << i;
                }

                converted_value = combined;
            }
            return converted_value;
        }

        public override void SetValue(byte[] ioBuffer, int offset, object value, ModbusAddress address)
        {
            bool val = Convert.ToBoolean(value);
            // Writes a single byte, 0x01 or 0x00.
            ioBuffer[offset] = (byte)(val ? 0x01 : 0x00);
        }

        public override List<ModbusAsyncTransaction> WriteSingleValue(ModbusClientSpec client, ModbusClient driver, ICommClient medium,
                                                                        Object value, ModbusAddress mbAddress)
        {
            ModbusCommand mb_command = null;
            List<ModbusAsyncTransaction> transList = new List<ModbusAsyncTransaction>();

            // An integer written to a bit-field array is unpacked into 0/1 entries, the inverse of
            // PostReadArrayConverter: bit i goes to entry i, or to entry ArrayLength − 1 − i when
            // reversed. For example 6 with ArrayLength 3 gives [0, 1, 1], or [1, 1, 0] when
            // reversed.
            if (mbAddress.ArrayLength > 0 && !(value is Array)) {
                if (mbAddress.IsBitField) {
                    // unpack a bitfield
                    int[] unpacked = new int[mbAddress.ArrayLength];
                    UInt64 bitfield = Convert.ToUInt64(value);
                    for(int i=0; i<mbAddress.ArrayLength; i++) {
                        int index = mbAddress.BitOrderReversed ? mbAddress.ArrayLength - i - 1 : i;
                        unpacked[index] = (int)(bitfield & (UInt64)0x00000001);
                        bitfield = bitfield >> 1;
                    }
                    value = unpacked;
                } else {
                    return DelayedTransactionError("Cannot write a scalar value to an array type");
                }
            }

            try {
                int nbits = 1;
                bool[] values = null;
                if (mbAddress.IsArray) {
                    // At most ArrayLength elements are written, each converted with
                    // Convert.ToBoolean.
                    nbits = Math.Min(mbAddress.ArrayLength, (value as Array).Length);
                    values = new bool[nbits];
                    int i = 0;
                    foreach (Object o in value as Array) {
                        if (i < nbits) {
                            values[i++] = Convert.ToBoolean(o);
                        }
                    }
                } else {
                    values = new bool[1];
                    values[0] = Convert.ToBoolean(value);
                }

                // Function 15 is used only for more than one coil, and only when allowed;
                // otherwise function 5 writes coils one at a time at Address + i, which also
                // covers the single-value case.
                if (nbits > 1 && client.CanWriteMultipleCoils) {
                    mb_command = new ModbusCommand((byte)client.UnitNumber, (byte)15, 0);
                    mb_command.Offset = mbAddress.Address;
                    mb_command.Count = nbits;
                    mb_command.Data = new ushort[nbits];
                    for (int i=0; i<nbits; i++) {
                        mb_command.Data[i] = (ushort)(values[i]?1:0);
                    }
                    transList.Add(DelayedExecuteCommand(driver, medium, mb_command));
                } else if (client.CanWriteSingleCoil) {
                    for (int i = 0; i < nbits; i++) {
                        mb_command = new ModbusCommand((byte)client.UnitNumber, (byte)5, 0);
                        mb_command.Offset = mbAddress.Address + i;
                        mb_command.Count = 1;
                        mb_command.Data = new ushort[1];
                        mb_command.Data[0] = (ushort)(values[i]?1:0);
                        transList.Add(DelayedExecuteCommand(driver, medium, mb_command));
                    }
                } else {
                    return DelayedTransactionError("Configuration does not allow digital writes");
                }
            } catch (Exception ex) {
                // Conversion failures become one error transaction.
                return DelayedTransactionError("Exception during digital write: " + ex.Message);
            }
            return transList;
        }
    }
}
