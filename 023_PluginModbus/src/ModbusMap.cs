/*
 * Maps a named value onto Modbus registers or coils and converts between raw register values and
 * the values a point holds. ModbusPointOrRangeMap is serialized as XML attributes and keeps two
 * text fields, Block and Type. Setting either one rebuilds or updates the DataType object that the
 * address-parsing, formatting and sizing methods read, so a map needs a valid Type before its
 * addresses can be parsed. ModbusTransform turns raw values into point values and back by a
 * direct, linear or range mapping. ModbusPointMap adds runtime state for one point, and
 * ModbusRangeMap repeats a layout Count times with numbered names.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Threading;

namespace Plugin_Modbus
{
    /// <summary>
    /// Common mapping for a single point or a run of points. Block names the I/O table, Type
    /// describes the register encoding, and Address, ArrayLength, BitStart and BitEnd locate the
    /// value. Address is stored zero-based whatever the addressing mode of the client.
    /// </summary>
    [XmlRoot]
    public class ModbusPointOrRangeMap : IEquatable<ModbusPointOrRangeMap>
    {
        [XmlAttribute]
        public string PointName;

        [XmlAttribute]
        public int Address;

        // The number of array elements. Zero indicates a single value (not an array).
        [XmlAttribute, DefaultValue(0)]
        public int ArrayLength;

        /// <summary>
        /// Replaced only by ParseDataType through the Type setter and never assigned from outside.
        /// After the copy constructor it stays null until Type parses successfully.
        /// </summary>
        private ModbusDataType _DataType;
        [XmlIgnoreAttribute]
        public ModbusDataType DataType
        {
            get
            {
                return _DataType;
            }
        }

        private string _Block;

        [XmlAttribute]
        public string Block {
            get { return _Block; }
            // The parse result is ignored. A block name that does not parse, or a DataType that is
            // still null, leaves IoBlockType as it was while _Block still keeps the new text.
            set {
                _Block = value;
                string errorString;
                ParseIOBlock(_Block, out errorString);
            }
        }

        private string _Type;

        [XmlAttribute]
        public string Type {
            get { return _Type; }
            // _Type keeps the given text even when parsing fails, and the error string is dropped.
            // Callers that need the message call ParseDataType directly.
            set {
                _Type = value;
                string errorString;
                if (ParseDataType(_Type, out errorString)) {
                    // Reparse the block to ensure that the DataType.IOBlockType is set correctly.
                    ParseIOBlock(_Block, out errorString);
                }
            }
        }
        /// <summary>
        /// -1 marks "no bit field". For the dot form, ParseAddress stores zero-based bit numbers
        /// here. For the dash form of a digital range, it stores the start and end numbers as
        /// typed.
        /// </summary>
        [XmlAttribute, DefaultValue(-1)]
        public int BitStart = -1;
        [XmlAttribute, DefaultValue(-1)]
        public int BitEnd = -1;

        [XmlAttribute]
        public bool AllowWrite;

        [XmlAttribute, DefaultValue(0.0)]
        public double Deadband;

        /// <summary>
        /// Created by the constructors and deep-copied by Copy, so two maps never share one
        /// transform through Copy.
        /// </summary>
        [XmlElement]
        public ModbusTransform Transform;

        /// <summary>
        /// Shared by reference in Copy and not written to XML. FullName needs it set. For example,
        /// a DataDomain of Plant and a PointName of Temp1 give Plant:Temp1.
        /// </summary>
        [XmlIgnoreAttribute]
        public ModbusConnectionSpec Connection;

        [XmlIgnoreAttribute]
        public string FullName { get { return Connection.DataDomain + ":" + PointName; } }

        [XmlIgnoreAttribute]
        public bool IsArray { get { return ArrayLength > 0; } }

        [XmlIgnoreAttribute]
        public bool IsString { get { return DataType != null && DataType.IsString; } }

        /// <summary>
        /// Returns str unchanged on any thread other than the one whose id is stored in
        /// Valrotia.PluginClass.m_MainThreadId. On that thread it hands the text to
        /// ModbusMain.Current._. Every error message in this class passes through here.
        /// </summary>
        private string @_(string str)
        {
            if (Thread.CurrentThread.ManagedThreadId != Valrotia.PluginClass.m_MainThreadId)
                return str;
            return ModbusMain.Current._(str);
        }

        /// <summary>
        /// A parameterless-constructed map starts with an identity transform and an empty data
        /// type, so DataType is non-null before Type is set.
        /// </summary>
        public ModbusPointOrRangeMap()
        {
            Transform = new ModbusTransform();
            _DataType = new ModbusDataType();
        }

        /// <summary>
        /// Formats this map's own address with the client's one-based settings. The same settings
        /// feed ParseAddress, so text formatted here parses back to the same fields.
        /// </summary>
        public string AddressString(ModbusClientSpec spec)
        {
            return AddressString(
                Address, ArrayLength, BitStart, BitEnd,
                spec.OneBasedAddressing,
                spec.OneBasedBitAddressing
            );
        }

        /// <summary>
        /// Builds the text form from zero-based values. For example, addr 99, bits 3 to 5, both
        /// one-based flags on: addr becomes 100 and the bits become 4 to 6, giving "100.4-6". Addr
        /// 9 with arrayLength 4, zero-based, gives "9[4]".
        /// </summary>
        public string AddressString(int addr, int arrayLength, int bitStart, int bitEnd,
                bool oneBasedAddressing, bool oneBasedBitAddressing)
        {
            string addressString;

            ModbusDataType dt = DataType;
            int baseOffset = oneBasedAddressing ? 1 : 0;
            // The bit offset is added only when a bit field exists, so the -1 sentinel stays -1
            // and the test below still detects "no bits".
            int bitOffset = oneBasedBitAddressing && bitStart >= 0 ? 1 : 0;

            // Add the base offset based on the protocol.
            // We don't do this before-hand because this method needs to
            // work from both ModbusMap and ModbusPointOrRangeMap.
            addr += baseOffset;
            bitStart += bitOffset;
            bitEnd += bitOffset;

            if (bitStart != -1) {
                if (bitEnd != bitStart) {
                    // For discrete types the bit numbers are the addresses themselves, so only the
                    // span is shown, as in "10-17", matching the dash form that ParseAddress
                    // accepts.
                    if (dt.IsDiscrete)
                        addressString = string.Format("{0}-{1}", bitStart, bitEnd);
                    else
                        addressString = string.Format("{0}.{1}-{2}", addr, bitStart, bitEnd);
                } else {
                    addressString = string.Format("{0}.{1}", addr, bitStart);
                }
            } else if (arrayLength > 0) {
                addressString = string.Format("{0}[{1}]", addr, arrayLength);
            } else {
                addressString = string.Format("{0}", addr);
            }

            return addressString;
        }

        /// <summary>
        /// Human-oriented string representation of the address and format (range)
        /// </summary>
        /// <returns>The address as it would appear in the import file or data mapper prompts</returns>
        public virtual string AddressDescription(bool oneBasedAddressing, bool oneBasedBitAddressing)
        {
            return AddressString(Address, ArrayLength, BitStart, BitEnd, oneBasedAddressing, oneBasedBitAddressing);
        }

        /// <summary>
        /// Rebuilds the flag letters in the same order and spelling that ParseDataType reads after
        /// the dot. A signed type with swapped bytes and words gives "bw-".
        /// </summary>
        public virtual string FlagDescription()
        {
            if (DataType == null) {
                return "";
            }
            StringBuilder desc = new StringBuilder();
            if (DataType.SwapBytes) {
                desc.Append("b");
            }
            if (DataType.SwapWords) {
                desc.Append("w");
            }
            if (DataType.SwapDwords) {
                desc.Append("d");
            }
            if (DataType.IsSigned) {
                desc.Append("-");
            }
            return desc.ToString();
        }

        /// <summary>
        /// Human-oriented string representation of the type
        /// </summary>
        /// <returns>The type as it would appear in the import file or data mapper prompts</returns>
        public virtual string TypeDescription()
        {
            // DataType is null only after the copy constructor when the copied Type failed to
            // parse.
            if (DataType == null) {
                return "Undefined";
            }
            StringBuilder desc = new StringBuilder();
            if (DataType.IsFloat) {
                desc.AppendFormat("{0}-bit Float", DataType.NumBits.ToString());
            } else if (DataType.IsDiscrete) {
                desc.Append("Digital");
            } else if (DataType.IsString) {
                desc.AppendFormat("{0} String", DataType.StringType.ToString());
            } else {
                desc.AppendFormat("{0}-bit {1}signed Integer", DataType.NumBits, DataType.IsSigned ? "" :"un");
            }
            return desc.ToString();
        }

        /// <summary>
        /// Sets the block type on the current DataType object, so it must run again whenever
        /// ParseDataType replaces that object.
        /// </summary>
        public virtual bool ParseIOBlock(string ioBlock, out string errorString)
        {
            bool result = false;
            if (! String.IsNullOrEmpty(ioBlock) && DataType != null) {
                try {
                    // Enum.Parse ignores case here, so "mb_ai" and "MB_AI" set the same value. It
                    // also accepts a numeric string for the enum value. An unknown name throws,
                    // and the exception message becomes the error string.
                    DataType.IoBlockType = (ModbusIoBlockType)Enum.Parse(typeof(ModbusIoBlockType), ioBlock, true);
                    errorString = null;
                    result = true;
                } catch (Exception e) {
                    errorString = e.Message;
                }
            } else  {
                errorString = @_("IoBlock argument is null");
            }
            return result;
        }

        /// <summary>
        /// Accepts a letter (b, r, s or i), a size digit, and an optional dot followed by flag
        /// letters. For example, "i4.-w" gives a ModbusInt of 2 addresses with 2 bytes each, signed
        /// and word-swapped. "s1.u" gives a one-byte-per-register UTF8 string. Any failure returns
        /// false with the exception message.
        /// </summary>
        public virtual bool ParseDataType(string ioType, out string errorString)
        {
            bool result = false;
            bool isString = false;

            try {
                // A null or empty ioType throws here or at ioType[0]. The catch below turns that
                // into a false result.
                ioType = ioType.ToLower().Trim();
                // Construct the new data type.
                string previousIoBlock = Block;
                // The new DataType object loses the block type of the old one. The Block
                // assignment after the switch re-runs ParseIOBlock against it.
                switch (ioType[0]) {
                case 'b':
                    _DataType = new ModbusBoolean();
                    break;
                case 'r':
                    _DataType = new ModbusFloat();
                    break;
                case 's':
                    _DataType = new ModbusString();
                    isString = true;
                    break;
                case 'i':
                    _DataType = new ModbusInt();
                    break;
                default:
                    throw new Exception(string.Format(@_("Invalid data type: {0}: use b,i,r or s"), ioType[0]));
                }

                // make sure the block is checked for valid data types.
                Block = previousIoBlock;

                // Parse data size.

                string[] parts = ioType.Split('.');
                // The digits after the type letter are the size. For "r8.wbd", parts[0] is "r8"
                // and the size is 8. A non-numeric size throws from int.Parse and ends up in
                // errorString.
                int size = int.Parse(parts[0].Substring(1));
                // Sizes 2, 4 and 8 count bytes at two bytes per address, so they span 1, 2 and 4
                // addresses.
                switch (size) {
                case 2:
                    _DataType.NAddrs = 1;
                    _DataType.BytesPerAddr = 2;
                    // A two-byte string is read as UTF16. A one-byte string starts as ASCII and
                    // can be switched to UTF8 by the u flag.
                    if (isString) _DataType.StringType = ModbusStringType.UTF16;
                    break;
                case 4:
                    _DataType.NAddrs = 2;
                    _DataType.BytesPerAddr = 2;
                    break;
                case 8:
                    _DataType.NAddrs = 4;
                    _DataType.BytesPerAddr = 2;
                    break;
                case 1:
                    // Only a string counts one byte per register; other types keep the 16-bit
                    // register default.
                    if (isString) {
                        _DataType.BytesPerAddr = 1;
                        _DataType.StringType = ModbusStringType.ASCII;
                    }
                    break;
                default:
                    throw new Exception(string.Format(@_("Invalid data size: {0}: use 1, 2, 4 or 8"), size));
                }

                // Parse data characteristics.
                if (parts.Length > 1) {
                    // Flags may appear in any order and may repeat. An empty flag part, as in
                    // "i2.", sets nothing.
                    for (int i = 0; i < parts[1].Length; i++) {
                        switch (parts[1][i]) {
                        case 'i':
                            break; // No swap, this is the default
                        case 'd':
                            _DataType.SwapDwords = true;
                            break;
                        case 'w':
                            _DataType.SwapWords = true;
                            break;
                        case 'b':
                            _DataType.SwapBytes = true;
                            break;
                        case '-':
                            _DataType.IsSigned = true;
                            break;
                        case 'u':
                            // The u flag is accepted for every type but changes only one-byte
                            // strings. For "s2.u" the string stays UTF16.
                            if (isString && _DataType.BytesPerAddr == 1)
                                _DataType.StringType = ModbusStringType.UTF8;
                            break;
                        default:
                            throw new Exception(string.Format(@_("Invalid data type flag: {0}: use d, w, b, i, or -"), parts[1][i]));
                        }
                    }
                }

                errorString = null;  // no error
                result = true;  // valid syntax
            } catch (Exception e) {
                errorString = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Accepts "N", "N.b", "N.b-e", "s-e" (a run of digital addresses) or "N[L]" (an array).
        /// The fields are updated only when every check passes, and the stored address and bits are
        /// zero-based. repeatCount limits how far the repeated block may reach into the 16-bit
        /// address space.
        /// </summary>
        public virtual bool ParseAddress(string address, int repeatCount, bool oneBasedAddressing, bool oneBasedBitAddressing, out string errorMessage)
        {
            string[] parts = address.Split('.');
            int bitStart = -1;
            int bitEnd = -1;
            int arrayStart = 0;
            int arrayLength = 0;

            // One-based addressing shifts the valid range from 0-65535 to 1-65536.
            int baseLowest = oneBasedAddressing ? 1 : 0;
            int baseHighest = oneBasedAddressing ? 65536 : 65535;
            ModbusDataType dataType = DataType;
            int bitBase = oneBasedBitAddressing ? 1 : 0;

            if (dataType == null) {
                errorMessage = @_("Please specify a data type");
                return false;
            }
            // The highest bit number depends on the register width. One word gives 0-15 when
            // zero-based or 1-16 when one-based, and two words give 0-31 or 1-32.
            int bitMax = (dataType.NumWords * 16) - (oneBasedBitAddressing ? 0 : 1);

            bool isBitRange = false;
            bool isBitField = false;
            // Two or more dots, as in "1.2.3", split into more than two parts.
            if (parts.Length > 2) {
                errorMessage = @_("Addresses can contain zero or one dot characters");
                return false;
            }

            // Digital values are single bits already, so a register bit specifier has no meaning
            // for them.
            if (dataType.IsDiscrete && parts.Length > 1) {
                errorMessage = @_("Digital values cannot contain a bit filed specifier");
                return false;
            }

            // Parse the dot-separated bit field
            if (parts.Length > 1) {
                // "40.3-5" splits into parts "40" and "3-5", and then into bits "3" and "5".
                string[] bitRange = parts[1].Split('-');
                if (bitRange.Length > 2) {
                    errorMessage = @_("Bit field specifier may contain a single dash character");
                    return false;
                }

                if (address.Contains('[') || address.Contains(']')) {
                    errorMessage = @_("Arrays may not contain bit field specifiers");
                    return false;
                }

                if (bitRange.Length > 0) {
                    // The start bit must be numeric and fall between the base and bitMax. For
                    // example, "40.16" fails for a one-word type when zero-based but passes when
                    // one-based.
                    if (! Int32.TryParse(bitRange[0], out bitStart) || bitStart < bitBase || bitStart > bitMax) {
                        errorMessage = string.Format(@_("Bit field must be in the range of {0} - {1}"), bitBase, bitMax);
                        return false;
                    }
                }

                // A single bit is stored as a range of one, which is what IsSingleBit tests.
                bitEnd = bitStart;
                if (bitRange.Length > 1) {
                    isBitRange = true;
                    if (! Int32.TryParse(bitRange[1], out bitEnd) || bitEnd > bitMax || bitEnd < bitStart) {
                        errorMessage = string.Format(@_("End bit must be in the range of {0} - {1}"), bitStart, bitMax);
                        return false;
                    }
                }

                // Zero-base the bit fields
                bitStart -= (oneBasedBitAddressing ? 1 : 0);
                // "40.4" with one-based bits stores BitStart 3 and BitEnd 3.
                bitEnd -= (oneBasedBitAddressing ? 1 : 0);
                isBitField = true;
            } else if (address.Contains('-')) {
                // Parse the dash-separated bit field
                parts = parts[0].Split('-');
                // This form names a run of addresses rather than bits. "10-17" splits into "10"
                // and "17", and parts[0] then also serves as the start address below.
                if (parts.Length > 2) {
                    errorMessage = @_("Bit field cannot contain multiple dash characters");
                    return false;
                }
                if (!Int32.TryParse(parts[0], out bitStart) || !Int32.TryParse(parts[1], out bitEnd)) {
                    errorMessage = @_("Start and end of bit field must be numeric");
                    return false;
                }
                if (bitStart < baseLowest || bitEnd > baseHighest) {
                    errorMessage = string.Format(@_("Bit addresses must be in the range of {0} to {1}"), baseLowest, baseHighest);
                    return false;
                }
                // The difference between the ends is limited. For example, "1-64" has a difference
                // of 63 and passes.
                if (bitEnd - bitStart > 64) {
                    errorMessage = @_("Bit field cannot exceed 64 bits in length");
                    return false;
                }
                // The run is treated as an array of single items. "10-17" gives ArrayLength 8 at
                // address 10.
                arrayLength = bitEnd - bitStart + 1;
            } else {
                // Define defaults for non bit field addresses
                BitStart = -1;
                BitEnd = -1;
            }

            if (address.Contains('[') || address.Contains(']')) {
                // Only digits followed by bracketed digits match, with nothing else around them.
                // "100[10]" gives start 100 and length 10, while "100[10" or "x[2]" fails.
                MatchCollection array = Regex.Matches(address, @"^([0-9]+)\[([0-9]+)\]$");
                if (array == null || array.Count == 0) {
                    errorMessage = @_("Invalid array specifier syntax");
                    return false;
                }
                if (! Int32.TryParse(array[0].Groups[1].Value, out arrayStart) ||
                    ! Int32.TryParse(array[0].Groups[2].Value, out arrayLength))
                {
                    errorMessage = @_("Invalid array specifier syntax");
                    return false;
                }
            } else if (! Int32.TryParse(parts[0], out arrayStart)) {
                // parts[0] is the text before any dot, or the dash start, so "40.3" checks "40"
                // here.
                errorMessage = @_("Address must be a number or bit field");
                return false;
            }

            if (arrayStart < baseLowest || arrayStart > baseHighest) {
                errorMessage = string.Format(@_("Address must be in the range {0} - {1}"), baseLowest, baseHighest);
                return false;
            } else if (arrayLength > 0 && arrayStart + arrayLength * dataType.NumWords > baseHighest) {
                // The whole array must fit below the top address. For example, a two-word type
                // with "65530[4]" needs 8 addresses and fails.
                errorMessage = string.Format(@_("Array is too long to fit in the available address space {0} - {1}"), baseLowest, baseHighest);
                return false;
            }

            // This is a little misleading, but prevents a Modbus poll repeat that is too large from being configured
            baseHighest = 65536 - (repeatCount * dataType.NumWords * (arrayLength > 0 ? arrayLength : 1));

            // A repeated single bit advances one bit per repeat inside the same register. For
            // example, a one-word type at zero-based bit 10 with repeatCount 8 reaches 18, which
            // is over 16 and is rejected. Otherwise the start must leave room for every repeat.
            // With repeatCount 100 on a two-word type without an array, the limit is 65536 - 200 =
            // 65336.
            if (isBitField && !isBitRange && bitStart + repeatCount > dataType.NumWords * 16) {
                errorMessage = string.Format(@_("Bit number cannot exceed the length of the data type ({0} bits)"), dataType.NumWords * 16);
                return false;
            } else if (arrayStart > baseHighest) {
                errorMessage = string.Format(@_("Address must be in the range {0} - {1}"), baseLowest, baseHighest);
                return false;
            }

            // Nothing above assigned these fields on success paths, so a failed parse leaves the
            // previous address and bits in place.
            BitStart = bitStart;
            BitEnd = bitEnd;
            Address = arrayStart - (oneBasedAddressing ? 1 : 0);
            ArrayLength = arrayLength;

            errorMessage = null;
            return true;  // valid address
        }

        /// <summary>
        /// Human-oriented string representation for import file
        /// </summary>
        /// <returns>The import file formated point description</returns>
        public virtual string PointDescription()
        {
            return PointName;
        }
        /// <summary>
        /// Returns the first address after this map. For example, Address 100 with NAddrs 2 and
        /// ArrayLength 3 gives 106.
        /// </summary>
        public virtual int GetNextAddress()
        {
            ModbusDataType dataType = DataType;
            return Address + dataType.NAddrs * (ArrayLength > 0 ? ArrayLength : 1);
        }
        /// <summary>
        /// The address count of a single item of this range. Will be 1 except for strings and floats.
        /// </summary>
        public int GetSingleItemAddrCount()
        {
            ModbusDataType dataType = DataType;
            return GetSingleItemAddrCount(dataType);
        }
        /// <summary>
        /// Takes the data type as an argument so a caller can size the layout for a type other than
        /// the current one.
        /// </summary>
        public int GetSingleItemAddrCount(ModbusDataType dt)
        {
            return dt.NAddrs * (IsArray ? ArrayLength : 1);
        }

        /// <summary>
        /// The getter always returns the declared default of an empty string, so XmlSerializer
        /// never writes this attribute. It only acts when reading XML, converting an older data
        /// type id into Block and Type.
        /// </summary>
        [XmlAttribute, DefaultValue("")]
        public string DataTypeId
        {
            get { return ""; }
            set { AssignBetaDataType(value); }
        }

        /// <summary>
        /// Assigns the equivalent data type attributes using the original datatypeids, ie:
        /// int16, uint16, int16swap,int32,int32swaportreverse,int32swap,float,floatswaportreverse,floatswap,
        /// float32, float32swap, float32swaportreverse,float64,or float64swaportreverse string,string32,
        /// string48,string64,string128,or string256
        /// </summary>
        private void AssignBetaDataType(string dataTypeId)
        {
            // The id is matched in lower case. A name containing "input" anywhere picks the input
            // block. Block is set before Type, and the Type setter reparses Block onto the new
            // DataType. An id matching no prefix changes nothing.
            dataTypeId = dataTypeId.ToLower();
            bool isInput = dataTypeId.IndexOf("input") >= 0;


            // Digital ids map to the MB_DI or MB_DO block with a one-bit boolean type.
            if (dataTypeId.StartsWith("digital")) {
                // digital
                Block = "MB_D" + (isInput ? "I" : "O");
                Type = "b1";
                return;
            }
            // The four letters after "float" give the byte order. "floatcdab" becomes Type "r4.w".
            if (dataTypeId.StartsWith("float")) {
                string swap = dataTypeId.Substring("float".Length, 4);
                Block = "MB_A" + (isInput ? "I" : "O");
                Type = "r4." + BetaFloatSwapFlags(swap, 4);
                return;
            }
            if (dataTypeId.StartsWith("double")) {
                string swap = dataTypeId.Substring("double".Length, 4);
                Block = "MB_A" + (isInput ? "I" : "O");
                Type = "r8." + BetaFloatSwapFlags(swap, 8);
                return;
            }
            // The two digits after "int" or "uint" give the bit count, and an optional "l" after
            // them adds the swap flags for that width. "int32l" becomes "i4.-bw", and "uint16"
            // becomes "i2." with no flags.
            if (dataTypeId.StartsWith("int") || dataTypeId.StartsWith("uint")) {
                bool unsigned = dataTypeId[0] == 'u';
                string bitsStr = dataTypeId.Substring(unsigned ? 4 : 3, 2);
                string lr = dataTypeId.Length > (unsigned ? 6 : 5) ? dataTypeId.Substring(unsigned ? 6 : 5, 1) : "";
                int bytes = int.Parse(bitsStr) / 8;
                Block = "MB_A" + (isInput ? "I" : "O");
                Type = String.Format("i{0}.{1}{2}{3}{4}", bytes, unsigned ? "" : "-", lr=="l" ? "b" : "", 
                        lr=="l" && bytes > 2 ? "w" : "", lr=="l" && bytes > 4 ? "d" : "");
                        return;
            }
            // One character must follow the encoding name, and an "l" adds a byte swap.
            // "stringutf8l" becomes "s1.ub".
            if (dataTypeId.StartsWith("string")) {
                string remainder = dataTypeId.Substring("string".Length);
                string xtype = string.Empty;
                char lr = ' ';
                if (remainder.StartsWith("ascii")) {
                    xtype = "s1.";
                    lr = remainder["ascii".Length];
                } else if (remainder.StartsWith("utf8")) {
                    xtype = "s1.u";
                    lr = remainder["utf8".Length];
                } else if (remainder.StartsWith("utf16")) {
                    xtype = "s2.";
                    lr = remainder["utf16".Length];
                }
                xtype += (lr == 'l' ? "b" : "");
                Block = "MB_A" + (isInput ? "I" : "O");
                Type = xtype;
                return;
            }
        }
        /// <summary>
        /// Converts a byte order, written as letters with a as the most significant byte, into swap
        /// flags. "dcba" gives "wb", plus "d" for 8 bytes. "cdab" gives "w" or "wd", "badc" gives
        /// "b", and "abcd" or any unknown order gives none.
        /// </summary>
        private string BetaFloatSwapFlags(string order, int nbytes)
        {
            string flags = string.Empty;
            string d = nbytes == 8 ? "d" : "";
            order = order.ToLower();
            switch (order) {
            case "dcba":
                flags = "wb" + d; // Big Endian
                break;
            case "cdab":
                flags = "w" + d;
                break;
            case "badc":
                flags = "b";
                break;
            case "abcd":
                flags = "";
                break;
            }
            return flags;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so DataType and Transform stay null
        /// until Copy sets Type and Transform.
        /// </summary>
        public ModbusPointOrRangeMap(ModbusPointOrRangeMap orig)
        {
            Copy(orig);
        }
        
        /// <summary>
        /// Rebuilds DataType from the copied Type and Block strings rather than sharing the
        /// original object.
        /// </summary>
        public virtual void Copy(ModbusPointOrRangeMap orig)
        {
            PointName = orig.PointName;
            // Block is set first, while the fresh DataType may still be null. The Type assignment
            // then builds the data type and re-applies this block.
            Block = orig.Block;
            Type = orig.Type;
            Address = orig.Address;
            Connection = orig.Connection;
            AllowWrite = orig.AllowWrite;
            BitStart = orig.BitStart;
            BitEnd = orig.BitEnd;
            ArrayLength = orig.ArrayLength;
            Deadband = orig.Deadband;
            // A new transform is made so that changes to the copy's scaling do not reach the
            // original.
            Transform = new ModbusTransform(orig.Transform);
        }
        
        public virtual ModbusPointOrRangeMap Copy()
        {
            return new ModbusPointOrRangeMap(this);
        }

        /// <summary>
        /// PointName is compared with case, while Type and Block ignore case, so "I4" and "i4"
        /// match. Connection is not compared, and Transform is compared field by field.
        /// </summary>
        public virtual bool Equals(ModbusPointOrRangeMap other)
        {
            return PointName == other.PointName
                && Type.Equals(other.Type, StringComparison.InvariantCultureIgnoreCase)
                && Block.Equals(other.Block, StringComparison.InvariantCultureIgnoreCase)
                && Address == other.Address
                && AllowWrite == other.AllowWrite
                && BitStart == other.BitStart
                && BitEnd == other.BitEnd
                && ArrayLength == other.ArrayLength
                && Deadband == other.Deadband
                && Transform.Equals(other.Transform);
        }
    }

    /// <summary>
    /// Converts between raw Modbus values and point values. Mode selects an unchanged pass-through,
    /// a multiply-and-add, or a linear mapping between two ranges. ConvertType additionally casts
    /// the point value to PointType.
    /// </summary>
    [XmlRoot("Transform")]
    public class ModbusTransform : IEquatable<ModbusTransform>
    {
        /// <summary>
        /// Each mode has an inverse in ToModbusValue, so reading a value and writing it back gives
        /// the same raw value up to rounding.
        /// </summary>
        [XmlAttribute, DefaultValue(ModbusTransformType.Direct)]
        public ModbusTransformType Mode;

        [XmlAttribute, DefaultValue(ModbusType.Int16)]
        public ModbusType PointType = ModbusType.Int16;

        /// <summary>
        /// Used only in Linear mode, where point = raw × Multiply + Add.
        /// </summary>
        [XmlAttribute, DefaultValue(1)]
        public double Multiply = 1;
        [XmlAttribute, DefaultValue(0)]
        public double Add;

        /// <summary>
        /// Used only in Range mode. The defaults of 0 to 1 on both sides map each value to itself.
        /// </summary>
        [XmlAttribute, DefaultValue(1)]
        public double ModbusMax = 1;
        [XmlAttribute, DefaultValue(0)]
        public double ModbusMin;
        [XmlAttribute, DefaultValue(1)]
        public double PointMax = 1;
        [XmlAttribute, DefaultValue(0)]
        public double PointMin;

        /// <summary>
        /// Clamping bounds only the output side of each conversion, toMin and toMax in
        /// RangeToDouble.
        /// </summary>
        [XmlAttribute, DefaultValue(false)]
        public bool ClampMin;
        [XmlAttribute, DefaultValue(false)]
        public bool ClampMax;

        /// <summary>
        /// Applied only in ToPointValue. Values going to the device keep the type that the
        /// transform produced.
        /// </summary>
        [XmlAttribute, DefaultValue(false)]
        public bool ConvertType;

        /// <summary>
        /// True for every type except the four unsigned ones, so Float and Double count as signed.
        /// </summary>
        [XmlIgnoreAttribute]
        public bool IsSigned { get {
            return
                PointType != ModbusType.UInt16
                &&PointType != ModbusType.UInt32
                && PointType != ModbusType.UInt64
                && PointType != ModbusType.UInt8;
        } }

        public ModbusTransform()
        {
        }

        public ModbusTransform(ModbusTransform other)
        {
            Copy(other);
        }

        /// <summary>
        /// Any value that Convert cannot turn into a double becomes 0 instead of throwing.
        /// </summary>
        private double ToDouble(object value)
        {
            double d = 0;
            try { d = Convert.ToDouble(value); } catch { /* Default to zero */ }

            return d;
        }

        /// <summary>
        /// Maps value linearly from one range to the other and then clamps if asked. For example,
        /// point range 0-100 to raw range 0-4095 gives a factor of 40.95, so 50 becomes 2047.5.
        /// With ClampMax on, 120 becomes 4095 instead of 4914.
        /// </summary>
        private double RangeToDouble(object value,
            double fromMin, double fromMax, double toMin, double toMax,
            bool clampMin, bool clampMax)
        {
            double d = ToDouble(value);
            try {
                // The division is on doubles, so equal fromMin and fromMax give an infinite or NaN
                // factor rather than an exception.
                double factor = (toMax - toMin) / (fromMax - fromMin);
                d = ((d - fromMin) * factor) + toMin;
            } catch { /* Leave the value unchanged */ }
            if (clampMin && d < toMin)
                d = toMin;
            if (clampMax && d > toMax)
                d = toMax;
            return d;
        }
        /// <summary>
        /// Convert.ToXxx rounds doubles to the nearest integer, with halves going to the even
        /// value, so 2.5 becomes 2. An out-of-range value, such as 300.0 to UInt8, throws
        /// OverflowException and is replaced by the typed zero below.
        /// </summary>
        private object ConvertToTypeX(object value, ModbusType type)
        {
            object result = 0;
            try {
                switch (type) {
                case ModbusType.Int8: result = Convert.ToSByte(value); break;
                case ModbusType.Int16: result = Convert.ToInt16(value); break;
                case ModbusType.Int32: result = Convert.ToInt32(value); break;
                case ModbusType.Int64: result = Convert.ToInt64(value); break;
                case ModbusType.UInt8: result = Convert.ToByte(value); break;
                case ModbusType.UInt16: result = Convert.ToUInt16(value); break;
                case ModbusType.UInt32: result = Convert.ToUInt32(value); break;
                case ModbusType.UInt64: result = Convert.ToUInt64(value); break;
                case ModbusType.Float: result = Convert.ToSingle(value); break;
                case ModbusType.Double: result = Convert.ToDouble(value); break;
                }
            } catch {
                result = ConvertToType(0, type);
            }

            return result;
        }
        /// <summary>
        /// Float and Double targets use Convert directly. Any exception is replaced by the result
        /// of converting the integer 0 to the same type.
        /// </summary>
        private object ConvertToType(object value, ModbusType type)
        {
            // Linear and range results are doubles, which ConvertUnion would turn into 0, so they
            // are converted by value.
            if (ModbusUtilities.IsFloat(value))
                return ConvertToTypeX(value, type);
            object result = 0;
            try {
                switch (type) {
                case ModbusType.Int8: result = ConvertUnion.ToInt8(value); break;
                case ModbusType.Int16: result = ConvertUnion.ToInt16(value); break;
                case ModbusType.Int32: result = ConvertUnion.ToInt32(value); break;
                case ModbusType.Int64: result = ConvertUnion.ToInt64(value); break;
                case ModbusType.UInt8: result = ConvertUnion.ToUInt8(value); break;
                case ModbusType.UInt16: result = ConvertUnion.ToUInt16(value); break;
                case ModbusType.UInt32: result = ConvertUnion.ToUInt32(value); break;
                case ModbusType.UInt64: result = ConvertUnion.ToUInt64(value); break;
                case ModbusType.Float: result = Convert.ToSingle(value); break;
                case ModbusType.Double: result = Convert.ToDouble(value); break;
                }
            } catch {
                result = ConvertToType(0, type);
            }

            return result;
        }

        /// <summary>
        /// For example, with Multiply 0.1 and Add -40, a point value of 25 becomes (25 + 40) / 0.1
        /// = 650. Direct mode returns the same object it was given.
        /// </summary>
        public object ToModbusValue(object pointValue)
        {
            object value = pointValue;
            switch (Mode) {
                case ModbusTransformType.Linear:
                    value = (ToDouble(pointValue) - Add) / Multiply;
                    break;
                case ModbusTransformType.Range:
                    value = RangeToDouble(pointValue, PointMin, PointMax, ModbusMin, ModbusMax, ClampMin, ClampMax);
                    break;
                case ModbusTransformType.Direct:
                    break;
            }

            return value;
        }

        /// <summary>
        /// The same settings turn raw 650 back into 650 × 0.1 - 40 = 25. In Range mode the two
        /// ranges swap roles compared with ToModbusValue.
        /// </summary>
        public object ToPointValue(object modbusValue)
        {
            object value = modbusValue;
            switch (Mode) {
                case ModbusTransformType.Linear:
                    value = (ToDouble(modbusValue) * Multiply) + Add;
                    break;
                case ModbusTransformType.Range:
                    value = RangeToDouble(modbusValue, ModbusMin, ModbusMax, PointMin, PointMax, ClampMin, ClampMax);
                    break;
                case ModbusTransformType.Direct:
                    break;
            }

            // Runs after the mode step, so Linear and Range doubles reach ConvertToType as floats.
            if (ConvertType) {
                value = ConvertToType(value, PointType);
            }
            return value;
        }
        /// <summary>
        /// Short type codes with a "u" prefix for unsigned. StringToPointType reads them back, and
        /// any unknown code in either direction falls back to r8 (Double).
        /// </summary>
        public string PointTypeString {
            get {
                switch (PointType) {
                case ModbusType.Int8: return "i1";
                case ModbusType.Int16: return "i2";
                case ModbusType.Int32: return "i4";
                case ModbusType.Int64: return "i8";
                case ModbusType.UInt8: return "ui1";
                case ModbusType.UInt16: return "ui2";
                case ModbusType.UInt32: return "ui4";
                case ModbusType.UInt64: return "ui8";
                case ModbusType.Float: return "r4";
                case ModbusType.Double: return "r8";
                default: return "r8";
                }
            }
        }
        public ModbusType StringToPointType(string type)
        {
            switch (type.ToLower()) {
            case "i1": return ModbusType.Int8;
            case "i2": return ModbusType.Int16;
            case "i4": return ModbusType.Int32;
            case "i8": return ModbusType.Int64;
            case "ui1": return ModbusType.UInt8;
            case "ui2": return ModbusType.UInt16;
            case "ui4": return ModbusType.UInt32;
            case "ui8": return ModbusType.UInt64;
            case "r4": return ModbusType.Float;
            case "r8": return ModbusType.Double;
            default: return ModbusType.Double;
            }
        }
        public void SetPointTypeString(string type)
        {
            PointType = StringToPointType(type);
        }
        /// <summary>
        /// Copies every serialized field, which makes a copy equal to its source under Equals.
        /// </summary>
        public void Copy(ModbusTransform other)
        {
            PointType = other.PointType;
            Mode = other.Mode;

            Multiply = other.Multiply;
            Add = other.Add;

            ModbusMin = other.ModbusMin;
            ModbusMax = other.ModbusMax;
            PointMin = other.PointMin;
            PointMax = other.PointMax;

            ClampMin = other.ClampMin;
            ClampMax = other.ClampMax;

            ConvertType = other.ConvertType;
        }
        /// <summary>
        /// Human-oriented description of the transformation mode
        /// </summary>
        /// <returns>Brief description of the transformation used</returns>
        public override string ToString()
        {
            // Direct mode has no description and returns an empty string.
            string desc = string.Empty;
            switch (Mode) {
                case ModbusTransformType.Linear:
                    desc = string.Format("Linear: {0} χ + {1}", Multiply, Add);
                    break;
                case ModbusTransformType.Range:
                    desc = string.Format("Range: {0}-{1} → {2}-{3}", ModbusMin, ModbusMax, PointMin, PointMax);
                    break;
                case ModbusTransformType.Direct:
                    break;
            }
            return desc;
        }

        /// <summary>
        /// Doubles are compared exactly, so 0.1 + 0.2 and 0.3 count as different.
        /// </summary>
        public bool Equals(ModbusTransform other)
        {
            return PointType == other.PointType
            && Mode == other.Mode
            && Multiply == other.Multiply
            && Add == other.Add
            && ModbusMin == other.ModbusMin
            && ModbusMax == other.ModbusMax
            && PointMin == other.PointMin
            && PointMax == other.PointMax
            && ClampMin == other.ClampMin
            && ClampMax == other.ClampMax
            && ConvertType == other.ConvertType;
        }
    }

    /// <summary>
    /// A single mapped point plus the runtime values read from and written to the device. These
    /// values are not serialized and are not copied by Copy.
    /// </summary>
    [XmlRoot("Point")]
    public class ModbusPointMap : ModbusPointOrRangeMap, IEquatable<ModbusPointOrRangeMap>
    {
        [XmlIgnoreAttribute]
        public object LastValue; // Value as last read from the hardware

        [XmlIgnoreAttribute]
        public object OutputValue; // Possibly transformed output value to DataHub

        [XmlIgnoreAttribute]
        private object NextValue; // Value to write at next poll cycle

        /// <summary>
        /// True only for one bit, such as "40.3". A bit range like "40.3-5" is a bit field but not
        /// a single bit.
        /// </summary>
        [XmlIgnoreAttribute]
        public bool IsSingleBit { get { return BitStart >= 0 && BitStart == BitEnd; } }

        [XmlIgnoreAttribute]
        public bool IsBitField {
            get {
                return BitStart >= 0;
            }
        }
        [XmlIgnoreAttribute]
        public bool IsWriting { get; set; }

        [XmlIgnoreAttribute]
        public bool IsReading { get; set; }

        public ModbusPointMap()
        {
        }

        /// <summary>
        /// Runs the parameterless base constructor first, so DataType and Transform exist before
        /// Copy overwrites them.
        /// </summary>
        public ModbusPointMap(ModbusPointMap orig)
        {
            Copy(orig);
        }

        /// <summary>
        /// Only the serialized mapping is copied, and LastValue, OutputValue and NextValue start
        /// empty.
        /// </summary>
        public override void Copy(ModbusPointOrRangeMap orig)
        {
            ModbusPointMap point = orig as ModbusPointMap;
            base.Copy(point);
        }

        public override ModbusPointOrRangeMap Copy()
        {
            return new ModbusPointMap(this);
        }

        public override bool Equals(ModbusPointOrRangeMap other)
        {
            // LastValue, OutputValue and NextValue are not checked to keep this generic for other tasks
            // that may just need to check one of the other attributes. 
            return base.Equals(other);
        }
    }

    /// <summary>
    /// Describes Count consecutive items sharing one layout, each named from PointName with its own
    /// number. A Count below 2 behaves like a single point when formatted.
    /// </summary>
    [XmlRoot("Range")]
    public class ModbusRangeMap : ModbusPointOrRangeMap, IEquatable<ModbusPointOrRangeMap>
    {
        /// <summary>
        /// Number of repeated items. For single-bit ranges the items are consecutive bits of one
        /// register, and otherwise they are consecutive address blocks.
        /// </summary>
        [XmlAttribute]
        public int Count;

        /// <summary>
        /// Number used for the first item's name, so items are numbered from NameOffset to
        /// NameOffset + Count - 1.
        /// </summary>
        [XmlAttribute, DefaultValue(0)]
        public int NameOffset;

        public ModbusRangeMap()
        {
        }

        public ModbusRangeMap(ModbusRangeMap orig)
        {
            Copy(orig);
        }

        /// <summary>
        /// Formats the first and last item with their array brackets dropped. Address 10, NAddrs 2
        /// and Count 3 give "10 - 15" zero-based. The last address is the start plus Count × the
        /// per-item address count, minus one.
        /// </summary>
        public override string AddressDescription(bool oneBasedAddressing, bool oneBasedBitAddressing)
        {
            string addr;
            if (Count < 2) {
                addr = base.AddressDescription(oneBasedAddressing, oneBasedBitAddressing);
            } else if (BitStart != BitEnd) {
                // Each item repeats the same bit range in its own register. With one address per
                // item, Address 10, bits 0-3 and Count 4 give "10.0-3 - 13.0-3".
                addr = string.Format("{0} - {1}",
                    AddressString(Address, 0, BitStart, BitEnd, oneBasedAddressing, oneBasedBitAddressing),
                    AddressString(Address + (Count * GetSingleItemAddrCount()) - 1, 0, BitStart, BitEnd, oneBasedAddressing, oneBasedBitAddressing));
            } else if (BitStart >= 0) {
                // Repeated single bits stay in one register. Address 10, bit 2 and Count 4 give
                // "10.2 - 10.5" zero-based.
                int bitOffset = BitStart + Count - 1;
                addr = string.Format("{0} - {1}",
                        AddressString(Address, 0, BitStart, BitStart, oneBasedAddressing, oneBasedBitAddressing),
                        AddressString(Address, 0, bitOffset, bitOffset, oneBasedAddressing, oneBasedBitAddressing));
            } else {
                // BitStart is -1 here, so both ends print as plain addresses.
                addr = string.Format("{0} - {1}",
                        AddressString(Address, 0, BitStart, BitStart, oneBasedAddressing, oneBasedBitAddressing),
                        AddressString(Address + (Count * GetSingleItemAddrCount()) - 1, 0, BitStart, BitStart, oneBasedAddressing, oneBasedBitAddressing));
            }
            return addr;
        }

        public override string PointDescription()
        {
            if (Count < 2) {
                return base.PointDescription();
            }
            // PointName acts as a format string. "Tank{0}" with NameOffset 1 and Count 3 gives
            // "Tank1 - Tank3".
            string f = string.Format(PointName, NameOffset);
            string t = string.Format(PointName, NameOffset + Count - 1);
            return string.Format("{0} - {1}", f, t);
        }

        // Returns the next address beyond the block
        public override int GetNextAddress()
        {
            // Counts NAddrs per item, ignoring ArrayLength. Address 100 with NAddrs 2 and Count 5
            // gives 110.
            ModbusDataType dataType = DataType;
            return Address + (dataType.NAddrs * Count);
        }

        /// <summary>
        /// The base copies the shared fields first, and then the range count and name numbering are
        /// added.
        /// </summary>
        public override void Copy(ModbusPointOrRangeMap orig)
        {
            ModbusRangeMap range = orig as ModbusRangeMap;
            base.Copy(range);
            Count = range.Count;
            NameOffset = range.NameOffset;
        }

        public override ModbusPointOrRangeMap Copy()
        {
            return new ModbusRangeMap(this);
        }
        /// <summary>
        /// A plain point never equals a range, even when every shared field matches.
        /// </summary>
        public override bool Equals(ModbusPointOrRangeMap other)
        {
            if (! (other is ModbusRangeMap)) {
                return false;
            }
            ModbusRangeMap other2 = other as ModbusRangeMap;
            return base.Equals(other2) && Count == other2.Count && NameOffset == other2.NameOffset;
        }
    }
}
